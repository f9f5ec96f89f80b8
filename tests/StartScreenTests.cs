/*
 * Checks the start button's hover sprite, then that clicking it puts the camera under the player
 * and shows the movement hint at once, while movement waits 180 frames and the talk hint comes
 * within 200 more.
 */
using UnityEngine;
using Xunit;

public class StartScreenTests
{
	[Fact]
	public void StartScreen()
	{
		Play.Start();
		Play.Run("mouse 512 384", "wait 1");
		Assert.Equal("rolloverSprite", Play.Sprite("startButton"));
		Play.Run("mouse 100 100", "wait 1");
		Assert.Equal("defaultSprite", Play.Sprite("startButton"));
		// The click presses and releases on separate frames.
		Play.Run("mouse 512 384", "wait 1", "mousedown 0", "wait 1", "mouseup 0", "wait 1");
		Assert.Equal("Player_Character", GameObject.Find("Main Camera").transform.parent.name);
		Assert.Equal(0, Play.Get<Player_Controller>("Player_Character").currentState);
		Assert.False(Play.Get<Player_Controller>("Player_Character").bMovementEnabled);
		Assert.True(Play.Said("Use Arrow Keys or 'Right Click' to move around..."));
		Assert.False(Play.Said("Press Space or 'Left Click' to talk"));
		Play.Run("wait 180");
		Assert.True(Play.Get<Player_Controller>("Player_Character").bMovementEnabled);
		Play.Run("wait 200");
		Assert.True(Play.Said("Press Space or 'Left Click' to talk"));
	}
}
