/*
 * Runs a level sequence in which puzzle areas are spawned from prefabs, the player object is
 * reparented into whichever area is current, and the main camera follows, pans and scrolls around
 * it. Start pauses everything and parks the camera. BeginGame parents the camera under the player
 * and sets waypoint 1. StartGame swaps the intro areas for the first puzzles, and SetWaypoint then
 * moves through waypoints 2 to 15, switching from one area to the next. Every frame Update pins
 * the camera's depth, drives edge scrolling or a 180-frame pan, and rebuilds sprite sorting orders
 * from nearby objects sorted by height. Areas are found by their instantiated names ending in
 * "(Clone)", so the prefab names are part of how this code finds them.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class GameController : MonoBehaviour {

	/// <summary>
	/// Prefabs indexed by ResetAllPuzzles as waypoint ID minus one, so waypoint 1 uses element 0
	/// and waypoint 15 uses element 14. StartGame also spawns elements 3 and 8, and every reset
	/// case needs at least 15 entries.
	/// </summary>
	public GameObject[] PossiblePuzzleList;
	/// <summary>
	/// Found by name in Start and used from then on. Its parent is the current puzzle area, which
	/// PauseGame and UnPauseGame use to reach that area's Puzzle_Controller.
	/// </summary>
	private GameObject playerReference;
	/// <summary>
	/// Gates edge scrolling in Update. PanCamera clears it when locking, and ContinuePan restores
	/// it only while bCameraLocked is false.
	/// </summary>
	public bool bCameraEnabled;
	/// <summary>
	/// Start sets it true, so edge scrolling stays off and a finished pan does not re-enable
	/// scrolling until BeginGame clears it.
	/// </summary>
	public bool bCameraLocked;

	// Camera Variables
	private float fScrollSpeed;
	/// <summary>
	/// Starts at 0, which matches no waypoint, so the first SetWaypoint(1) is not skipped by the
	/// early return.
	/// </summary>
	private int currentWaypointID;
	/// <summary>
	/// While true, Update calls ContinuePan each frame. Any edge scroll clears it, which abandons
	/// the pan partway.
	/// </summary>
	private bool bPanning;
	/// <summary>
	/// Pan destination in world x/y only; the camera's z is set separately.
	/// </summary>
	private Vector2 panTarget;
	/// <summary>
	/// Per-frame step, one 180th of the distance from originPoint to panTarget.
	/// </summary>
	private Vector2 panAmount;
	/// <summary>
	/// Frames elapsed in the current pan; the pan ends when this reaches 180.
	/// </summary>
	private int iPanInterval;
	/// <summary>
	/// Camera x/y at the moment the pan began.
	/// </summary>
	private Vector2 originPoint;

	/// <summary>
	/// Rebuilt every frame by BubbleSortObjects and ordered from highest to lowest y. An object's
	/// index here sets its sortingOrder in DepthSort.
	/// </summary>
	Array objectList;
	public Sprite abilityIndicator;
	
	// Use this for initialization
	public virtual void Start () {
		// The camera is not yet a child of the player, so the UI is reached through a global Find
		// on "Main Camera" rather than through the player, as UnPauseGame does.
		playerReference = GameObject.Find("Player_Character");
		// Pauses the player, the UI and any area the player is already parented under, before
		// BeginGame hands over control.
		PauseGame();
		fScrollSpeed = 3;
		bCameraEnabled = false;
		bCameraLocked = true;

		// localPosition returns a copy of a Vector3 struct, so each axis is changed on a local and
		// written back. Setting x and y in two read-modify-write passes has the same effect as
		// doing it in one.
		Vector3 cameraPosition = GameObject.Find("Main Camera").transform.localPosition;
		cameraPosition.x = 13.9f;
		GameObject.Find("Main Camera").transform.localPosition = cameraPosition;
		cameraPosition = GameObject.Find("Main Camera").transform.localPosition;
		cameraPosition.y = -7.15f;
		GameObject.Find("Main Camera").transform.localPosition = cameraPosition;
		((UI_Controller)GameObject.Find("Main Camera").transform.Find("UIController").GetComponent("UI_Controller")).HideUI();
	}
	
	
	/// <summary>
	/// Forcing z to -10 at the start of every frame keeps the camera at a fixed depth from sprites
	/// that DepthSort sets to z 0. While a pan is active, ContinuePan runs later in the same frame
	/// and overrides this with -10.2.
	/// </summary>
	public virtual void Update () {
		Vector3 cameraPosition = GameObject.Find("Main Camera").transform.position;
		cameraPosition.z = -10;
		GameObject.Find("Main Camera").transform.position = cameraPosition;
		// Edge scrolling runs only when enabled and unlocked. A pan in progress does not stop it,
		// but scrolling cancels the pan.
		if(bCameraEnabled == true && !bCameraLocked)
			CameraControls();
		if(bPanning == true)
			ContinuePan();
		// Sorting runs after the camera moves, so PopulateObjectList measures distances from this
		// frame's camera position.
		DepthSort();
	}

	/// <summary>
	/// Hands control to the player. The camera jumps to a fixed point, the player is placed under
	/// IntroArea(Clone), and the camera becomes the player's child so that it follows. Both camera
	/// flags are opened before UnPauseGame, which looks up the UI through the player's "Main
	/// Camera" child and so depends on the reparenting just before it. SetWaypoint(1) then starts
	/// the intro area and begins a locked pan, which clears bCameraEnabled again until the pan
	/// finishes.
	/// </summary>
	public virtual void BeginGame(){
		//pass the transform into the player object
		GameObject.Find("Main Camera").transform.position = new Vector2(1.2f, -1.2f);
		playerReference.transform.parent = GameObject.Find("IntroArea(Clone)").transform;
		GameObject.Find("Main Camera").transform.parent = playerReference.transform;
		bCameraEnabled = true;
		bCameraLocked = false;
		UnPauseGame();
		SetWaypoint(1);
	}
	
	/// <summary>
	/// Leaves the intro. The player, and with it the camera, is detached first, because destroying
	/// a GameObject also destroys its children. IntroArea3 is ended and deactivated before it is
	/// destroyed. The two new instances use the same prefabs and positions as ResetAllPuzzles cases
	/// 4 and 9. The player stays unparented until a later SetWaypoint or ResetAllPuzzles attaches
	/// it.
	/// </summary>
	public virtual void StartGame(){
		playerReference.transform.parent = null;
		((Puzzle_Controller)GameObject.Find("IntroArea3(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
		((Puzzle_Controller)GameObject.Find("IntroArea3(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
		Object.Destroy(GameObject.Find("IntroArea3(Clone)"));
		Object.Destroy(GameObject.Find("IntroArea(Clone)"));
		Object.Instantiate(PossiblePuzzleList[3], new Vector2(-24.8f, 5.31f), transform.rotation);
		Object.Instantiate(PossiblePuzzleList[8], new Vector2(0, 0), transform.rotation);
		((UI_Controller)GameObject.Find("Main Camera").transform.Find("UIController").GetComponent("UI_Controller")).ShowUI();
	}
	
	/// <summary>
	/// Pauses the player, then the area the player is parented under (if any), then the UI. The UI
	/// is found globally here, so this works both before and after the camera is moved under the
	/// player.
	/// </summary>
	public virtual void PauseGame(){
		((Player_Controller)playerReference.GetComponent("Player_Controller")).Pause();
		if(playerReference.gameObject.transform.parent != null)
			((Puzzle_Controller)playerReference.gameObject.transform.parent.GetComponent("Puzzle_Controller")).PauseGame();
		((UI_Controller)GameObject.Find("Main Camera").transform.Find("UIController").GetComponent("UI_Controller")).Pause();
	}
	
	/// <summary>
	/// Mirrors PauseGame, except that the UI is reached through the player's "Main Camera" child.
	/// This only works once BeginGame has parented the camera to the player.
	/// </summary>
	public virtual void UnPauseGame(){
		((Player_Controller)playerReference.GetComponent("Player_Controller")).UnPause();
		if(playerReference.gameObject.transform.parent != null)
			((Puzzle_Controller)playerReference.gameObject.transform.parent.GetComponent("Puzzle_Controller")).UnPauseGame();
		((UI_Controller)playerReference.transform.Find("Main Camera").transform.Find("UIController").GetComponent("UI_Controller")).UnPause();
	}

	/// <summary>
	/// Scrolls the camera when the mouse is within 20 pixels of a screen edge, at fScrollSpeed
	/// world units per second, while the camera is within 3 units of the player on that axis.
	/// Horizontal and vertical are tested independently, so a corner moves both. At 3 units per
	/// second and 60 frames per second, each frame moves 0.05 units. The 3-unit limit is tested
	/// before the move, so the camera can pass it by up to one step.
	/// </summary>
	public virtual void CameraControls(){
		Vector3 mousePosition = Input.mousePosition;
		GameObject mainCamera = GameObject.Find("Main Camera");
		Vector3 cameraPosition;
		float newValue;
		if(mousePosition.x < 20 && mainCamera.transform.position.x > playerReference.transform.position.x - 3)
		{
			newValue = mainCamera.transform.position.x - (fScrollSpeed * Time.deltaTime);
			cameraPosition = mainCamera.transform.position;
			cameraPosition.x = newValue;
			mainCamera.transform.position = cameraPosition;
			// Manual scrolling cancels any pan in progress and leaves the camera where the user
			// moved it.
			bPanning = false;
		}
		else if(Screen.width - mousePosition.x < 20 && mainCamera.transform.position.x < playerReference.transform.position.x + 3)
		{
			newValue = mainCamera.transform.position.x + (fScrollSpeed * Time.deltaTime);
			cameraPosition = mainCamera.transform.position;
			cameraPosition.x = newValue;
			mainCamera.transform.position = cameraPosition;
			bPanning = false;
		}
		if(mousePosition.y < 20 && mainCamera.transform.position.y > playerReference.transform.position.y - 3)
		{
			newValue = mainCamera.transform.position.y - (fScrollSpeed * Time.deltaTime);
			cameraPosition = mainCamera.transform.position;
			cameraPosition.y = newValue;
			mainCamera.transform.position = cameraPosition;
			bPanning = false;
		}
		else if(Screen.height - mousePosition.y < 20 && mainCamera.transform.position.y < playerReference.transform.position.y + 3)
		{
			newValue = mainCamera.transform.position.y + (fScrollSpeed * Time.deltaTime);
			cameraPosition = mainCamera.transform.position;
			cameraPosition.y = newValue;
			mainCamera.transform.position = cameraPosition;
			bPanning = false;
		}
	}
	
	public virtual void PanCamera(Vector3 targetPosition, bool @lock){
		GameObject mainCamera = GameObject.Find("Main Camera");
		if(@lock == true)
		{
			bCameraEnabled = false;
			((Player_Controller)playerReference.GetComponent("Player_Controller")).bMovementEnabled = false;
		}
		
		// Activate Panning Behavior
		bPanning = true;
		
		panTarget = new Vector2(0, 0);
		panTarget.x = targetPosition.x;
		panTarget.y = targetPosition.y;
		
		originPoint = new Vector2(0, 0);
		originPoint.x = mainCamera.transform.position.x;
		originPoint.y = mainCamera.transform.position.y;
		
		panAmount = panTarget - originPoint;
		// Divides by the same 180 that ContinuePan counts to, so the summed steps equal the full
		// distance.
		panAmount /= 180;
		iPanInterval = 0;
	}
	
	/// <summary>
	/// Advances one step per call. The count is in frames rather than time, so the pan lasts 3
	/// seconds only at 60 frames per second.
	/// </summary>
	public virtual void ContinuePan(){
		GameObject mainCamera = GameObject.Find("Main Camera");
		mainCamera.transform.position = mainCamera.transform.position + (Vector3)panAmount;
		Vector3 cameraPosition = mainCamera.transform.position;
		// Overrides the -10 set earlier in Update on every frame of a pan.
		cameraPosition.z = -10.2f;
		mainCamera.transform.position = cameraPosition;
		iPanInterval++;
		
		// Pause until 3 seconds (180 frames/60fps) have elapsed
		if(iPanInterval == 180)
		{
			// Runs whenever scrolling is off when a pan ends, which includes every locked pan.
			// Player movement is turned back on even while bCameraLocked keeps scrolling off.
			if(!bCameraEnabled)
			{
				// re-enable camera controls unless they are locked, in which case maintain a locked camera
				if(!bCameraLocked)
					bCameraEnabled = true;
				
				((Player_Controller)playerReference.GetComponent("Player_Controller")).bMovementEnabled = true;
			}
			
			bPanning = false;
		}
	}
	
	/// <summary>
	/// Rebuilds the area for waypoint ID. It destroys the current instance, spawns a fresh copy of
	/// PossiblePuzzleList[ID - 1] at that area's fixed position, parents the player to it, starts
	/// it, and returns the x/y of its "CheckPoint" child. The player is detached first so it is not
	/// destroyed with the old area. ID must be 1 to 15; any other value leaves currentPuzzle null,
	/// and the reparenting after the switch throws. Example: ID 5 destroys Puzzle02(Clone) and
	/// spawns element 4 at (-22.01, 3.59).
	/// </summary>
	public virtual Vector2 ResetAllPuzzles(int ID){
		GameObject currentPuzzle = null;
		playerReference.transform.parent = null;
		switch(ID)
		{
			case 1:
				Object.Destroy(GameObject.Find("IntroArea(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[0], new Vector2(0, 0), transform.rotation);
				break;
			case 2:
				Object.Destroy(GameObject.Find("IntroArea2(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[1], new Vector2(-0.93f, 1.872f), transform.rotation);				
				break;
			case 3:
				Object.Destroy(GameObject.Find("IntroArea3(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[2], new Vector2(-24.8f, 5.31f), transform.rotation);
				break;
			case 4:
				Object.Destroy(GameObject.Find("Puzzle01(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[3], new Vector2(-24.8f, 5.31f), transform.rotation);
				break;
			case 5:
				Object.Destroy(GameObject.Find("Puzzle02(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[4], new Vector2(-22.01f, 3.59f), transform.rotation);
				break;
			case 6:
				Object.Destroy(GameObject.Find("Puzzle03(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[5], new Vector2(-9.3f, 0.31f), transform.rotation);
				break;
			case 7:
				Object.Destroy(GameObject.Find("Puzzle04(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[6], new Vector2(-0.31f, -3.59f), transform.rotation);
				break;
			case 8:
				Object.Destroy(GameObject.Find("Puzzle05(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[7], new Vector2(5.58f, -2.496f), transform.rotation);
				break;
			case 9:
				// Removes IntroArea(Clone) if it exists, and otherwise Puzzle06(Clone). Either
				// way, element 8 is spawned at the origin.
				if(GameObject.Find("IntroArea(Clone)") != null)
					Object.Destroy(GameObject.Find("IntroArea(Clone)"));
				else
					Object.Destroy(GameObject.Find("Puzzle06(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[8], new Vector2(0, 0), transform.rotation);
				break;
			case 10:
				Object.Destroy(GameObject.Find("Puzzle07(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[9], new Vector2(1.86f, -0.624f), transform.rotation);
				break;
			case 11:
				Object.Destroy(GameObject.Find("Puzzle08(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[10], new Vector2(5.89f, 0.156f), transform.rotation);
				break;
			case 12:
				Object.Destroy(GameObject.Find("Puzzle09(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[11], new Vector2(8.37f, 0.16f), transform.rotation);
				break;
			case 13:
				Object.Destroy(GameObject.Find("Puzzle10(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[12], new Vector2(12.09f, 1.09f), transform.rotation);
				break;
			case 14:
				Object.Destroy(GameObject.Find("Puzzle11(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[13], new Vector2(12.09f, 2.652f), transform.rotation);
				break;
			case 15:
				Object.Destroy(GameObject.Find("Puzzle12(Clone)"));
				currentPuzzle = (GameObject)Instantiate(PossiblePuzzleList[14], new Vector2(8.68f, 3.744f), transform.rotation);
				break;
		}
	
		playerReference.transform.parent = currentPuzzle.transform;
		((Puzzle_Controller)currentPuzzle.GetComponent("Puzzle_Controller")).StartPuzzle();
		// Transform.position is a Vector3; converting it to the Vector2 return type drops z.
		return currentPuzzle.transform.Find("CheckPoint").position;
	}
	
	/// <summary>
	/// Jumps straight to a waypoint. StartGame clears the intro and spawns the first puzzles, and
	/// SetWaypoint switches areas and begins a locked pan. The player is then given the waypoint
	/// and an empty currentSpriteSet, and Death is called on it. The three steps after Death undo
	/// the pan's lock and cancel the pan, so control returns at once.
	/// </summary>
	public virtual void SkipToLevel(int ID){
		// destroy all objects in scene, go to that waypoint
		StartGame();
		SetWaypoint(ID);
		((Player_Controller)playerReference.GetComponent("Player_Controller")).waypointID = ID;
		((Player_Controller)playerReference.GetComponent("Player_Controller")).currentSpriteSet = "";
		((Player_Controller)playerReference.GetComponent("Player_Controller")).Death();
		bCameraEnabled = true;
		((Player_Controller)playerReference.GetComponent("Player_Controller")).bMovementEnabled = true;
		bPanning = false;
	}
	
	/// <summary>
	/// Moves the game to waypoint ID. Each case parents the player to the area for ID, starts that
	/// area, and pans the camera, locked, to the area's panPosition. Cases 2, 3 and 5 onward first
	/// deactivate the previous area and end it. Some cases also queue tutorial or story lines.
	/// Areas are found by name, so both the previous and the next area must already exist in the
	/// scene. Repeating the current ID returns early. An ID outside 1 to 15 matches no case but is
	/// still stored as current.
	/// </summary>
	public virtual void SetWaypoint(int ID){
		if(ID == currentWaypointID)
		{
			return;
		}
		switch(ID)
		{
			case 1: // STARTGAME STATE - This is the first scene
				playerReference.transform.parent = GameObject.Find("IntroArea(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("IntroArea(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
				{
					PanCamera(((Puzzle_Controller)GameObject.Find("IntroArea(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
					// Messages go to the UI in this order. They are dropped if the camera is not a
					// child of the player, which BeginGame has ensured by the time waypoint 1 is
					// set.
					DisplayUIMessage("Use Arrow Keys or 'Right Click' to move around...");
					DisplayUIMessage("Press Space or 'Left Click' to talk");
				}
				break;
			case 2: // BEGINGAME STATE - End of Session THOUGHTS, Begin Player Control
				((Puzzle_Controller)GameObject.Find("IntroArea(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("IntroArea2(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("IntroArea(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("IntroArea2(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("IntroArea2(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				
				break;
			case 3: // Level 1: GOTO GUARD EVENT
				((Puzzle_Controller)GameObject.Find("IntroArea2(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("IntroArea3(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("IntroArea2(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("IntroArea3(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("IntroArea3(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				break;
			// No previous area is ended here, since StartGame ends and destroys IntroArea3(Clone)
			// instead.
			case 4: // Level 1: CUT SCENE 1 - Change to Describe Surroundings BEGIN PLAYER CONTROL
				playerReference.transform.parent = GameObject.Find("Puzzle01(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle01(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
				{
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle01(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
					DisplayUIMessage("I'm ...alive? Cold...");
				}
				break;
			case 5: // Level 1: CUT SCENE 2 - Guards talking comes in, SEE GUARD HIDE EVENT LATER
				((Puzzle_Controller)GameObject.Find("Puzzle01(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle02(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle01(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle02(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
				{
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle02(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
					DisplayUIMessage("One of those Republican bastards!");
					DisplayUIMessage("I could walk right up behind him and rip him apart!");
					DisplayUIMessage("(Press V to toggle vision indicators)");
				}
				break;
			case 6: // Level 1: GUARDS GONE GOTO GUARD EXIT
				((Puzzle_Controller)GameObject.Find("Puzzle02(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle03(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle02(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle03(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
				{
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle03(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
					DisplayUIMessage("They're guarding the entrance to my Inn!");
					DisplayUIMessage("I'll have to find another way inside");
				}
				break;
			case 7: // Level 2: TUTORIAL TALK
				((Puzzle_Controller)GameObject.Find("Puzzle03(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle04(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle03(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle04(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
				{
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle04(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
					DisplayUIMessage("The Servant's entrance is around here");
					DisplayUIMessage("(Press Q to restart the current level)");
				}
				break;
			case 8: // GOTO DOOR
				((Puzzle_Controller)GameObject.Find("Puzzle04(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle05(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle04(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle05(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
				{
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle05(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
					DisplayUIMessage("All the doors out of the Kitchens are locked...");
					DisplayUIMessage("I bet that Officer has a key to one of these doors.");
				}
				break;
			case 9: // CUT SCENE GOTO STUDY
				((Puzzle_Controller)GameObject.Find("Puzzle05(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle06(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle05(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle06(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle06(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				break;
			case 10: // STATIC LEVEL - REST
				((Puzzle_Controller)GameObject.Find("Puzzle06(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle07(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle06(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle07(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle07(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				break;
			case 11: // BIG LEVEL
				((Puzzle_Controller)GameObject.Find("Puzzle07(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle08(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle07(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle08(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle08(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				break;
			case 12: // BIG-ISH LEVEL
				((Puzzle_Controller)GameObject.Find("Puzzle08(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle09(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle08(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle09(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle09(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				break;
			case 13: // DOBERMANN LEVEL
				((Puzzle_Controller)GameObject.Find("Puzzle09(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle10(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle09(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle10(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle10(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				break;
			case 14: // TALK TO LUDWIG LEVEL
				((Puzzle_Controller)GameObject.Find("Puzzle10(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle11(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle10(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle11(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle11(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				break;
			case 15: // TOWNSPEOPLE CUTSCENE
				((Puzzle_Controller)GameObject.Find("Puzzle11(Clone)").GetComponent("Puzzle_Controller")).bActive = false;
				playerReference.transform.parent = GameObject.Find("Puzzle12(Clone)").transform;
				((Puzzle_Controller)GameObject.Find("Puzzle11(Clone)").GetComponent("Puzzle_Controller")).EndPuzzle();
				((Puzzle_Controller)GameObject.Find("Puzzle12(Clone)").GetComponent("Puzzle_Controller")).StartPuzzle();
				if(ID != currentWaypointID)
					PanCamera(((Puzzle_Controller)GameObject.Find("Puzzle12(Clone)").GetComponent("Puzzle_Controller")).panPosition.transform.position, true);
				break;
		}
		// Stored after the switch, so the ID != currentWaypointID tests inside the cases compare
		// against the previous waypoint.
		currentWaypointID = ID;
	}
	
	/// <summary>
	/// Messages are silently dropped unless "Main Camera" is a direct child of the player, as it is
	/// from BeginGame on.
	/// </summary>
	public virtual void DisplayUIMessage(string Message){
		if(playerReference.transform.Find("Main Camera") != null)
			((UI_Controller)playerReference.transform.Find("Main Camera").transform.Find("UIController").GetComponent("UI_Controller")).ShowMessage(Message);
	}
	
	/// <summary>
	/// Reaches the UI through the player's "Main Camera" child, so it requires the camera to be
	/// parented under the player, as it is after BeginGame. The true argument is passed straight to
	/// ShowConversation.
	/// </summary>
	public virtual void StartConversation(Conversation speech){
		((UI_Controller)playerReference.transform.Find("Main Camera").transform.Find("UIController").GetComponent("UI_Controller")).ShowConversation(speech, true);
	}

	/// <summary>
	/// Turns the order from BubbleSortObjects into sprite sortingOrder values, two apart per
	/// object. Index i gets 1 + 2i for its base sprites and 2 + 2i for its "detail" children, and
	/// also for "door" children of non-props. An object's details therefore draw just above it and
	/// below the next object. Because the list runs from highest y to lowest, lower objects get
	/// higher numbers and draw in front. Example: objects at y 5 and y 2 get indices 0 and 1, so
	/// bases 1 and 3 and details 2 and 4.
	/// </summary>
	public virtual void DepthSort(){
		BubbleSortObjects();
		for(int i = 0; i < objectList.length; i++)
		{
			var currentObject = (GameObject)objectList[i]; 
			Vector3 position;
			// Props keep their root position; only their children that carry a SpriteRenderer are
			// moved to z 0 and ordered. A child tagged "detail" gets 2 + 2i, one named "prop" gets
			// 1 + 2i, and any other sprite child keeps its existing sortingOrder.
			if(currentObject.tag == "prop" || currentObject.tag == "nonVisionBlockerProp")
			{
				for(var j = 0; j < currentObject.transform.childCount; j++)
				{
					if(currentObject.transform.GetChild(j).GetComponent("SpriteRenderer") != null)
					{
						position = currentObject.transform.GetChild(j).position;
						position.z = 0;
						currentObject.transform.GetChild(j).position = position;
						if(currentObject.transform.GetChild(j).tag == "detail")
							((SpriteRenderer)currentObject.transform.GetChild(j).GetComponent("SpriteRenderer")).sortingOrder = 2 + (2 * i);
						if(currentObject.transform.GetChild(j).name == "prop")
							((SpriteRenderer)currentObject.transform.GetChild(j).GetComponent("SpriteRenderer")).sortingOrder = 1 + (2 * i);
					}
				}
			}
			else if(currentObject.tag == "player")
				((SpriteRenderer)currentObject.GetComponent("SpriteRenderer")).sortingOrder = 1 + (2 * i);
			else
			{
				// Everything else, enemies included, is moved to z 0 along with every sprite
				// child. Any child that is neither a detail nor a door shares the base order.
				position = currentObject.transform.position;
				position.z = 0;
				currentObject.transform.position = position;
				if(currentObject.GetComponent("SpriteRenderer") != null)
					((SpriteRenderer)currentObject.GetComponent("SpriteRenderer")).sortingOrder = 1 + (2 * i);
				for(var j = 0; j < currentObject.transform.childCount; j++)
				{
					if(currentObject.transform.GetChild(j).GetComponent("SpriteRenderer") != null)
					{
						position = currentObject.transform.GetChild(j).position;
						position.z = 0;
						currentObject.transform.GetChild(j).position = position;
						if(currentObject.transform.GetChild(j).tag == "detail" || currentObject.transform.GetChild(j).name == "door")
							((SpriteRenderer)currentObject.transform.GetChild(j).GetComponent("SpriteRenderer")).sortingOrder = 2 + (2 * i);
						else
							((SpriteRenderer)currentObject.transform.GetChild(j).GetComponent("SpriteRenderer")).sortingOrder = 1 + (2 * i);
					}
				}
				// Runs after the child loop, so an enemy's "targetIndicator" ends at order 1
				// whatever the loop gave it, which draws it beneath most sorted sprites. Every
				// enemy is expected to have this child with a SpriteRenderer.
				if(currentObject.tag == "enemy")
					((SpriteRenderer)currentObject.transform.Find("targetIndicator").gameObject.GetComponent("SpriteRenderer")).sortingOrder = 1;
			}
		}
	}

	/// <summary>
	/// Collects nearby objects from every area instance present, then bubble-sorts them by y,
	/// highest first, repeating passes until one makes no swap. All four tag branches apply the
	/// same y test, so tags do not change the order. Equal y values are never swapped, so ties keep
	/// their collection order: areas in the listed order, then each area's childList order.
	/// Example: y values [1, 4, 3] become [4, 1, 3] and then [4, 3, 1] in the first pass; the
	/// second pass makes no swap and stops.
	/// </summary>
	public virtual void BubbleSortObjects(){
		// A new Array on each call, so objects from destroyed or distant areas drop out.
		objectList = new Array();
		if(GameObject.Find("IntroArea(Clone)") != null) PopulateObjectList(GameObject.Find("IntroArea(Clone)"));
		if(GameObject.Find("IntroArea2(Clone)") != null) PopulateObjectList(GameObject.Find("IntroArea2(Clone)"));
		if(GameObject.Find("IntroArea3(Clone)") != null) PopulateObjectList(GameObject.Find("IntroArea3(Clone)"));
		if(GameObject.Find("Puzzle01(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle01(Clone)"));
		if(GameObject.Find("Puzzle02(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle02(Clone)"));
		if(GameObject.Find("Puzzle03(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle03(Clone)"));
		if(GameObject.Find("Puzzle04(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle04(Clone)"));
		if(GameObject.Find("Puzzle05(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle05(Clone)"));
		if(GameObject.Find("Puzzle06(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle06(Clone)"));
		if(GameObject.Find("Puzzle07(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle07(Clone)"));
		if(GameObject.Find("Puzzle08(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle08(Clone)"));
		if(GameObject.Find("Puzzle09(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle09(Clone)"));
		if(GameObject.Find("Puzzle10(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle10(Clone)"));
		if(GameObject.Find("Puzzle11(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle11(Clone)"));
		if(GameObject.Find("Puzzle12(Clone)") != null) PopulateObjectList(GameObject.Find("Puzzle12(Clone)"));
		var done = false;
		while(!done)
		{
			done = true;
			for(var i = 1; i < objectList.length; i++)
			{
				var temp1 = (GameObject)objectList[i];
				var temp2 = (GameObject)objectList[i-1];
				if(temp1.tag == "enemy" || temp1.tag == "player")
				{
					if(temp2.tag == "enemy" || temp2.tag == "player")
					{
						if( temp1.transform.position.y > temp2.transform.position.y)
						{
							objectList[i-1] = temp1;
							objectList[i] = temp2;
							done = false;
						}
					}
					else
					{
						if( temp1.transform.position.y > temp2.transform.position.y)
						{
							objectList[i-1] = temp1;
							objectList[i] = temp2;
							done = false;
						}
					}
				}
				else
				{
					if(temp2.tag == "enemy" || temp2.tag == "player")
					{
						if( temp1.transform.position.y > temp2.transform.position.y)
						{
							objectList[i-1] = temp1;
							objectList[i] = temp2;
							done = false;
						}
					}
					else
					{
						if( temp1.transform.position.y > temp2.transform.position.y)
						{
							objectList[i-1] = temp1;
							objectList[i] = temp2;
							done = false;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds to objectList those entries of the area's Puzzle_Controller childList that lie within
	/// 2.5 units of the camera. The whole area is skipped if its own position is 13 or more units
	/// away, and a null childList adds nothing. Distances use the camera's position with z set to
	/// 0, so objects at z 0 are measured in x/y only. Example: with the camera at (10, 0), an area
	/// at (0, 0) is 10 away and kept. A child at (12, 1) is about 2.24 away and added, while one at
	/// (13, 0) is 3 away and skipped.
	/// </summary>
	public virtual void PopulateObjectList(GameObject puzzle){
		var mainCameraPosition = GameObject.Find("Main Camera").transform.position;
		mainCameraPosition.z = 0;
		var distToCenter = (puzzle.transform.position - mainCameraPosition).magnitude;
		if(distToCenter >= 13 || distToCenter <= -13)
			return;
		var list = ((Puzzle_Controller)puzzle.GetComponent("Puzzle_Controller")).childList;
		if(list != null)
			for(var i = 0; i < list.length; i++)
			{
				var temp = (GameObject)list[i];
				var distToCenter2 = (temp.transform.position - mainCameraPosition).magnitude;
				if(distToCenter2 >= 2.5 || distToCenter2 <= -2.5)
					continue;
				objectList.Push(list[i]);
			}
	}
	
	/// <summary>
	/// Only "i1" is recognised; it is forwarded unchanged to the IntroHandler on the "IntroManager"
	/// object. Any other ID does nothing.
	/// </summary>
	public virtual void CinematicCollision(string cinematicID){
		switch(cinematicID)
		{
			case "i1":
				((IntroHandler)GameObject.Find("IntroManager").GetComponent("IntroHandler")).CinematicCollision(cinematicID);
				break;
		}
	}
}
