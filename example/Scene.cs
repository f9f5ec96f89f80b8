/*
 * Builds the whole game world in code: Build resets the Engine with the seed, then makes the
 * camera and its UI, the player, the intro manager, the start button, the sounds and the crow,
 * then three shared prefabs and fifteen puzzle prefabs, clones thirteen of them into place, and
 * last hands all fifteen to a new GameController. Puzzle gives each area its controller,
 * checkpoint and blocker; Enemy, Standing and Friend make characters; Tile, Line and LookAt make
 * the points they walk; Add fills each script's unset public fields. Order matters: Puzzle reads
 * the three prefab fields, Friend finds the player by name, and the shot target is found among
 * clones.
 */
using System.Reflection;
using UnityEngine;

// Builds in code what the Unity scene and prefabs held, as far as the scripts show it, with the game's own
// classes. Art is blank placeholder Sprites named after their field; public strings and arrays left unset are
// "" and empty, as Unity's serializer gives them. Positions are the ones the scripts move things to.
public static class Scene
{
	/// <summary>
	/// Shared by every Puzzle call, which copies them into its Puzzle_Controller; Build sets all
	/// three before it makes any puzzle, so no puzzle reads them while null.
	/// </summary>
	static GameObject waypointPrefab, reticlePrefab, bloodPrefab;

