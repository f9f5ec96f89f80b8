/*
 * Runs a scripted intro as a per-frame state machine: boolean flags choose which phase Update
 * advances, and float timers compared against Time.time decide when each phase moves on. SpokenTo
 * and CinematicCollision are the entry points other code calls. SpokenTo records talks with four
 * characters and schedules delayed events for them. CinematicCollision starts cinematic I1, which
 * hands off to I2 and then I3; I3 fades in the title, starts the game and gives control back to
 * the player. All fades change the alpha of the shared BlackScreen sprite by a fixed amount each
 * frame, so their length is counted in frames, not seconds.
 */
using UnityEngine;

public class IntroHandler : MonoBehaviour  {
		
	/// <summary>
	/// SpokenTo sets these four flags. allSpokenTo latches once all four are true, so SpokenTo
	/// calls AllSpokenTo only once.
	/// </summary>
	private bool spokenToMarceau = false;
	private bool spokenToMarie = false;
	private bool spokenToDidier = false;
	private bool spokenToLoup = false;
	private bool allSpokenTo = false;
	
	//Event handlers =======================
	private bool bChangingMarieRoute = false;
	/// <summary>
	/// Holds the Time.time at which Marie's route change fires. SpokenTo sets it 8 seconds ahead.
	/// </summary>
	private float changingMarieTimer = 0;
	
	private bool bChangingMarceauRoute = false;
	private float changingMarceauTimer = 0;
	
	private bool bLoupDrinking = false;
	/// <summary>
	/// Reused across the Loup phases: 15 seconds before the fade starts, 6 seconds of full black,
	/// then 4 seconds of recovery.
	/// </summary>
	private float fLoupDrinkingTimer = 0;

	private bool bLoupRecovering = false;
	private bool bLoupBlackScreenAppearing = false;
	private bool bLoupBlackScreenShowing = false;
	
	/// <summary>
	/// Shared by I1, I2 and I3, which rely on each cinematic clearing them before the next one
	/// starts. fBlackScreenTimer is how long full black is held.
	/// </summary>
	private bool bBlackScreenAppearing = false;
	private bool bBlackScreenShowing = false;
	private float fBlackScreenTimer = 0;
	
	//Cinematics
	private bool bfirstCinematicStarted = false;
	
	private bool bI1 = false;
	private bool bI1Shooting = false;
	/// <summary>
	/// Also reused by I2 as its dialogue wait timer.
	/// </summary>
	private float I1Timer = 0;
	
	private bool bI2 = false;
	private bool bI2Skinning = false;
	
	private bool bI3 = false;
	
	
	
	public GameObject BlackScreen;
	public GameObject title;
	
