/*
 * Drives an on-screen HUD with four parts: timed pop-up messages, two-speaker conversations shown
 * above characters, a blood bar that drains while a disguise lasts, and an open or closed eye
 * icon. Update runs every frame. Blood and conversations only advance while currentState is 0,
 * which Pause and UnPause toggle, but messages keep running during a pause. Messages and
 * conversations are each a small state machine. Each one uses the text's material alpha as its
 * progress: it fades the text in, holds it for a set time, fades it out, then pulls the next
 * queued item. A message or conversation that arrives while another is in progress is buffered
 * instead of replacing it.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class UI_Controller : MonoBehaviour {
	/// <summary>
	/// Message text mesh. Its material alpha, from 0 to about 1, is the fade progress that
	/// HandleMessages reads and steps.
	/// </summary>
	public GameObject MessageField;
	public GameObject MessageOutline;
	/// <summary>
	/// Text meshes for speaker 1 and speaker 2. Each has a backing mesh that gets the same text and
	/// alpha and is drawn one sorting step lower.
	/// </summary>
	public GameObject conversationField1;
	public GameObject conversationField2;
	public GameObject conversationBacking1;
	public GameObject conversationBacking2;
	Conversation currentConversation;
	/// <summary>
	/// Next unread positions in speech1 and speech2. Both reset to 0 for each new conversation.
	/// </summary>
	int conversationIndex1;
	int conversationIndex2;
	/// <summary>
	/// False while speaker 1 (speech1, field 1) has the turn and true for speaker 2.
	/// HandleConversation flips it after each line fades out.
	/// </summary>
	bool conversationFocus;
	/// <summary>
	/// True from ShowConversation until the conversation runs out of lines. While it is true, new
	/// conversations are queued.
	/// </summary>
	public bool conversationShowing;
	/// <summary>
	/// Parallel queues. Item n of lockMovementBuffer is the flag passed with item n of
	/// conversationBuffer, so both must be pushed and removed together.
	/// </summary>
	UnityScript.Lang.Array conversationBuffer;
	UnityScript.Lang.Array lockMovementBuffer;
	bool conversationBusy;
	/// <summary>
	/// Conversation phases: appearing means fading in, showing means holding until
	/// conversationTextTime, and neither means fading out or ending.
	/// </summary>
	bool conversationTextAppearing;
	bool conversationTextShowing;
	float conversationTextTime;
	public GameObject UIBack;
	public GameObject UIBlood;
	public GameObject UIEye;
	public Sprite ClosedEye;
	public Sprite OpenEye;
	public Sprite skinrenderSkin;
	public Sprite republicanSkin;
	/// <summary>
	/// Message phases; at most one is set at a time. When all three are false, the next
	/// HandleMessages call frees the slot.
	/// </summary>
	bool bMessageAppearing;
	bool bMessageShowing;
	bool bMessageDisappearing;
	float fMessageTime;
	bool bDisguised;
	float fBloodTimer;
	/// <summary>
	/// Set while a message is in any phase. While it is set, ShowMessage queues text instead of
	/// showing it.
	/// </summary>
	bool bBusy;
	UnityScript.Lang.Array MessageBuffer;
	/// <summary>
	/// 0 runs the blood and conversation updates and 1 freezes them. Set by Pause and UnPause.
	/// </summary>
	int currentState;
	float fBloodTimeLeft;
	public GameObject conversationBubble1;
	public GameObject conversationBubble2;
	public virtual void Start() {
		// All message and conversation text starts fully transparent, because the fade logic
		// treats alpha 0 as idle.
		var messageFieldColor = ((Renderer)MessageField.GetComponent(typeof(Renderer))).material.color;
		messageFieldColor.a = 0;
		((Renderer)MessageField.GetComponent(typeof(Renderer))).material.color = messageFieldColor;
		var messageOutlineColor = ((Renderer)MessageOutline.GetComponent(typeof(Renderer))).material.color;
		messageOutlineColor.a = 0;
		((Renderer)MessageOutline.GetComponent(typeof(Renderer))).material.color = messageOutlineColor;
		var field1Color = ((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color;
		field1Color.a = 0;
		((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color = field1Color;
		var field2Color = ((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color;
		field2Color.a = 0;
		((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color = field2Color;
		var backing1Color = ((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color;
		backing1Color.a = 0;
		((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color = backing1Color;
		var backing2Color = ((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color;
		backing2Color.a = 0;
		((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color = backing2Color;
		conversationBuffer = new UnityScript.Lang.Array();
		lockMovementBuffer = new UnityScript.Lang.Array();
		MessageBuffer = new UnityScript.Lang.Array();
		// The blood bar starts empty (y scale 0) until StartBloodTimer fills it.
		var bloodScale = UIBlood.transform.localScale;
		bloodScale.y = 0;
		UIBlood.transform.localScale = bloodScale;
		// State 0 means running. The sorting orders below stack eye 202 over skin 201, then back
		// and text 200, then outlines, backings and BG 199, then blood 198. The bubbles at 100 sit
		// under all of them.
		currentState = 0;
		((Renderer)MessageField.GetComponent(typeof(Renderer))).sortingOrder = 200;
		((Renderer)MessageOutline.GetComponent(typeof(Renderer))).sortingOrder = 199;
		((Renderer)conversationField1.GetComponent(typeof(Renderer))).sortingOrder = 200;
		((Renderer)conversationField2.GetComponent(typeof(Renderer))).sortingOrder = 200;
		((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).sortingOrder = 199;
		((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).sortingOrder = 199;
		((SpriteRenderer)UIBack.GetComponent(typeof(SpriteRenderer))).sortingOrder = 200;
		((SpriteRenderer)UIBlood.GetComponent(typeof(SpriteRenderer))).sortingOrder = 198;
		((SpriteRenderer)UIEye.GetComponent(typeof(SpriteRenderer))).sortingOrder = 202;
		((SpriteRenderer)transform.Find("UISkin").GetComponent(typeof(SpriteRenderer))).sortingOrder = 201;
		((SpriteRenderer)transform.Find("BG").GetComponent(typeof(SpriteRenderer))).sortingOrder = 199;
		// The speech bubbles start hidden; ShowConversation makes them opaque.
		var bubble1Color = ((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color;
		bubble1Color.a = 0;
		((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color = bubble1Color;
		var bubble2Color = ((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).color;
		bubble2Color.a = 0;
		((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).color = bubble2Color;
		((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).sortingOrder = 100;
		((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).sortingOrder = 100;
	}
	public virtual void Update() {
		// When paused (state 1), blood and conversations freeze, but messages still fade and time
		// out.
		if (currentState == 0) {
			HandleBlood();
			HandleConversation();
		}
		HandleMessages();
	}
	public virtual void HideUI() {
		((SpriteRenderer)UIBlood.GetComponent(typeof(SpriteRenderer))).enabled = false;
		((SpriteRenderer)UIBack.GetComponent(typeof(SpriteRenderer))).enabled = false;
	}
	public virtual void ShowUI() {
		((SpriteRenderer)UIBlood.GetComponent(typeof(SpriteRenderer))).enabled = true;
		((SpriteRenderer)UIBack.GetComponent(typeof(SpriteRenderer))).enabled = true;
	}
	/// <summary>
	/// Storing the time left rather than the deadline lets UnPause move the deadline past the
	/// pause. For example, a timer at 10.4 paused at 10.0 leaves 0.4, and unpausing at 25.0 gives
	/// 25.4.
	/// </summary>
	public virtual void Pause() {
		fBloodTimeLeft = fBloodTimer - Time.time;
		currentState = 1;
	}
	public virtual void UnPause() {
		fBloodTimer = Time.time + fBloodTimeLeft;
		currentState = 0;
	}
	/// <summary>
	/// Fills the blood bar and starts the disguise. After a first 0.6 s delay, HandleBlood drains
	/// the bar by 0.1 each second, so a full bar empties in about ten steps, near 9.6 s.
	/// </summary>
	public virtual void StartBloodTimer(string disguise) {
		var bloodScale = UIBlood.transform.localScale;
		bloodScale.y = 1f;
		UIBlood.transform.localScale = bloodScale;
		bDisguised = true;
		fBloodTimer = Time.time + 0.6f;
		// Only "guard" swaps the skin sprite. Any other value still starts the timer but keeps the
		// current skin.
		if (disguise == "guard") ((SpriteRenderer)transform.Find("UISkin").GetComponent(typeof(SpriteRenderer))).sprite = republicanSkin;
	}
	public virtual void Visibility(bool open) {
		if (open == true) ((SpriteRenderer)UIEye.GetComponent(typeof(SpriteRenderer))).sprite = OpenEye; else ((SpriteRenderer)UIEye.GetComponent(typeof(SpriteRenderer))).sprite = ClosedEye;
	}
	/// <summary>
	/// Cuts short the current line of whichever speaker has focus. While the line fades in, its
	/// alpha jumps to 0.995, so HandleConversation finishes the fade within two frames. Otherwise
	/// alpha drops to 0.1 and the deadline becomes now, so a showing line ends at once and fades
	/// out in one 0.1 step.
	/// </summary>
	public virtual void SkipMessage() {
		// The two elses bind to the nearest open if, giving four cases: no focus and appearing, no
		// focus otherwise, focus and appearing, focus otherwise.
		if (!conversationFocus) if (conversationTextAppearing == true) {
			var fieldColor = ((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color;
			fieldColor.a = 0.995f;
			((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color = fieldColor;
			var backingColor = ((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color;
			backingColor.a = 0.995f;
			((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color = backingColor;
		} else {
			var fieldColor = ((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color;
			fieldColor.a = 0.1f;
			((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color = fieldColor;
			var backingColor = ((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color;
			backingColor.a = 0.1f;
			((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color = backingColor;
		} else if (conversationTextAppearing == true) {
			var fieldColor = ((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color;
			fieldColor.a = 0.995f;
			((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color = fieldColor;
			var backingColor = ((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color;
			backingColor.a = 0.995f;
			((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color = backingColor;
		} else {
			var fieldColor = ((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color;
			fieldColor.a = 0.1f;
			((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color = fieldColor;
			var backingColor = ((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color;
			backingColor.a = 0.1f;
			((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color = backingColor;
		}
		conversationTextTime = Time.time;
	}
	/// <summary>
	/// Starts the conversation if none is showing. Otherwise it queues the conversation with its
	/// lockMovement flag, and HandleConversation starts it once the current one ends.
	/// </summary>
	public virtual void ShowConversation(Conversation newConversation, bool lockMovement) {
		if (!conversationShowing) {
			// Each bubble sits 0.13 right of and 0.45 above its speaker. A null speaker leaves
			// that bubble where it was, but the bubble is still made opaque below.
			if (newConversation.person1 != null) conversationBubble1.transform.position = newConversation.person1.transform.position + (Vector3) new Vector2(0.13f, 0.45f);
			if (newConversation.person2 != null) conversationBubble2.transform.position = newConversation.person2.transform.position + (Vector3) new Vector2(0.13f, 0.45f);
			var bubble1Color = ((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color;
			bubble1Color.a = 1f;
			((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color = bubble1Color;
			var bubble2Color = ((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).color;
			bubble2Color.a = 1f;
			((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).color = bubble2Color;
			// Locking movement is optional, but both ending branches of HandleConversation turn
			// movement back on.
			if (lockMovement == true) ((Player_Controller)GameObject.Find("Player_Character").GetComponent(typeof(Player_Controller))).bMovementEnabled = false;
			currentConversation = newConversation;
			conversationIndex1 = 0;
			conversationIndex2 = 0;
			// The first line is read without a null or length check, so the starting speaker's
			// array must hold at least one line. The index then advances so that
			// GetNextConversationText continues from the second line.
			if (currentConversation.startingSpeaker == 0) {
				((TextMesh)conversationField1.GetComponent(typeof(TextMesh))).text = currentConversation.speech1[conversationIndex1];
				((TextMesh)conversationBacking1.GetComponent(typeof(TextMesh))).text = currentConversation.speech1[conversationIndex1];
				conversationIndex1++;
				conversationFocus = false;
			} else {
				((TextMesh)conversationField2.GetComponent(typeof(TextMesh))).text = currentConversation.speech2[conversationIndex2];
				((TextMesh)conversationBacking2.GetComponent(typeof(TextMesh))).text = currentConversation.speech2[conversationIndex2];
				conversationIndex2++;
				conversationFocus = true;
			}
			conversationShowing = true;
			// The text is still at alpha 0 here; HandleConversation fades it in over the next
			// frames.
			conversationTextAppearing = true;
		} else {
			conversationBuffer.Push(newConversation);
			lockMovementBuffer.Push(lockMovement);
		}
	}
	/// <summary>
	/// Per-frame conversation state machine. While appearing, the focused text gains 0.05 alpha per
	/// frame, taking about 20 frames from 0, and once at 1 or more it holds for 8 s. While showing,
	/// it waits for conversationTextTime. Otherwise it loses 0.1 alpha per frame, then the turn
	/// passes to the other speaker. Turns strictly alternate, so the conversation ends at the first
	/// speaker with no line left. For example, with 3 speech1 lines and 1 speech2 line, starting
	/// with speaker 1, it shows speech1[0], speech2[0], speech1[1], then ends.
	/// </summary>
	void HandleConversation() {
		// The elses bind to the nearest open if: the field alpha tests, then !conversationFocus,
		// then conversationTextAppearing, then conversationTextShowing, and the last one to
		// conversationShowing.
		if (conversationShowing == true) if (conversationTextAppearing == true) if (!conversationFocus) if (!(((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color.a >= 1)) {
			var fieldColor = ((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color;
			fieldColor.a += 0.05f;
			((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color = fieldColor;
			var backingColor = ((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color;
			backingColor.a += 0.05f;
			((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color = backingColor;
		} else {
			conversationTextShowing = true;
			conversationTextAppearing = false;
			// A line stays fully visible for 8 s unless SkipMessage cuts it short.
			conversationTextTime = Time.time + 8;
		} else if (!(((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color.a >= 1)) {
			var fieldColor = ((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color;
			fieldColor.a += 0.05f;
			((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color = fieldColor;
			var backingColor = ((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color;
			backingColor.a += 0.05f;
			((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color = backingColor;
		} else {
			conversationTextShowing = true;
			conversationTextAppearing = false;
			conversationTextTime = Time.time + 8;
		} else if (conversationTextShowing == true) {
			if (!(Time.time < conversationTextTime)) conversationTextShowing = false;
		} else {
			string nextText = null;
			if (!conversationFocus) if (!(((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color.a <= 0)) {
				var fieldColor = ((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color;
				fieldColor.a -= 0.1f;
				((Renderer)conversationField1.GetComponent(typeof(Renderer))).material.color = fieldColor;
				var backingColor = ((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color;
				backingColor.a -= 0.1f;
				((Renderer)conversationBacking1.GetComponent(typeof(Renderer))).material.color = backingColor;
			} else {
				// Focus flips before the fetch, so the next line comes from the other speaker's
				// array.
				conversationFocus = true;
				nextText = GetNextConversationText();
				if (nextText != null) {
					((TextMesh)conversationField2.GetComponent(typeof(TextMesh))).text = nextText;
					((TextMesh)conversationBacking2.GetComponent(typeof(TextMesh))).text = nextText;
					conversationTextAppearing = true;
				} else {
					// Ending on speaker 1's side leaves the bubbles visible for now; the idle
					// branch below hides them on the next frame.
					conversationShowing = false;
					((Player_Controller)GameObject.Find("Player_Character").GetComponent(typeof(Player_Controller))).bMovementEnabled = true;
				}
			} else if (!(((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color.a <= 0)) {
				var fieldColor = ((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color;
				fieldColor.a -= 0.1f;
				((Renderer)conversationField2.GetComponent(typeof(Renderer))).material.color = fieldColor;
				var backingColor = ((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color;
				backingColor.a -= 0.1f;
				((Renderer)conversationBacking2.GetComponent(typeof(Renderer))).material.color = backingColor;
			} else {
				conversationFocus = false;
				nextText = GetNextConversationText();
				if (nextText != null) {
					((TextMesh)conversationField1.GetComponent(typeof(TextMesh))).text = nextText;
					((TextMesh)conversationBacking1.GetComponent(typeof(TextMesh))).text = nextText;
					conversationTextAppearing = true;
				} else {
					// Ending on speaker 2's side hides both bubbles right away.
					var bubble1Color = ((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color;
					bubble1Color.a = 0;
					((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color = bubble1Color;
					var bubble2Color = ((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).color;
					bubble2Color.a = 0;
					((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).color = bubble2Color;
					conversationShowing = false;
					((Player_Controller)GameObject.Find("Player_Character").GetComponent(typeof(Player_Controller))).bMovementEnabled = true;
				}
			}
		} else {
			// Idle branch: hides the bubbles if they are still visible, then starts the oldest
			// queued conversation, if there is one.
			if (((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color.a != 0) {
				var bubble1Color = ((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color;
				bubble1Color.a = 0;
				((SpriteRenderer)conversationBubble1.GetComponent(typeof(SpriteRenderer))).color = bubble1Color;
				var bubble2Color = ((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).color;
				bubble2Color.a = 0;
				((SpriteRenderer)conversationBubble2.GetComponent(typeof(SpriteRenderer))).color = bubble2Color;
			}
			if (conversationBuffer.length > 0) {
				// ShowConversation runs before the RemoveAt calls. Because conversationShowing is
				// false, it starts the item rather than queueing it again, so index 0 is still
				// that item when it is removed.
				ShowConversation((Conversation)conversationBuffer[0], (bool)lockMovementBuffer[0]);
				conversationBuffer.RemoveAt(0);
				lockMovementBuffer.RemoveAt(0);
			}
		}
	}
	/// <summary>
	/// Returns the focused speaker's next unread line and advances that speaker's index. It returns
	/// null when that speaker's array is null or used up, and HandleConversation treats null as the
	/// end of the conversation.
	/// </summary>
	string GetNextConversationText() {
		string nextText = null;
		if (!conversationFocus) {
			if (currentConversation.speech1 != null && conversationIndex1 < currentConversation.speech1.Length) {
				nextText = currentConversation.speech1[conversationIndex1];
				conversationIndex1++;
			}
		} else if (currentConversation.speech2 != null && conversationIndex2 < currentConversation.speech2.Length) {
			nextText = currentConversation.speech2[conversationIndex2];
			conversationIndex2++;
		}
		return nextText;
	}
	/// <summary>
	/// Shows the text at once if no message is in progress. Otherwise it appends the text to
	/// MessageBuffer, except for six fixed prompt texts, which are dropped while another message is
	/// in progress.
	/// </summary>
	public virtual void ShowMessage(string text) {
		if (!bBusy) {
			((TextMesh)MessageField.GetComponent(typeof(TextMesh))).text = text;
			((TextMesh)MessageOutline.GetComponent(typeof(TextMesh))).text = text;
			bMessageAppearing = true;
			bBusy = true;
		} else if (text != "I don't need to go back that way..." && text != "That person doesn't seem to be listening." && text != "That person can't get here." && text != "Select a lower-ranking person to call over." && text != "Cannot send someone there." && text != "(You can press Escape to cancel)") MessageBuffer.push(text);
	}
	/// <summary>
	/// Acts only while disguised. Each time fBloodTimer passes, the bar shrinks by 0.1 and the next
	/// step is set 1 s later. Once the y scale is 0 or below, the normal skin returns and the
	/// disguise ends.
	/// </summary>
	public virtual void HandleBlood() {
		if (bDisguised == true && !(Time.time < fBloodTimer)) {
			var bloodScale = UIBlood.transform.localScale;
			bloodScale.y -= 0.1f;
			UIBlood.transform.localScale = bloodScale;
			fBloodTimer = Time.time + 1f;
			if (!(UIBlood.transform.localScale.y > 0)) {
				((SpriteRenderer)transform.Find("UISkin").GetComponent(typeof(SpriteRenderer))).sprite = skinrenderSkin;
				bDisguised = false;
			}
		}
	}
	/// <summary>
	/// Message state machine: fade in by 0.05 alpha per frame, hold for 4 s, fade out by 0.05 per
	/// frame, then clear bBusy and show the oldest buffered message. The fades step per frame, not
	/// per second, so their length depends on frame rate; at 60 fps each fade takes about a third
	/// of a second.
	/// </summary>
	public virtual void HandleMessages() {
		// The elses bind to the nearest open if. The final else runs when no phase flag is set,
		// which includes every idle frame.
		if (bMessageAppearing == true) if (!(((Renderer)MessageField.GetComponent(typeof(Renderer))).material.color.a >= 1)) {
			var fieldColor = ((Renderer)MessageField.GetComponent(typeof(Renderer))).material.color;
			fieldColor.a += 0.05f;
			((Renderer)MessageField.GetComponent(typeof(Renderer))).material.color = fieldColor;
			var outlineColor = ((Renderer)MessageOutline.GetComponent(typeof(Renderer))).material.color;
			outlineColor.a += 0.05f;
			((Renderer)MessageOutline.GetComponent(typeof(Renderer))).material.color = outlineColor;
		} else {
			bMessageAppearing = false;
			bMessageShowing = true;
			fMessageTime = Time.time + 4;
		} else if (bMessageShowing == true) {
			if (!(Time.time < fMessageTime)) {
				bMessageDisappearing = true;
				bMessageShowing = false;
			}
		} else if (bMessageDisappearing == true) if (!(((Renderer)MessageField.GetComponent(typeof(Renderer))).material.color.a <= 0)) {
			var fieldColor = ((Renderer)MessageField.GetComponent(typeof(Renderer))).material.color;
			fieldColor.a -= 0.05f;
			((Renderer)MessageField.GetComponent(typeof(Renderer))).material.color = fieldColor;
			var outlineColor = ((Renderer)MessageOutline.GetComponent(typeof(Renderer))).material.color;
			outlineColor.a -= 0.05f;
			((Renderer)MessageOutline.GetComponent(typeof(Renderer))).material.color = outlineColor;
		} else bMessageDisappearing = false; else {
			// Cleared on every idle frame, which lets ShowMessage display text directly.
			bBusy = false;
			if (MessageBuffer.length > 0) {
				string nextMsg = (string)MessageBuffer[0];
				// bBusy was just cleared, so this call displays the message rather than queueing
				// it again, and the message is then removed from the buffer.
				ShowMessage(nextMsg);
				MessageBuffer.RemoveAt(0);
			}
		}
	}
}