	public static void Build(int seed)
	{
		Engine.Reset(seed);

		// Main Camera with the UI the UI_Controller drives
		GameObject mainCamera = Make("Main Camera", null, 0, 0, "MainCamera");
		mainCamera.AddComponent<Camera>();
		// The UI objects are children of the camera, so they keep their local offsets from it
		// wherever it moves.
		GameObject uiObject = Make("UIController", mainCamera.transform, 0, 0);
		UI_Controller ui = Add<UI_Controller>(uiObject);
		// The message and its outline share one spot, as does each conversation field with its
		// backing, at x -1 and 1.
		ui.MessageField = Text("MessageField", uiObject, 0, -1.6f);
		ui.MessageOutline = Text("MessageOutline", uiObject, 0, -1.6f);
		ui.conversationField1 = Text("conversationField1", uiObject, -1, 1.4f);
		ui.conversationField2 = Text("conversationField2", uiObject, 1, 1.4f);
		ui.conversationBacking1 = Text("conversationBacking1", uiObject, -1, 1.4f);
		ui.conversationBacking2 = Text("conversationBacking2", uiObject, 1, 1.4f);
		// UIBack, UIBlood and UISkin are stacked at one spot with UIEye 0.2 above; UISkin and BG
		// get no UI_Controller field and are reached by name, as the tests do with UISkin and
		// UIBlood.
		ui.UIBack = Picture("UIBack", uiObject, -2.2f, -1.5f);
		ui.UIBlood = Picture("UIBlood", uiObject, -2.2f, -1.5f);
		ui.UIEye = Picture("UIEye", uiObject, -2.2f, -1.3f);
		Picture("UISkin", uiObject, -2.2f, -1.5f);
		Picture("BG", uiObject, 0, -1.6f);
		// The two speech bubbles have no parent, so they do not move with the camera.
		ui.conversationBubble1 = Picture(Make("conversationBubble1", null, 0, 0));
		ui.conversationBubble2 = Picture(Make("conversationBubble2", null, 0, 0));

		// The player, where BeginGame puts the camera
		GameObject player = Make("Player_Character", null, 1.2f, -1.2f, "Player");
		Picture(player);
		player.AddComponent<Animator>();
		Player_Controller playerController = Add<Player_Controller>(player);
		// Ball reads the owner's tag, set to Player by Make above, so this ball gets the Player
		// tag and the larger 0.05 radius.
		playerController.collisionBall = Ball(player);
		playerController.abilityIcon = Picture("abilityIcon", player, 0.15f, 0.3f);

		GameObject introManager = Make("IntroManager", null, 0, 0);
		IntroHandler intro = Add<IntroHandler>(introManager);
		intro.BlackScreen = Picture("BlackScreen", introManager, 0, 0);
		intro.title = Picture("title", introManager, 0, 0);

		// The start button, where GameController.Start puts the camera
		GameObject startButton = Make("startButton", null, 13.9f, -7.15f);
		Picture(startButton);
		Box(startButton, 1, 0.4f);
		// Add fills the unset defaultSprite with a placeholder named defaultSprite, which then
		// replaces the one Picture gave the button just above.
		startButton.GetComponent<SpriteRenderer>().sprite = Add<MenuStartBtn>(startButton).defaultSprite;
		Picture("startText", startButton, 0, 0);

		GameObject sound = Make("SoundEffectController", null, 0, 0);
		SoundEffectController soundController = Add<SoundEffectController>(sound);
		// Each sound player gets its own AudioSource; the Shooting test looks across both for one
		// playing musketShot.
		soundController.soundPlayers = new GameObject[] { Make("soundPlayer1", sound.transform, 0, 0), Make("soundPlayer2", sound.transform, 0, 0) };
		foreach (GameObject soundPlayer in soundController.soundPlayers) soundPlayer.AddComponent<AudioSource>();
		soundController.musketShot = new AudioClip("musketShot", 1.5f);
		soundController.doorOpening = new AudioClip("doorOpening", 1);

		GameObject crow = Make("Crow", null, 2, -1.6f);
		Picture(crow);
		Animator crowAnimator = crow.AddComponent<Animator>();
		// Each of the crow's two flight animations gets an event that calls Destroy at time 1.
		crowAnimator.AddEvent("Crow Flight North", 1, "Destroy");
		crowAnimator.AddEvent("Crow Flight South", 1, "Destroy");
		Add<BirdController>(crow);

		// Prefabs: the tile the abilities drop, the reticle, the blood, and the fifteen puzzles
		waypointPrefab = Prefab(Tile(null, 0, 0, 0));
		reticlePrefab = Prefab(Make("targetingReticle", null, 0, 0));
		Picture(reticlePrefab);
		Add<targetingReticleHandler>(reticlePrefab);
		bloodPrefab = Prefab(Make("blood", null, 0, 0, "detail"));
		Picture(bloodPrefab);
		// Index i holds the puzzle whose CheckPoint gets PuzzleID i + 1, so IntroArea is 1 and
		// Puzzle12 is 15; Puzzle06 and Puzzle12 hold only what Puzzle gives them.
		GameObject[] puzzles = {
			IntroArea(), IntroArea2(), IntroArea3(), Puzzle01(), Puzzle02(), Puzzle03(), Puzzle04(), Puzzle05(),
			Puzzle(Prefab(Make("Puzzle06", null, 0, 0)), 9), Puzzle07(), Puzzle08(), Puzzle09(), Puzzle10(), Puzzle11(), Puzzle(Prefab(Make("Puzzle12", null, 0, 0)), 15) };
		// places[i] is where the clone of puzzles[i] goes; entries 3 and 8 are not read by the
		// loop below.
		Vector2[] places = {
			new Vector2(0, 0), new Vector2(-0.93f, 1.872f), new Vector2(-24.8f, 5.31f), new Vector2(-24.8f, 5.31f), new Vector2(-22.01f, 3.59f),
			new Vector2(-9.3f, 0.31f), new Vector2(-0.31f, -3.59f), new Vector2(5.58f, -2.496f), new Vector2(0, 0), new Vector2(1.86f, -0.624f),
			new Vector2(5.89f, 0.156f), new Vector2(8.37f, 0.16f), new Vector2(12.09f, 1.09f), new Vector2(12.09f, 2.652f), new Vector2(8.68f, 3.744f) };
		// Every puzzle but Puzzle01 (index 3) and Puzzle06 (index 8) is cloned here; the clones
		// are named with (Clone) appended, which the Find below and the tests rely on.
		for (int i = 0; i < puzzles.Length; i++)
			if (i != 3 && i != 8) Object.Instantiate(puzzles[i], places[i], Quaternion.identity);
		// In the scene the killer's shot is aimed at Marceau, in another area: a reference no prefab can hold
		((PathfindingTileHandler)GameObject.Find("IntroArea2(Clone)").transform.Find("shootingPoint").GetComponent(typeof(PathfindingTileHandler))).shootTarget = GameObject.Find("Marceau");

		GameObject gameController = Make("GameController", null, 0, 0);
		// Made last, once the player, UI and every clone exist; it gets all fifteen prefabs, the
		// two not cloned here among them.
		Add<GameController>(gameController).PossiblePuzzleList = puzzles;
	}

