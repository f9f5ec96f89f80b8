/*
 * Plays the game from chosen waypoints to check level flow: entering the next puzzle, dying and
 * returning to the CheckPoint, skipping straight to a level, and how the sentry's sight and the
 * patrol's route behave. Each test begins with Play.Skip, which restarts the host, clicks start
 * and issues a skip command. Every later position and state therefore depends on the exact frame
 * counts passed to Walk, Press and Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void Levels()
	{
		Play.Skip(4);
		Puzzle_Controller puzzle01 = Play.Get<Puzzle_Controller>("Puzzle01(Clone)");
		Puzzle_Controller puzzle02 = Play.Get<Puzzle_Controller>("Puzzle02(Clone)");
		Assert.Null(GameObject.Find("Puzzle02(Clone)").transform.Find("tileArea"));
		// Cast<Transform> walks only direct children, so this counts just the walkable tiles
		// placed straight under Puzzle02.
		Assert.Equal(2, GameObject.Find("Puzzle02(Clone)").transform.Cast<Transform>().Count(t => t.tag == "walkable"));
		// Each Walk holds its keys for the given frames and adds one frame after release; together
		// these two walks carry the player across into Puzzle02.
		Play.Walk("right", 419);
		Play.Walk("down right", 49);
		Assert.Equal(5, Play.Player.waypointID);
		Assert.Equal("Puzzle02(Clone)", GameObject.Find("Player_Character").transform.parent.name);
		Assert.True(puzzle01.reEnterBlocker.GetComponent<Collider2D>().enabled);
		Assert.Equal(1, puzzle01.currentState);
		Assert.True(puzzle02.bActive);
		Assert.Equal(2, Play.Get<EnemyController>("Puzzle02(Clone)", "Republican Guard").iBehaviour);
		Assert.False(Play.Game.bCameraEnabled);
		Play.Run("wait 180");
		Assert.Equal(puzzle02.panPosition.transform.position.x, Play.At("Main Camera").x, 2);
		Play.Until(() => Play.Said("One of those Republican bastards!"), 900);
	}

	[Fact]
	public void Death()
	{
		Play.Skip(7);
		GameObject puzzle = GameObject.Find("Puzzle04(Clone)");
		Play.Walk("down right", 30);
		Play.Get<CollisionBallHandler>("Player_Character", "CollisionBall").iHidden = 1;
		Play.Press("q", 2);
		// Unity's overloaded == reports a destroyed object as null, so the old reference compares
		// equal to null while Find returns a newly built Puzzle04 clone.
		Assert.True(puzzle == null);
		Assert.NotNull(GameObject.Find("Puzzle04(Clone)"));
		// The respawned player sits on the CheckPoint in x and y, and the hidden flag set before
		// dying has been cleared.
		Assert.True(((Vector2)Play.FromCheckPoint()).magnitude < 0.001f);
		Assert.Equal(0, Play.Get<CollisionBallHandler>("Player_Character", "CollisionBall").iHidden);
	}

	[Fact]
	public void SkipToLevel()
	{
		Play.Skip(13);
		Assert.Equal("Puzzle10(Clone)", GameObject.Find("Player_Character").transform.parent.name);
		Assert.True(((Vector2)Play.FromCheckPoint()).magnitude < 0.001f);
		Assert.Equal(13, Play.Player.waypointID);
		Assert.Null(GameObject.Find("IntroArea(Clone)"));
		Assert.NotNull(GameObject.Find("Puzzle01(Clone)"));
		Assert.True(Play.Get<SpriteRenderer>("UIBack").enabled);
		Assert.True(Play.Player.bMovementEnabled);
	}

	static Mesh Vision(string enemy, string mesh) { return GameObject.Find(enemy).transform.Find(mesh).GetComponent<MeshFilter>().mesh; }

	[Fact]
	public void EnemyVision()
	{
		Play.Skip(6);
		EnemyController sentry = Play.Get<EnemyController>("Sentry");
		// an enemy may have no inventory icon (Update checks for one before updating its sprites)
		sentry.inventoryIcon = null;
		Assert.Equal(15, Vision("Sentry", "innerVision").vertices.Length);
		Assert.Equal(32, Vision("Sentry", "outerVision").vertices.Length);
		// 30 triangles take 90 indices; with 32 vertices this fits a fan around vertex 0, which
		// the reach below skips as the centre.
		Assert.Equal(30 * 3, Vision("Sentry", "outerVision").triangles.Length);
		Vector2 at = sentry.IsoToCart(sentry.transform.position);
		float[] reach = Vision("Sentry", "outerVision").vertices.Skip(1).Select(v => (sentry.IsoToCart(v) - at).magnitude).ToArray();
		Assert.Equal(1.8f, reach.Max(), 2);
		// The farthest rim point reaches 1.8 while some fall short of 1.7, so part of the outer
		// arc is cut short.
		Assert.True(reach.Min() < 1.7f);

		Play.Press("v", 2);
		Assert.Empty(Vision("Sentry", "outerVision").vertices);
		Play.Press("v");
		Assert.Equal(32, Vision("Sentry", "outerVision").vertices.Length);

		Play.Walk("right", 90);
		Play.Walk("down right", 30);
		Assert.Equal(0.6f, Play.FromCheckPoint().x, 2);
		Assert.Equal(-0.5f, Play.FromCheckPoint().y, 2);
		Play.Walk("up left", 30);
		Play.Walk("left", 90);
		Play.Walk("down right", 60);
		Assert.True(Play.FromCheckPoint().y > -0.3f);
	}

	[Fact]
	public void EnemyPatrol()
	{
		Play.Skip(13);
		EnemyController patrol = Play.Get<EnemyController>("Patrol");
		EnemyController watcher = Play.Get<EnemyController>("Watcher");
		Vector3 origin = GameObject.Find("Puzzle10(Clone)").transform.position;
		Play.Until(() => Play.Get<Animator>("Patrol").state == "LeaningDrink", 300);
		Assert.True(((Vector2)(patrol.transform.position - origin) - new Vector2(-0.5f, -1.8f)).magnitude < 0.001f);
		// Steps one frame at a time until the watcher switches to behaviour 10 or 3000 frames
		// pass, checking each frame that the patrol never enters the strip around x = 0 between y
		// -2.1 and -1.5.
		for (int frame = 0; frame < 3000 && watcher.iBehaviour != 10; frame++)
		{
			Play.Run("wait 1");
			Vector3 at = patrol.transform.position - origin;
			Assert.False(System.Math.Abs(at.x) < 0.1f && at.y > -2.1f && at.y < -1.5f);
		}
		Assert.Equal(10, watcher.iBehaviour);
		Assert.Equal(0.5f, (patrol.transform.position - origin).x, 2);
		Play.Until(() => watcher.iBehaviour == 2, 100);
		Play.Run("wait 100");
		Assert.True((patrol.transform.position - origin).x < 0.5f);
	}
}
