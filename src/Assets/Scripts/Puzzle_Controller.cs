/*
 * Runs one puzzle room. Start gathers the room's tagged children into wall and draw lists. While
 * bActive is set and currentState is 0, Update hides walls just below the player, depth-sorts the
 * draw list and lights target indicators on nearby enemies. It also turns space, left click and F
 * into kills, conversations or ability targeting. Starting the seduce or shout ability spawns a
 * reticle and pauses through GameController. While currentState is non-zero, Update waits for a
 * click that places two waypoints for EnemyController.BecomeSeduced, or for Escape to cancel.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class Puzzle_Controller : MonoBehaviour {
	private GameObject playerReference;
	/// <summary>
	/// Holds every wall, enemy, prop, non-vision-blocking prop and detail child, plus the player,
	/// and later any blood stains. SortChildList orders it from highest to lowest y, and
	/// DepthSort's first pass turns each index j into sortingOrder 1 + j.
	/// </summary>
	public Array childList;
	/// <summary>
	/// Holds only wall children; DepthSort and UnhideAllWalls toggle their mid and top sprites.
	/// </summary>
	private Array wallList;
	private Array objectList;
	/// <summary>
	/// Set once DepthSort has written sorting orders and never cleared, so a rerun of Start does
	/// not reassign them.
	/// </summary>
	private bool bFirstPass;
	public bool bActive;
	public bool bStarted;
	public GameObject reEnterBlocker;
	public GameObject panPosition;
	/// <summary>
	/// A value of 0 runs normal play in Update; any other value runs the reticle targeting branch,
	/// and PauseGame sets it to 1.
	/// </summary>
	public int currentState;
	/// <summary>
	/// True from an F press near an enemy while holding the seduce ability, until a walkable spot
	/// is clicked or Escape is pressed.
	/// </summary>
	private bool bChoosingSpot;
	/// <summary>
	/// True from an F press while holding the guard shout ability, until a valid target is clicked
	/// or Escape is pressed.
	/// </summary>
	private bool bChoosingTarget;
	/// <summary>
	/// The enemy picked for the seduce ability, read back when the destination spot is confirmed.
	/// </summary>
	private GameObject affectedCharacter;
	public GameObject waypointClass;
	public Sprite killIndicator;
	public Sprite abilityIndicator;
	public GameObject targetingReticleClass;
	/// <summary>
	/// Spawned at the mouse position when targeting starts, and destroyed on confirm or cancel.
	/// </summary>
	private GameObject targetingReticle;
	public GameObject bloodClass;
	
	/// <summary>
	/// Coroutine started after a kill. It waits half a second of scaled time, then finds the enemy
	/// in childList, unlocks the door its EnemyController names if there is one, removes the enemy
	/// from the list and destroys the object.
	/// </summary>
	public virtual IEnumerator KillEnemy (GameObject enemy) {
		yield return new WaitForSeconds(0.5f);
		for (int y = 0; y < childList.length; y++) {
			if (childList[y] as GameObject == enemy) {
				if (((EnemyController) enemy.GetComponent("EnemyController")).unlockDoor != null) ((DoorController) ((EnemyController) enemy.GetComponent("EnemyController")).unlockDoor.GetComponent("DoorController")).UnlockDoor();
				childList.RemoveAt(y);
				Destroy(enemy);
			}					
		}
	}
	
	/// <summary>
	/// StartPuzzle also calls this, and each call rebuilds all three lists from scratch; tile areas
	/// are set up before the lists are filled.
	/// </summary>
	public virtual void Start () {
		// Looked up by name, so the scene must contain an object called Player_Character; every
		// range check below measures from it.
		playerReference = GameObject.Find("Player_Character");
		
		// Call the tile preprocessiong procedures
		for (int a = 0; a < transform.childCount; a++) if (transform.GetChild(a).gameObject.tag == "tileArea") ((TileAreaHandler) transform.GetChild(a).gameObject.GetComponent(typeof(TileAreaHandler))).Setup();
		
		// Setup the lists, go through the children to get them set up.
		wallList = new Array();
		objectList = new Array();
		childList = new Array();
		
		// Only direct children are scanned. Walls and props go to layer 9, while enemies,
		// non-vision-blocking props and details keep their layer.
		foreach (Transform k in transform) {
			if (k.gameObject.tag == "wall") {
				wallList.push(k.gameObject);
				childList.push(k.gameObject);
				SetLayer(k.gameObject, 9);
			}
			else if (k.gameObject.tag == "enemy" || k.gameObject.tag == "prop" || k.gameObject.tag == "nonVisionBlockerProp" || k.gameObject.tag == "detail") {
				objectList.push(k.gameObject);
				childList.push(k.gameObject);
				
				if (k.gameObject.tag == "prop") {
					SetLayer(k.gameObject, 9);
				}
			}
		}
		// The player is appended last so it takes part in depth sorting alongside the room's
		// objects.
		childList.push(playerReference);
		
			// Runs before the first Update, so walls are shown or hidden and sorting orders are
			// set from the start.
			DepthSort();
		
		
		currentState = 0;
	}
	
	/// <summary>
	/// Sets the layer on the object and its direct children only; grandchildren keep their own
	/// layer.
	/// </summary>
	public virtual void SetLayer (GameObject @object, int layer) {
		@object.layer = layer;
		
		for (int x = 0; x < @object.transform.childCount; x++) @object.transform.GetChild(x).gameObject.layer = layer;
	}
	
	/// <summary>
	/// In state 0 nothing happens unless bActive is set, which StartPuzzle does; in any other state
	/// only the targeting branches run.
	/// </summary>
	public virtual void Update () {
		if (this.currentState == 0) {
			if (this.bActive == true) {
				DepthSort();
				
				// When undisguised, an enemy within 0.42 units shows an indicator. A friend gets
				// the ability indicator, and any other enemy gets the kill indicator only if
				// InPlayerArc accepts the player. For example, an enemy 0.3 right and 0.4 up is
				// 0.5 away, so its indicator is hidden.
				if (((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bDisguised == false) {
					foreach (Transform child in this.transform) {
						if (child.gameObject.tag == "enemy") {
							if (((EnemyController) child.GetComponent(typeof(EnemyController))).bFriend == true) {
								if (checkScalarDistance(playerReference.transform.position, child.transform.position) < 0.42f) {
									((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).sprite = abilityIndicator;
									((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).enabled = true;
								}
								else ((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).enabled = false;
							}
							else {
								if (checkScalarDistance(playerReference.transform.position, child.transform.position) < 0.42f) { if (((EnemyController) child.GetComponent(typeof(EnemyController))).InPlayerArc(playerReference) == true) {
									((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).sprite = killIndicator;
									((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).enabled = true;
								}
								else ((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).enabled = false;
								}
								else ((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).enabled = false;
							}
						}
					}
				}
				else {
					// When disguised, indicators change only if the bartender ability is held;
					// then every enemy within 0.42 shows the ability indicator. Without the
					// ability, indicators keep their last state.
					if (((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bHasAbilityBartender == true) {
						foreach (Transform child in this.transform) {
							if (child.gameObject.tag == "enemy" && checkScalarDistance(playerReference.transform.position, child.transform.position) < 0.42f) {
								((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).sprite = abilityIndicator;
								((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).enabled = true;
							}
							else if (child.gameObject.tag == "enemy") ((SpriteRenderer) child.Find("targetIndicator").GetComponent(typeof(SpriteRenderer))).enabled = false;
						}
					}
				}
				
				// Space or left click acts on enemy children within 0.42 units, taken in transform
				// order.
				if (Input.GetKeyDown("space") || Input.GetMouseButtonDown(0)) {
					if (((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bDisguised == false) {
						foreach (Transform child in this.transform) {
							if (child.gameObject.tag == "enemy" && checkScalarDistance(playerReference.transform.position, child.transform.position) < 0.42f)
							 {
							 	// A friend opens its conversation, or skips the current message if
							 	// one is already showing, and this ends the search.
							 	if (((EnemyController) child.GetComponent(typeof(EnemyController))).bFriend == true) {
							 		if (((UI_Controller) GameObject.Find("UIController").GetComponent(typeof(UI_Controller))).conversationShowing == false ) ((EnemyController) child.GetComponent(typeof(EnemyController))).PlayConversation();
							 		else ((UI_Controller) GameObject.Find("UIController").GetComponent(typeof(UI_Controller))).SkipMessage();
							 		break;
							 	}
							 	// A non-friend is killed only when inside InPlayerArc; otherwise
							 	// the loop moves on to the next enemy in range.
							 	if (((EnemyController) child.GetComponent(typeof(EnemyController))).InPlayerArc(playerReference) == true) {
									((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bKilling = true;
									var direction = ((EnemyController) child.GetComponent(typeof(EnemyController))).iVisionFacing;
										// iVisionFacing values pair up per animation: 0 and 1 play
										// North, 2 and 3 West, 4 and 5 South, 6 and 7 East. Any
										// other value plays no kill animation.
										if (direction == 0) (playerReference.GetComponent(typeof(Animator))  as Animator).Play("KillNorth");
										else if (direction == 1) (playerReference.GetComponent(typeof(Animator))  as Animator).Play("KillNorth");
										else if (direction == 2) (playerReference.GetComponent(typeof(Animator))  as Animator).Play("KillWest");
										else if (direction == 3) (playerReference.GetComponent(typeof(Animator))  as Animator).Play("KillWest");
										else if (direction == 4) (playerReference.GetComponent(typeof(Animator))  as Animator).Play("KillSouth");
										else if (direction == 5) (playerReference.GetComponent(typeof(Animator))  as Animator).Play("KillSouth");
										else if (direction == 6) (playerReference.GetComponent(typeof(Animator))  as Animator).Play("KillEast");
										else if (direction == 7) (playerReference.GetComponent(typeof(Animator))  as Animator).Play("KillEast");
											
									var enemyType = ((EnemyController) child.GetComponent(typeof(EnemyController))).sType;
										// Each known type starts its Player_Controller coroutine,
										// Innocent is a plain call, and unknown types report
										// nothing.
										switch (enemyType) {
											case "Guard": 
												StartCoroutine(((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).KilledGuard());
												break;
											case "Bartender": 
												StartCoroutine(((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).KilledBartender());
												break;
											case "Seduce": 
												StartCoroutine(((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).KilledSeduce());
												break;
											case "Shout": 
												StartCoroutine(((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).KilledShouter());
												break;
											case "Innocent": 
												((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).KilledInnocent();
												break;
											default: break;
										}

										((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).GetItems(((EnemyController) child.GetComponent(typeof(EnemyController))).inventory);
										// The enemy stays in the hierarchy and in childList during
										// the coroutine's half-second wait.
										StartCoroutine(KillEnemy(child.gameObject));
										break;
								}
							 }
						}
					}
				}
				
				// All three ability checks run on the same F press, in this order.
				if (Input.GetKeyDown("f")) {
					if (((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bHasAbilityBartender == true) {
						foreach (Transform child in this.transform) {
							// The bartender ability is spent on the first enemy within 0.18 units,
							// which BecomeDrunk then affects.
							if (child.gameObject.tag == "enemy" && checkScalarDistance(playerReference.transform.position, child.transform.position) < 0.18f) {
								((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bHasAbilityBartender = false;
								((EnemyController) child.gameObject.GetComponent(typeof(EnemyController))).BecomeDrunk();
								break;
							}
						}
					}
					
					if (((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bHasAbilitySeduce == true) {
						foreach (Transform child in this.transform) {
							// This only picks the enemy. The seduce flag is cleared when the spot
							// is confirmed, so pressing Escape leaves the ability available.
							if (child.tag == "enemy" && checkScalarDistance(playerReference.transform.position, child.transform.position) < 0.18f) {
								affectedCharacter = child.gameObject;
								bChoosingSpot = true;
								targetingReticle = (GameObject) Instantiate(targetingReticleClass, Camera.main.ScreenToWorldPoint(Input.mousePosition), transform.rotation);
								((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).PauseGame();
								((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("'Left Click' wherever you want to send them!");
								break;
							}
						}
					}
					
					// Skipped when the seduce branch has just started choosing a spot, so that
					// press does not also start the shout reticle.
					if (((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bHasAbilityGuardShout == true && bChoosingSpot == false) {
						bChoosingTarget = true;
						targetingReticle = (GameObject) Instantiate(targetingReticleClass, Camera.main.ScreenToWorldPoint(Input.mousePosition), transform.rotation);
						((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).PauseGame();
						((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("'Left Click' on the person you want to call over!");
					}
				}
			}
		}
		else {
			// Reached only while currentState is non-zero. A click confirms the seduce
			// destination, and Escape cancels and leaves the ability unspent.
			if (bChoosingSpot == true) {
				if (Input.GetMouseButtonDown(0)) {
					// The mouse position is converted to world space and must land within 0.2
					// units of a walkable child.
					GameObject selectedSpot = SelectSpot(Camera.main.ScreenToWorldPoint(Input.mousePosition));
					if (selectedSpot != null) {
						((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bHasAbilitySeduce = false;
						bChoosingSpot = false;
						Destroy(targetingReticle);
					
						// waypoint1 marks the destination with iWaitTime 600, and waypoint2 marks
						// the enemy's current position. Both are flattened to z 0 and parented
						// here, and BecomeSeduced receives them in that order.
						GameObject waypoint1 = (GameObject) Instantiate(waypointClass, selectedSpot.transform.position, transform.rotation);
						Vector3 waypoint1Position = waypoint1.transform.position;
						waypoint1Position.z = 0;
						waypoint1.transform.position = waypoint1Position;
						(waypoint1.GetComponent(typeof(PathfindingTileHandler)) as PathfindingTileHandler).iWaitTime = 600;
						waypoint1.transform.parent = this.gameObject.transform;
					
						GameObject waypoint2 = (GameObject) Instantiate(waypointClass, affectedCharacter.transform.position, transform.rotation);
						Vector3 waypoint2Position = waypoint2.transform.position;
						waypoint2Position.z = 0;
						waypoint2.transform.position = waypoint2Position;
						waypoint2.transform.parent = this.gameObject.transform;
					
						(GameObject.Find("GameController").GetComponent(typeof(GameController)) as GameController).UnPauseGame();
					
						(affectedCharacter.GetComponent(typeof(EnemyController)) as EnemyController).BecomeSeduced(waypoint1, waypoint2); 
					}
					else {
						((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("Cannot send someone there.");
						((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("(You can press Escape to cancel)");
					}
				}
				else if (Input.GetKeyDown("escape")) {
					bChoosingSpot = false;
					Destroy(targetingReticle);
					
					(GameObject.Find("GameController").GetComponent(typeof(GameController)) as GameController).UnPauseGame();
				}
			}
			
			// call over someone that has been converted as a guard!
			if (bChoosingTarget == true) {
				// The hovered target is re-evaluated every frame, so its indicator updates before
				// any click.
				GameObject selectedTarget = SelectTarget();
			
				// Make sure the target is not stubborn.
				bool isTargetable = true;
				if (selectedTarget != null) {
					// Any trait equal to stubborn makes the target ineligible, and its indicator
					// is hidden instead.
					string[] traits = ((EnemyController) selectedTarget.GetComponent(typeof(EnemyController))).traits;
					for (int q = 0; q < traits.Length; q++)
						if (traits[q] == "stubborn") isTargetable = false;
					if (isTargetable == true) {
						(selectedTarget.transform.Find("targetIndicator").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = abilityIndicator;
						(selectedTarget.transform.Find("targetIndicator").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
					}
					else (selectedTarget.transform.Find("targetIndicator").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = false;
				}
				
				if (Input.GetMouseButtonDown(0)) {
					if (selectedTarget != null) {
						// Both the player and the target must stand within 0.2 units of a walkable
						// child; otherwise the call-over is refused.
						GameObject selectedSpot = SelectSpot(playerReference.transform.position);
						GameObject targetSpot = SelectSpot(selectedTarget.transform.position);
					
						if (selectedSpot != null && targetSpot != null) {
							if (isTargetable == true) {
								((Player_Controller) playerReference.GetComponent(typeof(Player_Controller))).bHasAbilityGuardShout = false;
								bChoosingTarget = false;
								Destroy(targetingReticle);
						
								// Uses the same waypoint pair as the seduce path, but the
								// destination is the walkable spot under the player, and the
								// second waypoint is the target's spot rather than its exact
								// position.
								GameObject waypoint1 = (GameObject) Instantiate(waypointClass, selectedSpot.transform.position, transform.rotation);
								Vector3 waypoint1Position = waypoint1.transform.position;
								waypoint1Position.z = 0;
								waypoint1.transform.position = waypoint1Position;
								(waypoint1.GetComponent(typeof(PathfindingTileHandler)) as PathfindingTileHandler).iWaitTime = 600;
								waypoint1.transform.parent = this.gameObject.transform;
						
								GameObject waypoint2 = (GameObject) Instantiate(waypointClass, targetSpot.transform.position, transform.rotation);
								Vector3 waypoint2Position = waypoint2.transform.position;
								waypoint2Position.z = 0;
								waypoint2.transform.position = waypoint2Position;
								waypoint2.transform.parent = this.gameObject.transform;
						
								(GameObject.Find("GameController").GetComponent(typeof(GameController)) as GameController).UnPauseGame();
						
								(selectedTarget.GetComponent(typeof(EnemyController)) as EnemyController).BecomeSeduced(waypoint1, waypoint2); 
							
								(selectedTarget.transform.Find("targetIndicator").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = false;
							}
							else {
								((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("That person doesn't seem to be listening.");
								((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("(You can press Escape to cancel)");
							}
						}
						else {
							((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("That person can't get here.");
							((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("(You can press Escape to cancel");
						}
					}
					else ((GameController) GameObject.Find("GameController").GetComponent(typeof(GameController))).DisplayUIMessage("Select a lower-ranking person to call over.");
				}
				else if (Input.GetKeyDown("escape")) {
					// Cancelling keeps bHasAbilityGuardShout, which is cleared only after a
					// successful call-over.
					bChoosingTarget = false;
					Destroy(targetingReticle);
					
					(GameObject.Find("GameController").GetComponent(typeof(GameController)) as GameController).UnPauseGame();
				}
			}
		}
	}
	/// <summary>
	/// Creates an unparented stain and adds it to childList, so later SortChildList passes order it
	/// with the puzzle's objects.
	/// </summary>
	public virtual void placeBlood (Vector3 position) {
		GameObject blood = (GameObject) Instantiate(bloodClass, position, transform.rotation);
		childList.Add(blood);
	}
	
	/// <summary>
	/// Returns the first walkable child, in transform order, whose centre lies within 0.2 units of
	/// the position in x and y; otherwise returns null.
	/// </summary>
	public virtual GameObject SelectSpot (Vector3 position) {
		foreach (Transform hoverSpot in this.transform) {
			// Make sure you actually click on the advertised spot, plus, the square is walkable
			if (hoverSpot.gameObject.tag == "walkable" && checkScalarDistance(position, hoverSpot.transform.position) < 0.2f) return hoverSpot.gameObject;
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first enemy within 0.18 units of the mouse in world space that is also within
	/// 3.5 units of the player; otherwise returns null.
	/// </summary>
	public virtual GameObject SelectTarget() {
		Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		foreach (Transform enemy in this.transform) {
			// Make sure you actually click on the advertised spot, plus, the target is close enough
			if (enemy.gameObject.tag == "enemy" && checkScalarDistance(clickPos, enemy.transform.position) < 0.18f && checkScalarDistance(playerReference.transform.position, enemy.transform.position) < 3.5f) return enemy.gameObject;
		}
		return null;
	}
	
	/// <summary>
	/// Sets this puzzle and each enemy child's EnemyController to state 1; UnPauseGame mirrors this
	/// with 0.
	/// </summary>
	public virtual void PauseGame () {
		currentState = 1;
		
		foreach (Transform child in this.transform) {
			if (child.gameObject.tag == "enemy") {
				((EnemyController) child.gameObject.GetComponent(typeof(EnemyController))).currentState = 1;
			}
		}
	}
	
	public virtual void UnPauseGame () {
		currentState = 0;
		
		foreach (Transform child in this.transform) {
			if (child.gameObject.tag == "enemy") {
				((EnemyController) child.gameObject.GetComponent(typeof(EnemyController))).currentState = 0;
			}
		}
	}
	
	/// <summary>
	/// Any state other than 0 counts as paused, so it gets unpaused.
	/// </summary>
	public virtual void SwitchPause() {
		if (currentState == 0) PauseGame();
		else UnPauseGame();
	}
	
	public virtual void UpdateChildList () {
		
	}
	
	/// <summary>
	/// Runs only while bActive is false. It rebuilds the lists through Start, then calls Setup on
	/// each enemy now under this puzzle.
	/// </summary>
	public virtual void StartPuzzle () {
		if (bActive == false) {
			Start();
			bActive = true;
			
			for (int i = 0; i < childList.length; i++) {
				GameObject possiblyEnemy = childList[i] as GameObject;
				if (possiblyEnemy.tag == "enemy") ((EnemyController) possiblyEnemy.GetComponent(typeof(EnemyController))).Setup();
			}
		}
	}
	
	/// <summary>
	/// Enables the blocker's collider when one is assigned, then pauses; bActive stays true.
	/// </summary>
	public virtual void EndPuzzle () {
		if (reEnterBlocker != null) (reEnterBlocker.GetComponent(typeof(Collider2D)) as Collider2D).enabled = true;
		PauseGame();
	}
	
	/// <summary>
	/// Restores the mid and top sprites of every wall, and the midEnd and topEnd sprites when a
	/// lowEnd child exists, without touching detail children.
	/// </summary>
	public virtual void UnhideAllWalls () {
		for (int i = 0; i < wallList.length; i++) {
			GameObject wall = wallList[i] as GameObject;
		 	(wall.transform.Find("mid").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
	 		(wall.transform.Find("top").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
	 		if (wall.transform.Find("lowEnd") != null) {
	 			(wall.transform.Find("midEnd").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
	 			(wall.transform.Find("topEnd").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
	 		}
	 	}
	}
	
	/// <summary>
	/// Removes entries equal to the given object, compared by reference.
	/// </summary>
	public virtual void removeChildFromList (GameObject child) {
		for (int i = 0; i < childList.length; i++) {
			if (childList[i] as GameObject == child) childList.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// Line-of-sight check for each enemy in childList: a ray from its CollisionBall toward the
	/// player's CollisionBall, no longer than the gap between them.
	/// </summary>
	public virtual void CheckVectors () {
		for (int q = 0; q < childList.length; q++) {
			// if it's an enemy, check if it can see you
			GameObject enemy = childList[q] as GameObject;
			if (enemy != null && enemy.tag == "enemy") {
				Vector2 distV = playerReference.transform.Find("CollisionBall").position - enemy.transform.Find("CollisionBall").position;
				Debug.DrawLine(enemy.transform.Find("CollisionBall").position, playerReference.transform.Find("CollisionBall").position, Color.blue);
		
				float distD = distV.magnitude;
				// Normalised, because the raycast length is passed separately as distD.
				distV = distV / distD;
		
				RaycastHit2D hit = new RaycastHit2D();
				// Ray hits onto "Walls" layer ONLY
				int mask = 1 << 8;
				// A hit tagged anything but Player hides ViewVector, while a Player hit or no hit
				// at all shows it. The raycast is repeated to read the hit details.
				if (Physics2D.Raycast(enemy.transform.Find("CollisionBall").position, distV, distD, mask)) {
			
			
					hit = Physics2D.Raycast(enemy.transform.Find("CollisionBall").position, distV, distD, mask);
			
					if (hit.collider.gameObject.tag != "Player") {
						Debug.DrawLine(enemy.transform.Find("CollisionBall").position, hit.point, Color.red);
						(enemy.transform.Find("ViewVector").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = false;
					}
					else {
						Debug.DrawLine(enemy.transform.Find("CollisionBall").position, hit.point, Color.green);
						(enemy.transform.Find("ViewVector").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
					}
				}
				else (enemy.transform.Find("ViewVector").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Called every active frame and from Start. A wall is hidden when the player is between 0.05
	/// and 1 unit above it in y. With the player at y 2.0, a wall at 1.5 (difference 0.5) is
	/// hidden, while walls at 2.0 (difference 0) or 0.9 (difference 1.1) are shown.
	/// </summary>
	public virtual void DepthSort () {
		// hide all walls just in front of the player
		for (int k = 0; k < wallList.length; k++) {
			GameObject wall = wallList[k] as GameObject;
		 	float difference = playerReference.transform.position.y - wall.transform.position.y;
		 	if (difference > 0.05f && difference < 1) {
		 		(wall.transform.Find("mid").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = false;
		 		(wall.transform.Find("top").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = false;
		 		// midEnd and topEnd are toggled only when a lowEnd child exists.
		 		if (wall.transform.Find("lowEnd") != null) {
		 			(wall.transform.Find("midEnd").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = false;
		 			(wall.transform.Find("topEnd").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = false;
		 		}
		 		for (int q = 0; q < wall.transform.childCount; q++) if (wall.transform.GetChild(q).tag == "detail") (wall.transform.GetChild(q).GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = false;
		 	}
		 	else {
		 		(wall.transform.Find("mid").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
		 		(wall.transform.Find("top").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
		 		if (wall.transform.Find("lowEnd") != null) {
		 			(wall.transform.Find("midEnd").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
		 			(wall.transform.Find("topEnd").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
		 		}
		 		for (int n = 0; n < wall.transform.childCount; n++) if (wall.transform.GetChild(n).tag == "detail") (wall.transform.GetChild(n).GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
		 	}
		}
		
		// Sorting runs on every call, but the loop below uses the order only once.
		SortChildList();
		
		// Set Layers
		if (bFirstPass == false) {
			// Index j becomes sortingOrder 1 + j, so earlier entries, which have higher y, draw
			// beneath later ones within a sorting layer. z is zeroed so that depth comes from
			// sortingOrder.
			for (int j = 0; j < childList.length; j++) {
				GameObject go = childList[j] as GameObject;
				// Props are ordered through their child named prop rather than through the root
				// object.
				if (go.tag == "prop" || go.tag == "nonVisionBlockerProp") {
					Vector3 newZs = go.transform.Find("prop").position;
					newZs.z = 0;
					go.transform.Find("prop").position = newZs; 
					(go.transform.Find("prop").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 1 + j;
				}
				else if (go.tag == "player") (go.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 1+j;
				else {
					// Other entries set the root's order if it has a SpriteRenderer, then give
					// each direct child with a SpriteRenderer the same order and z 0.
					Vector3 newZ = go.transform.position;
					newZ.z = 0;
					go.transform.position = newZ; 
					if (go.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer != null) (go.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 1 + j;
				
					// doors seem to need special love	
					for (int m = 0; m < go.transform.childCount; m++) if (go.transform.GetChild(m).GetComponent(typeof(SpriteRenderer)) as SpriteRenderer != null) {
						Vector3 newZs2 = go.transform.GetChild(m).position;
						newZs2.z = 0;
						go.transform.GetChild(m).position = newZs2; 
						(go.transform.GetChild(m).GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 1 + j;
					 }
				}
			}
			bFirstPass = true;
		}
	}
	
	/// <summary>
	/// Bubble sort that repeats passes until one makes no swap, leaving childList in descending y;
	/// equal values never swap. Enemies and the player are compared 0.3 units lower than their
	/// position. An enemy at y 1.2 moves before a wall at 0.8 because 0.9 &gt; 0.8, but at y 1.0 it
	/// stays after it since 0.7 does not exceed 0.8.
	/// </summary>
	public virtual void SortChildList () {
		bool done = false;
		while (!done) {
			done = true;
			for (int k = 1; k < childList.length; k++) {
				GameObject thisChild = childList[k] as GameObject;
				GameObject prevChild = childList[k-1] as GameObject;
			
				if (thisChild.tag == "enemy" || thisChild.tag == "player") {
					if (prevChild.tag == "enemy" || prevChild.tag == "player") {
						// Between two such characters the offsets cancel, so plain y decides the
						// order.
						if (thisChild.transform.position.y - 0.3f > prevChild.transform.position.y - 0.3f) {
							childList[k-1] = thisChild;
							childList[k] = prevChild;
							done = false;
						}
					}
					else {
						if (thisChild.transform.position.y - 0.3f > prevChild.transform.position.y) {
							childList[k-1] = thisChild;
							childList[k] = prevChild;
							done = false;
						}
					}
				}
				else {
					if (prevChild.tag == "enemy" || prevChild.tag == "player") {
						if (thisChild.transform.position.y > prevChild.transform.position.y - 0.3f) {
							childList[k-1] = thisChild;
							childList[k] = prevChild;
							done = false;
						}
					}
					else {
						if (thisChild.transform.position.y > prevChild.transform.position.y) {
							childList[k-1] = thisChild;
							childList[k] = prevChild;
							done = false;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Euclidean distance in the xy plane. Vector3 arguments lose z when converted to Vector2, so
	/// (0,0,5) and (0.3,0.4,0) are 0.5 apart.
	/// </summary>
	public virtual float checkScalarDistance (Vector2 character1, Vector2 character2) {
		// This function takes two positions and returns the distance between them

		float dstX = character1.x - character2.x;
		float dstY = character1.y - character2.y;
		return Mathf.Sqrt((dstX * dstX) + (dstY * dstY));
	}
	
	
}