	// The inn: the four friends, the locked door out, the cinematic collider and a shadow
	static GameObject IntroArea()
	{
		// The pan point (1.2, -0.9) lies inside the room the walls below enclose; the re-entry
		// blocker goes to (0.3, -0.3).
		GameObject area = Puzzle(Prefab(Make("IntroArea", null, 0, 0)), 1, 1.2f, -0.9f, 0.3f, -0.3f);
		// Marceau stands below the door at (1.2, -0.3); the four tiles at x 1.2 lead from y -0.45
		// up through the door to 0.3, and his PatrolPath2 ends at (0.95, 0.3) beyond it.
		EnemyController marceau = Friend(area, "Marceau", 1.2f, -0.7f,
			Talk("Sebastien! Quite a crowd tonight.", "It's a good night for the Inn, Marceau."));
		Line(area, 0, 1.2f, -0.45f, 1.2f, -0.2f, 1.2f, 0.05f, 1.2f, 0.3f);
		marceau.PatrolPath2 = new GameObject[] { Tile(area, 0.95f, 0.3f, -1) };
		EnemyController marie = Friend(area, "Marie", 1.2f, -1.7f,
			Talk("You look tired, Sebastien.", "Busy night. I'll rest when it's over."),
			Talk("Didier went to fetch more wine from the cellar.", "Tell him not to drink it all on the way."));
		// Her one tile at x 1.45 lies between her spot at 1.2 and her PatrolPath2 end at 1.7.
		marie.sweeping = true;
		Line(area, 0, 1.45f, -1.7f);
		marie.PatrolPath2 = new GameObject[] { Tile(area, 1.7f, -1.7f, -1) };
		Friend(area, "Didier", 0.7f, -1.7f, Talk("Another round, Sebastien?", "Not while I'm working, Didier."));
		// The object keeps the name Loup_Bartender, which the tests find it by, while its charName
		// is changed to Loup below.
		Friend(area, "Loup_Bartender", 0.7f, -1.2f,
			Talk("Try this, my own brew.", "Just the one, Loup."),
			Talk("Go on, one more. It's stronger than it looks!", "If you insist..."));
		((EnemyController)area.transform.Find("Loup_Bartender").GetComponent(typeof(EnemyController))).charName = "Loup";

		// The door starts locked; IntroStory expects RequiresKey false once the friends' talks are
		// done.
		GameObject door = Door(area, "introDoor1", 1.2f, -0.3f);
		((DoorController)door.GetComponent(typeof(DoorController))).RequiresKey = true;
		// Trigger i1 sits 0.3 above the door on layer 2, with a 0.4 by 0.1 box across the way out.
		GameObject cinematic = Make("i1", area.transform, 1.2f, 0, "Untagged", 2);
		Box(cinematic, 0.4f, 0.1f);
		CinematicColliderHandler handler = Add<CinematicColliderHandler>(cinematic);
		handler.cinematicID = "i1";
		handler.playerActivated = true;
		Box(Make("shadow", area.transform, 0.6f, -0.9f, "shadow", 2), 0.3f, 0.2f);
		// the inn's walls: the way out is the door, with room for the player beside its low blocker only when it is open
		Wall(area, 0.35f, -1.15f, 0.1f, 1.8f);
		Wall(area, 2.3f, -1.15f, 0.1f, 1.8f);
		Wall(area, 1.325f, -2.05f, 2.05f, 0.1f);
		Wall(area, 0.73f, -0.3f, 0.76f, 0.1f);
		Wall(area, 1.795f, -0.3f, 1.01f, 0.1f);
		return area;
	}

