using System;
using UnityEngine;

/// <summary>
/// Per-tile node for the A* search in EnemyController, and also a patrol waypoint carrying wait,
/// look-at, reaction, shooting and idle-animation settings.
/// </summary>
public class PathfindingTileHandler : MonoBehaviour  {
	
	/// <summary>
	/// moveToScore is the path cost from the search start and hScore the straight-line estimate to
	/// the goal. Pathfind treats a moveToScore of 0 as "not scored yet".
	/// </summary>
	public float moveToScore = 0;
	public float hScore = 0;
	public GameObject parentTile = null;
	
	//Optional wait time settings
	public int iWaitTime;
	private int iWaitCounter = 0;
	
	public bool bLookAtPoint = false;
	public int iLookAtTime = 0;
	
	//Character reaction settings
	public bool bCauseReaction = false;
	public GameObject reactCharacter;
	
	//Shooting mechanism if shootTarget is set
	public bool bShooting = false;
	public GameObject shootTarget;
	
	public string idleAnimation = null;
	
	
	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
	
	/// <summary>
	/// Called once per frame while an enemy stands on or faces this tile. It returns true when the
	/// enemy may move on, so iWaitTime counts frames, not seconds. For example, iWaitTime 3 returns
	/// false, false, then true, and the counter resets to 0. A value of -1 never releases, and 0 or
	/// 1 releases on the first call.
	/// </summary>
	public virtual bool NextWaypoint() {
		//If there's a character to react to this point and it isn't reacting yet, bring its reaction
		if (bCauseReaction == true) {
			if (reactCharacter != null) {
				// 10 is the reacting state that React sets, so an enemy already reacting is not
				// re-triggered every frame. reactCharacter must carry an EnemyController.
				if (reactCharacter.GetComponent<EnemyController>().iBehaviour != 10) {
					BringReaction();
				}
			}
		}
		iWaitCounter++;
		
		if (iWaitTime == -1) {
			return false;
		}
		if (iWaitCounter >= iWaitTime) {
			iWaitCounter = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The reacting enemy receives iWaitTime as its react time. reactCharacter is dereferenced
	/// without a null check, so callers must check it first, as NextWaypoint does.
	/// </summary>
	public virtual void BringReaction() {
		if (bCauseReaction == true) {
			reactCharacter.GetComponent<EnemyController>().React(this.gameObject, iWaitTime);
		}
	}
	
	public virtual void RelinquishReactive() {
		if (bCauseReaction == true && reactCharacter != null) {
			reactCharacter.GetComponent<EnemyController>().StopReact();
		}
	}
	
	public virtual UnityScript.Lang.Array GetAdjacentTiles() {
		//Retireve transforms of all gameobjects that are in this tile's parent and at its vicinity and are registered
		//as pathfinding tiles
		GameObject[] tiles = null;
		
		// Two passes over the parent's children: the first counts the walkable siblings so the
		// fixed-size array can be allocated, and the second fills it in the same order.
		int index = 0;
		foreach (Transform tr in this.transform.parent) {
			if (tr.gameObject.tag == "walkable" && tr.gameObject != this.gameObject) {index ++;}  
		}
		
		tiles = new GameObject[index];
		
		index = 0;
		foreach (Transform tr in this.transform.parent) {
			if (tr.gameObject.tag == "walkable" && tr.gameObject != this.gameObject) { 
				tiles[index] = tr.gameObject;
				index ++;
			} 
		}
		
		UnityScript.Lang.Array adjacent = new UnityScript.Lang.Array();
		
		//From the short list of tiles in this vicinity, check if there is a direct line of sight between the two 
		for (int i = 0; i < tiles.Length; i++) {
			//Reacheability decision based on this formula
			//If distance between the two is 0.4f or larger immediately fail
			if ((tiles[i].transform.position - this.gameObject.transform.position).magnitude < (0.4f) && (tiles[i].transform.position - this.gameObject.transform.position).magnitude > 0) {
				// Reached only for tiles strictly between 0 and 0.4 units away. A tile at exactly
				// this tile's position is skipped.
				bool didHit = false;
				UnityScript.Lang.Array furtherColliders = new UnityScript.Lang.Array();
				//Shooting a Ray towards the other point. If it hits something else that isn't a walkable tile then this is not 
				//a valid destination.
				while (didHit == false) {
					Vector2 direction = tiles[i].transform.position - this.gameObject.transform.position;
					float distance = direction.magnitude;
					direction = direction / distance;
					
					// A blocker is anything not tagged "walkable" whose name contains neither
					// "Door" nor "CollisionBall". Those objects are passed through, not treated as
					// blocking.
					RaycastHit2D hit = Physics2D.Raycast(new Vector2(this.transform.position.x, this.transform.position.y), direction, distance);
			
					//Bad Object hit case
					if (hit.collider.gameObject.tag != "walkable" && !hit.collider.gameObject.name.Contains("Door") && !hit.collider.gameObject.name.Contains("CollisionBall")) {
						didHit = true;
					
					//Case we hit the point
					} else if (hit.collider.gameObject == tiles[i] ) {
						
						//Bad corner case issue resolution
						//Take the perpendicular to direction
						Vector2 perpDir = new Vector2(-direction.y, direction.x);
	
						// Two parallel rays offset 0.03 units to either side of the centre line.
						// The tile counts as adjacent only if both reach it, which rejects lines
						// that only squeeze past a corner.
						hit = Physics2D.Raycast(new Vector2(this.transform.position.x + (perpDir.x * 0.03f), this.transform.position.y + (perpDir.y * 0.03f)), direction, distance);
						
						if (hit.collider.gameObject == tiles[i]) {
					
							hit = Physics2D.Raycast(new Vector2(this.transform.position.x - (perpDir.x * 0.03f), this.transform.position.y - (perpDir.y * 0.03f)), direction, distance);
							//Went through on both corner rays
							if (hit.collider.gameObject == tiles[i]) {
								didHit = true;
								
								adjacent.push(tiles[i]);
								
								Debug.DrawLine(this.transform.position, tiles[i].transform.position, Color.white, 10.0f);
							} else {
							
							
								//If either of the corner rays is a bad hit, then the point is not a viable destination
								if (hit.collider.gameObject.tag != "walkable" && !hit.collider.gameObject.name.Contains("Door") && !hit.collider.gameObject.name.Contains("CollisionBall") && !hit.collider.gameObject.name.Contains("CheckPoint")) {
									// Unlike the first side ray, this one also lets objects whose
									// names contain "CheckPoint" through.
									didHit = true;
								Debug.DrawLine(new Vector2(this.transform.position.x - (perpDir.x * 0.03f), this.transform.position.y - (perpDir.y * 0.03f)), new Vector2(hit.point.x, hit.point.y), Color.red, 10.0f);

								//Otherwise it might be viable, so we disable the corner collider and push both away from the list
								} else {
									// Disabled so the next cast passes it, and recorded so it can
									// be turned back on.
									hit.collider.gameObject.SetActive(false);
									furtherColliders.push(hit.collider.gameObject);
								}
							}
						
						//Checking 1st corner
						} else if (hit.collider.gameObject.tag != "walkable" && !hit.collider.gameObject.name.Contains("Door") && !hit.collider.gameObject.name.Contains("CollisionBall")) {
						//If either of the corner rays is a bad hit, then the point is not a viable destination
						Debug.DrawLine(new Vector2(this.transform.position.x + (perpDir.x * 0.03f), this.transform.position.y + (perpDir.y * 0.03f)), new Vector2(hit.point.x, hit.point.y), Color.red, 10.0f);

							didHit = true;
						//Otherwise it might be viable, so we disable the corner collider and push both away from the list
						} else {
							hit.collider.gameObject.SetActive(false);
							furtherColliders.push(hit.collider.gameObject);
							
						}
					//Any other case is not good. A going over colliders - its allowed, but we disable the object
					} else {
						hit.collider.gameObject.SetActive(false);
						furtherColliders.push(hit.collider.gameObject);
	
					}
				}
						
				//Turn all the collider objects we've hit along the way back on
				for (int k = 0; k < furtherColliders.length; k++) {
					// Every object disabled while testing this candidate is reactivated here,
					// before the next candidate is cast against.
					GameObject o = (GameObject)furtherColliders[k];
					o.SetActive(true);
				}
				
			}
		}
		
		return adjacent;
	}
	
	/// <summary>
	/// Clears search state so a tile starts unscored and unlinked. A stale parentTile would make
	/// GetPath follow an old route.
	/// </summary>
	public virtual void RemovePathingScores() {
		moveToScore = 0;
		hScore = 0;
		parentTile = null;
	}
}
