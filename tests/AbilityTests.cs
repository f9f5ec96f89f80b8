/*
 * xUnit tests that play the game through Play: each skips to a puzzle, kills to take a disguise or
 * ability, then checks the player, UI and enemies after set numbers of frames. Skip's numbers
 * match the PuzzleID each puzzle's CheckPoint gets in Scene: 5 is Puzzle02, 7 Puzzle04, 14
 * Puzzle11. Places in a puzzle are given from its CheckPoint through InPuzzle.
 */
using UnityEngine;
using Xunit;

public class AbilityTests
{
	/// <summary>
	/// Press, wait a frame, release, wait a frame.
	/// </summary>
	static void Click() { Play.Run("mousedown 0", "wait 1", "mouseup 0", "wait 1"); }

	// A place given from the puzzle's CheckPoint
	static Vector3 InPuzzle(string puzzle, float x, float y) { return GameObject.Find(puzzle).transform.Find("CheckPoint").position + new Vector3(x, y, 0); }

	[Fact]
	public void Killing()
	{
		Play.Skip(5);
		Transform guard = GameObject.Find("Puzzle02(Clone)").transform.Find("Republican Guard");
		// After 150 frames walking down right the guard's targetIndicator already shows
		// killIndicator; 15 more come before space is pressed.
		Play.Walk("down right", 150);
		SpriteRenderer indicator = guard.Find("targetIndicator").GetComponent<SpriteRenderer>();
		Assert.True(indicator.enabled);
		Assert.Equal("killIndicator", indicator.sprite.name);
		Play.Walk("down right", 15);
		Play.Press("space");
		Assert.Equal("KillSouth", Play.Get<Animator>("Player_Character").state);
		Assert.True(Play.Player.bKilling);
		Play.Run("wait 30");
		// Unity's overloaded == makes a destroyed object compare equal to null.
		Assert.True(guard == null);
		Assert.Equal("Guard", Play.Player.currentSpriteSet);
		Play.Until(() => Play.Said("They steal my Skin? I shall wear their flesh as my disguise!"), 1500);

		Play.Skip(14);
		GameObject village = GameObject.Find("Puzzle11(Clone)");
		// Puzzle11's only character is its Innocent villager; killing it removes the puzzle's
		// clone and leaves the player undisguised.
		Play.KillBelow();
		Assert.True(village == null);
		Assert.True(((Vector2)Play.FromCheckPoint()).magnitude < 0.001f);
		Assert.False(Play.Player.bDisguised);
	}

	[Fact]
	public void Disguise()
	{
		Play.Skip(7);
		Play.KillBelow();
		Assert.True(Play.Player.bDisguised);
		// The blood bar starts full at scale 1 and is between 0.7 and 0.9 after 120 frames; by 600
		// frames the disguise, the shout ability and its icon are gone.
		Assert.Equal(1, GameObject.Find("UIBlood").transform.localScale.y);
		Assert.Equal("republicanSkin", Play.Sprite("UISkin"));
		Assert.Equal("ClosedEye", Play.Sprite("UIEye"));
		Assert.Equal("shoutIconSprite", Play.Sprite("abilityIcon"));
		Assert.True(Play.Get<SpriteRenderer>("abilityIcon").enabled);
		Play.Run("wait 120");
		Assert.InRange(GameObject.Find("UIBlood").transform.localScale.y, 0.7f, 0.9f);
		Play.Run("wait 480");
		Assert.False(Play.Player.bDisguised);
		Assert.Equal("Skinrender", Play.Player.currentSpriteSet);
		Assert.False(Play.Player.bHasAbilityGuardShout);
		Assert.Equal("OpenEye", Play.Sprite("UIEye"));
		Assert.False(Play.Get<SpriteRenderer>("abilityIcon").enabled);
	}

