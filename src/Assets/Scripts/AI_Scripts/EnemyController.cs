/*
 * Drives one non-player character on an isometric map: it follows patrol routes of pathfinding
 * tiles, turns toward or shoots targets, and watches for the player with a two-part vision cone.
 * Movement is tracked in a Cartesian frame (xPos, yPos) that CartToIso turns into screen
 * positions, while Move runs an A* search over walkable tiles and Walk follows the resulting path
 * one tile at a time. Update dispatches on iBehaviour each frame, and every facing chosen while
 * walking, turning or shooting reaches iVisionFacing through a half-second buffer in TurnViewCone.
 * CalculateVision draws the cone and CheckVisionCollision tests the player against the same
 * angles, with raycasts on the VisionBlockers layer. StartPatrol enables the character and builds
 * the first path that Walk relies on.
 */
using UnityEngine;
using System;
[System.Serializable]
public partial class EnemyController : MonoBehaviour
{
		
    /// <summary>
    /// Radius of the all-round inner vision. Detection compares it with a world-space distance,
    /// while CalculateVision uses it as the radius of a circle in Cartesian space before converting
    /// the points to the screen.
    /// </summary>
    private float fInnerVisionRadius = 0.2f;
    private GameObject parentPuzzle;
    public GameObject inventoryIcon;
    public GameObject statusIcon;
    /// <summary>
    /// Rim samples of the inner ring; 12 points spaced 2π/12 apart, one every 30 degrees.
    /// </summary>
    private int iNumberOfAngles = 12;
    private GameObject innerMesh;
    /// <summary>
    /// Reach of the forward cone. It is measured in Cartesian space when drawing and when testing
    /// the distance, and it serves as the ray length in world units when checking for blockers.
    /// </summary>
    private float fOuterVisionRadius = 1.8f;
    /// <summary>
    /// Segments across the cone; CalculateVision casts one more ray than this, 31 in all, so both
    /// edges are sampled.
    /// </summary>
    private int iOuterNumberOfAngles = 30;
    private GameObject outerMesh;
    /// <summary>
    /// Facing index 0 to 7. CalculateVision turns it into a Cartesian angle of index × 45 degrees
    /// counterclockwise from +x, so index 2 points along +y.
    /// </summary>
    public int iVisionFacing;
    /// <summary>
    /// Facing requested by TurnViewCone; Update copies it into iVisionFacing once
    /// bufferViewConeTimer has passed.
    /// </summary>
    private int iBufferVisionFacing;
    /// <summary>
    /// Total cone width in degrees, split evenly: 80 on each side of the facing direction.
    /// </summary>
    private float fOuterVisionWidth = 160;
    public Material visionMaterial;
    /// <summary>
    /// Controls drawing only; CheckVisionCollision runs whether or not this is set.
    /// </summary>
    private bool bShowingVectors = true;
    private GameObject[] tileList;
    private Vector2 currentDestination;
    /// <summary>
    /// Tiles from GetPath, ordered target first and start tile last, so Walk consumes the list from
    /// its end.
    /// </summary>
    private UnityScript.Lang.Array currentPath;
    /// <summary>
    /// Index in currentPath of the tile being walked to. It counts down to 0, and -1 means the
    /// destination has been reached.
    /// </summary>
    private int walkIndex;
    private bool bPathingDone;
    private float fSpeed = 0.3f;
    /// <summary>
    /// Position in Cartesian space. WalkTowards writes CartToIso(xPos, yPos) into the transform, so
    /// these must start as IsoToCart of the starting transform position, or the first step jumps.
    /// </summary>
    public float xPos;
    public float yPos;
    /// <summary>
    /// Cartesian step direction picked by WalkTowards, scaled by fSpeed and Time.deltaTime before
    /// use.
    /// </summary>
    private float dX;
    private float dY;
    /// <summary>
    /// Probe moved to each candidate position; its CollisionBallHandler.colliding flag decides
    /// whether WalkTowards keeps the step.
    /// </summary>
    public GameObject collisionBall;
    public GameObject[] PatrolPath1;
    public GameObject[] PatrolPath2;
    /// <summary>
    /// Behaviour code: 2 walks PatrolPath1, 3 walks PatrolPath2, 10 keeps turning toward
    /// reactTarget, 11 requests a shot, and 12 waits for FinishShooting, since Update has no branch
    /// for 12. Codes below 10 walk or turn.
    /// </summary>
    public int iBehaviour;
    /// <summary>
    /// Index into the active patrol array; NextPatrolWaypoint wraps it to 0 past the end.
    /// </summary>
    private int iWaypointNo;
    private GameObject reactTarget;
    private int reactTime;
    /// <summary>
    /// True while the character stands at a look-at waypoint; Update then calls TurnToFace instead
    /// of Walk.
    /// </summary>
    private bool bTurning;
    /// <summary>
    /// Forced-move state set by BecomeSeduced: walk to forcedTarget, then back to returnSpot, while
    /// bForcedMove makes React ignore calls.
    /// </summary>
    private GameObject forcedTarget;
    private GameObject returnSpot;
    private bool bForcedMove;
    /// <summary>
    /// Gates almost all per-frame work in Update; it is cleared while the character is knocked out.
    /// </summary>
    private bool bEnabled;
    public Sprite spriteBack;
    public Sprite spriteFront;
    public Sprite spriteLeft;
    public Sprite spriteRight;
    public Sprite spriteFrontLeft;
    public Sprite spriteFrontRight;
    public Sprite spriteBackLeft;
    public Sprite spriteBackRight;
    public Sprite spriteKnockedOut;
    public Sprite blueKeySprite;
    public Sprite lovelornIconSprite;
    public Sprite sleepIconSprite;
    public Sprite seduceIconSprite;
    public Sprite bartenderIconSprite;
    public Sprite shoutIconSprite;
    public bool bFriend;
    public string charName;
    public string[] traits;
    public string sType;
    public string[] inventory;
    public GameObject unlockDoor;
    /// <summary>
    /// Absolute Time.time at which the buffered facing takes effect.
    /// </summary>
    private float bufferViewConeTimer;
    private bool bufferUsed;
    /// <summary>
    /// Last direction string passed to TurnViewCone; repeating the same string does not restart the
    /// timer.
    /// </summary>
    private string bufferDirection;
    private bool bDrunk;
    /// <summary>
    /// Absolute Time.time at which drunkenness turns into being knocked out.
    /// </summary>
    private float drunkTimer;
    private bool bKnockedOut;
    /// <summary>
    /// Absolute Time.time at which WakeUp is due.
    /// </summary>
    private float knockedOutTimer;
    /// <summary>
    /// Update does nothing unless this is 0.
    /// </summary>
    public int currentState;
    public UnityScript.Lang.Array conversations;
    /// <summary>
    /// Entry of conversations to play next; conversationLocked keeps it from advancing.
    /// </summary>
    public int conversationIndex;
    public bool conversationLocked;
    public bool sweeping;
    private bool bLeanDrinking;
    /// <summary>
    /// Behaviour to restore when a shot finishes. Shoot saves it only when the code is not already
    /// 11, so repeated requests keep the first value.
    /// </summary>
    private int prevBehaviour;
    private GameObject shootTarget;
    /// <summary>
    /// Only resets currentState; patrolling waits for StartPatrol.
    /// </summary>
    public virtual void Start()
    {
        currentState = 0;
    }

