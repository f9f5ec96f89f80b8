/*
 * Opens a door by disabling the collider on its child named low and swapping the sprite on its
 * child named door, and closes it again once every collision has exited.
 */
using UnityEngine;

[System.Serializable]
public class DoorController :MonoBehaviour{
public bool RequiresKey;
public Sprite openDoorSprite;
public Sprite closedDoorSprite;
public Sprite lockedDoorSprite;
private int numberOfCollisions;

// Use this for initialization
public void Start () {
	numberOfCollisions = 0;
}
	
// Update is called once per frame
public void Update () {

	}
	
public void OnCollisionEnter2D(Collision2D col) {
	// Counted on every enter, even a Player hitting a key-required door, which does not open it.
	numberOfCollisions++;
	if(RequiresKey && (col.collider.gameObject.tag == "Player")){
			string tag = col.collider.gameObject.tag;
			if (tag == "Player"){
			}
		}
	else{
	OpenDoor();
	}
}

public void OnCollisionExit2D(Collision2D col) {
	numberOfCollisions--;
	if(numberOfCollisions == 0)
	CloseDoor();
}
public void OpenDoor(){//opens door
	transform.Find("low").GetComponent<Collider2D>().enabled = false;
	transform.Find("door").GetComponent<SpriteRenderer>().sprite = openDoorSprite;
}
public void CloseDoor(){//closes when not colliding
	transform.Find("low").GetComponent<Collider2D>().enabled = true;
	// Shows the locked sprite while RequiresKey is still set; UnlockDoor clears it.
	transform.Find("door").GetComponent<SpriteRenderer>().sprite = RequiresKey ? lockedDoorSprite : closedDoorSprite;
}

public void UnlockDoor(){//unlocks door
RequiresKey = false;
transform.Find("door").GetComponent<SpriteRenderer>().sprite = closedDoorSprite;
}
}