	[Fact]
	public void DrinkAbility()
	{
		Play.Skip(11);
		Play.KillBelow();
		Assert.Equal("bartenderIconSprite", Play.Sprite("abilityIcon"));
		Play.Walk("up right", 120);
		Play.Press("f");
		Assert.False(Play.Player.bHasAbilityBartender);
		EnemyController soldier = Play.Get<EnemyController>("Puzzle08(Clone)", "Soldier");
		Play.Run("wait 60");
		Assert.Equal("spriteKnockedOut", soldier.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("sleepIconSprite", soldier.statusIcon.GetComponent<SpriteRenderer>().sprite.name);
		// The knocked-out soldier's outer vision mesh has no vertices; 900 frames after the drink
		// he still sleeps, and within 100 more his icon turns to lovelorn.
		Assert.Empty(soldier.transform.Find("outerVision").GetComponent<MeshFilter>().mesh.vertices);
		Play.Run("wait 840");
		Assert.Equal("sleepIconSprite", soldier.statusIcon.GetComponent<SpriteRenderer>().sprite.name);
		Play.Until(() => soldier.statusIcon.GetComponent<SpriteRenderer>().sprite.name == "lovelornIconSprite", 100);
		Assert.True(soldier.statusIcon.GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void SeduceAbility()
	{
		Play.Skip(10);
		Play.KillBelow();
		Play.Run("wait 270");
		Assert.True(Play.Player.bHasAbilitySeduce);
		// both abilities held: F near an enemy chooses a spot only
		Play.Player.bHasAbilityGuardShout = true;
		Play.Walk("up right", 120);
		Play.Press("f");
		// 1 is the targeting state and 0 the normal one; escape cancels it without leaving a
		// reticle.
		Assert.Equal(1, Play.Player.currentState);
		Play.Press("escape");
		Assert.Equal(0, Play.Player.currentState);
		Assert.Null(GameObject.Find("targetingReticle(Clone)"));
		Play.Press("f");
		Play.Until(() => Play.Said("'Left Click' wherever you want to send them!"), 2400);
		Play.Run("wait 600");
		// (-0.5, -0.6) from Puzzle07's CheckPoint is local (1.0, -0.6), where Scene puts no tile,
		// so the send is refused and the reticle turns; (0.8, -0.6) is local (2.3, -0.6), the last
		// tile of Puzzle07's Line.
		Play.Point(InPuzzle("Puzzle07(Clone)", -0.5f, -0.6f));
		Play.Run("wait 1");
		Transform reticle = GameObject.Find("targetingReticle(Clone)").transform;
		Assert.Equal(InPuzzle("Puzzle07(Clone)", -0.5f, -0.6f).x, reticle.position.x, 2);
		float turned = reticle.rotation.eulerAngles.z;
		Click();
		Assert.True(Play.Said("Cannot send someone there."));
		Assert.True(reticle.rotation.eulerAngles.z < turned);
		Play.Point(InPuzzle("Puzzle07(Clone)", 0.8f, -0.6f));
		Click();
		Assert.Equal(0, Play.Player.currentState);
		Assert.False(Play.Player.bHasAbilitySeduce);
		Transform soldier = GameObject.Find("Puzzle07(Clone)").transform.Find("Soldier");
		// The soldier is still on the chosen tile after 360 and 660 frames and has gone more than
		// 0.05 below it by 960.
		Play.Walk("s", 360);
		Assert.True((soldier.position - InPuzzle("Puzzle07(Clone)", 0.8f, -0.6f)).magnitude < 0.02f);
		Play.Run("wait 300");
		Assert.True((soldier.position - InPuzzle("Puzzle07(Clone)", 0.8f, -0.6f)).magnitude < 0.02f);
		Play.Run("wait 300");
		Assert.True(soldier.position.y < InPuzzle("Puzzle07(Clone)", 0.8f, -0.6f).y - 0.05f);
	}

	[Fact]
	public void CallOverAbility()
	{
		Play.Skip(7);
		Play.KillBelow();
		Play.Press("f");
		Play.Until(() => Play.Said("'Left Click' on the person you want to call over!"), 2400);
		Play.Run("wait 300");
		// Puzzle04's CheckPoint is at its origin: (-0.8, -1.4) is the stubborn Captain, (-0.4,
		// -1.7) the Corporal with no tile at his spot, and (0.8, -1.4) the Soldier, who reaches
		// the player within 500 frames.
		Play.Point(InPuzzle("Puzzle04(Clone)", 0.4f, -1.6f));
		Click();
		Assert.True(Play.Said("Select a lower-ranking person to call over."));
		Play.Run("wait 300");
		Play.Point(InPuzzle("Puzzle04(Clone)", -0.8f, -1.4f));
		Click();
		Assert.True(Play.Said("That person doesn't seem to be listening."));
		Play.Run("wait 300");
		Play.Point(InPuzzle("Puzzle04(Clone)", -0.4f, -1.7f));
		Click();
		Assert.True(Play.Said("That person can't get here."));
		Transform soldier = GameObject.Find("Puzzle04(Clone)").transform.Find("Soldier");
		SpriteRenderer indicator = soldier.Find("targetIndicator").GetComponent<SpriteRenderer>();
		Play.Point(InPuzzle("Puzzle04(Clone)", 0.8f, -1.4f));
		Play.Run("wait 1");
		Assert.True(indicator.enabled);
		Assert.Equal("abilityIndicator", indicator.sprite.name);
		Click();
		Assert.Equal(0, Play.Player.currentState);
		Assert.False(indicator.enabled);
		Play.Run("wait 500");
		Assert.True((soldier.position - Play.At("Player_Character")).magnitude < 0.05f);
	}
}