    /// <summary>
    /// Selects route 2 and plans the path to its current waypoint before enabling, so the first
    /// Walk already has a currentPath.
    /// </summary>
    public virtual void StartPatrol()
    {
        iBehaviour = 2;
        NextPatrolWaypoint(iBehaviour);
        bEnabled = true;
    }

    /// <summary>
    /// Each frame runs one behaviour branch, then the timers for the buffered cone, drunkenness and
    /// knock-out, and finally icon placement and vision while the character is enabled.
    /// </summary>
    public virtual void Update()
    {
  
        if (currentState == 0)
        {

        	// Codes below 10 either follow currentPath or, at a look-at waypoint, keep calling
        	// TurnToFace on that waypoint until the tile lets the route go on.
        	if(bEnabled == true && iBehaviour < 10)
        	{
        		//Walk to destination or turn on the spot
        		if(bTurning == false)
        		{
        			Walk();
        		}
        		else
        		{
        			if(iBehaviour == 2)
        				TurnToFace(PatrolPath1[iWaypointNo]);
					else if(iBehaviour == 3)
						TurnToFace(PatrolPath2[iWaypointNo]);
        		}
        	}
        	else if(bEnabled && iBehaviour == 10)
        	{
        		//Turn to face shout
        		TurnToFace(reactTarget);
        	}
        	else if(bEnabled && iBehaviour == 11)
        	{
        		// A shot needs an Animator. With one, ShootAt runs once and code 12 parks the
        		// character until FinishShooting; without one, the request is dropped and the
        		// saved behaviour comes back.
        		if(GetComponent(typeof(Animator)) != null)
        		{
	        		ShootAt(shootTarget);
	        		iBehaviour = 12;
        		}
        		else
        		{
        			iBehaviour = prevBehaviour;
        			Debug.Log("could not shoot due to lack of animator component");
        		}
        	
        	}
            
            if(bEnabled && inventoryIcon != null)
                UpdateInventorySprites();

            // Applies the buffered facing only after its delay, so the cone lags each change of
            // direction by half a second.
            if(bEnabled && bufferUsed == true && Time.time >= bufferViewConeTimer)
            {
                bufferUsed = false;
                iVisionFacing = iBufferVisionFacing;
            }

            // Drunk for one second (see BecomeDrunk), then knocked out.
            if(bEnabled == true && bDrunk == true && Time.time >= drunkTimer)
            {
                bDrunk = false;
                BecomeKnockedOut();
            }

            // Checked while disabled, because a knocked-out character has bEnabled set to false.
            if(bEnabled == false && bKnockedOut == true && Time.time >= knockedOutTimer)
            {
                WakeUp();
            }

            if(bEnabled == true)
            {
            	// Each press toggles cone drawing on every enabled character that runs this
            	// Update.
            	if(Input.GetKeyDown("v"))
            	{
            		ToggleVision();
            	}

                // Pins both icons at z = -8 every frame. statusIcon has no null check here, so an
                // enabled character must have one assigned.
                Vector3 statusPosition = statusIcon.transform.position;
                statusPosition.z = -8;
                statusIcon.transform.position = statusPosition;
                if(inventoryIcon != null)
                {
                    Vector3 inventoryPosition = inventoryIcon.transform.position;
                    inventoryPosition.z = -8;
                    inventoryIcon.transform.position = inventoryPosition;
                }
                // Knocked-out or friendly characters neither draw a cone nor detect the player.
                // The cone is drawn only while bShowingVectors is set, but detection runs either
                // way.
                if(bKnockedOut == false && bFriend == false)
                {
                    if(bShowingVectors == true)
                        CalculateVision();
                    CheckVisionCollision();
                }  
            }

        }
    }

    /// <summary>
    /// Switches to another patrol route and restarts it at its first waypoint; clearing bTurning
    /// makes Update walk until NextPatrolWaypoint decides to turn instead.
    /// </summary>
    public virtual void ChangeBehaviour(int newRoute)
    {
        iBehaviour = newRoute;
        iWaypointNo = 0;
        bTurning = false;
        NextPatrolWaypoint(iBehaviour);
    }

    /// <summary>
    /// Plays the conversation at conversationIndex through the GameController object found by name.
    /// Past the end of the list nothing happens. While conversationLocked is set, the same
    /// conversation plays on every call and IntroHandler is not notified.
    /// </summary>
    public virtual void PlayConversation()
    {
        if(conversations != null && conversationIndex < conversations.length)
        {
            ((GameController)GameObject.Find("GameController").GetComponent(typeof(GameController))).StartConversation((Conversation)conversations[conversationIndex]);
            if(conversationLocked == false)
            {
            	conversationIndex++;
            	((IntroHandler)GameObject.Find("IntroManager").GetComponent(typeof(IntroHandler))).SpokenTo(charName);
            }
            
        }
        
    }

    /// <summary>
    /// Clearing both meshes removes the last drawn cone at once; once the flag is back on, Update
    /// redraws it the next frame. innerMesh is cleared whenever outerMesh qualifies, so both must
    /// exist together.
    /// </summary>
    public virtual void ToggleVision()
    {
        bShowingVectors = !bShowingVectors;
        
        if(outerMesh != null && outerMesh.GetComponent(typeof(MeshFilter)) != null)
        {
            ((MeshFilter)outerMesh.GetComponent(typeof(MeshFilter))).mesh.Clear();
            ((MeshFilter)innerMesh.GetComponent(typeof(MeshFilter))).mesh.Clear();
        }
    }