	// Outside the inn: the officer and Marceau's killer
	static GameObject IntroArea2()
	{
		GameObject area = Puzzle(Prefab(Make("IntroArea2", null, 0, 0)), 2);
		// The killer starts on the first of three tiles running down x 2.83; his PatrolPath2 is
		// the last of them (y -0.372), then the shooting point at (2.53, -0.672).
		EnemyController killer = Standing(area, "MarceausKiller", 2.83f, 0.128f, 0.3f, 0.15f, 0, "Guard");
		Animator animator = (Animator)killer.GetComponent(typeof(Animator));
		// Each of the eight attack animations calls PlayGunshot at 0.3 and FinishShooting at 1;
		// the Shooting test hears musketShot soon after the attack starts and sees him back in
		// behaviour 3.
		foreach (string direction in new string[] { "NorthWest", "North", "NorthEast", "East", "SouthEast", "South", "SouthWest", "West" })
		{
			animator.AddEvent("Attack " + direction, 0.3f, "PlayGunshot");
			animator.AddEvent("Attack " + direction, 1, "FinishShooting");
		}
		GameObject shootingTile = Line(area, 0, 2.83f, 0.128f, 2.83f, -0.122f, 2.83f, -0.372f);
		GameObject shootingPoint = LookAt(area, 2.53f, -0.672f, -1);
		// Named so Build can find it in the IntroArea2 clone and set its shootTarget to Marceau.
		shootingPoint.name = "shootingPoint";
		((PathfindingTileHandler)shootingPoint.GetComponent(typeof(PathfindingTileHandler))).bShooting = true;
		killer.PatrolPath2 = new GameObject[] { shootingTile, shootingPoint };

		// The officer walks two tiles east along y 0.528 and ends on a third at x 3.73.
		EnemyController officer = Standing(area, "Jean Babtiste", 3.23f, 0.528f, 0.3f, 0.15f, 0, "Guard");
		Line(area, 0, 3.23f, 0.528f, 3.48f, 0.528f);
		officer.PatrolPath2 = new GameObject[] { Tile(area, 3.73f, 0.528f, -1) };
		return area;
	}

	static GameObject IntroArea3()
	{
		GameObject area = Puzzle(Prefab(Make("IntroArea3", null, 0, 0)), 3);
		// The guard looks 0.3 down with facing 5 and walks west: his own tile, one at x -0.25,
		// then PatrolPath2's end at -0.5.
		EnemyController guard = Standing(area, "Republican Guard", 0, -1.4f, 0, -0.3f, 5, "Guard");
		Line(area, 0, 0, -1.4f, -0.25f, -1.4f);
		guard.PatrolPath2 = new GameObject[] { Tile(area, -0.5f, -1.4f, -1) };
		return area;
	}

	static GameObject Puzzle01()
	{
		// Its re-entry blocker sits at (2.39, -1.52) instead of the default (-0.5, 0.5).
		GameObject area = Puzzle(Prefab(Make("Puzzle01", null, 0, 0)), 4, 0, 0, 2.39f, -1.52f);
		Line(area, 0, 0.4f, -0.4f, 0.65f, -0.4f);
		return area;
	}

	// A guard with his back to the way in; the tiles come in a tileArea
	static GameObject Puzzle02()
	{
		GameObject area = Puzzle(Prefab(Make("Puzzle02", null, 0, 0)), 5);
		Standing(area, "Republican Guard", 0, -1.4f, 0, -0.3f, 5, "Guard");
		// The tiles are children of tileArea, not of the puzzle, because Line is given tileArea as
		// its parent.
		GameObject tileArea = Make("tileArea", area.transform, 0, 0, "tileArea");
		Add<TileAreaHandler>(tileArea);
		Line(tileArea, 0, -0.4f, -0.6f, -0.4f, -0.85f);
		return area;
	}

