/*
 * Each test calls Play.Start alone, so the start screen is still up and nothing has moved yet. The
 * checks call component methods directly or move objects by hand and then let a single frame run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Coordinates, sight arcs, tile neighbours and door contacts, checked directly
public class RuleTests
{
	[Fact]
	public void IsoAndCartesian()
	{
		Play.Start();
		EnemyController enemy = Play.Get<EnemyController>("Sentry");
		Player_Controller player = Play.Player;
		Assert.Equal(new Vector2(1, 0.5f), enemy.CartToIso(new Vector2(1, 0)));
		// If the map is linear, these two points give iso = (x − y, (x + y) / 2).
		Assert.Equal(new Vector2(-1, 0.5f), enemy.CartToIso(new Vector2(0, 1)));
		Assert.True((enemy.IsoToCart(enemy.CartToIso(new Vector2(0.3f, -1.1f))) - new Vector2(0.3f, -1.1f)).magnitude < 0.00001f);
		Assert.Equal(enemy.IsoToCart(new Vector2(2.5f, -0.7f)), player.IsoToCart(new Vector2(2.5f, -0.7f)));
		Assert.Equal(enemy.CartToIso(new Vector2(2.5f, -0.7f)), player.CartToIso(new Vector2(2.5f, -0.7f)));
	}

	[Fact]
	public void AnglesAndArcs()
	{
		Play.Start();
		EnemyController enemy = Play.Get<EnemyController>("Sentry");
		Vector3 origin = new Vector3(0, 0, 0);
		// FindAngle counts degrees clockwise from +y: up-right is 45, down-right 135, down-left
		// 225, up-left 315.
		Assert.Equal(45, enemy.FindAngle(origin, new Vector3(1, 1, 0)), 3);
		Assert.Equal(135, enemy.FindAngle(origin, new Vector3(1, -1, 0)), 3);
		Assert.Equal(225, enemy.FindAngle(origin, new Vector3(-1, -1, 0)), 3);
		Assert.Equal(315, enemy.FindAngle(origin, new Vector3(-1, 1, 0)), 3);

		// up to 70 degrees either side of straight behind (FindAngle's degrees) the kill is allowed, in front it is not
		GameObject player = GameObject.Find("Player_Character");
		Vector2 at = enemy.IsoToCart(enemy.transform.position);
		for (int facing = 0; facing < 8; facing++)
		{
			enemy.iVisionFacing = facing;
			// Facing 0 puts behind at 270, and each facing step lowers it by 45: facing 1 gives
			// 225, facing 7 gives 315. Starting from 630 rather than 270 keeps the value positive
			// before the modulo.
			float behind = (630 - 45 * facing) % 360;
			foreach (float angle in new float[] { behind - 70, behind, behind + 70, behind + 180 })
			{
				float radians = angle * Mathf.Deg2Rad;
				// Sin for x and cos for y match FindAngle's convention, so the player lands 0.2
				// away at exactly that angle before being turned back into iso coordinates for the
				// transform.
				player.transform.position = enemy.CartToIso(at + new Vector2(Mathf.Sin(radians), Mathf.Cos(radians)) * 0.2f);
				Assert.Equal(angle != behind + 180, enemy.InPlayerArc(player));
			}
		}
	}

	static GameObject TileAt(Transform puzzle, float x, float y)
	{
		// Searches only the puzzle's direct children, matching the offset from the puzzle within
		// 0.001; First throws if no tile is there.
		return puzzle.Cast<Transform>().First(t => t.tag == "walkable" && (t.position - puzzle.position - new Vector3(x, y, 0)).magnitude < 0.001f).gameObject;
	}

	[Fact]
	public void TilesSeeEachOther()
	{
		Play.Start();
		Transform puzzle = GameObject.Find("Puzzle10(Clone)").transform;
		PathfindingTileHandler tile = TileAt(puzzle, -0.15f, -1.8f).GetComponent<PathfindingTileHandler>();
		UnityScript.Lang.Array adjacent = tile.GetAdjacentTiles();
		GameObject[] neighbours = Enumerable.Range(0, adjacent.length).Select(i => (GameObject)adjacent[i]).ToArray();
		// 0.35 away in the open, past another tile; 0.3 away behind the wall; 0.51 away
		Assert.Contains(TileAt(puzzle, -0.5f, -1.8f), neighbours);
		Assert.DoesNotContain(TileAt(puzzle, 0.15f, -1.8f), neighbours);
		Assert.DoesNotContain(TileAt(puzzle, -0.25f, -1.3f), neighbours);
		Assert.All(puzzle.Cast<Transform>().Where(t => t.tag == "walkable"), t => Assert.True(t.gameObject.activeSelf));

		EnemyController patrol = Play.Get<EnemyController>("Patrol");
		patrol.Pathfind(TileAt(puzzle, 0.5f, -1.8f), TileAt(puzzle, -0.5f, -1.8f));
		UnityScript.Lang.Array path = patrol.GetPath(TileAt(puzzle, 0.5f, -1.8f), TileAt(puzzle, -0.5f, -1.8f));
		for (int i = 1; i < path.length; i++)
		{
			Vector3 from = ((GameObject)path[i - 1]).transform.position - puzzle.position, to = ((GameObject)path[i]).transform.position - puzzle.position;
			// Each step either stays on one side of x = 0 or lies outside the band where the wall
			// stands, and is shorter than 0.4, so the route goes around the wall rather than
			// through it.
			Assert.True(from.x * to.x >= 0 || from.y > -1.5f || from.y < -2.1f);
			Assert.True((to - from).magnitude < 0.4f);
		}
	}

	[Fact]
	public void DoorCountsTouches()
	{
		Play.Start();
		Transform door = GameObject.Find("introDoor1").transform;
		GameObject[] balls = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			balls[i] = new GameObject("CollisionBall");
			balls[i].AddComponent<CircleCollider2D>().radius = 0.05f;
			balls[i].AddComponent<Rigidbody2D>();
			// Both balls overlap the door at the same time, 0.1 apart in x.
			balls[i].transform.position = door.position + new Vector3(0.1f * i, 0.1f, 0);
		}
		Play.Run("wait 1");
		Assert.False(door.Find("low").GetComponent<Collider2D>().enabled);
		balls[0].transform.position = new Vector3(5, 5, 0);
		Play.Run("wait 1");
		// With one ball moved away the low collider stays off. It comes back only once neither
		// ball touches the door, and then the door shows its locked sprite.
		Assert.False(door.Find("low").GetComponent<Collider2D>().enabled);
		balls[1].transform.position = new Vector3(5, 5, 0);
		Play.Run("wait 1");
		Assert.True(door.Find("low").GetComponent<Collider2D>().enabled);
		Assert.Equal("lockedDoorSprite", door.Find("door").GetComponent<SpriteRenderer>().sprite.name);
	}
}
