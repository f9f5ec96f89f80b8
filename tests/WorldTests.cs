/*
 * Plays short stretches of the game as a player would and checks how the world responds: blocked,
 * crouched and mouse-driven movement, the camera's opening pan and edge scrolling, wall fading,
 * the message queue, conversations, hiding, crows, locked doors and the disguise timer. Tests that
 * need a later scene call Play.Skip, which restarts the host, so a test can skip partway through
 * and start over.
 */
using UnityEngine;
using Xunit;

public class WorldTests
{
	[Fact]
	public void Walking()
	{
		// the inn's walls stop the player short of the CheckPoint beyond them
		Play.Start();
		Play.Begin();
		Play.Walk("up right", 600);
		// Holding up right for 600 frames leaves the player stopped between x 2.1 and 2.3 with no
		// waypoint reached.
		Assert.InRange(Play.At("Player_Character").x, 2.1f, 2.3f);
		Assert.Equal(0, Play.Player.waypointID);

		Play.Skip(5);
		Play.Until(() => Play.Said("(Press V to toggle vision indicators)"), 1500);
		Play.Run("wait 300");
		Play.Walk("left", 60);
		Vector3 from = Play.At("Player_Character");
		Play.Walk("a", 30);
		// Holding a moves the player less than 0.02 and prints the refusal line instead.
		Assert.True((Play.At("Player_Character") - from).magnitude < 0.02f);
		Assert.True(Play.Said("I don't need to go back that way..."));

		// The first w walk comes before measuring. The second moves (0.2, 0.1), the 2:1 slope of
		// an isometric step, while the animator shows Crouch.
		Play.Walk("w", 30);
		from = Play.At("Player_Character");
		Play.Walk("w", 30);
		Vector3 step = Play.At("Player_Character") - from;
		Assert.Equal(0.2f, step.x, 2);
		Assert.Equal(0.1f, step.y, 2);
		Assert.Equal("Crouch", Play.Get<Animator>("Player_Character").state);
		Play.Run("press up", "press left", "wait 30");
		Assert.Equal("WalkBackStraight", Play.Get<Animator>("Player_Character").state);
		Play.Run("release up", "release left", "wait 1");
		from = Play.At("Player_Character");
		// Point turns a world offset into screen pixels at Screen.height / (2 × orthographicSize)
		// per unit; here the target is 1 right and 0.5 down of the player.
		Play.Point(from + new Vector3(1, -0.5f, 0));
		Play.Run("mousedown 1", "wait 30", "mouseup 1", "wait 1");
		step = Play.At("Player_Character") - from;
		Assert.True(step.x > 0.1f && step.y < -0.05f);
	}

	static Vector3 CameraAt { get { return Play.At("Main Camera"); } }

	[Fact]
	public void Camera()
	{
		Play.Start();
		Play.Run("mouse 512 384", "wait 1", "mousedown 0", "wait 1", "mouseup 0", "wait 90");
		// 90 frames after the click the opening pan is still under way, with player movement and
		// camera control both off.
		Assert.InRange(CameraAt.y, -1.1f, -1);
		Assert.False(Play.Player.bMovementEnabled);
		Assert.False(Play.Game.bCameraEnabled);
		// 90 + 91 frames match the 181 that Begin waits: the pan has ended at y -0.9 and both
		// controls are on.
		Play.Run("wait 91");
		Assert.Equal(-0.9f, CameraAt.y, 2);
		Assert.True(Play.Player.bMovementEnabled);
		Assert.True(Play.Game.bCameraEnabled);
		// With the mouse near the left edge for 120 frames, the camera scrolls until it sits 3
		// left of the player.
		Play.Run("mouse 5 384", "wait 120");
		Assert.Equal(Play.At("Player_Character").x - 3, CameraAt.x, 1);
		// With the mouse at y 760 the camera rises 1.5 above where the pan ended.
		Play.Run("mouse 512 760", "wait 30");
		Assert.Equal(-0.9f + 1.5f, CameraAt.y, 1);
	}

