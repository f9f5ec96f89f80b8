/*
 * Two states the game can be in: playing or paused.
 */
using System;

[Serializable]
public enum GameState {
	Playing,
	Paused,
}