	// A sentry that faces the way in, and a wall that blocks his view of one side
	static GameObject Puzzle03()
	{
		GameObject area = Puzzle(Prefab(Make("Puzzle03", null, 0, 0)), 6);
		// The sentry looks up (0, 0.3) with facing 1, unlike the downward-looking guards with
		// facing 5; the wall at (0.5, -0.8) spans x 0.1 to 0.9.
		Standing(area, "Sentry", 0, -1.5f, 0, 0.3f, 1, "Guard");
		Wall(area, 0.5f, -0.8f, 0.8f, 0.1f);
		return area;
	}

	// A shouter to kill, a soldier to call over and a stubborn captain
	static GameObject Puzzle04()
	{
		GameObject area = Puzzle(Prefab(Make("Puzzle04", null, 0, 0)), 7);
		// Killing this Shout-type Sergeant is what gives the Disguise test the shout ability icon.
		Standing(area, "Sergeant", 0, -1.4f, 0, -0.3f, 5, "Shout");
		Standing(area, "Soldier", 0.8f, -1.4f, 0, -0.3f, 5, "Guard");
		Standing(area, "Captain", -0.8f, -1.4f, 0, -0.3f, 5, "Guard").traits = new string[] { "stubborn" };
		Standing(area, "Corporal", -0.4f, -1.7f, 0, -0.3f, 5, "Guard");
		// The tiles run from the Captain's spot up to y -1.1, east to x 0.8 and down to the
		// Soldier's spot; the Corporal's spot (-0.4, -1.7) gets none, and CallOverAbility expects
		// him to be refused as unable to get there.
		Line(area, 0, -0.8f, -1.4f, -0.8f, -1.1f, -0.6f, -1.1f, -0.4f, -1.1f, -0.2f, -1.1f, 0, -1.1f, 0.2f, -1.1f, 0.4f, -1.1f, 0.6f, -1.1f, 0.8f, -1.1f, 0.8f, -1.4f);
		return area;
	}

	// The officer with the key to the kitchen door
	static GameObject Puzzle05()
	{
		GameObject area = Puzzle(Prefab(Make("Puzzle05", null, 0, 0)), 8);
		EnemyController officer = Standing(area, "Officer", 0, -1.4f, 0, -0.3f, 5, "Guard");
		// The key he carries and the locked door it is for are linked through unlockDoor.
		officer.inventory = new string[] { "key" };
		officer.unlockDoor = Door(area, "kitchenDoor", 0.5f, 0);
		((DoorController)officer.unlockDoor.GetComponent(typeof(DoorController))).RequiresKey = true;
		return area;
	}


	// A seductress to kill, a soldier to send away and the tiles to send him to
	static GameObject Puzzle07()
	{
		// all 1.5 to the right of the puzzle's origin, which lies in the inn
		GameObject area = Puzzle(Prefab(Make("Puzzle07", null, 0, 0)), 10, 1.5f, 0, 1, 0.5f);
		// Moved so the CheckPoint shares the 1.5 offset; tests measure from it, so (0.8, -0.6)
		// from it is local (2.3, -0.6), the last tile of the Line below.
		area.transform.Find("CheckPoint").localPosition = new Vector3(1.5f, 0, 0);
		Standing(area, "Madame", 1.5f, -1.4f, 0, -0.3f, 5, "Seduce");
		Standing(area, "Soldier", 2.3f, -1.1f, 0, -0.3f, 5, "Guard");
		Line(area, 0, 2.3f, -1.1f, 2.3f, -0.85f, 2.3f, -0.6f);
		return area;
	}

	// A bartender to kill and a lovelorn soldier to drug
	static GameObject Puzzle08()
	{
		GameObject area = Puzzle(Prefab(Make("Puzzle08", null, 0, 0)), 11);
		Standing(area, "Barkeep", 0, -1.4f, 0, -0.3f, 5, "Bartender");
		// The lovelorn trait is the status DrinkAbility sees once the drugged soldier wakes.
		Standing(area, "Soldier", 0.8f, -1.2f, 0, -0.3f, 5, "Guard").traits = new string[] { "lovelorn" };
		return area;
	}

