/*
 * Plays idle and random pecking clips for a bird until the "Player_Character" object comes within
 * 0.5 units, then plays a flight clip once. Start picks a facing at random when none is set, and
 * Update uses that facing to choose north or south clips.
 */
using UnityEngine;

[System.Serializable]
public class BirdController :MonoBehaviour{
private GameObject playerReference;
private bool flying;
public string direction; //the direction it is facing (its location)
public Sprite southSprite;
public Sprite northSprite;

public void Start () {
	playerReference = GameObject.Find("Player_Character");
	
	if(direction == null || direction == string.Empty){
	// Integer Random.Range excludes the upper bound, so temp is 0 or 1, an even coin flip.
	var temp = Random.Range(0,2);
	if(temp == 0){
		direction = "north";
		GetComponent<Animator>().Play("Crow Idle North");
		GetComponent<SpriteRenderer>().sprite = northSprite;
	}
	else{
		direction = "south";
		GetComponent<Animator>().Play("Crow Peck South");
		GetComponent<SpriteRenderer>().sprite = southSprite;
	}
	}
}

// Update is called once per frame
public void Update () {
	float distance = (playerReference.transform.position - transform.position).magnitude;
	if (distance < .5f && !flying){ //if close to player fly away
		// Set before playing so the flight clip starts only once; nothing here clears it, so
		// pecking also stops for good.
		flying = true;
		if(GetComponent<Animator>() != null)
			if(direction == "north")
				GetComponent<Animator>().Play("Crow Flight North");
			else
				GetComponent<Animator>().Play("Crow Flight South");
	}
	if (!flying){
		var temp = Random.Range(0,20);
		if(temp==5)//randomize pecking
			if(direction == "north")
				GetComponent<Animator>().Play("Crow Peck North");
			else 
				GetComponent<Animator>().Play("Crow Peck South");
	}
}
public void Destroy(){ //assign reset
	gameObject.SetActive(false);
}
}
