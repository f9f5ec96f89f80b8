/*
 * Forwards cinematicID to the GameController's CinematicCollision when a suitable object collides
 * with this one.
 */
using UnityEngine;

[System.Serializable]
public class CinematicColliderHandler :MonoBehaviour{
public string cinematicID;
public bool playerActivated;
public void OnCollisionEnter2D(Collision2D col) {
    // True means only Player-tagged colliders trigger it; false means only colliders not tagged
    // Player do.
    if (playerActivated == true){//if player activates it
    	if (col.collider.gameObject.tag == "Player")
    		Activate();
    }
    else if(col.collider.gameObject.tag != "Player")//npc activates it
    	Activate();
	}
	
	
public void Activate()
{
	
	GameObject.Find("GameController").GetComponent<GameController>().CinematicCollision(cinematicID);
}
}