	// Use this for initialization
	public virtual void Start ()  {
		//Set blackscreen invisible
		Color colorAlpha = BlackScreen.GetComponent<SpriteRenderer>().color;
		colorAlpha.a = 0;
		BlackScreen.GetComponent<SpriteRenderer>().color = colorAlpha;
		BlackScreen.GetComponent<SpriteRenderer>().enabled = true;
		
		
		//Set up loading screen text
		title.GetComponent<SpriteRenderer>().sortingOrder = 500;
		
		
		Color titlecolorAlpha = title.GetComponent<SpriteRenderer>().color;
		titlecolorAlpha.a = 0;
		title.GetComponent<SpriteRenderer>().color = titlecolorAlpha;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		//Event handlers =====================
		//Marie routing
		if (bChangingMarieRoute == true) {
			// The flag is cleared in the same frame the timer expires, so the behaviour change is
			// applied exactly once.
			if (Time.time >= changingMarieTimer) {
					bChangingMarieRoute = false;
					
					GameObject.Find("Marie").GetComponent<EnemyController>().ChangeBehaviour(3);
					GameObject.Find("Marie").GetComponent<EnemyController>().sweeping = false;
			}
		}
		
		//Loup routing
		if (bLoupDrinking == true && Time.time > fLoupDrinkingTimer) {
					bLoupBlackScreenAppearing = true;
					bLoupDrinking = false;
		} else if (bLoupBlackScreenAppearing == true){
			// At 0.05 per frame, a fade from alpha 0 reaches 1 in about 20 frames.
			if (BlackScreen.GetComponent<SpriteRenderer>().color.a < 1){
					Color colorAlpha = BlackScreen.GetComponent<SpriteRenderer>().color;
					colorAlpha.a += 0.05f;
					BlackScreen.GetComponent<SpriteRenderer>().color = colorAlpha;
			} else {
				bLoupBlackScreenAppearing = false;
				bLoupBlackScreenShowing = true;
				// Once the screen is fully black, it is held for 6 seconds before fading out.
				fLoupDrinkingTimer = Time.time + 6;
			}
		} else if (bLoupBlackScreenShowing == true) {
			if (Time.time >= fLoupDrinkingTimer) {
				if (BlackScreen.GetComponent<SpriteRenderer>().color.a > 0) {
						Color colorAlpha = BlackScreen.GetComponent<SpriteRenderer>().color;
						// The fade-out is half as fast: 0.025 per frame takes about 40 frames from
						// 1 to 0.
						colorAlpha.a -= 0.025f;
						BlackScreen.GetComponent<SpriteRenderer>().color = colorAlpha;
				} else {
					bLoupBlackScreenShowing = false;
					// Unlocks the player and starts the 4-second recovery that the next branch
					// waits on.
					WakeUpFromDrinking();
				
				}

			}
		} else if (bLoupRecovering == true) {
			if (Time.time >= fLoupDrinkingTimer) {
				// After recovery, AllSpokenTo is called directly if all four flags are set. This
				// path neither checks nor sets allSpokenTo.
				if (spokenToMarceau == true && spokenToMarie == true && spokenToDidier == true && spokenToLoup == true)
					AllSpokenTo();
				
				bLoupRecovering = false;
			}
		}
		
		//Marceau routing
		if (bChangingMarceauRoute == true) {
			// Fires 8 seconds after a talk with Marceau that happens once allSpokenTo is already
			// set. It also lets introDoor1 open without a key.
			if (Time.time >= changingMarceauTimer) {
					bChangingMarceauRoute = false;
					
					GameObject.Find("Marceau").GetComponent<EnemyController>().ChangeBehaviour(3);
					GameObject.Find ("introDoor1").GetComponent<DoorController>().RequiresKey = false;
			}
		}
		
		//Cinematic I1 ==============
		if (bI1 == true) {
			//Hide the player
			if (bBlackScreenAppearing == true) {
				// The player, camera and waypoint are changed only once the screen is fully
				// opaque, so the teleport happens out of sight. Movement stays locked until the
				// end of I3.
				if (BlackScreenFinishedAppearing(0.05f) == true) {
					bBlackScreenAppearing = false;
					bBlackScreenShowing = true;
					fBlackScreenTimer = Time.time + 3;
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().bMovementLocked = true;
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().ChangePosition(new Vector2(-0.93f, 2.028f));
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().ChangeSprite("BackRight");
					GameObject.Find ("GameController").GetComponent<GameController>().bCameraEnabled = false;
					GameObject.Find ("GameController").GetComponent<GameController>().bCameraLocked = true;
					GameObject.Find ("GameController").GetComponent<GameController>().SetWaypoint(2);
				}
			} else if (bBlackScreenShowing == true) {	
				if (Time.time >= fBlackScreenTimer) {
					// Dialogue and the shooting behaviour start only after the screen has cleared
					// again, 3 seconds after it went fully black.
					if (BlackScreenFinishedDisappearing(0.025f) == true) {
						bI1Shooting = true;
						
						bBlackScreenShowing = false;
						//Innkeep speaking 
						Conversation InnkeepSpeaks = new Conversation();
						InnkeepSpeaks.person1 = GameObject.Find("Jean Babtiste");
						InnkeepSpeaks.person2 = GameObject.Find("Marceau");
						InnkeepSpeaks.speech1 = new string[2];
						InnkeepSpeaks.speech2 = new string[1];
						InnkeepSpeaks.speech1[0] = "You have been discovered harbouring Vendean rebels, \nand aiding in the insurgency!";
						InnkeepSpeaks.speech2[0] = "We don't know anything about that, we're just an Inn!";
						InnkeepSpeaks.speech1[1] = "An Inn that caters to the enemy, apparently.\n Shoot him! No-one talks back to me.";
							
						
						GameObject.Find ("UIController").GetComponent<UI_Controller>().ShowConversation(InnkeepSpeaks, true);
						
						//Guns shooting etc
						I1Timer = Time.time + 28;
						GameObject.Find ("MarceausKiller").GetComponent<EnemyController>().ChangeBehaviour(3);
					}
				}
			} else if (bI1Shooting == true) {
				if (Time.time >= I1Timer) {
					bI1Shooting = false;
					GameObject.Find ("Jean Babtiste").GetComponent<EnemyController>().ChangeBehaviour(3);
					Conversation InnkeepSpeaks2 = new Conversation();
					InnkeepSpeaks2.person1 = GameObject.Find("Jean Babtiste");
					InnkeepSpeaks2.speech1 = new string[1];
					InnkeepSpeaks2.speech1[0] = "As for you, Innkeep, your death will have to \nserve as a warning to all who support this pathetic rebellion!";
					
					GameObject.Find ("UIController").GetComponent<UI_Controller>().ShowConversation(InnkeepSpeaks2, true);
					I1Timer = Time.time + 8; //Wait about 8 seconds for the conversation to end
				} 
			} else {
				if (Time.time >= I1Timer) {
					bI1 = false;
					bI2 = true;

					//Start fading to blackness again
					bBlackScreenAppearing = true;
				}
			}
		}
		
		//Cinematic I2 ==================================
		if (bI2 == true) {
			//Player gets hidden, and gets moved to blacksmith
			if (bBlackScreenAppearing == true) {
				if (BlackScreenFinishedAppearing(0.05f) == true) {
					bBlackScreenAppearing = false;
					bBlackScreenShowing = true;
					fBlackScreenTimer = Time.time + 3;
					// Movement is still locked from I1; this only relocates the player while the
					// screen is black.
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().ChangePosition(new Vector2(-24.8f, 5.31f));
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().ChangeSprite("FrontLeft");
					GameObject.Find ("GameController").GetComponent<GameController>().SetWaypoint(2);
				}
			} else if (bBlackScreenShowing == true) {
				if (Time.time >= fBlackScreenTimer) {
					if (BlackScreenFinishedDisappearing(0.025f) == true) {
						bBlackScreenShowing = false;
						//End scene conversation
						Conversation enemySpeaks = new Conversation();
						enemySpeaks.person1 = GameObject.Find("Jean Babtiste");	
						enemySpeaks.speech1 = new string[2];
						enemySpeaks.speech2 = new string[1];
						enemySpeaks.speech1[0] = "For the crimes of treason against the state. This man\nSebastien Everard, shall be sentenced to death by flaying. \nHis skin shall serve as a warning to all who think of\ncommiting such villainous acts.";
						enemySpeaks.speech2[0] = "This Inn shall be used to serve the Republican army \nand aid its efforts to stamp out Vendean rabble from the area!";
						enemySpeaks.speech1[1] = "...Skin him.";

						GameObject.Find ("UIController").GetComponent<UI_Controller>().ShowConversation(enemySpeaks, true);
						
						// Reuses I1Timer: 18 seconds for the sentencing dialogue before the
						// skinning phase ends.
						I1Timer = Time.time + 18;
						bI2Skinning = true;
					}
					
				}
			} else if (bI2Skinning == true) {
				if (Time.time >= I1Timer) {
					bI2Skinning = false;
					bI3 = true;
					bI2 = false;
					bBlackScreenAppearing = true;
					
					// End cinematic area
					for(int i = 0; i < GameObject.Find("IntroArea3(Clone)").transform.childCount; i ++) {
						if (GameObject.Find("IntroArea3(Clone)").transform.GetChild(i).gameObject.tag == "enemy") {
							GameObject.Find("IntroArea3(Clone)").transform.GetChild(i).gameObject.GetComponent<EnemyController>().ChangeBehaviour(3);
						}
					}
				}
			}
		}
		
		//Cinematic I3 ==================================
		else if (bI3 == true) {
			//Gamestart
			if (bBlackScreenAppearing == true) {
				// A much slower fade: 0.004 per frame takes about 250 frames to reach full black.
				if (BlackScreenFinishedAppearing(0.004f) == true) {
					bBlackScreenShowing = true;
					bBlackScreenAppearing = false;
				}
			} else if (bBlackScreenShowing == true) {
				// The title rises 0.001 per frame, so it takes about 1000 frames to become opaque.
				if (title.GetComponent<SpriteRenderer>().color.a < 1){
					Color colorAlpha = title.GetComponent<SpriteRenderer>().color;
					colorAlpha.a += 0.001f;
					title.GetComponent<SpriteRenderer>().color = colorAlpha;
				} else {
					// The sprite set is swapped and the game started while the screen is still
					// black. Clearing bBlackScreenShowing sends the next frame into the final fade
					// branch.
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().currentSpriteSet = "Skinrender";
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().ChangeSprite("FrontLeft");
					GameObject.Find ("GameController").GetComponent<GameController>().StartGame();
					bBlackScreenShowing = false;
					
				}
			} else {
					// The title alpha drops every frame without a lower bound, at the same rate as
					// the black screen. Since both start near 1, they reach 0 at about the same
					// frame.
					Color colorAlpha = title.GetComponent<SpriteRenderer>().color;
					colorAlpha.a -= 0.025f;
					title.GetComponent<SpriteRenderer>().color = colorAlpha;
				if (BlackScreenFinishedDisappearing(0.025f) == true) {
					bI3 = false;
					// I3 ends by handing movement and the camera back and moving to waypoint 4.
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().bMovementLocked = false;
					GameObject.Find ("Player_Character").GetComponent<Player_Controller>().bMovementEnabled = true;
					GameObject.Find ("GameController").GetComponent<GameController>().bCameraLocked = false;
					GameObject.Find ("GameController").GetComponent<GameController>().bCameraEnabled = true;
					GameObject.Find ("GameController").GetComponent<GameController>().SetWaypoint(4);
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Adds speed to alpha and returns false while alpha is below 1. It returns true only on a call
	/// that finds alpha already at or above 1, which is one frame after full opacity is reached.
	/// Example: with speed 0.05 from 0, about 20 calls raise alpha and the next call returns true.
	/// </summary>
	private bool BlackScreenFinishedAppearing(float speed)  {
		if (BlackScreen.GetComponent<SpriteRenderer>().color.a < 1){
				Color colorAlpha = BlackScreen.GetComponent<SpriteRenderer>().color;
				colorAlpha.a += speed;
				BlackScreen.GetComponent<SpriteRenderer>().color = colorAlpha;
				
				return false;
		} else {
			return true;
		}
	}
	
	/// <summary>
	/// Mirror of BlackScreenFinishedAppearing. It lowers alpha while it is above 0 and returns true
	/// on the first call that finds it at or below 0. Alpha can end slightly negative, which does
	/// not stop it finishing.
	/// </summary>
	private bool BlackScreenFinishedDisappearing(float speed)  {
		if (BlackScreen.GetComponent<SpriteRenderer>().color.a > 0){
				Color colorAlpha = BlackScreen.GetComponent<SpriteRenderer>().color;
				colorAlpha.a -= speed;
				BlackScreen.GetComponent<SpriteRenderer>().color = colorAlpha;
				
				return false;
		} else {
			return true;
		}
	}
	
	/// <summary>
	/// Called when the Loup fade-out finishes. It sets up the 4-second recovery that Update checks.
	/// </summary>
	private void WakeUpFromDrinking() {
		GameObject.Find ("Player_Character").GetComponent<Player_Controller>().bMovementLocked = false;
		
		bLoupRecovering = true;
		fLoupDrinkingTimer = Time.time + 4;
		
		GameObject.Find ("GameController").GetComponent<GameController>().DisplayUIMessage("Wow, that stuff IS strong! Knocked me out cold");
	}
	
	/// <summary>
	/// A first talk only sets the character's flag. A talk with Marie or Loup whose flag is already
	/// set triggers that character's event, while Marceau's event needs allSpokenTo. Any name, even
	/// an unmatched one, still reaches the completion check below.
	/// </summary>
	public virtual void SpokenTo(string name) {
		switch (name) {
		case "Marceau" : //Marceau handles flow control
			if (allSpokenTo == true) {
				bChangingMarceauRoute = true;
				changingMarceauTimer = Time.time + 8;
			}
			this.spokenToMarceau = true;
			break;
		case "Marie" :
			// On a second talk with Marie: her route change is scheduled 8 seconds ahead, Didier
			// counts as spoken to, Didier's conversations are replaced with one locked line, and
			// Loup's first conversation is overwritten.
			if (spokenToMarie == true) {
				bChangingMarieRoute = true;
				changingMarieTimer = Time.time + 8;
				spokenToDidier = true;
				
				//Marie speaks alone. When did Didier leave?
				Conversation newConv1 = new Conversation();
				newConv1.speech1 = new string[1];
				newConv1.person1 = GameObject.Find("Didier");
				
				newConv1.speech1[0] = "I'll catch up with you a bit later, Sebastien!";
				
				GameObject.Find("Didier").GetComponent<EnemyController>().conversationLocked = true;
				GameObject.Find("Didier").GetComponent<EnemyController>().conversationIndex = 0;
				GameObject.Find("Didier").GetComponent<EnemyController>().conversations = new UnityScript.Lang.Array();
				GameObject.Find("Didier").GetComponent<EnemyController>().conversations.push(newConv1);
				
				Conversation newConv = new Conversation();
				newConv.speech1 = new string[1];
				newConv.person1 = GameObject.Find("Loup_Bartender");
				
				//Loup speaks to player
				newConv.speech1[0] = "Sebastien! That was a great night! \nYour Inn has really come together. \nI bet you and Liz are so proud.";
				// Only entry 0 is replaced; any other Loup conversations stay.
				GameObject.Find("Loup_Bartender").GetComponent<EnemyController>().conversations[0] = newConv;
				
				
			}
			this.spokenToMarie = true;
			break;
		case "Didier" :
			this.spokenToDidier = true;
			break;
		case "Loup" :
			// A second talk with Loup locks the player and starts the 15-second wait before the
			// drinking fade.
			if (spokenToLoup == true) {
				bLoupDrinking = true;
				fLoupDrinkingTimer = Time.time + 15;
				GameObject.Find ("Player_Character").GetComponent<Player_Controller>().bMovementLocked = true;
			}
			this.spokenToLoup = true;
			break;
		}
		
		
		
		// allSpokenTo is set after the call, so later talks never repeat this branch.
		if (spokenToMarceau == true && spokenToMarie == true && spokenToDidier == true && spokenToLoup == true && allSpokenTo == false)  {
			AllSpokenTo();
			allSpokenTo = true;
		}
	}
	
	/// <summary>
	/// Shows Marceau's call at once, then rewrites every NPC's conversation list starting at index
	/// 0. Marie, Didier and Loup are locked and share the single conversation instance newConv.
	/// Marceau is left unlocked with his own line, which steers the player to him.
	/// </summary>
	public virtual void AllSpokenTo() {
		//Make Marceau speak and adjust other people
		Conversation newConv1 = new Conversation();
		newConv1.speech1 = new string[1];
		newConv1.person1 = GameObject.Find("Marceau");
		
		newConv1.speech1[0] = "Sebastien! Come over here, \nI can hear something outside!";
		
		GameObject.Find("UIController").GetComponent<UI_Controller>().ShowConversation(newConv1, false);
		
		Conversation newConv = new Conversation();
		// No person1 is set on this shared conversation.
		newConv.speech1 = new string[1];
		
		newConv.speech1[0] = "You should see what Marceau wants, \nit sounds important. He's still by the door.";
		
		GameObject.Find("Marie").GetComponent<EnemyController>().conversationLocked = true;
		GameObject.Find("Marie").GetComponent<EnemyController>().conversationIndex = 0;
		GameObject.Find("Marie").GetComponent<EnemyController>().conversations = new UnityScript.Lang.Array();
		GameObject.Find("Marie").GetComponent<EnemyController>().conversations.push(newConv);
		
		GameObject.Find("Didier").GetComponent<EnemyController>().conversationLocked = true;
		GameObject.Find("Didier").GetComponent<EnemyController>().conversationIndex = 0;
		GameObject.Find("Didier").GetComponent<EnemyController>().conversations = new UnityScript.Lang.Array();
		GameObject.Find("Didier").GetComponent<EnemyController>().conversations.push(newConv);
		
		GameObject.Find("Loup_Bartender").GetComponent<EnemyController>().conversationLocked = true;
		GameObject.Find("Loup_Bartender").GetComponent<EnemyController>().conversationIndex = 0;
		GameObject.Find("Loup_Bartender").GetComponent<EnemyController>().conversations = new UnityScript.Lang.Array();
		GameObject.Find("Loup_Bartender").GetComponent<EnemyController>().conversations.push(newConv);
		
		
		Conversation newConv2 = new Conversation();
		newConv2.speech1 = new string[1];
		newConv2.person1 = GameObject.Find("Marceau");
		
		newConv2.speech1[0] = "I heard something outside. I think it was fighting! \nLet's make sure everything's okay.";
		
		GameObject.Find("Marceau").GetComponent<EnemyController>().conversationLocked = false;
		GameObject.Find("Marceau").GetComponent<EnemyController>().conversationIndex = 0;
		GameObject.Find("Marceau").GetComponent<EnemyController>().conversations = new UnityScript.Lang.Array();
		GameObject.Find("Marceau").GetComponent<EnemyController>().conversations.push(newConv2);
	}
	
	/// <summary>
	/// Only "i1" is handled, and other IDs are ignored. The bfirstCinematicStarted latch means
	/// repeated triggers cannot restart I1 or reset its fade flags.
	/// </summary>
	public virtual void CinematicCollision(string cinematicID) {
		switch (cinematicID)
		{ case "i1":
			if (bfirstCinematicStarted == false) {
				bI1 = true;
				bBlackScreenAppearing = true;	
			}
			bfirstCinematicStarted = true;
			break;
		}
	}
}