	static GameObject Puzzle11()
	{
		GameObject area = Puzzle(Prefab(Make("Puzzle11", null, 0, 0)), 14);
		// The only character is of type Innocent; the Killing test expects killing it to remove
		// this puzzle's clone.
		Standing(area, "Villager", 0, -1.4f, 0, -0.3f, 5, "Innocent");
		return area;
	}

	static GameObject Puzzle09()
	{
		GameObject area = Puzzle(Prefab(Make("Puzzle09", null, 0, 0)), 12);
		// The pause switch is a 0.1 by 0.3 box on layer 2 at x 0.35; Box returns the collider,
		// hence .gameObject.
		Add<PuzzlePauseSwitchHandler>(Box(Make("pauseSwitch", area.transform, 0.35f, 0, "Untagged", 2), 0.1f, 0.3f).gameObject);
		return area;
	}

	// A patrol around a wall: a wait, a look-out with a drink, and a tile that makes a watcher turn
	static GameObject Puzzle10()
	{
		GameObject area = Puzzle(Prefab(Make("Puzzle10", null, 0, 0)), 13);
		// The wall's blocker spans y -2.1 to -1.5 at x 0.
		Wall(area, 0, -1.8f, 0.1f, 0.6f);
		GameObject[,] grid = new GameObject[5, 5];
		// grid[i, j] sits at x -0.5 + 0.25i, y -1.3 - 0.25j, each waiting 30; column i = 2 is x 0,
		// where only rows 0 and 4 (y -1.3 and -2.3) are made, above and below the wall, and the
		// three others stay null.
		for (int i = 0; i < 5; i++)
			for (int j = 0; j < 5; j++)
				if (i != 2 || j == 0 || j == 4) grid[i, j] = Tile(area, -0.5f + 0.25f * i, -1.3f - 0.25f * j, 30);
		// one tile each side of the wall, nearer each other than 0.4: only the wall keeps them apart
		Line(area, 30, -0.15f, -1.8f, 0.15f, -1.8f);
		// The watcher at (0.75, -2.3) looks right by (0.3, 0) with facing 7.
		EnemyController watcher = Standing(area, "Watcher", 0.75f, -2.3f, 0.3f, 0, 7, "Guard");
		// Made with Enemy, not Standing, because its PatrolPath1 is set below.
		EnemyController patrol = Enemy(area, "Patrol", -0.5f, -1.8f, "Guard");
		GameObject lookOut = LookAt(area, -0.75f, -2.3f, 60);
		((PathfindingTileHandler)lookOut.GetComponent(typeof(PathfindingTileHandler))).idleAnimation = "LeaningDrink";
		// grid[4, 2] is (0.5, -1.8), right of the wall and the patrol's last point; it is the tile
		// flagged to make the watcher react.
		PathfindingTileHandler reactionTile = (PathfindingTileHandler)grid[4, 2].GetComponent(typeof(PathfindingTileHandler));
		reactionTile.bCauseReaction = true;
		reactionTile.reactCharacter = watcher.gameObject;
		// From (-0.5, -1.8), left of the wall, by the look-out at (-0.75, -2.3) to (0.5, -1.8);
		// the wall lies between the first and last points, so the way between goes by row y -1.3
		// or -2.3.
		patrol.PatrolPath1 = new GameObject[] { grid[0, 2], lookOut, grid[4, 2] };
		return area;
	}

	static GameObject Puzzle(GameObject area, int waypoint, float panX = 0, float panY = 0, float blockerX = -0.5f, float blockerY = 0.5f)
	{
		// Add fills the controller's strings and arrays first; the three prefab fields must be set
		// already, since they are copied here.
		Puzzle_Controller controller = Add<Puzzle_Controller>(area);
		controller.panPosition = Make("panPosition", area.transform, panX, panY);
		controller.waypointClass = waypointPrefab;
		controller.targetingReticleClass = reticlePrefab;
		controller.bloodClass = bloodPrefab;
		// The CheckPoint sits at the area's origin on layer 2 with a 0.1 circle; its PuzzleID is
		// the waypoint passed in.
		GameObject checkPoint = Make("CheckPoint", area.transform, 0, 0, "checkpoint", 2);
		Circle(checkPoint, 0.1f);
		Add<CheckpointControl>(checkPoint).PuzzleID = waypoint;
		controller.reEnterBlocker = Make("entranceBlocker", area.transform, blockerX, blockerY, "blocker");
		// The re-entry blocker starts with its collider disabled.
		Box(controller.reEnterBlocker, 0.3f, 0.1f).enabled = false;
		return area;
	}