    /// <summary>
    /// Runs two tests. The inner one covers all directions and uses world-space distance. The outer
    /// one converts both positions to Cartesian space, takes the bearing with FindAngle (0 along
    /// +y, growing clockwise), and accepts bearings within 80 degrees of the facing. Facing index f
    /// points at Cartesian angle 45f from +x, which is bearing 90 − 45f, so these windows match the
    /// cone drawn by CalculateVision.
    /// </summary>
    public virtual void CheckVisionCollision()
    {
        Vector3 playerPosition = GameObject.Find("Player_Character").transform.position;
        if((playerPosition - transform.position).magnitude < fInnerVisionRadius)
            if ((playerPosition - transform.position).magnitude > -(fInnerVisionRadius))
                CheckPlayerInArc(true);

        float pAngle = FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition));
        if((IsoToCart(playerPosition) - IsoToCart(transform.position)).magnitude < fOuterVisionRadius)
		if ((IsoToCart(playerPosition) - IsoToCart(transform.position)).magnitude > -(fOuterVisionRadius))
			{
                // Worked windows for a width of 160: case 0 accepts bearings between 10 and 170,
                // case 2 above 280 or below 80, case 1 above 325 or below 125 (wrapping past 0),
                // case 4 between 190 and 350, and case 6 between 100 and 260. The boundary values
                // themselves are rejected.
                switch (iVisionFacing)
                {
                    case 0:
                        if (!(pAngle <= 90 - fOuterVisionWidth / 2) && !(pAngle >= 90 + fOuterVisionWidth / 2))
                            CheckPlayerInArc(false);
                        break;
                    case 1:
                        if (pAngle > 325 || !(pAngle >= 45 + fOuterVisionWidth / 2))
                            CheckPlayerInArc(false);
                        break;
                    case 2:
                        if (pAngle > 360 - fOuterVisionWidth / 2 || !(pAngle >= 0 + fOuterVisionWidth / 2))
                            CheckPlayerInArc(false);
                        break;
                    case 3:
                        if (pAngle > 315 - fOuterVisionWidth / 2 || !(pAngle >= 35))
                            CheckPlayerInArc(false);
                        break;
                    case 4:
                        if (!(pAngle <= 270 - fOuterVisionWidth / 2) && !(pAngle >= 270 + fOuterVisionWidth / 2))
                            CheckPlayerInArc(false);
                        break;
                    case 5:
                        if (!(pAngle <= 225 - fOuterVisionWidth / 2) && !(pAngle >= 225 + fOuterVisionWidth / 2))
                            CheckPlayerInArc(false);
                        break;
                    case 6:
                        if (!(pAngle <= 180 - fOuterVisionWidth / 2) && !(pAngle >= 180 + fOuterVisionWidth / 2))
                            CheckPlayerInArc(false);
                        break;
                    case 7:
                        if (!(pAngle <= 135 - fOuterVisionWidth / 2) && !(pAngle >= 135 + fOuterVisionWidth / 2))
                            CheckPlayerInArc(false);
                        break;
                }
            }
    	}

    /// <summary>
    /// Confirms a sighting by casting a ray from this character toward the player, on the
    /// VisionBlockers layer only and capped at the inner or outer radius. If no blocker lies within
    /// that length, or the first one hit is tagged Player, PlayerSpotted runs; a blocker in between
    /// hides the player.
    /// </summary>
    public virtual void CheckPlayerInArc(bool inner)
    {
        Vector3 playerPosition = GameObject.Find("Player_Character").transform.position;
        RaycastHit2D weaponCollision = default(RaycastHit2D);
        // Bit mask with only the VisionBlockers layer set.
        int layerMask = 1 << LayerMask.NameToLayer("VisionBlockers");
        if (inner == true)
        {
            weaponCollision = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), new Vector2((playerPosition - transform.position).x, (playerPosition - transform.position).y), fInnerVisionRadius, layerMask);
            if (weaponCollision.collider == null)
            {
                PlayerSpotted();
            }
            else if(weaponCollision.collider.gameObject.tag == "Player")
                PlayerSpotted();
        }
        else
        {
          
            weaponCollision = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), new Vector2((playerPosition - transform.position).x, (playerPosition - transform.position).y), fOuterVisionRadius, layerMask);
            if (weaponCollision.collider == null)
	        {
	            PlayerSpotted();
	        }
	        else if(weaponCollision.collider.gameObject.tag == "Player")
                PlayerSpotted();
        }
    }

    /// <summary>
    /// Tests whether an object lies inside a 160-degree window by bearing alone, with no distance
    /// or raycast check. Its windows are centred on 270 − 45 × iVisionFacing (mod 360): index 0 on
    /// 270, 2 on 180, 5 on 45 (above 325 or below 125), and 7 on 315 (above 235 or below 35).
    /// </summary>
    public virtual bool InPlayerArc(GameObject playerObject)
    {
        Vector3 playerPosition = playerObject.transform.position;
        switch (iVisionFacing)
        {
            case 1:
                
                if (!(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) <= 225 - fOuterVisionWidth / 2) && !(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) >= 225 + fOuterVisionWidth / 2))
                    return true;
                break;
            case 2:
                
                if (!(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) <= 180 - fOuterVisionWidth / 2) && !(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) >= 180 + fOuterVisionWidth / 2))
                    return true;
                break;
            case 3:
                
                if (!(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) <= 135 - fOuterVisionWidth / 2) && !(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) >= 135 + fOuterVisionWidth / 2))
                    return true;
                break;
            case 4:
                
                if (!(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) <= 90 - fOuterVisionWidth / 2) && !(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) >= 90 + fOuterVisionWidth / 2))
                    return true;
                break;
            case 5:
               
                if (FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) > 405 - fOuterVisionWidth / 2 || !(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) >= 45 + fOuterVisionWidth / 2))
                    return true;
                break;
            case 6:
                
                if (FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) > 360 - fOuterVisionWidth / 2 || !(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) >= 0 + fOuterVisionWidth / 2))
                    return true;
                break;
            case 7:
                
                if (FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) > 315 - fOuterVisionWidth / 2 || !(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) >= fOuterVisionWidth / 2 - 45))
                    return true;
                break;
            case 0:
                
                if (!(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) <= 270 - fOuterVisionWidth / 2) && !(FindAngle(IsoToCart(transform.position), IsoToCart(playerPosition)) >= 270 + fOuterVisionWidth / 2))
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// Returns the bearing from one point to another in degrees: 0 along +y, 90 along +x, 180 along
    /// −y and 270 along −x, so it grows clockwise within [0, 360). Each quadrant takes an
    /// arctangent of absolute values plus an offset. For example, from (0,0) to (−1,1) it gives 270
    /// + atan(1/1) = 315. When the points are equal, 0/0 yields NaN, and every comparison against
    /// NaN is false.
    /// </summary>
    public virtual float FindAngle(Vector3 from, Vector3 to)
    {
        // Here rise holds the x difference and run the y difference, so the first branch is
        // atan(dx/dy), measured from +y; dx > 0 with dy = 0 gives atan(∞) = 90.
        float rise = to.x - from.x;
        float run = to.y - from.y;
        float angle = 0;
        if (!(run < 0))
        {
            if (!(rise < 0))
                angle = ToDegrees(Mathf.Atan(rise / run));
            else
                angle = 270 + ToDegrees(Mathf.Atan(run / Mathf.Sqrt(rise * rise)));
        }
        else if (!(rise < 0))
            angle = 90 + ToDegrees(Mathf.Atan(Mathf.Sqrt(run * run) / rise));
        else
            angle = 180 + ToDegrees(Mathf.Atan(Mathf.Sqrt(rise * rise) / Mathf.Sqrt(run * run)));
        return angle;
    }

    /// <summary>
    /// Marks the player as seen by setting iVisible to 1 on the player's CollisionBall child,
    /// unless the player's Player_Controller reports bDisguised.
    /// </summary>
    public virtual void PlayerSpotted()
    {
	    if(((Player_Controller)GameObject.Find("Player_Character").GetComponent(typeof(Player_Controller))).bDisguised == false)
   	    	((CollisionBallHandler)GameObject.Find("Player_Character").transform.Find("CollisionBall").GetComponent(typeof(CollisionBallHandler))).iVisible = 1;
    }

    /// <summary>
    /// Knocks the character out for 15 seconds. Clearing bEnabled stops all behaviour and vision,
    /// the body and status icon switch to the knocked-out and sleep sprites, and the cone meshes
    /// are cleared so no old cone stays on screen. Update calls WakeUp once knockedOutTimer has
    /// passed.
    /// </summary>
    public virtual void BecomeKnockedOut()
    {
        bEnabled = false;
        bKnockedOut = true;
        knockedOutTimer = Time.time + 15;
        ((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite = spriteKnockedOut;
        ((SpriteRenderer)statusIcon.GetComponent(typeof(SpriteRenderer))).sprite = sleepIconSprite;
        ((SpriteRenderer)statusIcon.GetComponent(typeof(SpriteRenderer))).enabled = true;
        if(outerMesh != null && outerMesh.GetComponent(typeof(MeshFilter)) != null)
        {
            ((MeshFilter)outerMesh.GetComponent(typeof(MeshFilter))).mesh.Clear();
            ((MeshFilter)innerMesh.GetComponent(typeof(MeshFilter))).mesh.Clear();
        }
    }

    /// <summary>
    /// Re-enables the character and hides the status icon, then shows it again for a lovelorn trait
    /// or the Seduce type. The Seduce check comes later, so its icon wins when both apply. The body
    /// sprite is left alone here until a later facing update sets it.
    /// </summary>
    public virtual void WakeUp()
    {
        bEnabled = true;
        bKnockedOut = false;
        ((SpriteRenderer)statusIcon.GetComponent(typeof(SpriteRenderer))).enabled = false;
        for(int i = 0; i < traits.Length; i++)
        {
	        if(traits[i] == "lovelorn")
	        {
	            ((SpriteRenderer)statusIcon.GetComponent(typeof(SpriteRenderer))).sprite = lovelornIconSprite;
	            ((SpriteRenderer)statusIcon.GetComponent(typeof(SpriteRenderer))).enabled = true;
	        }
        }
        

        if(sType == "Seduce")
        {
            ((SpriteRenderer)statusIcon.GetComponent(typeof(SpriteRenderer))).sprite = seduceIconSprite;
            ((SpriteRenderer)statusIcon.GetComponent(typeof(SpriteRenderer))).enabled = true;
        }

    }

    /// <summary>
    /// Diverts the character to target and later back to returnTarget. StopReact resets the
    /// behaviour first, the current PatrolPath1 waypoint is released, and Move replaces currentPath
    /// with a path to target. Walk does the rest: on arrival it calls Move(returnSpot), and on
    /// reaching returnSpot it clears bForcedMove, so one more single-tile path to returnSpot is
    /// walked before the patrol advances.
    /// </summary>
    public virtual void BecomeSeduced(GameObject target, GameObject returnTarget)
    {
        StopReact();
        
        ((PathfindingTileHandler)PatrolPath1[iWaypointNo].GetComponent(typeof(PathfindingTileHandler))).RelinquishReactive();
        forcedTarget = target;
        returnSpot = returnTarget;
        bForcedMove = true;
        // Clearing bTurning makes Update walk the new path even if the character was turning at a
        // look-at point.
        Move(forcedTarget);
        bTurning = false;
        walkIndex = currentPath.length - 1;
        
    }

    /// <summary>
    /// Builds both vision polygons each frame. Each is sampled as a circle in Cartesian space
    /// around IsoToCart of the position, every rim point is converted back with CartToIso, and a
    /// ray toward it on VisionBlockers pulls it in to the first hit. The inner ring covers a full
    /// turn and the outer fan 160 degrees around the facing. A Cartesian circle becomes an ellipse
    /// twice as wide as it is tall on screen.
    /// </summary>
    public virtual void CalculateVision()
    {
        Vector3 collisionPoint = default(Vector3);
        Vector3 isoPoint = default(Vector3);
        Vector3 cartPoint = default(Vector3);
        RaycastHit2D weaponCollision = default(RaycastHit2D);
        Vector3 dir = default(Vector3);
        float distance = default(float);
        int layerMask = 1 << LayerMask.NameToLayer("VisionBlockers");
        float angle = 0;
        UnityScript.Lang.Array innerShape = new UnityScript.Lang.Array();
        // Index 0 is the centre, so the rim points start at index 1.
        innerShape.Push(new Vector3(transform.position.x, transform.position.y, 0));
        for (int i = 0; i < iNumberOfAngles; i++) {
            collisionPoint = new Vector3(0, 0, 0);
            isoPoint = new Vector3(0, 0, 0);
            isoPoint.x = IsoToCart(new Vector2(transform.position.x, transform.position.y)).x;
            isoPoint.y = IsoToCart(new Vector2(transform.position.x, transform.position.y)).y;
            collisionPoint.x = isoPoint.x + fInnerVisionRadius * Mathf.Cos(angle);
            collisionPoint.y = isoPoint.y + fInnerVisionRadius * Mathf.Sin(angle);
            cartPoint = new Vector3(0, 0, 0);
            cartPoint.x = CartToIso(new Vector2(collisionPoint.x, collisionPoint.y)).x;
            cartPoint.y = CartToIso(new Vector2(collisionPoint.x, collisionPoint.y)).y;
            // cartPoint holds the screen-space rim point here; the ray runs from the real position
            // toward it, and its length caps the ray.
            dir = cartPoint - transform.position;
            distance = dir.magnitude;
            weaponCollision = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), new Vector2(dir.x, dir.y), distance, layerMask);
            if(weaponCollision.collider != null)
                cartPoint = weaponCollision.point;
            innerShape.Push(cartPoint);
            angle += 2 * Mathf.PI / iNumberOfAngles;
        }
        // Appends the first rim point to close the ring, then repeats that final entry, giving 1
        // centre + 12 rim + 2 = 15 entries.
        innerShape.Push(innerShape[1]);
        innerShape.Push(innerShape[innerShape.length - 1]);
        CreateInnerVision(innerShape);

        UnityScript.Lang.Array outerShape = new UnityScript.Lang.Array();

        // Worked example: facing 2 gives 90 degrees, so the fan starts at 10 and, after 31 samples
        // spaced 160/30 ≈ 5.33 degrees apart, ends at 170.
        float facingAngle = iVisionFacing * 45 * Mathf.Deg2Rad;
        angle = facingAngle - fOuterVisionWidth / 2 * Mathf.Deg2Rad;
        outerShape.push(new Vector3(transform.position.x, transform.position.y, 0));
        for (int i = 0; i < iOuterNumberOfAngles + 1; i++) {
            collisionPoint = new Vector3(0, 0, 0);
            isoPoint = new Vector3(0, 0, 0);
            isoPoint.x = IsoToCart(new Vector2(transform.position.x, transform.position.y)).x;
            isoPoint.y = IsoToCart(new Vector2(transform.position.x, transform.position.y)).y;
            collisionPoint.x = isoPoint.x + fOuterVisionRadius * Mathf.Cos(angle);
            collisionPoint.y = isoPoint.y + fOuterVisionRadius * Mathf.Sin(angle);
            cartPoint.x = CartToIso(new Vector2(collisionPoint.x, collisionPoint.y)).x;
            cartPoint.y = CartToIso(new Vector2(collisionPoint.x, collisionPoint.y)).y;

            dir = cartPoint - transform.position;
            distance = dir.magnitude;
            weaponCollision = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), new Vector2(dir.x, dir.y), distance, layerMask);
            if(weaponCollision.collider != null)
            {
                cartPoint = weaponCollision.point;
            }
            outerShape.push(cartPoint);
            angle += fOuterVisionWidth * Mathf.Deg2Rad / iOuterNumberOfAngles;
        }
        CreateOuterVision(outerShape);

        }

    /// <summary>
    /// Buffers a facing change: the direction name maps to a cone index, and a 0.5-second timer
    /// starts, after which Update applies it. A string equal to the last request is ignored, so
    /// walking steadily one way does not keep postponing the change, while each new direction
    /// restarts the delay. An unknown string keeps the old buffered index but still restarts the
    /// timer.
    /// </summary>
    public virtual void TurnViewCone(string direction)
    {
        if(bufferDirection != direction)
        {
            // Screen directions map to Cartesian facing indices. For example, up is 1 (45 degrees,
            // which CartToIso turns straight up), upright 0, right 7, down 5 and left 3.
            switch (direction)
                {
                    case "up":
                        iBufferVisionFacing = 1;
                        break;
                    case "upleft":
                        iBufferVisionFacing = 2;
                        break;
                    case "upright":
                        iBufferVisionFacing = 0;
                        break;
                    case "right":
                        iBufferVisionFacing = 7;
                        break;
                    case "left":
                        iBufferVisionFacing = 3;
                        break;
                    case "down":
                        iBufferVisionFacing = 5;
                        break;
                    case "downright":
                        iBufferVisionFacing = 4;
                        break;
                    case "downleft":
                        iBufferVisionFacing = 6;
                        break;         
                }
                bufferUsed = true;
                bufferViewConeTimer = Time.time + 0.5f;
                bufferDirection = direction;
        }
    }

    /// <summary>
    /// Shows the blue key icon once any inventory entry equals "key" and the icon is hidden. This
    /// method never hides the icon.
    /// </summary>
    public virtual void UpdateInventorySprites()
    {
        bool hasKey = false;
        
        	for(int i = 0; i < inventory.Length; i++)
        	{
        		
        		if(inventory[i] == "key")
        			hasKey = true;
        	}
        	if(hasKey == true && ((SpriteRenderer)inventoryIcon.GetComponent(typeof(SpriteRenderer))).enabled == false)
            {
                ((SpriteRenderer)inventoryIcon.GetComponent(typeof(SpriteRenderer))).sprite = blueKeySprite;
                ((SpriteRenderer)inventoryIcon.GetComponent(typeof(SpriteRenderer))).enabled = true;
            }
    }

    /// <summary>
    /// Makes the character turn toward target every frame (code 10) until StopReact. Calls are
    /// ignored during a forced move, so BecomeSeduced's trip runs uninterrupted. Target must carry
    /// a PathfindingTileHandler, because TurnToFace reads its fields.
    /// </summary>
    public virtual void React(GameObject target, int iWaitTime)
    {
    	if(bForcedMove == true)
    		return;

    	iBehaviour = 10;
    	reactTarget = target;
    	reactTime = iWaitTime;
    }

    /// <summary>
    /// Queues a shot at target for Update to carry out; a null target is ignored.
    /// </summary>
    public virtual void Shoot(GameObject target)
    {
    	if(target == null)
    		return;

    	if(iBehaviour != 11)
    		prevBehaviour = iBehaviour;
    	iBehaviour = 11;
    	shootTarget = target;
    }

    /// <summary>
    /// Restores the saved behaviour and resolves the shot. The else belongs to the inner if: a null
    /// shootTarget does nothing, and a target with an Animator plays Death and stays in the scene.
    /// Any other target, including the one excluded by name, is removed: the nearest ancestor with
    /// a Puzzle_Controller gets a blood mark and drops it from its list, then the object is
    /// destroyed.
    /// </summary>
    public virtual void FinishShooting()
    {
    	iBehaviour = prevBehaviour;
        if(shootTarget != null)
            if(shootTarget.GetComponent(typeof(Animator)) != null && shootTarget.name != "Marceau")
            {
                ((Animator)shootTarget.GetComponent(typeof(Animator))).Play("Death");
                shootTarget = null;
            }
	    	else
	    	{
	    		// Climbs at most 11 parents looking for a Puzzle_Controller. The counter ends the
	    		// climb, and reaching the root also gives null, in which case no blood is placed.
	    		GameObject testPuzzle = shootTarget;
                int i = 0;
	    		while(((Puzzle_Controller)testPuzzle.GetComponent(typeof(Puzzle_Controller))) == null)
	    		{
	    			if(testPuzzle.transform.parent == null || testPuzzle.transform.parent.gameObject == null || i > 10)
	    			{
	    				testPuzzle = null;
	    				break;
	    			}
	    				
	    			testPuzzle = testPuzzle.transform.parent.gameObject;
                    i++;

	    		}
	    		if(testPuzzle != null)
	    		{
	    			((Puzzle_Controller)testPuzzle.GetComponent(typeof(Puzzle_Controller))).placeBlood(shootTarget.transform.position);
	    			((Puzzle_Controller)testPuzzle.GetComponent(typeof(Puzzle_Controller))).removeChildFromList(shootTarget);
	    		}
	    			
	    		GameObject.Destroy(shootTarget);
	    		shootTarget = null;
	    	}
    		
    }

    /// <summary>
    /// Starts a one-second countdown; while enabled, Update then calls BecomeKnockedOut.
    /// </summary>
    public virtual void BecomeDrunk()
    {
        bDrunk = true;
        drunkTimer = Time.time + 1;
    }

    /// <summary>
    /// Ends a reaction by returning to route 2. One character, chosen by charName, is sent to route
    /// 3 through ChangeBehaviour instead and restarts at its first waypoint. All others keep their
    /// current path and waypoint index.
    /// </summary>
    public virtual void StopReact()
    {
    	iBehaviour = 2;
    	if(charName == "Didier")
    		ChangeBehaviour(3);

    }

    
    /// <summary>
    /// Heads for waypoint iWaypointNo of route 2 or 3, wrapping the index to 0 past the end. A tile
    /// flagged bLookAtPoint is faced instead of walked to, by setting bTurning; otherwise Move
    /// plans a path to it. Other route values do nothing.
    /// </summary>
    public virtual void NextPatrolWaypoint(int route)
    {
        
        if(route == 2)
        {
            if(iWaypointNo >= PatrolPath1.Length)
                iWaypointNo = 0;
            if(((PathfindingTileHandler)PatrolPath1[iWaypointNo].GetComponent(typeof(PathfindingTileHandler))).bLookAtPoint == false)
                Move(PatrolPath1[iWaypointNo]);
            else
            {
                bTurning = true;
                TurnToFace(PatrolPath1[iWaypointNo]);
            }
        }
        else if(route == 3)
        {
            if(iWaypointNo >= PatrolPath2.Length)
                iWaypointNo = 0;
            if(((PathfindingTileHandler)PatrolPath2[iWaypointNo].GetComponent(typeof(PathfindingTileHandler))).bLookAtPoint == false)
                Move(PatrolPath2[iWaypointNo]);
            else
            {
                bTurning = true;
                TurnToFace(PatrolPath2[iWaypointNo]);
            }
        }
    }

    /// <summary>
    /// Faces target for a shot, using the same bearing as FindAngle but on world positions. Each
    /// sector sets a sprite, an attack animation and a buffered cone direction. For example, a
    /// target straight to the right gives 90, which picks spriteRight, "Attack NorthEast" and
    /// "right".
    /// </summary>
    public virtual void ShootAt(GameObject target)
    {
        float adjacent = target.transform.position.x - transform.position.x;
        float opposite = target.transform.position.y - transform.position.y;

        float angle = 0;

        if(!(opposite < 0))
        {
            if(!(adjacent < 0))
                angle = ToDegrees(Mathf.Atan(adjacent / opposite));
            else
                angle = 270 + ToDegrees(Mathf.Atan(opposite / Mathf.Sqrt(adjacent * adjacent)));
        }
        else if(!(adjacent < 0))
            angle = 90 + ToDegrees(Mathf.Atan(Mathf.Sqrt(opposite * opposite) / adjacent));
        else
            angle = 180 + ToDegrees(Mathf.Atan(Mathf.Sqrt(adjacent * adjacent) / Mathf.Sqrt(opposite * opposite)));

        // Sectors are 50 degrees wide around the axes and 40 around the diagonals. Bearings of
        // exactly 25, 65, 115, 155, 205, 245, 295 or 335 match no branch and change nothing.
        if(angle < 25 || angle > 335)
        {
            //Facing the back of the game (Top right of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBack;
            UpdateAnimation("Attack NorthWest");
            TurnViewCone("up");
        }
        else if(angle > 25 && angle < 65)
        {
            //Facing the right of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBackRight;
            TurnViewCone("upright");
            UpdateAnimation("Attack North");
        }
        else if(angle > 65 && angle < 115)
        {
            //Facing towards the bottom right of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteRight;
            TurnViewCone("right");
            UpdateAnimation("Attack NorthEast");
        }
        else if(angle > 115 && angle < 155)
        {
            //Facing towards the bottom of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFrontLeft;
            TurnViewCone("downleft");
            UpdateAnimation("Attack East");
        }
        else if(angle > 155 && angle < 205)
        {
            //Facing towards the left of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFront;
            TurnViewCone("down");
            UpdateAnimation("Attack SouthEast");
        }
        else if(angle > 205 && angle < 245)
        {
            //Facing towards the top left of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFrontRight;
            TurnViewCone("downright");
            UpdateAnimation("Attack South");
        }
        else if(angle > 245 && angle < 295)
        {
            //Facing towards the right of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteLeft;
            TurnViewCone("left");
            UpdateAnimation("Attack SouthWest");
        }
        else if(angle > 295 && angle < 335)
        {
            //Facing the front of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBackLeft;
            TurnViewCone("upleft");
            UpdateAnimation("Attack West");
        }
    }

    /// <summary>
    /// Uses the same bearing and sectors as ShootAt but with look animations; it serves both
    /// look-at waypoints and reactions, so target must have a PathfindingTileHandler. After
    /// turning, the tile may order a shot. Otherwise, unless reacting, its idle animation is
    /// applied, and once its NextWaypoint returns true the tile is released and the patrol moves
    /// on.
    /// </summary>
    public virtual void TurnToFace(GameObject target)
    {
        float adjacent = target.transform.position.x - transform.position.x;
        float opposite = target.transform.position.y - transform.position.y;

        float angle = 0;

        if(!(opposite < 0))
        {
            if(!(adjacent < 0))
                angle = ToDegrees(Mathf.Atan(adjacent / opposite));
            else
                angle = 270 + ToDegrees(Mathf.Atan(opposite / Mathf.Sqrt(adjacent * adjacent)));
        }
        else if(!(adjacent < 0))
            angle = 90 + ToDegrees(Mathf.Atan(Mathf.Sqrt(opposite * opposite) / adjacent));
        else
            angle = 180 + ToDegrees(Mathf.Atan(Mathf.Sqrt(adjacent * adjacent) / Mathf.Sqrt(opposite * opposite)));

        if(angle < 25 || angle > 335)
        {
            //Facing the back of the game (Top right of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBack;
            UpdateAnimation("LookBackStraight");
            TurnViewCone("up");
        }
        else if(angle > 25 && angle < 65)
        {
            //Facing the right of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBackRight;
            TurnViewCone("upright");
            UpdateAnimation("LookBackRight");
        }
        else if(angle > 65 && angle < 115)
        {
            //Facing towards the bottom right of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteRight;
            TurnViewCone("right");
            UpdateAnimation("LookRight");
        }
        else if(angle > 115 && angle < 155)
        {
            //Facing towards the bottom of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFrontLeft;
            TurnViewCone("downleft");
            UpdateAnimation("LookFrontLeft");
        }
        else if(angle > 155 && angle < 205)
        {
            //Facing towards the left of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFront;
            TurnViewCone("down");
            UpdateAnimation("LookFrontStraight");
        }
        else if(angle > 205 && angle < 245)
        {
            //Facing towards the top left of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFrontRight;
            TurnViewCone("downright");
            UpdateAnimation("LookFrontRight");
        }
        else if(angle > 245 && angle < 295)
        {
            //Facing towards the right of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteLeft;
            TurnViewCone("left");
            UpdateAnimation("LookLeft");
        }
        else if(angle > 295 && angle < 335)
        {
            //Facing the front of the screen
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBackLeft;
            TurnViewCone("upleft");
            UpdateAnimation("LookBackLeft");
        }

        // Clearing the tile's shootTarget makes its order fire only once.
        if(((PathfindingTileHandler)target.GetComponent(typeof(PathfindingTileHandler))).bShooting == true && ((PathfindingTileHandler)target.GetComponent(typeof(PathfindingTileHandler))).shootTarget != null)
        {
        	Shoot(((PathfindingTileHandler)target.GetComponent(typeof(PathfindingTileHandler))).shootTarget);
        	((PathfindingTileHandler)target.GetComponent(typeof(PathfindingTileHandler))).shootTarget = null;
        }

        else if(iBehaviour != 10)
        {
            // Only "LeaningDrink" is played here, once; bLeanDrinking blocks replays and makes
            // UpdateAnimation skip facing animations. Any other idle name clears the flag, and
            // names of length 0 or 1 leave it as it is.
            if(((PathfindingTileHandler)target.GetComponent(typeof(PathfindingTileHandler))).idleAnimation.Length > 1)
                if(GetComponent(typeof(Animator)) != null)
                {
                    if(((PathfindingTileHandler)target.GetComponent(typeof(PathfindingTileHandler))).idleAnimation == "LeaningDrink")
                    {
                        if(bLeanDrinking == false)
                        {
                            ((Animator)GetComponent(typeof(Animator))).Play("LeaningDrink");
                            bLeanDrinking = true;
                        }
                    }
                    else
                        bLeanDrinking = false;
                }
        
	        // NextWaypoint is asked every frame while turning; the patrol advances on the first
	        // true.
	        if(((PathfindingTileHandler)target.GetComponent(typeof(PathfindingTileHandler))).NextWaypoint() == true)
	        {
	            ((PathfindingTileHandler)target.GetComponent(typeof(PathfindingTileHandler))).RelinquishReactive();
	            iWaypointNo++;
	            bTurning = false;
	            NextPatrolWaypoint(iBehaviour);
	        }
        }
    }

    /// <summary>
    /// Plays a facing animation if an Animator exists. While sweeping at a look-at point the sweep
    /// animation replaces every direction, and while lean-drinking the current animation is kept.
    /// </summary>
    public virtual void UpdateAnimation(string direction)
    {
        
        if(GetComponent(typeof(Animator)) == null)
            return;
        if(sweeping == true && bTurning == true)
            ((Animator)GetComponent(typeof(Animator))).Play("SweepAnimation");
        else if(bLeanDrinking == true)
            return;
        else
        	((Animator)GetComponent(typeof(Animator))).Play(direction);

    }

    /// <summary>
    /// Plans a path to target from the walkable child of parentPuzzle nearest the current world
    /// position. Pathfind sets the parentTile links, GetPath reads them back target first, and
    /// walkIndex starts at the last entry, the start tile.
    /// </summary>
    public virtual void Move(GameObject target)
    {
        //Find closest tile
        GameObject closestTile = null;
        // Initial best distance; a tile farther away than this is never picked.
        float closestDist = 600000f;
        foreach(Transform tileTransform in parentPuzzle.transform)
        {
            if(tileTransform.gameObject.tag == "walkable")
                if((tileTransform.transform.position - transform.position).magnitude < closestDist)
            {
                closestDist = (tileTransform.transform.position - transform.position).magnitude;
                closestTile = tileTransform.gameObject;
            }
        }
        Pathfind(target, closestTile);
        currentPath = GetPath(target, closestTile);
        walkIndex = currentPath.length - 1;
        bPathingDone = true;
        
    }

    //Call every frame to make the char walk along its path set by Move()
    public virtual void Walk()
    {
        // Walks currentPath from its end toward index 0, snapping onto each tile once within 0.02
        // world units and then aiming at the next one.
        GameObject nextTarget;
        if(walkIndex >= 0)
        {
            nextTarget = (GameObject)currentPath[walkIndex];
            if(!((new Vector2(transform.position.x, transform.position.y) - (Vector2)nextTarget.transform.position).magnitude < 0.02f))
            {
                WalkTowards(nextTarget);
            }
            else
            {
                Vector3 snappedPosition = transform.position;
                snappedPosition.x = nextTarget.transform.position.x;
                snappedPosition.y = nextTarget.transform.position.y;
                transform.position = snappedPosition;
                walkIndex--;
            }
        }
        else
        {
            // With the path done, entry 0 is the destination tile. Its NextWaypoint is asked every
            // frame, and nothing happens until it returns true. During a forced move the character
            // then heads for returnSpot, and arriving there ends the forced move.
            GameObject finalTarget = (GameObject)currentPath[0];
            if(((PathfindingTileHandler)finalTarget.GetComponent(typeof(PathfindingTileHandler))).NextWaypoint() == true)
            {
                if(bForcedMove == true)
                {
                    if(finalTarget == returnSpot)
                        bForcedMove = false;
                    Move(returnSpot);
                }

                else
                {
                ((PathfindingTileHandler)finalTarget.GetComponent(typeof(PathfindingTileHandler))).RelinquishReactive();
                iWaypointNo++;
                NextPatrolWaypoint(iBehaviour);
                }
                
                
            }
                
        }
    }

    /// <summary>
    /// Performs one frame of movement toward target. Axis differences beyond 0.01 world units pick
    /// one of eight directions, each setting the sprite, animation, cone and a Cartesian step whose
    /// CartToIso image points the same way on screen: up uses (0.5, 0.5) → (0, 0.5), right uses
    /// (0.25, −0.25) → (0.5, 0), and up-right uses (0.5, 0) → (0.5, 0.25). Within 0.01 on both axes
    /// the step is zero.
    /// </summary>
    public virtual void WalkTowards(GameObject target)
    {
        // Any walking step ends a lean-drinking idle so facing animations resume.
        bLeanDrinking = false;
        //Turn to face direction of target
        bool bUp = false;
        bool bDown = false;
        bool bRight = false;
        bool bLeft = false;
        if(target.transform.position.y - transform.position.y > 0.01f)
            bUp = true;
        if(target.transform.position.y - transform.position.y < -0.01f)
            bDown = true;
        if(target.transform.position.x - transform.position.x < -0.01f)
            bLeft = true;
        if(target.transform.position.x - transform.position.x > 0.01f)
            bRight = true;

        if(bUp == false && bDown == false && bRight == false && bLeft == false)
        {
            dX = 0;
            dY = 0;
        }
        else if(bUp == true && bDown == false && bRight == false && bLeft == false)
        {
            //Move towards the back and face spend sprite
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBack;
            UpdateAnimation("LookBackStraight");
            TurnViewCone("up");
            dX = 0.5f;
            dY = 0.5f;
        }
        else if(bUp == false && bDown == true && bRight == false && bLeft == false)
        {
            //Move towards the front and face the front sprite
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFront;
            UpdateAnimation("LookFrontStraight");
            TurnViewCone("down");
            dX = -0.5f;
            dY = -0.5f;
        }
        else if(bUp == false && bDown == false && bRight == true && bLeft == false)
        {
            //Move towards the right
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteRight;
            UpdateAnimation("LookRight");
            TurnViewCone("right");
            dX = 0.25f;
            dY = -0.25f;
        }
        else if(bUp == false && bDown == false && bRight == false && bLeft == true)
        {
            //Move towards the left
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteLeft;
            UpdateAnimation("LookLeft");
            TurnViewCone("left");
            dX = -0.25f;
            dY = 0.25f;
        }
        else if(bUp == true && bDown == false && bRight == true && bLeft == false)
        {
            //Move towards the back right
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBackRight;
            UpdateAnimation("LookBackRight");
            TurnViewCone("upright");
            dX = 0.5f;
            dY = 0;
        }
        else if(bUp == true && bDown == false && bRight == false && bLeft == true)
        {
            //Move towards the back left
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteBackLeft;
            UpdateAnimation("LookBackLeft");
            TurnViewCone("upleft");
            dX = 0;
            dY = 0.5f;
        }
        else if(bUp == false && bDown == true && bRight == false && bLeft == true)
        {
            //Move to the front right
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFrontRight;
            UpdateAnimation("LookFrontRight");
            TurnViewCone("downright");
            dX = -0.5f;
            dY = 0;
        }
        else if(bUp == false && bDown == true && bRight == true && bLeft == false)
        {
            //Move to the front left
            ((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = spriteFrontLeft;
            UpdateAnimation("LookFrontLeft");
            TurnViewCone("downleft");
            dX = 0;
            dY = -0.5f;
        }
        // Tentative step: at 60 frames a second, an up step moves each Cartesian coordinate by 0.5
        // × 0.3 / 60 = 0.0025 per frame.
        xPos += dX * fSpeed * Time.deltaTime;
        yPos += dY * fSpeed * Time.deltaTime;

        float tempYPos = yPos;
        float tempXPos = xPos;
        ((Transform)collisionBall.GetComponent(typeof(Transform))).position = CartToIso(new Vector2(tempXPos, tempYPos));
        // The probe has just moved to the candidate screen position, and its colliding flag is
        // read at once. When the flag is set, the step is undone and the transform stays put;
        // otherwise the transform takes the new position and keeps its z.
        if(((CollisionBallHandler)collisionBall.GetComponent(typeof(CollisionBallHandler))).colliding == true)
        {
            xPos -= dX * fSpeed * Time.deltaTime;
            yPos -= dY * fSpeed * Time.deltaTime;
            ((Transform)collisionBall.GetComponent(typeof(Transform))).position = CartToIso(new Vector2(tempXPos, tempYPos));
        }
        else
        {
            Vector3 newPosition = transform.position;
            newPosition.x = CartToIso(new Vector2(xPos, yPos)).x;
            newPosition.y = CartToIso(new Vector2(xPos, yPos)).y;
            transform.position = newPosition;
        }
        
    }

    /// <summary>
    /// Rebuilds the route by following parentTile links from target back to startPoint, drawing
    /// each link as a green debug line for 10 seconds. The result lists target first and startPoint
    /// last; when target is startPoint it holds only that tile. Every chain must reach startPoint,
    /// because a null parentTile makes the next transform access throw.
    /// </summary>
    public virtual UnityScript.Lang.Array GetPath(GameObject target, GameObject startPoint)
    {
        GameObject currentTile = target;
        UnityScript.Lang.Array path = new UnityScript.Lang.Array();
        while(currentTile != startPoint)
        {
            path.push(currentTile);
            currentTile = ((PathfindingTileHandler)currentTile.GetComponent(typeof(PathfindingTileHandler))).parentTile;
            GameObject previousTile = (GameObject)path[path.length - 1];
            Debug.DrawLine(currentTile.transform.position, previousTile.transform.position, Color.green, 10);
        }
        path.push(startPoint);
        return path;
    }

    //A* search!
    public virtual void Pathfind(GameObject goal, GameObject startPoint)
    {
        
        // A* over tiles, where f = moveToScore + hScore. moveToScore sums world distances along
        // parentTile links, and hScore is the straight-line distance to goal. The open tile with
        // the lowest f is expanded, and the search returns as soon as goal is expanded or when the
        // open set empties. A moveToScore of 0 counts as unset, so any route replaces it.
        UnityScript.Lang.Array closedSet = new UnityScript.Lang.Array();
        UnityScript.Lang.Array openSet = new UnityScript.Lang.Array();
        GameObject currentTile = startPoint;
        openSet.push(startPoint);
        while(openSet.length > 0)
        {
            // f scores must stay below this 5000 ceiling for a tile to be chosen.
            float minScore = 5000;
            int minIndex = default(int);
            for(int i = 0; i < openSet.length; i++)
            {
                GameObject tile = (GameObject)openSet[i];
                float fScore = ((PathfindingTileHandler)tile.GetComponent(typeof(PathfindingTileHandler))).moveToScore + ((PathfindingTileHandler)tile.GetComponent(typeof(PathfindingTileHandler))).hScore;
                if(fScore < minScore)
                {
                    minScore = fScore;
                    currentTile = tile;			
                    minIndex = i;
                }
            }
            closedSet.push(currentTile);
            openSet.RemoveAt(minIndex);
            if(currentTile == goal)
                return;

            // Neighbours come from the tile's GetAdjacentTiles. Closed tiles are skipped, and an
            // open neighbour takes the current tile as parent only when the new route is shorter.
            UnityScript.Lang.Array adjacentTiles = ((PathfindingTileHandler)currentTile.GetComponent(typeof(PathfindingTileHandler))).GetAdjacentTiles();
            for(int i = 0; i < adjacentTiles.length; i++)
            {
                if(!InList((GameObject)adjacentTiles[i], closedSet))
                {
                    GameObject adjacentTile = (GameObject)adjacentTiles[i];
                    ((PathfindingTileHandler)adjacentTile.GetComponent(typeof(PathfindingTileHandler))).RemovePathingScores();
                    float tempMoveToScore = ((PathfindingTileHandler)currentTile.GetComponent(typeof(PathfindingTileHandler))).moveToScore + (adjacentTile.transform.position - currentTile.transform.position).magnitude;
                    if(tempMoveToScore < ((PathfindingTileHandler)adjacentTile.GetComponent(typeof(PathfindingTileHandler))).moveToScore || ((PathfindingTileHandler)adjacentTile.GetComponent(typeof(PathfindingTileHandler))).moveToScore == 0)
                    {
                        ((PathfindingTileHandler)adjacentTile.GetComponent(typeof(PathfindingTileHandler))).moveToScore = tempMoveToScore;
                        ((PathfindingTileHandler)adjacentTile.GetComponent(typeof(PathfindingTileHandler))).parentTile = currentTile;
                    }
                    ((PathfindingTileHandler)adjacentTile.GetComponent(typeof(PathfindingTileHandler))).hScore = (goal.transform.position - adjacentTile.transform.position).magnitude;
                    if(!InList(adjacentTile, openSet))
                        openSet.push(adjacentTiles[i]);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the SoundEffectController object by name on every call and forwards the request.
    /// </summary>
    public virtual void PlayGunshot()
    {
        ((SoundEffectController)GameObject.Find("SoundEffectController").GetComponent(typeof(SoundEffectController))).PlayGunshot();
    }
    /// <summary>
    /// Linear membership test by reference or by Unity equality, so each call costs time in
    /// proportion to the list length.
    /// </summary>
    public virtual bool InList(GameObject item, UnityScript.Lang.Array list)
    {
        for(int i = 0; i < list.length; i++)
        {
            if(ReferenceEquals(item, list[i]) || item == list[i])
                return true;
        }
        return false;
    }

    

    /// <summary>
    /// Cartesian to screen: x − y across and (x + y) / 2 up. For example, (1, 0) becomes (1, 0.5)
    /// and (1, 1) becomes (0, 1).
    /// </summary>
    public virtual Vector2 CartToIso(Vector2 point)
    {
        Vector2 tempVec = new Vector2(0, 0);
        tempVec.x = point.x - point.y;
        tempVec.y = (point.x + point.y) / 2;
        return tempVec;
    }

    /// <summary>
    /// Inverse of CartToIso: (1, 0.5) gives ((2 × 0.5 + 1) / 2, (2 × 0.5 − 1) / 2) = (1, 0).
    /// </summary>
    public virtual Vector2 IsoToCart(Vector2 point)
    {
        Vector2 tempVec = new Vector2(0, 0);
        tempVec.x = (2 * point.y + point.x) / 2;
        tempVec.y = (2 * point.y - point.x) / 2;

        return tempVec;
    }

    /// <summary>
    /// Multiplies by 180/π, so π/4 becomes 45.
    /// </summary>
    public virtual float ToDegrees(float radianAngle)
    {
        return (radianAngle * 180 / Mathf.PI);
    }

}
