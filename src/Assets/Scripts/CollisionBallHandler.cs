/*
 * Counts a child collider's contacts by tag and reports them to its parent: shadow overlaps drive
 * the parent Player_Controller's Hide or UnHide each frame, blocker overlaps set colliding, and
 * checkpoint contacts set the parent's waypoint from PuzzleID.
 */
using UnityEngine;

[System.Serializable]
public class CollisionBallHandler :MonoBehaviour{
public bool colliding = false;
public int iHidden;
public int iVisible;
public int iDisguised;
public int iColliding;

public void Start () {
	colliding = false;
}
	
// Update is called once per frame
public void Update () {
	// Acts only when the parent is tagged Player; iHidden above zero means a shadow still
	// overlaps.
	if (transform.parent.gameObject.tag == "Player" )
	{
			if(iHidden > 0)
				transform.parent.gameObject.GetComponent<Player_Controller>().Hide();
			else
				transform.parent.gameObject.GetComponent<Player_Controller>().UnHide();
	}
}
	
/// <summary>
/// Clears every counter and the flag at once.
/// </summary>
public void Reset(){
	colliding = false;
	iColliding = 0;
	iHidden = 0;
	iVisible = 0;
	iDisguised = 0;
}

public void OnCollisionEnter2D(Collision2D col) {
    string tag = col.collider.gameObject.tag;
    if (tag == "blocker"){//if blocker
		colliding = true;
		iColliding += 1;
		if(col.collider.gameObject.name == "entranceBlocker")
			GameObject.Find("GameController").GetComponent<GameController>().DisplayUIMessage("I don't need to go back that way...");
	}
	else if (tag == "shadow"){//if shadow
		iHidden += 1;
		iVisible = 0;
	}
	else if (tag == "enemyVision"){//else if vision
	}
	else if (tag == "checkpoint"){//else if checkpoint
			if(transform.parent.gameObject.name == "Player_Character")
				transform.parent.GetComponent<Player_Controller>().SetWaypoint(col.collider.gameObject.GetComponent<CheckpointControl>().PuzzleID);
	}
	}
	
public void OnCollisionExit2D(Collision2D col) {
    string tag = col.collider.gameObject.tag;
    if (tag == "blocker"){//if blocker
		iColliding -= 1;
		// The counter keeps colliding true while other blockers remain: two entered and one exited
		// leaves 1, so it stays true.
		colliding = iColliding > 0;
	}
	else if (tag == "shadow")//if shadow
		iHidden -= 1;
	else if (tag == "enemyVision"){//else if vision
	}
	}
}