	static EnemyController Enemy(GameObject area, string name, float x, float y, string type)
	{
		// Every enemy is tagged enemy and gets an Animator, its own vision material, a 0.02
		// collision ball and three icons above it (status, inventory, target indicator) whose
		// renderers start hidden; charName starts as the object's name.
		GameObject enemy = Make(name, area.transform, x, y, "enemy");
		Picture(enemy);
		enemy.AddComponent<Animator>();
		EnemyController controller = Add<EnemyController>(enemy);
		controller.charName = name;
		controller.sType = type;
		controller.visionMaterial = new Material();
		controller.collisionBall = Ball(enemy);
		controller.statusIcon = Picture("statusIcon", enemy, 0, 0.35f);
		controller.inventoryIcon = Picture("inventoryIcon", enemy, 0.1f, 0.35f);
		((Renderer)controller.statusIcon.GetComponent(typeof(Renderer))).enabled = false;
		((Renderer)controller.inventoryIcon.GetComponent(typeof(Renderer))).enabled = false;
		((Renderer)Picture("targetIndicator", enemy, 0, 0.25f).GetComponent(typeof(Renderer))).enabled = false;
		return controller;
	}

	// An enemy that stays put looking the way (lookX, lookY) points, with the vision facing that way from the first frame on
	static EnemyController Standing(GameObject area, string name, float x, float y, float lookX, float lookY, int facing, string type)
	{
		EnemyController enemy = Enemy(area, name, x, y, type);
		enemy.iVisionFacing = facing;
		// One look-at point offset by (lookX, lookY), waiting -1: the Captain at (-0.8, -1.4) with
		// (0, -0.3) looks at (-0.8, -1.7).
		enemy.PatrolPath1 = new GameObject[] { LookAt(area, x + lookX, y + lookY, -1) };
		return enemy;
	}

	static EnemyController Friend(GameObject area, string name, float x, float y, params Conversation[] conversations)
	{
		// Friends get an empty type and their conversations in order; person2 is found by name, so
		// Player_Character must exist before any friend is made.
		EnemyController friend = Enemy(area, name, x, y, "");
		friend.bFriend = true;
		friend.conversations = new UnityScript.Lang.Array();
		foreach (Conversation conversation in conversations)
		{
			conversation.person1 = friend.gameObject;
			conversation.person2 = GameObject.Find("Player_Character");
			friend.conversations.push(conversation);
		}
		// A tile at its own spot is its only PatrolPath1 point.
		friend.PatrolPath1 = new GameObject[] { Tile(area, x, y, -1) };
		return friend;
	}

	static Conversation Talk(string line, string answer)
	{
		// speech1 goes with person1, the friend, and speech2 with person2, the player, as Friend
		// sets them.
		return new Conversation { speech1 = new string[] { line }, speech2 = new string[] { answer } };
	}

	static GameObject Tile(GameObject area, float x, float y, int waitTime)
	{
		// area may be null, giving a tile with no parent, as for the tile prefab.
		GameObject tile = Make("tile", area == null ? null : area.transform, x, y, "walkable");
		Circle(tile, 0.08f);
		Add<PathfindingTileHandler>(tile).iWaitTime = waitTime;
		return tile;
	}

	// Tiles at each point given (x, y pairs); returns the last
	static GameObject Line(GameObject area, int waitTime, params float[] points)
	{
		GameObject last = null;
		// Takes the points two at a time: Line(a, 0, 1, 2, 3, 4) makes tiles at (1, 2) and (3, 4)
		// and returns the second; with no points it returns null.
		for (int i = 0; i < points.Length; i += 2) last = Tile(area, points[i], points[i + 1], waitTime);
		return last;
	}

