/*
 * Moves the player character through an isometric scene and drives its looks, disguises and
 * deaths. Each frame, Update reads keyboard or right-mouse input into four direction flags, turns
 * them into a step in a Cartesian space derived from the screen position, and tests the step
 * through a separate collision ball before moving the transform. ChangeSprite picks a static
 * sprite or an animator clip from the facing and the current sprite set. The Killed coroutines set
 * a sprite set, apply a ten-second disguise and grant an ability, and UnDisguise clears all three.
 * Pause and UnPause stop Update and carry the remaining disguise time across the pause.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Player_Controller : MonoBehaviour
{
    /**
	 * Base sprites
     */
    // In storyline state where the character is mid evolution "human" sprites
    public Sprite spriteFront;                    
    public Sprite spriteFrontLeft;                
    public Sprite spriteFrontRight;             
    public Sprite spriteBack;                     
    public Sprite spriteBackLeft;                 
    public Sprite spriteBackRight;              
    public Sprite spriteRight;                   
    public Sprite spriteLeft;
    // When the character is a fully fledged human
    public Sprite humanSpriteFront;
    public Sprite humanSpriteFrontLeft;
    public Sprite humanSpriteFrontRight;
    public Sprite humanSpriteBack;
    public Sprite humanSpriteBackLeft;
    public Sprite humanSpriteBackRight;
    public Sprite humanSpriteRight;
    public Sprite humanSpriteLeft;

    // In the case when he's disguised as a jumping "guard"
    public Sprite guardSpriteFront;
    public Sprite guardSpriteFrontLeft;
    public Sprite guardSpriteFrontRight;
    public Sprite guardSpriteBack;
    public Sprite guardSpriteBackLeft;
    public Sprite guardSpriteBackRight;
    public Sprite guardSpriteLeft;
    public Sprite guardSpriteRight;
    
    // In the case when he's disguised as a "Bartender"
    public Sprite bartenderSpriteFront;
    public Sprite bartenderSpriteFrontLeft;
    public Sprite bartenderSpriteFrontRight;
    public Sprite bartenderSpriteBack;
    public Sprite bartenderSpriteBackLeft;
    public Sprite bartenderSpriteBackRight;
    public Sprite bartenderSpriteLeft;
    public Sprite bartenderSpriteRight;

    /**
     *  Gameplay
     */
    public float fSpeed;
    private float xPos = 0.0f;          // Store position transposed into cartesian equivalent so we can modify it
    private float yPos = 0.0f;
    /// <summary>
    /// Direction of the step in Cartesian units before speed scaling. It is set by HandleMovement
    /// and kept between frames when no input branch matches.
    /// </summary>
    private float dX;                   // Extra facing bits picked up in cartesian equivalent
    private float dY;
    private bool bHidden = false;
    public bool bDisguised = false;
    /// <summary>
    /// True while a direction is held. ChangeSprite reads it to choose Walk or Look clips, and
    /// HandleMovement uses it to pick the crouch pose.
    /// </summary>
    bool bWalking;
    public bool bDead;
    /// <summary>
    /// Puzzle index passed to the GameController on Death to get the respawn position.
    /// </summary>
    public int waypointID;
    /// <summary>
    /// Update calls HandleMovement only when this is true, bMovementLocked is false and no kill is
    /// playing out.
    /// </summary>
    public bool bMovementEnabled = true;
    public bool bMovementLocked;

    /// <summary>
    /// ChangeSprite treats "Guard" and "Seduce" alike (guard sprites), "Bartender" with its own
    /// sprites and "Human" with the human clips. Any other value, such as the "Skinrender" set by
    /// UnDisguise, uses the plain animator clips.
    /// </summary>
    public string currentSpriteSet;

    /**
     * Inventory/Other state variables
     */
    public Array inventory = new Array();
    public bool bHasAbilityBartender = false;
    public bool bHasAbilitySeduce = false;
    public bool bHasAbilityGuardShout = false;

    // Game states
    public int currentState = 0;
    
    // State disguise items
    public bool bKilling;
    bool bkilledFirst = false;

    // UI
    public Sprite bartenderIconSprite;
    public Sprite shoutIconSprite;

    // Keyboard input variables 
    bool bUp;
    bool bDown;
    bool bLeft;
    bool bRight;
    /// <summary>
    /// Counts consecutive frames in which the collision ball reports being seen while undisguised.
    /// It is reset to 0 on any other frame.
    /// </summary>
    int iVisibleTimer = 0;
    /// <summary>
    /// Absolute Time.time at which the current disguise ends. UnPause moves it forward by the
    /// length of the pause.
    /// </summary>
    float fDisguiseTimer = 0.0f;
    Color defaultColour;

    /// <summary>
    /// Disguise time left at the moment Pause was called. UnPause adds it back to Time.time.
    /// </summary>
    float fBloodTimeLeft = 0.0f;

    public GameObject collisionBall;
    public GameObject abilityIcon;

    Array enemyList = new Array();

    UI_Controller UIReference;

    // Use this to initialize things instead of the Awake Method.
    public virtual void Start()
    {
        // Looks up the UI controller as a child named "UIController" under the "Main Camera"
        // object. Disguise, Hide and the ability messages all depend on this reference.
        UIReference = (UI_Controller)GameObject.Find("Main Camera").transform.Find("UIController").GetComponent(typeof(UI_Controller));
        /**
         * Set up gameplay variables
         */
        bMovementEnabled = true;
        inventory = new Array();
        enemyList = new Array();

        // Seeds the Cartesian position from where the player stands in the scene. Without this,
        // the first HandleMovement would snap the transform to the Cartesian origin.
        Vector2 pos = IsoToCart(new Vector2(this.transform.position.x, this.transform.position.y));
        xPos = pos.x;
        yPos = pos.y;
        // HandleMovement overwrites this every frame with a value scaled by deltaTime, so this
        // starting value only lasts until the first step.
        fSpeed = 0.8f;
        // Stored so UnHide can restore the tint that Hide replaced with black.
        defaultColour = gameObject.GetComponent<SpriteRenderer>().color;

        currentState = 0; // Set state to storyline

        currentSpriteSet = "Human";

        bkilledFirst = false;
    }

    public virtual void Update()
    {
        // State 0 is normal play; Pause sets 1, which freezes input, movement, visibility checks
        // and disguise expiry.
        if(currentState == 0)
        {

            // Input is read first so that HandleMovement acts on this frame's flags.
            CheckKeys();
            if(bMovementEnabled == true && bMovementLocked == false && bKilling == false)
                HandleMovement();
            CheckVisible();
            if (bDisguised == true)
            {
                // Compares against an absolute end time. A disguise applied at Time.time 12
                // therefore ends on the first frame at or after 22.
                if (Time.time >= fDisguiseTimer)
                    UnDisguise();
            }

            // Set the UI abilities icon
            if (bHasAbilityBartender)
            {
                // Show the Drink ability
                abilityIcon.GetComponent<SpriteRenderer>().sprite = bartenderIconSprite;
                // Bartender is tested before shout, so with both abilities the drink icon is
                // shown. bHasAbilitySeduce has no branch of its own and leaves the icon hidden.
                abilityIcon.GetComponent<SpriteRenderer>().enabled = true;
            }
            else if (bHasAbilityGuardShout)
            {
                // Show the Shout ability
                abilityIcon.GetComponent<SpriteRenderer>().sprite = shoutIconSprite;
                abilityIcon.GetComponent<SpriteRenderer>().enabled = true;
            }
            else {
                abilityIcon.GetComponent<SpriteRenderer>().enabled = false;
            }
        }

    }

    public virtual void Pause()
    {
        // Keeps the remaining time rather than the end time, because Time.time keeps advancing
        // while paused. With an end time of 25 and a pause at 20, 5 is stored.
        fBloodTimeLeft = fDisguiseTimer - Time.time;
        currentState = 1;
    }

    public virtual void UnPause()
    {
        // Rebuilds the end time from the stored remainder. With 5 stored and an unpause at 40, the
        // disguise now ends at 45.
        fDisguiseTimer = Time.time + fBloodTimeLeft;
        currentState = 0;
    }



    public virtual void CheckVisible()
    {
        // iVisible comes from the collision ball handler. A disguise makes the player immune to
        // it.
        if (collisionBall.GetComponent<CollisionBallHandler>().iVisible > 0 && bDisguised == false)
        {
            iVisibleTimer++;
            // The counter is incremented before this test, so it is already 1 on the first seen
            // frame and Death runs on that same frame.
            if (iVisibleTimer >= 1)
                Death();
        }
        else
        {
            iVisibleTimer = 0;
        }
    }

    /**
     * Handles the player stealing a guards skin after killing one, initiating the transformation
     * 
     */
    public virtual System.Collections.IEnumerator KilledGuard()
    {
        // The half-second delay lets the kill play out. bKilling stays true until then, and Update
        // blocks movement during it.
        yield return new WaitForSeconds(.5f);
        bKilling = false;
        currentSpriteSet = "Guard";
        Disguise("guard");
        // bkilledFirst makes the flavour message appear only for the first guard killed since
        // Start, not on later kills.
        if (bkilledFirst == false)
        {
            bkilledFirst = true;
            GameObject.Find("GameController").GetComponent<GameController>().DisplayUIMessage("They steal my Skin? I shall wear their flesh as my disguise!");
        }
    }


    public virtual System.Collections.IEnumerator KilledShouter()
    {
        // The sprite set is assigned before Disguise, because Disguise calls
        // ChangeSprite("Front"), which reads currentSpriteSet.
        yield return new WaitForSeconds(.5f);
        bKilling = false;
        currentSpriteSet = "Guard";
        Disguise("guard");
        bHasAbilityGuardShout = true;
        UIReference.ShowMessage("Press F to call someone over to you!");
    }

    public virtual System.Collections.IEnumerator KilledBartender()
    {
        yield return new WaitForSeconds(.5f);
        bKilling = false;
        currentSpriteSet = "Bartender";
        Disguise("bartender");
        bHasAbilityBartender = true;
        UIReference.ShowMessage("Walk up to someone and press F to spike their drink, knocking them out after a delay!");
    }

    // Leaving this looking messy due to a limitation with javascript's inheretence leading to having to not have a shared method.
    public virtual System.Collections.IEnumerator KilledSeduce()
    {
        // Waits 5 seconds instead of the half second used by the other kill routines, so movement
        // stays blocked longer.
        yield return new WaitForSeconds(5);
        bKilling = false;
        // "Seduce" shares the guard sprites in ChangeSprite.
        currentSpriteSet = "Seduce";
        Disguise("seduce");
        bHasAbilitySeduce = true;
        UIReference.ShowMessage("Walk up to someone looking for love and press F to charm them!");
    }

    public virtual void KilledInnocent()
    {
        Death();
    }


    public virtual void Disguise(string disguise)
    {
        // Redraws the player in whatever sprite set the caller has just assigned.
        ChangeSprite("Front");
        UIReference.Visibility(false);
        UIReference.StartBloodTimer(disguise);

        bDisguised = true;
        // The disguise runs for ten seconds of game time. Pause and UnPause preserve the remainder
        // across pauses.
        fDisguiseTimer = Time.time + 10;
        // Reaches the ball as a child named "CollisionBall" rather than through the collisionBall
        // field. The handler's iDisguised flag is set here and cleared by UnDisguise.
        transform.Find("CollisionBall").GetComponent<CollisionBallHandler>().iDisguised = 1;
    }

    public virtual void UnDisguise()
    {
        // "Skinrender" matches none of the named sets in ChangeSprite, so the player falls back to
        // the plain animator clips and the animator is re-enabled.
        currentSpriteSet = "Skinrender";
        bDisguised = false;
        bHasAbilityBartender = false;
        bHasAbilitySeduce = false;
        bHasAbilityGuardShout = false;
        // Every ability flag is cleared above, so the UI icon disappears on the next Update.
        transform.Find("CollisionBall").GetComponent<CollisionBallHandler>().iDisguised = 0;
        ChangeSprite("Front");
        UIReference.Visibility(true);
    }

    public virtual void GetItems(string[] itemList) 
    {
        // A null or empty list is ignored, so the inventory is left unchanged.
        if(itemList != null && itemList.Length > 0 ){
            Debug.Log("got item");
            // The items are appended after any already held, and the result is assigned back to
            // inventory.
            inventory = inventory.Concat(itemList); 
        }
    }

    public virtual void Death()
    {
        bKilling = false;
        // The GameController resets the puzzles for this waypoint and returns the respawn point,
        // which becomes the new transform position.
        transform.position = GameObject.Find("GameController").GetComponent<GameController>().ResetAllPuzzles(waypointID);
        // The Cartesian copy must follow the teleport. Otherwise the next HandleMovement would
        // write the old Cartesian position back and undo the respawn.
        Vector2 pos = IsoToCart(new Vector2(this.transform.position.x, this.transform.position.y));
        xPos = pos.x;
        yPos = pos.y;

        // Clears the ball's state so contacts from the death spot do not carry over to the respawn
        // point.
        collisionBall.GetComponent<CollisionBallHandler>().Reset();
    }

    public virtual void ChangePosition(Vector2 newPosition)
    {
        transform.position = newPosition;
        // Keeps xPos and yPos in step with the new position, for the same reason as in Death.
        Vector2 coors = IsoToCart(newPosition);
        xPos = coors.x;
        yPos = coors.y;
    }

    public virtual void SetWaypoint(int puzzle)
    {
        waypointID = puzzle;
        GameObject.Find("GameController").GetComponent<GameController>().SetWaypoint(puzzle);
        Vector3 position = transform.position;
        // Only z is changed. This pins the player at depth -0.5 while keeping x and y.
        position.z = -0.5f;
        transform.position = position;
    }

    public virtual void HandleMovement()
    {
        // Each key pattern maps to a Cartesian step chosen so that CartToIso gives a screen
        // direction. For example, up with left gives (0.5, 0.5), which becomes screen (0, 0.5),
        // straight up. Patterns not listed, such as up with down or three keys, match no branch,
        // so dX, dY and bWalking keep last frame's values.
        if (bUp == false && bDown == false && bRight == false && bLeft == false){
            dX = 0;
            dY = 0;
            bWalking = false;
        } else if (bUp == true && bDown == false && bRight == false && bLeft == true) {
            bWalking = true;
            ChangeSprite("Back");
            dX = 0.5f;
            dY = 0.5f;
        } else if (bUp == false && bDown == true && bRight == true && bLeft == false) {
            bWalking = true;
            ChangeSprite("Front");
            dX = -0.5f;
            dY = -0.5f;
        } else if (bUp == true && bDown == false && bRight == true && bLeft == false) {
            bWalking = true;
            ChangeSprite("Right");
            dX = 0.25f;
            dY = -0.25f;
        } else if (bUp == false && bDown == true && bRight == false && bLeft == true) {
            bWalking = true;
            ChangeSprite("Left");
            dX = -0.25f;
            dY = 0.25f;
        } else if (bUp == true && bDown == false && bRight == false && bLeft == false) {
            bWalking = true;
            ChangeSprite("BackRight");
            dX = 0.5f;
            dY = 0;
        } else if (bUp == false && bDown == false && bRight == false && bLeft == true) {
            bWalking = true;
            ChangeSprite("BackLeft");
            dX = 0;
            dY = 0.5f;
        } else if (bUp == false && bDown == true && bRight == false && bLeft == false) {
            bWalking = true;
            ChangeSprite("FrontRight");
            dX = -0.5f;
            dY = 0;
        } else if (bUp == false && bDown == false && bRight == true && bLeft == false) {
            bWalking = true;
            ChangeSprite("FrontLeft");
            dX = 0;
            dY = -0.5f;
        }
        // When no key is held and no kill is playing, the player shows the crouch pose.
        if (bWalking == false && bKilling == false)
            ChangeSprite("Crouch");

        // Scaling by deltaTime makes speed independent of frame rate. At 60 fps, fSpeed is about
        // 0.0133, so a dX of 0.5 moves about 0.4 Cartesian units per second.
        fSpeed = 0.8f * Time.deltaTime;
		
        // The step is applied to the Cartesian copy first. The transform only follows if the
        // collision test below passes.
        xPos += dX * fSpeed;
        yPos += dY * fSpeed;

        // Only pan the camera if we're actually walking - we cant use bWalking here as thats used for animation and we want the player to be able to walk against a wall.
        if(dX != 0 || dY != 0)
            GameObject.Find("GameController").GetComponent<GameController>().PanCamera(transform.position, false);

        // Captures the stepped position before any rollback.
        float newY = yPos;
		float newX = xPos;

        // Update the collision ball so we know Where to detect collisions

		((Transform)collisionBall.GetComponent(typeof(Transform))).position = CartToIso(new Vector2(xPos, newY));

        //We have to check the collisions here
        if (collisionBall.GetComponent<CollisionBallHandler>().iColliding > 0)
        {
					// When the ball reports a collision, the step is subtracted again and the
					// transform is left where it was, so the player cannot enter the blocked spot.
					xPos -= dX * fSpeed;
					yPos -= dY * fSpeed;
					
					((Transform)collisionBall.GetComponent(typeof(Transform))).position = CartToIso(new Vector2(newX, newY));
		}
        else
        {
            // Update the player characters new postion by converting the cartesian position into isometric
            Vector3 newPosition = transform.position;
            // Both screen coordinates come from the Cartesian position, while z keeps its current
            // value (as set by SetWaypoint).
            newPosition.x = CartToIso(new Vector2(xPos, yPos)).x;
            newPosition.y = CartToIso(new Vector2(xPos, yPos)).y;
            transform.position = newPosition;
            
        }
    }

    public virtual void ChangeSprite(string direction)
    {
        // Disguised sets show a fixed sprite with the animator disabled, so it cannot overwrite
        // that sprite. The human set plays human clips without changing whether the animator is
        // enabled. Any other set enables the animator and picks a Walk or Look clip from bWalking.
        // A direction string that matches no branch changes nothing.
        SpriteRenderer r = (SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer));
        Animator a = (Animator)gameObject.GetComponent(typeof(Animator));

        if (direction == "Back") {
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce") {
                a.enabled = false;
                r.sprite = guardSpriteBack;
            } else if (currentSpriteSet == "Bartender") {
                a.enabled = false;
                r.sprite = bartenderSpriteBack;
            } else if (currentSpriteSet == "Human") {
				a.Play("humanLookBackStraight");
			} else {
                a.enabled = true;
                if (bWalking == true)
                    a.Play("WalkBackStraight");
                else
                    a.Play("LookBackStraight");
            }
            
        }
        else if (direction == "Front")
        {
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce")
            {
                a.enabled = false;
                r.sprite = guardSpriteFront;
            }
            else if (currentSpriteSet == "Bartender")
            {
                a.enabled = false;
                r.sprite = bartenderSpriteFront;
            }
			else if (currentSpriteSet == "Human") {
				a.Play("humanLookFrontStraight");
			} else {
                a.enabled = true;
                if (bWalking == true)
                    a.Play("WalkFrontStraight");
                else
                    a.Play("LookFrontStraight");
            }
        }
        else if (direction == "Right")
        {
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce")
            {
                a.enabled = false;
                r.sprite = guardSpriteRight;
            }
            else if (currentSpriteSet == "Bartender")
            {
                a.enabled = false;
                r.sprite = bartenderSpriteRight;
            }
			else if (currentSpriteSet == "Human") {
				a.Play("humanLookRight");
			} else {
                a.enabled = true;
                if (bWalking == true)
                    a.Play("WalkRight");
                else
                    a.Play("LookRight");
            }
        }
        else if (direction == "Left")
        {
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce")
            {
                a.enabled = false;
                r.sprite = guardSpriteLeft;
            }
            else if (currentSpriteSet == "Bartender")
            {
                a.enabled = false;
                r.sprite = bartenderSpriteLeft;
            }
			else if (currentSpriteSet == "Human") {
				a.Play("humanLookLeft");
			} else {
                a.enabled = true;
                if (bWalking == true)
                    a.Play("WalkLeft");
                else
                    a.Play("LookLeft");
            }
        }
        else if (direction == "BackRight")
        {
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce")
            {
                a.enabled = false;
                r.sprite = guardSpriteBackRight;
            }
            else if (currentSpriteSet == "Bartender")
            {
                a.enabled = false;
                r.sprite = bartenderSpriteBackRight;
            }
            else if (currentSpriteSet == "Human")
            {
                a.Play("humanLookBackRight");
            } else {
                a.enabled = true;
                if (bWalking == true)
                    a.Play("WalkBackRight");
                else
                    a.Play("LookBackRight");
            }
        }
        else if (direction == "BackLeft")
        {
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce")
            {
                a.enabled = false;
                r.sprite = guardSpriteBackLeft;
            }
            else if (currentSpriteSet == "Bartender")
            {
                a.enabled = false;
                r.sprite = bartenderSpriteBackLeft;
            }
			else if (currentSpriteSet == "Human") {
				a.Play("humanLookBackLeft");
			} else {
                a.enabled = true;
                if (bWalking == true)
                    a.Play("WalkBackLeft");
                else
                    a.Play("LookBackLeft");
            }
        }
        else if (direction == "FrontRight") {
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce")
            {
                a.enabled = false;
                r.sprite = guardSpriteFrontRight;
            }
            else if (currentSpriteSet == "Bartender")
            {
                a.enabled = false;
                r.sprite = bartenderSpriteFrontRight;
            }
			else if (currentSpriteSet == "Human") {
				a.Play("humanLookFrontRight");
			} else {
                a.enabled = true;
                if (bWalking == true)
                    a.Play("WalkFrontRight");
                else
                    a.Play("LookFrontRight");
            }
        }
        else if (direction == "FrontLeft") {
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce")
            {
                a.enabled = false;
                r.sprite = guardSpriteFrontLeft;
            }
            else if (currentSpriteSet == "Bartender")
            {
                a.enabled = false;
                r.sprite = bartenderSpriteFrontLeft;
            }
			else if (currentSpriteSet == "Human") {
				a.Play("humanLookFrontLeft");
			} else {
                a.enabled = true;
                if (bWalking == true)
                    a.Play("WalkFrontLeft");
                else
                    a.Play("LookFrontLeft");
            }
        }
        else if (direction == "Crouch")
        {
            // There is no crouch art for the disguised or human sets, so they reuse their
            // front-left sprite or clip.
            if (currentSpriteSet == "Guard" || currentSpriteSet == "Seduce")
            {
                a.enabled = false;
                r.sprite = guardSpriteFrontLeft;
            }
            else if (currentSpriteSet == "Bartender")
            {
                a.enabled = false;
                r.sprite = bartenderSpriteFrontLeft;
            }
			else if (currentSpriteSet == "Human") {
				a.Play("humanLookFrontLeft");
			} else {
                a.enabled = true;
                // Only the plain set has a real crouch clip, and it plays whether or not the
                // player is walking.
                a.Play("Crouch");
            }
        }
    }

    public virtual void Hide()
    {
        // The bHidden guard makes repeated calls harmless, so the colour and UI are only touched
        // on the change.
        if (bHidden == false)
        {
            bHidden = true;
            gameObject.GetComponent<SpriteRenderer>().color = Color.black;
            UIReference.Visibility(false);
        }
    }

    public virtual void UnHide()
    {
        if (bHidden == true)
        {
            bHidden = false;
            // Restores the tint captured in Start.
            gameObject.GetComponent<SpriteRenderer>().color = defaultColour;
            UIReference.Visibility(true);
        }
    }

    public virtual void CheckKeys()
    {
        // Releasing the right mouse button clears all four flags, which stops the movement that
        // mouse steering had set.
        if (Input.GetMouseButtonUp(1))
        {
            bUp = false;
            bDown = false;
            bLeft = false;
            bRight = false;
        }

        // Only new presses this frame count here, not keys that are still held. Mouse steering can
        // therefore overwrite the flags while keys are held down.
        bool keyPressed = false;
        // Check if the player stopped pressing a key, then check if they're pressing another key to overwrite WASD & Arrow combo

        if (Input.GetKeyDown("up") || Input.GetKeyDown("w")){
            bUp = true;
            keyPressed = true;
        }

        if (Input.GetKeyDown("down") || Input.GetKeyDown("s")){
            bDown = true;
            keyPressed = true;
        }

        if (Input.GetKeyDown("left") || Input.GetKeyDown("a")){
            bLeft = true;
            keyPressed = true;
        }

        if (Input.GetKeyDown("right") || Input.GetKeyDown("d")){
            bRight = true;
            keyPressed = true;
        }

        // Arrows and WASD drive the same flags, so releasing either key of a pair clears the
        // direction even if the other key is still held.
        if (Input.GetKeyUp("up") || Input.GetKeyUp("w"))
            bUp = false;

        if (Input.GetKeyUp("down") || Input.GetKeyUp("s"))
            bDown = false;

        if (Input.GetKeyUp("left") || Input.GetKeyUp("a"))
            bLeft = false;

        if (Input.GetKeyUp("right") || Input.GetKeyUp("d"))
            bRight = false;

        // Releasing Q kills the player and respawns them at the current waypoint.
        if (Input.GetKeyUp("q"))
            Death();
        // Mouse steering is checked only on frames with no new key press.
        if(keyPressed == false)
            CheckMouseControls();
    }

    public virtual void CheckMouseControls()
    {
        if (Input.GetMouseButton(1))
        {
            // The camera is looked up as a child named "Main Camera" under the player.
            Vector3 scrPoint = transform.Find("Main Camera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            Debug.DrawLine(transform.position, scrPoint, Color.red);

            // The variable names follow the right triangle with the screen's up direction as the
            // adjacent side: the x offset is the opposite side, and the y offset is the adjacent
            // side.
            float opposite = scrPoint.x - transform.position.x;
            float adjacent = scrPoint.y - transform.position.y;

            //needs to be in degrees in relation to UP on the mouse

            float angle = 0.0f;
            // The result is measured clockwise from screen up, in the range 0 to 360. For example,
            // a cursor one unit left and one unit up gives 270 plus atan(1/1), which is 45, for
            // 315 in total. A cursor directly right gives atan of infinity, which is 90.
            if (adjacent >= 0)
            {
                //-- first quadrant, right top quadrant
                if (opposite >= 0)
                    angle = ToDegrees(Mathf.Atan(opposite / adjacent));
                //-- fourth quadrant, left top quadrant
                else
                    angle = 270 + ToDegrees(Mathf.Atan(adjacent / Mathf.Sqrt(opposite * opposite)));
            }
            else
            {
                //-- second quadrant, right bottom quadrant
                if (opposite >= 0)
                    angle = 90 + ToDegrees(Mathf.Atan(Mathf.Sqrt(adjacent * adjacent) / opposite));
                //-- third quadrant, left bottom quadrant
                else
                    angle = 180 + ToDegrees(Mathf.Atan(Mathf.Sqrt(opposite * opposite) / Mathf.Sqrt(adjacent * adjacent)));
            }
            

            // The circle is split into eight sectors, each set to the flag pattern that
            // HandleMovement maps to that screen direction. For example, the sector from 65 to 115
            // sets up with right, which moves the player right on screen. A cursor exactly on the
            // player gives NaN, which fails every comparison except this negated one, so the
            // player walks up. An angle exactly on a boundary, such as 65, matches no sector and
            // leaves the flags unchanged.
            if (angle < 25.0f || !(angle <= 335.0f)) // 1
            {
                bUp = true;
                bDown = false;
                bLeft = true;
                bRight = false;
            }
            else if (angle > 25.0f && angle < 65.0f) // 2
            {
                bUp = true;
                bDown = false;
                bLeft = false;
                bRight = false;
            }
            else if (angle > 65.0f && angle < 115.0f) // 3
            {
                bUp = true;
                bDown = false;
                bLeft = false;
                bRight = true;
            }
            else if (angle > 115.0f && angle < 155.0f) // 4
            {
                bUp = false;
                bDown = false;
                bLeft = false;
                bRight = true;
            }
            else if (angle > 155.0f && angle < 205.0f) //5
            {
                bUp = false;
                bDown = true;
                bLeft = false;
                bRight = true;
            }
            else if (angle > 205.0f && angle < 245.0f) // 6
            {
                bUp = false;
                bDown = true;
                bLeft = false;
                bRight = false;
            }
            else if (angle > 245.0f && angle < 295.0f) // 7
            {
                bUp = false;
                bDown = true;
                bLeft = true;
                bRight = false;
            }
            else if (angle > 295.0f && angle < 335.0f) // 8
            {
                bUp = false;
                bDown = false;
                bLeft = true;
                bRight = false;
            }


        }
    }

    public virtual Vector2 CartToIso(Vector2 point)
    {
        Vector2 tempPoint = new Vector2(0, 0);
        // Rotates and squashes a Cartesian point into screen space. For example, (1, 0) becomes
        // (1, 0.5).
        tempPoint.x = point.x - point.y;
        tempPoint.y = (point.x + point.y) / 2f;
        return tempPoint;
    }

    public virtual Vector2 IsoToCart(Vector2 point)
    {
        Vector2 tempPoint = new Vector2(0, 0);
        // This is the exact inverse of CartToIso. Screen (1, 0.5) gives x = (1 + 1) / 2 = 1 and y
        // = (1 - 1) / 2 = 0, which is (1, 0) again.
        tempPoint.x = (2 * point.y + point.x) / 2f;
        tempPoint.y = (2 * point.y - point.x) / 2f;
        return tempPoint;
    }

    public virtual float ToDegrees(float radianAngle)
    {
        // Converts radians to degrees. For example, an input of PI / 4 returns 45.
        return radianAngle * 180.0f / Mathf.PI;
    }

    public virtual float checkScalarDistance(Vector2 character1, Vector2 character2)
    {
        float xDist = character1.x - character2.x;
        float yDist = character1.y - character2.y;
        // Returns the straight-line Euclidean distance. For example, points (0, 0) and (3, 4) give
        // 5.
        return Mathf.Sqrt((xDist * xDist) + (yDist * yDist));
    }
}
