using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scene as a player would, through the host's commands.
public static class Play
{
	/// <summary>
	/// Every test drives the one static Host, which is why the assembly turns test parallelization
	/// off.
	/// </summary>
	public static void Start()
	{
		// Nothing is written out. Said reads Host.Lines instead.
		Host.Print = line => { };
		Host.Start(1);
		Run("wait 1");
	}

	// Clicks the start button at the screen's centre and waits for the opening pan to end
	public static void Begin()
	{
		// The 181 frames come from the Camera test, where movement and the camera are still off
		// after 90 frames and on after 91 more.
		Run("mouse 512 384", "wait 1", "mousedown 0", "wait 1", "mouseup 0", "wait 181");
	}

	public static void Skip(int waypoint)
	{
		Start();
		Begin();
		Run("skip " + waypoint, "wait 2");
	}

	// From a puzzle's CheckPoint: down to the enemy 1.4 below, and a kill from behind
	public static void KillBelow()
	{
		// The 40 frames after space cover the kill, which the Killing test finds done within 30.
		Walk("down right", 165);
		Press("space", 40);
	}

	public static Player_Controller Player { get { return Get<Player_Controller>("Player_Character"); } }

	public static GameController Game { get { return Get<GameController>("GameController"); } }

	// The player's place from the CheckPoint of the puzzle he is in
	public static Vector3 FromCheckPoint() { return At("Player_Character") - GameObject.Find("Player_Character").transform.parent.Find("CheckPoint").position; }

	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Host.Run(command);
	}

	// Presses and releases a key, then waits the frames given
	public static void Press(string key, int frames = 1)
	{
		Run("press " + key, "wait 1", "release " + key, "wait " + frames);
	}

	// Holds the keys down for the frames given
	public static void Walk(string keys, int frames)
	{
		// All keys go down before the one wait, so "down right" walks diagonally. The frame after
		// release lets the next step begin from a stop.
		foreach (string key in keys.Split(' ')) Host.Run("press " + key);
		Host.Run("wait " + frames);
		foreach (string key in keys.Split(' ')) Host.Run("release " + key);
		Host.Run("wait 1");
	}

	// Points the mouse at a place in the world
	public static void Point(Vector2 world)
	{
		Camera camera = Camera.main;
		// An orthographic size is half the view height in world units, so a height of 768 with
		// size 3 gives 128 pixels per unit. Camera rotation is ignored.
		float pixels = Screen.height / (2 * camera.orthographicSize);
		Vector3 at = camera.transform.position;
		Engine.MoveMouse(Screen.width / 2f + (world.x - at.x) * pixels, Screen.height / 2f + (world.y - at.y) * pixels);
	}

	// Runs frames until the condition holds, at most the frames given
	public static void Until(System.Func<bool> condition, int frames)
	{
		while (!condition() && frames-- > 0) Engine.Frame();
		// The loop runs at most the given frames, 0 meaning none. Checking the condition again
		// makes a timeout fail here.
		Assert.True(condition());
	}

	public static T Get<T>(string name) where T : Component
	{
		// GameObject.Find gives the first active object of that name, and nothing for a missing
		// one.
		return GameObject.Find(name).GetComponent<T>();
	}

	public static T Get<T>(string puzzle, string name) where T : Component
	{
		return GameObject.Find(puzzle).transform.Find(name).GetComponent<T>();
	}

	public static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	/// <summary>
	/// This is a substring match against every line printed.
	/// </summary>
	public static bool Said(string text) { return Host.Lines.Any(line => line.Contains(text)); }

	public static string Sprite(string name) { return Get<SpriteRenderer>(name).sprite.name; }
}

public static class Intro
{
	// Presses space (talk, or skip the line showing) and waits
	public static void Space(int frames)
	{
		Play.Press("space", frames);
	}

	// Talks to the friend in reach through a conversation of two lines, skipping each
	public static void Talk()
	{
		Space(30);
		Space(30);
		Space(30);
	}

	// From the start of the game: Loup twice (knocked out), Marie twice, Marceau twice, until he leaves
	public static void TalkToAll()
	{
		Play.Walk("down left", 30);
		Talk();
		Talk();
		// The 1400 frames are the 920 to black plus the 480 until waking, as in IntroStory.
		Play.Run("wait 1400");
		Play.Walk("up right", 30);
		Play.Walk("down right", 40);
		Talk();
		Talk();
		Play.Walk("up left", 80);
		Talk();
		Play.Run("wait 600");
		Talk();
	}
}