	static GameObject LookAt(GameObject area, float x, float y, int waitTime)
	{
		// Unlike a tile it gets no collider or walkable tag, and it needs an area.
		GameObject point = Make("lookAt", area.transform, x, y);
		PathfindingTileHandler handler = Add<PathfindingTileHandler>(point);
		handler.bLookAtPoint = true;
		handler.iWaitTime = waitTime;
		return point;
	}

	static GameObject Door(GameObject area, string name, float x, float y)
	{
		// A 0.3 square box on the door, a 0.1 square blocker child named low, and a picture
		// showing closedDoorSprite, a placeholder of that name when Add filled it.
		GameObject door = Make(name, area.transform, x, y, "detail");
		Box(door, 0.3f, 0.3f);
		DoorController controller = Add<DoorController>(door);
		Box(Make("low", door.transform, 0, 0, "blocker"), 0.1f, 0.1f);
		Picture("door", door, 0, 0).GetComponent<SpriteRenderer>().sprite = controller.closedDoorSprite;
		return door;
	}

	static void Wall(GameObject area, float x, float y, float width, float height)
	{
		// Only the child named low collides; the mid and top pictures sit 0.2 and 0.4 above it.
		GameObject wall = Make("wall", area.transform, x, y, "wall");
		Box(Make("low", wall.transform, 0, 0, "blocker"), width, height);
		Picture("mid", wall, 0, 0.2f);
		Picture("top", wall, 0, 0.4f);
	}

	static GameObject Ball(GameObject owner)
	{
		// The player's ball takes the Player tag and radius 0.05; every other ball is Untagged
		// with 0.02.
		GameObject ball = Make("CollisionBall", owner.transform, 0, 0, owner.tag == "Player" ? "Player" : "Untagged");
		Circle(ball, owner.tag == "Player" ? 0.05f : 0.02f);
		ball.AddComponent<Rigidbody2D>();
		Add<CollisionBallHandler>(ball);
		return ball;
	}

	static GameObject Make(string name, Transform parent, float x, float y, string tag = "Untagged", int layer = 0)
	{
		// The parent is set before localPosition, so (x, y) is relative to the parent; with a null
		// parent it is the world position.
		GameObject go = new GameObject(name) { tag = tag, layer = layer };
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static GameObject Prefab(GameObject go)
	{
		Engine.MakePrefab(go);
		return go;
	}

	static GameObject Picture(string name, GameObject parent, float x, float y)
	{
		return Picture(Make(name, parent.transform, x, y));
	}

	static GameObject Picture(GameObject go)
	{
		// Each picture gets a placeholder Sprite named after its object.
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(go.name);
		return go;
	}

	static GameObject Text(string name, GameObject parent, float x, float y)
	{
		GameObject go = Make(name, parent.transform, x, y);
		go.AddComponent<TextMesh>();
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static BoxCollider2D Box(GameObject go, float width, float height)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	static void Circle(GameObject go, float radius)
	{
		go.AddComponent<CircleCollider2D>().radius = radius;
	}

	// A script as Unity's serializer gives it: unset strings "", arrays empty, sprites placeholders named after their field
	static T Add<T>(GameObject go) where T : MonoBehaviour
	{
		// Only null public instance fields are filled: value types, fields with initializers and
		// other reference types such as GameObject stay as they are, and Build's later assignments
		// overwrite these defaults; MenuStartBtn's unset defaultSprite becomes a Sprite named
		// defaultSprite.
		T script = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.GetValue(script) != null) continue;
			if (field.FieldType == typeof(string)) field.SetValue(script, "");
			else if (field.FieldType.IsArray) field.SetValue(script, System.Array.CreateInstance(field.FieldType.GetElementType(), 0));
			else if (field.FieldType == typeof(Sprite)) field.SetValue(script, new Sprite(field.Name));
		}
		return script;
	}
}
