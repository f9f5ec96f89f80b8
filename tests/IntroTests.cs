/*
 * xUnit tests of the opening: IntroStory talks through the inn and checks the friends'
 * conversations, behaviours and the door unlocking; Cinematics follows the walk out through the
 * cut scenes to the first puzzle; Shooting forces the killer's shot at Marceau. Friend looks up a
 * friend's EnemyController by object name.
 */
using UnityEngine;
using Xunit;

public class IntroTests
{
	static EnemyController Friend(string name) { return Play.Get<EnemyController>(name); }

	[Fact]
	public void IntroStory()
	{
		Play.Start();
		Play.Begin();
		Play.Walk("down left", 30);
		Intro.Talk();
		Intro.Talk();
		// After two talks movement is locked; 920 frames on the black screen is fully opaque, and
		// 480 after that the player can move again.
		Assert.True(Play.Get<Player_Controller>("Player_Character").bMovementLocked);
		Play.Run("wait 920");
		Assert.True(Play.Get<SpriteRenderer>("BlackScreen").color.a >= 1);
		Play.Run("wait 480");
		Assert.True(Play.Said("Wow, that stuff IS strong! Knocked me out cold"));
		Assert.False(Play.Get<Player_Controller>("Player_Character").bMovementLocked);

		Play.Walk("up right", 30);
		Play.Walk("down right", 40);
		Intro.Talk();
		Intro.Talk();
		// Didier's and Loup's first conversations have been replaced, while Marceau's is still the
		// one Scene gave him.
		Assert.Equal("I'll catch up with you a bit later, Sebastien!", ((Conversation)Friend("Didier").conversations[0]).speech1[0]);
		Assert.StartsWith("Sebastien! That was a great night!", ((Conversation)Friend("Loup_Bartender").conversations[0]).speech1[0]);
		Assert.Equal("Sebastien! Quite a crowd tonight.", ((Conversation)Friend("Marceau").conversations[0]).speech1[0]);
		Play.Run("wait 480");
		Assert.Equal(3, Friend("Marie").iBehaviour);

		Play.Walk("up left", 80);
		Intro.Talk();
		Play.Run("wait 600");
		Assert.True(Play.Said("Sebastien! Come over here, \nI can hear something outside!"));
		Assert.Equal("You should see what Marceau wants, \nit sounds important. He's still by the door.", ((Conversation)Friend("Marie").conversations[0]).speech1[0]);
		Assert.Equal(2, Friend("Marceau").iBehaviour);
		Intro.Talk();
		Play.Run("wait 480");
		Assert.Equal(3, Friend("Marceau").iBehaviour);
		Assert.False(Play.Get<DoorController>("introDoor1").RequiresKey);
	}

	[Fact]
	public void Cinematics()
	{
		Play.Start();
		Play.Begin();
		Intro.TalkToAll();
		Play.Run("wait 700");
		Play.Walk("up left", 140);
		Play.Run("wait 30");
		// IntroArea2's clone is placed at (-0.93, 1.872), so this is 0.156 above its origin, and
		// the player is now its child.
		Assert.Equal(new Vector3(-0.93f, 2.028f, 0), Play.At("Player_Character"));
		Assert.Equal("IntroArea2(Clone)", GameObject.Find("Player_Character").transform.parent.name);
		Play.Run("wait 250");
		Assert.True(Play.Said("You have been discovered harbouring Vendean rebels"));
		Play.Run("wait 600");
		// -24.8 is the x of IntroArea3's place in Scene.
		Play.Until(() => Play.At("Player_Character").x == -24.8f, 2400);
		Play.Until(() => Play.Said("Sebastien Everard, shall be sentenced to death by flaying"), 300);
		Play.Until(() => Play.Get<EnemyController>("IntroArea3(Clone)", "Republican Guard").iBehaviour == 3, 1200);
		Play.Until(() => Play.Get<SpriteRenderer>("title").color.a >= 1, 1300);
		Play.Until(() => !Play.Get<Player_Controller>("Player_Character").bMovementLocked, 100);
		Assert.True(Play.Said("I'm ...alive? Cold..."));
		Assert.Equal("Skinrender", Play.Get<Player_Controller>("Player_Character").currentSpriteSet);
		Assert.Null(GameObject.Find("IntroArea(Clone)"));
		// The inn's clone is gone, and Puzzle06, which Scene.Build does not clone, now exists.
		Assert.NotNull(GameObject.Find("Puzzle06(Clone)"));
		Assert.True(Play.Get<SpriteRenderer>("UIBack").enabled);
		Assert.Equal("Puzzle01(Clone)", GameObject.Find("Player_Character").transform.parent.name);
	}

	[Fact]
	public void Shooting()
	{
		Play.Start();
		Play.Begin();
		((GameController)GameObject.Find("GameController").GetComponent(typeof(GameController))).SetWaypoint(2);
		// Behaviour 3 is forced, then the test waits up to 600 frames for 12 with an attack
		// animation playing.
		EnemyController killer = Play.Get<EnemyController>("MarceausKiller");
		killer.ChangeBehaviour(3);
		Play.Until(() => killer.iBehaviour == 12, 600);
		Assert.StartsWith("Attack ", Play.Get<Animator>("MarceausKiller").state);
		// Scene puts PlayGunshot at 0.3 of each attack; 30 frames in, a sound player has
		// musketShot playing, and 60 later Marceau, the shootTarget Build wired, is gone with
		// blood left.
		Play.Run("wait 30");
		Assert.Contains(Play.Get<SoundEffectController>("SoundEffectController").soundPlayers, p => ((AudioSource)p.GetComponent(typeof(AudioSource))).isPlaying && ((AudioSource)p.GetComponent(typeof(AudioSource))).clip.name == "musketShot");
		Assert.NotNull(GameObject.Find("Marceau"));
		Play.Run("wait 60");
		Assert.Null(GameObject.Find("Marceau"));
		Assert.NotNull(GameObject.Find("blood(Clone)"));
		Assert.Equal(3, killer.iBehaviour);
	}
}