	[Fact]
	public void DepthSorting()
	{
		Play.Skip(6);
		Transform wall = GameObject.Find("Puzzle03(Clone)").transform.Find("wall");
		Assert.False(wall.Find("mid").GetComponent<SpriteRenderer>().enabled);
		Assert.False(wall.Find("top").GetComponent<SpriteRenderer>().enabled);
		Assert.True(Play.Get<SpriteRenderer>("Player_Character").sortingOrder < Play.Get<SpriteRenderer>("Sentry").sortingOrder);
		Play.Walk("up left", 40);
		Assert.True(wall.Find("mid").GetComponent<SpriteRenderer>().enabled);
		Assert.True(wall.Find("top").GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void Messages()
	{
		Play.Start();
		Play.Run("mouse 512 384", "wait 1", "mousedown 0", "wait 1", "mouseup 0", "wait 10");
		Material field = Play.Get<MeshRenderer>("MessageField").material;
		Assert.InRange(field.color.a, 0.3f, 0.7f);
		// Both calls come while the opening hints are still queued. The checks below find the
		// hints shown first, then only the second of these messages, with the first never said.
		Play.Game.DisplayUIMessage("Cannot send someone there.");
		Play.Game.DisplayUIMessage("The Servant's entrance is around here");
		Play.Run("wait 200");
		Assert.True(field.color.a >= 1);
		Assert.Equal("Use Arrow Keys or 'Right Click' to move around...", Play.Get<TextMesh>("MessageField").text);
		Play.Run("wait 80");
		Assert.Equal("Press Space or 'Left Click' to talk", Play.Get<TextMesh>("MessageField").text);
		Play.Run("wait 300");
		Assert.Equal("The Servant's entrance is around here", Play.Get<TextMesh>("MessageField").text);
		Assert.False(Play.Said("Cannot send someone there."));
		Play.Run("wait 300");
		Play.Game.DisplayUIMessage("Cannot send someone there.");
		// Once nothing is waiting, a message shows without a frame passing.
		Assert.Equal("Cannot send someone there.", Play.Get<TextMesh>("MessageField").text);
	}

	[Fact]
	public void Talking()
	{
		Play.Start();
		Play.Begin();
		Play.Walk("down left", 30);
		Intro.Space(30);
		Assert.Equal("Try this, my own brew.", Play.Get<TextMesh>("conversationField1").text);
		// Each bubble sits 0.13 right of and 0.45 above its speaker.
		Assert.Equal(Play.At("Loup_Bartender") + new Vector3(0.13f, 0.45f, 0), Play.At("conversationBubble1"));
		Assert.Equal(1, Play.Get<SpriteRenderer>("conversationBubble1").color.a);
		Assert.Equal(Play.At("Player_Character") + new Vector3(0.13f, 0.45f, 0), Play.At("conversationBubble2"));
		Assert.False(Play.Player.bMovementEnabled);
		// A conversation started mid-talk runs after the current exchange: its line follows the
		// player's reply, and movement returns only after it is dismissed.
		Play.Game.StartConversation(new Conversation { speech1 = new string[] { "Later, then." } });
		Intro.Space(30);
		Assert.Equal("Just the one, Loup.", Play.Get<TextMesh>("conversationField2").text);
		Intro.Space(30);
		Assert.Equal("Later, then.", Play.Get<TextMesh>("conversationField1").text);
		Assert.False(Play.Player.bMovementEnabled);
		Intro.Space(30);
		Assert.True(Play.Player.bMovementEnabled);
		Assert.Equal(0, Play.Get<SpriteRenderer>("conversationBubble1").color.a);
	}

	[Fact]
	public void Hiding()
	{
		Play.Start();
		Play.Begin();
		// Walking 90 frames left puts the player into hiding, shown by a black tint and a closed
		// UI eye; walking back restores both.
		Play.Walk("left", 90);
		Assert.Equal(Color.black, Play.Get<SpriteRenderer>("Player_Character").color);
		Assert.Equal("ClosedEye", Play.Sprite("UIEye"));
		Play.Walk("right", 90);
		Assert.Equal(Color.white, Play.Get<SpriteRenderer>("Player_Character").color);
		Assert.Equal("OpenEye", Play.Sprite("UIEye"));
	}

	[Fact]
	public void Crows()
	{
		Play.Start();
		Play.Begin();
		BirdController crow = Play.Get<BirdController>("Crow");
		Assert.Contains(crow.direction, new[] { "north", "south" });
		Assert.Equal(crow.direction + "Sprite", Play.Sprite("Crow"));
		// Coming near makes the crow play the flight animation for its direction, and 60 frames
		// later the crow object is gone.
		Play.Walk("right", 60);
		Assert.Equal("Crow Flight " + (crow.direction == "north" ? "North" : "South"), Play.Get<Animator>("Crow").state);
		Play.Run("wait 60");
		Assert.Null(GameObject.Find("Crow"));
	}

	[Fact]
	public void Doors()
	{
		Play.Skip(8);
		Transform door = GameObject.Find("kitchenDoor").transform;
		Play.Walk("up right", 90);
		Assert.True(door.Find("low").GetComponent<Collider2D>().enabled);
		Assert.True(Play.At("Player_Character").x < door.position.x - 0.05f);
		Assert.Equal("blueKeySprite", GameObject.Find("Officer").transform.Find("inventoryIcon").GetComponent<SpriteRenderer>().sprite.name);
		Play.Walk("down left", 90);
		// KillBelow takes the Officer's key, which clears the door's key requirement.
		Play.KillBelow();
		Assert.Equal("key", Play.Player.inventory[0]);
		Assert.False(door.GetComponent<DoorController>().RequiresKey);
		Play.Walk("up left", 165);
		Play.Walk("up right", 90);
		Assert.False(door.Find("low").GetComponent<Collider2D>().enabled);
		Assert.Equal("openDoorSprite", door.Find("door").GetComponent<SpriteRenderer>().sprite.name);
		Play.Walk("down left", 90);
		Assert.True(door.Find("low").GetComponent<Collider2D>().enabled);
		Assert.Equal("closedDoorSprite", door.Find("door").GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void Pause()
	{
		Play.Skip(7);
		Play.KillBelow();
		Play.Run("wait 60");
		Play.Press("f");
		// After f, the player, the puzzle and its soldier all report state 1.
		Assert.Equal(1, Play.Player.currentState);
		Assert.Equal(1, Play.Get<Puzzle_Controller>("Puzzle04(Clone)").currentState);
		Assert.Equal(1, Play.Get<EnemyController>("Puzzle04(Clone)", "Soldier").currentState);
		Play.Run("wait 900");
		Play.Press("escape");
		Assert.Equal(0, Play.Get<EnemyController>("Puzzle04(Clone)", "Soldier").currentState);
		Assert.True(Play.Player.bDisguised);
		// The disguise outlasts 480 frames after escape but is gone by 540.
		Play.Run("wait 480");
		Assert.True(Play.Player.bDisguised);
		Play.Run("wait 60");
		Assert.False(Play.Player.bDisguised);

		Play.Skip(12);
		Play.Walk("up right", 90);
		Assert.Equal(1, Play.Get<Puzzle_Controller>("Puzzle09(Clone)").currentState);
		Play.Walk("down left", 90);
		Assert.Equal(0, Play.Get<Puzzle_Controller>("Puzzle09(Clone)").currentState);
	}
}
