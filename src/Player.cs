/*
 * Drives the runner character each frame: Update does nothing while paused or in Wait; otherwise
 * it checks pickups and monsters, then dispatches on State. In Walking it reads touch or keyboard
 * input, moves the target x held in playerPosition, and slides the transform toward it. Jumps,
 * long jumps, falls and knockouts follow a parabola rebuilt every frame from startY, stopwatch,
 * velocity and acceleration, and SetJumpSpeed derives the last two from column spacing and speed.
 * Landings and head bumps are found by FindYIntersection against platform heights in activeColumn.
 * Falling below the screen or past the left edge calls LoseLife, whose PositionReset parks the
 * player in Wait until StartDrop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	public Animator playerAnimator;
	/// <summary>
	/// Target position that input moves. In Walking, HandleMovement slides the transform's x toward
	/// this x each frame, and TransitionToFall, Land and PositionReset resync it to the transform.
	/// </summary>
	public Vector3 playerPosition;
	public GameObject BrokenBackground;
	public GameObject landEffect;
	public GameObject shardsEffect;
	public GameObject[] headBumpEffect;
	public GameObject headBumpMonsterHitEffect;
	
	[Header("Physics Simulation")]
	public float playerSpeed = 10.0f;
	public float longJumpHeight = 1.0f;
	/// <summary>
	/// Apex height of a normal jump above its start, reached after halfTime seconds.
	/// </summary>
	public float maxHeight = 4.0f;
	/// <summary>
	/// Overwritten by every SetJumpSpeed call, so the Inspector value only stands until the first
	/// one.
	/// </summary>
	public float halfTime = 1.0f;
	public float restartHeight = 8.0f;
	/// <summary>
	/// Fraction of the time columns take to move one platform spacing that a normal jump spends
	/// rising. longJumpFactor plays the same role for long jumps.
	/// </summary>
	public float jumpFactor = 1.0f/3.0f;
	public float longJumpFactor = 5.0f/8.0f;
	/// <summary>
	/// ColumnSpeed multipliers used by SetMove: a positive direction uses leftSpeed and a negative
	/// one uses rightSpeed.
	/// </summary>
	public float leftSpeed = 2.0f;
	public float rightSpeed = 3.0f;

	[Header("Offsets")]
	public float playerHeight = 2.0f;
	public float deathRange = 0.5f;
	/// <summary>
	/// Per-species horizontal reach at which CheckForCollectable lets a monster interact; species
	/// not listed there use deathRange.
	/// </summary>
	public float animationRangeRabbit = 1.63f;
	public float animationRangePig = 1.3f;
	public float animationRangeDog = 1.25f;
	public float animationRangeCow = 1.9f;
	/// <summary>
	/// Wider reach at which a monster attacks or, if it is already defeated, the player's attack
	/// animation plays.
	/// </summary>
	public float animationRange = 2.1f;
	public float minMonsterDistance = 1.5f;
	public float abilityRange = 6.0f;
	public float monsterHeight = 1.2f;

	/// <summary>
	/// Fraction of DistanceBetweenPlatforms past the column's x beyond which Jump flags a low jump
	/// as a head bump.
	/// </summary>
	public float jumpThroughPlatformClipping = 0.8f;

	public enum State {
		Walking,
		Jumping,
		Falling,
		LongJump,
		Ability,
		KnockedOut,
		Dead,
		Wait,
		BackwardsFall,
		Land,
		BurnedToFrost
	}
	
	private State playerState = State.Wait;

	/// <summary>
	/// Upward start speed and constant negative acceleration of the current arc, measured from
	/// startY after stopwatch seconds.
	/// </summary>
	private float velocity;
	private float acceleration;
	private float stopwatch;
	private float startY;
	/// <summary>
	/// Last result of FindYIntersection, which writes it as a side effect; Land reads it to snap
	/// onto the platform.
	/// </summary>
	private float platY;

	/// <summary>
	/// Captured in Update before each state step. On the next frame it spans the last frame's
	/// movement, for swept hit tests and for telling whether the player moved left.
	/// </summary>
	private Vector3 previousPlayerPosition;

	/// <summary>
	/// Sentinel that FindYIntersection returns when no platform is in range. It is also the y at or
	/// below which CheckForAbyss costs a life.
	/// </summary>
	private float screenBottom = -8.0f;
	private float bottomPlatformY = -3.0f;
	/// <summary>
	/// A backwards fall drifts left at this many times ColumnSpeed.
	/// </summary>
	private float fallBackSpeedFactor = 2.0f;

	private float knockOutFactor  = 2.0f;
	
	private Column activeColumn;
	private List<Monster> activeMonsterList = new List<Monster>();
	
	/// <summary>
	/// Set by Jump when the jump starts far enough along a low column. CheckForTransitionToFall
	/// then stops the rise below the floor above.
	/// </summary>
	private bool bumpedHead = false;
	/// <summary>
	/// True from the apex of a normal jump until Land. It lets CheckForLanding tell a fall after a
	/// jump from a fall off an edge.
	/// </summary>
	private bool wasJumping = false;
	private bool deadSoundPlayed = false;
	private bool backwardsFall = false;

	private bool movingLeft = false;
	private bool movingRight = false;
	/// <summary>
	/// True while the horizontal axis is held. SetMove then leaves movingLeft and movingRight
	/// alone, so releasing the key stops movement.
	/// </summary>
	private bool keyboard = false;
	public bool isMoving(){return movingLeft || movingRight;}

	private bool triggeredOnce = false;

	private bool gotBurned = false;
	public bool GotBurned {
		get { return gotBurned; }
	}
	
	private Vector2 lastFingerPos;
	/// <summary>
	/// Frame number used to delay hold-to-jump: Began stores frame+4, Moved stores frame+1, and a
	/// stationary finger jumps once three more frames have passed.
	/// </summary>
	private int previousJumpState = 0;

	public State PlayerState {
		get { return playerState; }
	}

	public bool TriggeredOnce {
		set { triggeredOnce = value; }
	}

	/// <summary>
	/// While true, FallOffScreen leaves the position to the camera tween; DelayedFall clears it.
	/// </summary>
	private bool hasBeenSentToCamera = false;
	/// <summary>
	/// Chooses which of the two knockout motions FallOffScreen uses.
	/// </summary>
	private bool slideDownAtCamera = false;

	/// <summary>
	/// Aligns the target, the previous position and the arc origin with the current transform, so
	/// the first frame does not slide or trace from stale values.
	/// </summary>
	public void Initialize()
	{
		playerPosition = this.transform.position;
		previousPlayerPosition = this.transform.position;
		startY = this.transform.position.y;
	}

	public void PlayerFootDown(int dummyIntEvent) {
		GameLogic.Instance.audioMng.Play(AudioMng.Clip.FootStepLeft);
	}

	/// <summary>
	/// Returns true for a tap or a held finger and sets swipe for a drag. Touches on the side
	/// controls set movingLeft or movingRight instead. With no touches, Stop clears any touch
	/// movement every frame.
	/// </summary>
	private bool DoesPlayerJump(ref bool swipe)
	{
		swipe = false;
		int fingerCount = Input.touchCount;
		if (fingerCount == 0) Stop();

		// tap
		if (fingerCount > 0) {
			Touch firstFinger = Input.GetTouch(0);
			// Touches in the bottom 22% of the screen count as UI. Within that band the outer 15%
			// on each side are the right and left move controls, and the middle does nothing.
			float UIHeight = Screen.height*0.22f;
			float screenRight = Screen.width-Screen.width*0.15f;
			float screenLeft = Screen.width*0.15f;

			// if finger down in UI, don't jump
			if (firstFinger.position.y < UIHeight && fingerCount == 1) {
				if (firstFinger.position.x > screenRight) {
					movingRight = true;
				} else if (firstFinger.position.x < screenLeft) {
					movingLeft = true;
				}
				return false;
			} else if (fingerCount >= 2) {
				var secondFinger = Input.GetTouch(1);
				// if second finger down in UI, don't jump
				if (secondFinger.position.y < UIHeight) {
					if (firstFinger.position.y < UIHeight) {
						if (secondFinger.position.x > screenRight) {
							movingRight = true;
						} else if (secondFinger.position.x < screenLeft) {
							movingLeft = true;
						}
						return false;
					}
				}
				// if first finger in UI but second is not, then second must be the jump finger
				if (firstFinger.position.y < UIHeight) {
					if (secondFinger.position.y > UIHeight) {
						// first finger is on the UI and the second one is outside
						// check if first finger is on the side control
						if (firstFinger.position.x > screenRight) {
							movingRight = true;
						} else if (firstFinger.position.x < screenLeft) {
							movingLeft = true;
						}
						// update the touch variable to check the second finger's phase
						firstFinger = secondFinger;
					}
				}
			}

			// jump on touch end
			if (firstFinger.phase == TouchPhase.Ended) {
				// Example: a finger lifted 10 px from where it began is a tap and jumps; lifted 30
				// px away it is a swipe, which Update turns into a long jump.
				float swipeDistance = Vector3.Magnitude(lastFingerPos - firstFinger.position);
				if (swipeDistance > 25) {
					swipe = true;
				} else {
					return true;
				}
				return false;
			}

			// start the sequence of activating the jump
			if (firstFinger.phase == TouchPhase.Began) {
				lastFingerPos = firstFinger.position;
				// Example: Began at frame 100 stores 104, so a finger held still jumps at frame
				// 107 or later. Any Moved pushes this back to four frames after the move.
				previousJumpState = Time.frameCount + 4;
			} else if (firstFinger.phase == TouchPhase.Moved) { // forbid jumping if you move a finger
				previousJumpState = Time.frameCount + 1;
				float swipeDistance = Vector3.Magnitude(lastFingerPos - firstFinger.position);
				if (swipeDistance > 45) {
					swipe = true;
				}
			} else if (firstFinger.phase == TouchPhase.Stationary) {
				if (previousJumpState + 3 <= Time.frameCount) {
					return true;
				}
			}
		}

		return false;
	}

	void Update() 
	{
		// player already respawned
		// or the game is paused
		if(GameLogic.Instance.GetGameState == GameLogic.GameState.Pause || playerState == State.Wait)
		{
			return;
		}

		// if left edge of the camera bounds, minus life
		if(this.transform.position.x < GameLogic.Instance.LeftScreenEdge)
		{
			LoseLife();
			return;
		}

		// for backwards fall, these don't do anything
		if (playerState != State.KnockedOut) {
			CheckForCollectable();
			// being put behind the player's current platform may cause problem, so this:
			if (playerState != State.Walking) {
				FindCurrentColumn();
			}
		}

		// debug player position
		if(GameLogic.Instance.debugIsOn)
		{
			Debug.DrawLine(playerPosition, this.transform.position, Color.red);
		}
		
		// target target for falling back and for checking the direction on changing walking speed
		previousPlayerPosition = this.transform.position;

		switch(playerState)
		{
		case State.Walking:
			// check for jump/land
			bool swipe = false; // detect swipe for controlling the character
			bool jump = DoesPlayerJump(ref swipe);
			// A swipe or Q wins over a jump in the same frame. Stop clears lane movement before
			// the player leaves Walking.
			if(Input.GetKeyDown(KeyCode.Q) || swipe)
			{
				Stop();
				LongJump();
				return;
			} else if(Input.GetAxis("Jump") != 0 || jump) {
				Stop();
				Jump();
				return;
			}
			HandleMovement();

			// sometimes player switches to walking when they just need to fall back.
			FindCurrentColumn();
			// In fly mode the hole check is skipped, so the player walks on air.
			if(GameLogic.Instance.debugIsOn && GameLogic.Instance.debugVariables.flyMode)
			{
				return;
			}
			// No platform at foot height in this column starts a plain fall from rest at this
			// height. Passing true also marks it as a backwards fall when the player moved left
			// this frame.
			if(!CheckForHoleWhenWalking(true))
			{
				Stop();

				playerAnimator.SetBool("Falling", true);
				SetJumpSpeed(maxHeight, jumpFactor);
				playerState = State.Falling;
			}
			break;
		case State.Jumping:
			// check for start of fall
			CheckForTransitionToFall();

			break;
		case State.Falling:
			// check for landing
			CheckForLanding();

			break;
		case State.LongJump:
			ContinueLongJump();

			break;
		case State.Ability:
			// check and wait for ability to finish
			break;
		case State.KnockedOut:
			FallOffScreen();
			break;
		// Land lasts one frame: the player snaps to the platform, the effect spawns, and walking
		// resumes.
		case State.Land:
			Land();
			CreateLandEffect();
			playerState = State.Walking;
			break;
		case State.BurnedToFrost:
			// Frozen by a trap, the player is carried left with the columns until Update's
			// left-edge check costs a life.
			this.transform.position += Vector3.left * GameLogic.Instance.ColumnSpeed * Time.deltaTime;
			break;
		}
	}

	/// <summary>
	/// Ends the Ability state that a successful Attack enters. In any other state this does
	/// nothing.
	/// </summary>
	public void ReleaseState() 
	{
		if (playerState == State.Ability) playerState = State.Walking;
	}

	/// <summary>
	/// Also clears triggeredOnce, so the next defeated monster can play the attack animation again.
	/// </summary>
	public void ResetAnimator() 
	{
		playerAnimator.SetBool("Running",false);
		playerAnimator.SetBool("Reverse",false);
		playerAnimator.SetBool("Jumping",false);
		playerAnimator.SetBool("LongJump",false);
		playerAnimator.SetBool("Falling",false);
		triggeredOnce = false;
	}

	// y = y0 + (v0 * t) + (1/2 * g * t^2)
	private void CheckForTransitionToFall()
	{
		float nextPosition = GetNextPosition();
		if(velocity*stopwatch <= -acceleration*stopwatch*stopwatch)
		{
			TransitionToFall();
		} else {
			Vector3 nextPlayerPosition = new Vector3(this.transform.position.x,startY+nextPosition,0);

			// special case for head bump
			float headBumpMinY = startY + GameLogic.Instance.FloorHeight - playerHeight - GameLogic.Instance.PlatformOffset;
			if (bumpedHead && nextPlayerPosition.y > headBumpMinY)
			{
				HandleHeadBump();
				return;
			}

			// Checks the span from mid-body now to the head at the next position. screenBottom
			// means no platform is there, so the rise continues; otherwise the head hit one.
			if (FindYIntersection(this.transform.position.y+playerHeight*0.5f, nextPlayerPosition.y+playerHeight) == screenBottom)
				this.transform.position = nextPlayerPosition;
			else HandleHeadBump();
		}
	}

	private void HandleHeadBump()
	{
		TransitionToFall(); // ends up having the same speed as before the bump

		GameLogic.Instance.audioMng.Play(AudioMng.Clip.HitHead);

		CameraShake.Shake(1.5f, 0.51f);

		CreateHeadBumpEffect();

		// check for breakable platform
		for (int i=0; i<activeColumn.AllPlatforms.Count; i++) {
			Platform currentPlatform = activeColumn.AllPlatforms[i];
			if (currentPlatform.gameObject.activeSelf) {
				float heightDiff = currentPlatform.transform.position.y - this.transform.position.y;
				if (heightDiff > 0 && heightDiff < 3.1f) {
					currentPlatform.HandleHeadBump();
					break;
				}
			}
		}
	}

	// y = y0 + (v0 * t) + (1/2 * g * t^2)
	private void ContinueLongJump()
	{
		float nextPosition = GetNextPosition();

		Vector3 nextPlayerPosition = new Vector3(this.transform.position.x,startY+nextPosition,0);

		if(velocity*stopwatch <= -acceleration*stopwatch*stopwatch)
		{
			platY = FindYIntersection(this.transform.position.y+playerHeight,nextPlayerPosition.y+GameLogic.Instance.PlatformOffset);
			// If a platform is hit, needs to travel backwards
			if(platY != screenBottom)
			{
				SetJumpSpeed(maxHeight, jumpFactor);
				backwardsFall = true;
				ResetWatchers();

				playerAnimator.SetBool("Falling",true);
				playerState = State.Falling;
				return;
			}

			// Both bounds are shifted down by PlatformOffset because a standing player's y is the
			// platform y plus PlatformOffset.
			platY = FindYIntersection(this.transform.position.y - GameLogic.Instance.PlatformOffset, nextPlayerPosition.y - GameLogic.Instance.PlatformOffset);
			// if player did not find the next platform, continue fall
			if( platY == screenBottom )
			{
				this.transform.position = nextPlayerPosition;
			}
			else // landing sequence
			{
				// long jump ends with this point. Set to normal jump speed
				SetJumpSpeed(maxHeight, jumpFactor);
				playerState = State.Land;
			}
		} else {
			// continue going up
			this.transform.position = nextPlayerPosition;
		}

		CheckForAbyss();
	}

	// y = y0 + (v0 * t) + (1/2 * g * t^2)
	private void CheckForLanding()
	{
		float nextPosition = GetNextPosition();
		float nextPosX;

		// when you fall back, you must move back along the column. When near a column's height, you can accidentally fall back to it
		if(backwardsFall)
		{
			float backwardsOffset = GameLogic.Instance.ColumnSpeed * fallBackSpeedFactor * Time.deltaTime;
			nextPosX = this.transform.position.x - backwardsOffset;
		} else {
			nextPosX = this.transform.position.x;
		}
		Vector3 nextPlayerPosition = new Vector3(nextPosX,startY+nextPosition,0);

		// After a jump, a platform across the body means the player rose into its side. The fall
		// becomes a backwards fall restarted from this height, and the player does not move this
		// frame.
		platY = FindYIntersection(this.transform.position.y,this.transform.position.y+playerHeight);
		if(wasJumping && platY != screenBottom && !backwardsFall)
		{
			backwardsFall = true;
			ResetWatchers();
			return;
		}

		platY = FindYIntersection(this.transform.position.y - GameLogic.Instance.PlatformOffset, nextPlayerPosition.y - GameLogic.Instance.PlatformOffset);
		// if player did not find the next platform, continue fall
		if( platY == screenBottom )
		{
			this.transform.position = nextPlayerPosition;
		}
		else if(wasJumping || platY + GameLogic.Instance.PlatformOffset != startY ) // landing sequence
		{
			playerState = State.Land;
		} else {
			// Sometimes the player didn't wait to hit before doing the next phase. In that case, don't hit.
			this.transform.position = nextPlayerPosition;
		}

		CheckForAbyss();
	}

	/// <summary>
	/// Touch flags win over the keyboard axis, and both touch directions at once stop the player.
	/// </summary>
	private void HandleMovement()
	{
		if(movingLeft && movingRight)
		{
			Stop();
		} else if (movingLeft)
		{
			SetMove(-1);
		} else if (movingRight) 
		{
			SetMove(1);
		} else if( Input.GetAxis("Horizontal") < 0 )
		{
			keyboard = true;
			SetMove(-1);
		} else if( Input.GetAxis("Horizontal") > 0 )
		{
			keyboard = true;
			SetMove(1);
		}
		
		if(Input.GetAxis("Horizontal") == 0)
		{
			keyboard = false;
		}

		if(!movingLeft && !movingRight && !keyboard)
		{
			Stop();
		} else if(movingLeft && movingRight && keyboard) {
			Stop();
		}
		
		// slide into lane when you change position, even while falling
		if(playerPosition.x != this.transform.position.x)
		{
			float directionX = this.transform.position.x - playerPosition.x  > 0  ? -1 : 1;
			float playerSpeed = directionX > 0 ? (GameLogic.Instance.ColumnSpeed * 2) : GameLogic.Instance.ColumnSpeed*3;
			float slideFactor = 1.5f;
			Vector3 movementOffset = (this.transform.position + (Vector3.right * directionX * playerSpeed * slideFactor) * Time.deltaTime);
			
			// if player decides to switch direction we don't want this to accidentally happen 
			float newDirection = movementOffset.x - playerPosition.x > 0 ? -1 : 1;
			if(directionX != newDirection)
			{
				this.transform.position = new Vector3(playerPosition.x,this.transform.position.y,0);
			} else {
				this.transform.position = movementOffset;
			}

			// After any slide, GameLogic.SetColumnSpeed is called and the normal jump arc is
			// rebuilt from the resulting ColumnSpeed.
			RecalculateSpeedState(maxHeight, jumpFactor);
		}
	}

	/// <summary>
	/// Moves only the target playerPosition, not the transform. A left step applies only if the
	/// result stays right of PlayerMinXPosition, and a right step only if it stays left of
	/// PlayerMaxXPosition. Example with ColumnSpeed 4, leftSpeed 2 and dt 0.02: one right step
	/// moves the target 0.16.
	/// </summary>
	public void SetMove(int direction)
	{
		if(direction < 0)
		{
			if(!keyboard) {
				movingLeft = true;
			}

			playerAnimator.SetBool("Running",false);
			playerAnimator.SetBool("Reverse",true);
		} else {
			if(!keyboard) {
				movingRight = true;
			}

			playerAnimator.SetBool("Running",true);
			playerAnimator.SetBool("Reverse",false);
		}

		float playerSpeed = direction > 0 ? GameLogic.Instance.ColumnSpeed*leftSpeed : GameLogic.Instance.ColumnSpeed*rightSpeed;
		Vector3 offset = playerPosition  + (Vector3.right * direction * playerSpeed) * Time.deltaTime;
		if(GameLogic.Instance.PlayerMinXPosition < offset.x || direction > 0 )
		{
			if(offset.x < GameLogic.Instance.PlayerMaxXPosition || direction < 0 )
			{
				playerPosition = offset;
			}
		}
	}

	/// <summary>
	/// Clears only the touch flags and the run animation; the keyboard flag and the target position
	/// are kept.
	/// </summary>
	public void Stop()
	{
		movingLeft = false;
		movingRight = false;

		playerAnimator.SetBool("Running",false);
		playerAnimator.SetBool("Reverse",false);
	}

	/// <summary>
	/// Picks the first column in AColumns whose span (x, x + DistanceBetweenPlatforms] holds the
	/// player's x. If none matches, activeColumn keeps its previous value.
	/// </summary>
	private void FindCurrentColumn()
	{
		for(int i = 0; i < GameLogic.Instance.AColumns.Count; i++)
		{
			float columnX = GameLogic.Instance.AColumns[i].transform.position.x;
			if(columnX < this.transform.position.x)
			{
				if(this.transform.position.x <= columnX+GameLogic.Instance.DistanceBetweenPlatforms)
				{
					activeColumn = GameLogic.Instance.AColumns[i];
					return;
				}
			}
		}
	}

	// used for running along every column to check if the floor still exists
	public bool CheckForHoleWhenWalking(bool checkBackwards)
	{
		bool floorFound = false;

		// activeColumn may have been destroyed: when the player accidentally spawns into the map and falls off on the first "remembered" column?
		if (!activeColumn) return false;

		// Matches platform y to feet y with exact float equality, which holds because Land sets
		// the transform y to platY + PlatformOffset.
		for(int i = 0; i < activeColumn.Platforms.Count; i++)
		{
			if(activeColumn.Platforms[i].transform.position.y == this.transform.position.y-GameLogic.Instance.PlatformOffset)
			{
				floorFound = true;
				return true;
			}
		}
		if(!floorFound)
		{
			// A hole found while the player moved left this frame makes the coming fall a
			// backwards one, starting from the current height.
			if(checkBackwards)
			{
				if(previousPlayerPosition.x > this.transform.position.x) {
					backwardsFall = true;
					ResetWatchers();
				} 
			}
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Restarts the arc from rest at the current height with normal-jump gravity. It marks
	/// wasJumping for CheckForLanding and resyncs the target x so walking resumes at this x.
	/// </summary>
	private void TransitionToFall()
	{
		ResetWatchers();
		wasJumping = true;
		SetJumpSpeed(maxHeight, jumpFactor);

		playerState = State.Falling;
		playerAnimator.SetBool("Jumping",false);
		playerAnimator.SetBool("Falling",true);
		playerPosition = this.transform.position;
		backwardsFall = false;
	}

	/// <summary>
	/// Snaps y onto the platform found by the last FindYIntersection and clears the jump flags.
	/// </summary>
	private void Land()
	{
		// reduce animation speed back to normal
		if (playerAnimator.GetBool("LongJump")) {
			// Undoes the division in LongJump with the same expression. Example: a
			// columnSpeedFactor of 5.42 gives 1 + 4.42/4.42*0.7 = 1.7.
			playerAnimator.speed *= 1f + (GameLogic.Instance.columnSpeedFactor-1)/4.42f * 0.7f;
		}

		playerAnimator.SetBool("LongJump",false);
		playerAnimator.SetBool("Falling",false);
		// The backwards drift pulled the transform away from the target, so the target moves to
		// where the player ended up.
		if(backwardsFall) 
		{
			playerPosition = new Vector3(this.transform.position.x,platY + GameLogic.Instance.PlatformOffset,0);
			RecalculateSpeedState(maxHeight, jumpFactor);
			backwardsFall = false;
		}
		this.transform.position = new Vector3(this.transform.position.x,platY + GameLogic.Instance.PlatformOffset,0);
		ResetWatchers();
		bumpedHead = false;
		wasJumping = false;
	}
	
	/// <summary>
	/// Tests only activeColumn platforms whose floor band [y, y + FloorHeight] holds the player's
	/// y. A platform with coins is checked only for coins; otherwise its item is checked. Every
	/// active monster is then checked for contact.
	/// </summary>
	private void CheckForCollectable()
	{
		for(int i = 0; i < activeColumn.Platforms.Count; i++)
		{
			Platform currentPlatform = activeColumn.Platforms[i];
			if(currentPlatform.transform.position.y <= this.transform.position.y)
			{
				if( this.transform.position.y <= currentPlatform.transform.position.y+GameLogic.Instance.FloorHeight )
				{
					if( currentPlatform.HasCoin() )
					{
						List<Collectables> coins = currentPlatform.Coins;
						// Collected coins go to DestroyCoin in a second loop, after the foreach
						// over Coins has finished.
						List<Collectables> collectedCoins = new List<Collectables>();

						foreach(Collectables currentColl in coins)
						{
							if(CheckCollectablePass(currentColl.transform.position, 0.4f, 1))
							{
								currentColl.Interact();
								collectedCoins.Add(currentColl);
							}
						}

						for(int j = 0, length = collectedCoins.Count; j < length; j++)
						{
							currentPlatform.DestroyCoin(collectedCoins[j]);
						}

					} else if(currentPlatform.HasItem()) 
					{
						Collectables currentItem = currentPlatform.Item;
						if( currentItem.abilityID == Collectables.Id.FireTrap) {
							if(CheckCollectablePass(currentItem.transform.position, 0.3f, 0.5f) )
							{
								currentItem.Interact();
							} else {
								// Not collected this frame: the other platforms and the monster checks
								// still run.
								continue;
							}

							// Walking or BackwardsFall over a fire trap freezes the player through
							// OnTrapTriggered.
							if( playerState == State.Walking || playerState == State.BackwardsFall)
							{
								OnTrapTriggered(currentItem.gameObject);
								currentItem.Interact();
							}
						} else {
							if(CheckCollectablePass(currentItem.transform.position, 0.5f, 1f) )
							{
								currentItem.Interact();
							} else {
								continue;
							}
							// Items that are not traps are removed from the platform once picked
							// up.
							currentPlatform.DestroyItems();
						}
					}
				}
			}
		}

		// Example for a Rabbit with the defaults: within 1.63 and not knocked out, Interact runs
		// if the monster is defeated or within deathRange 0.5. Otherwise, within 2.1, a defeated
		// monster makes the player play its attack animation once, and any other monster attacks.
		if(activeMonsterList.Count > 0)
		{
			for(int i = 0; i < activeMonsterList.Count; i++)
			{
				Monster currentMonster = activeMonsterList[i];
				float speciesRange = deathRange;
				switch(currentMonster.mType)
				{
				case Monster.Id.Rabbit:
					speciesRange = animationRangeRabbit;
					break;
				case Monster.Id.Pig:
					speciesRange = animationRangePig;
					break;
				case Monster.Id.Dog:
					speciesRange = animationRangeDog;
					break;
				case Monster.Id.Cow:
					speciesRange = animationRangeCow;
					break;
				}
				if(CheckMonsterPass(currentMonster.transform.position, speciesRange) && !currentMonster.KnockedOut)
				{
					if(currentMonster.Defeated || CheckMonsterPass(currentMonster.transform.position, deathRange)) {
						currentMonster.Interact();
					}
				} else if(CheckMonsterPass(currentMonster.transform.position, animationRange) && !triggeredOnce) {
					if(currentMonster.Defeated) {
						PlayAnimation(currentMonster.defeatedBy);
						triggeredOnce = true;
						continue;
					} 
					currentMonster.Attack();
				}
			}
		}
	}

	/// <summary>
	/// Vertical test: player y plus collectableOffset within 1 of the item's y. Horizontal test:
	/// player x in [item x - one frame of column travel - itemHalfWidth, item x + itemHalfWidth].
	/// Failing that, a swept test checks whether the item's x lies between last frame's x and this
	/// frame's x.
	/// </summary>
	private bool CheckCollectablePass(Vector3 collectablePos, float itemHalfWidth, float collectableOffset)
	{
		float maxYOffset = 1;
		if(Mathf.Abs(this.transform.position.y + collectableOffset - collectablePos.y) < maxYOffset )
		{
			float travelDistance = GameLogic.Instance.ColumnSpeed * Time.deltaTime;
			if( collectablePos.x - travelDistance - itemHalfWidth <= this.transform.position.x)
			{
				if(this.transform.position.x <= collectablePos.x + itemHalfWidth)
				{
					return true;
				}
			}

			// previousPlayerPosition still holds the previous frame's value, because
			// CheckForCollectable runs before Update overwrites it.
			if(previousPlayerPosition != this.transform.position)
			{
				return CheckPlayerCollectPass(previousPlayerPosition.x, this.transform.position.x, collectablePos.x, 0f);
			}
		}

		return false;
	}

	/// <summary>
	/// Vertical window runs from monster y to monster y + 1.5*monsterHeight, which is 1.8 with the
	/// default. The horizontal window runs from monster x - one frame of travel - offset to monster
	/// x + 0.5. A swept test on monster x - offset follows.
	/// </summary>
	private bool CheckMonsterPass(Vector3 monsterPos, float offset)
	{
		float maxXoffset = 0.5f;
		if(monsterPos.y <= this.transform.position.y)
		{
			if( this.transform.position.y <= monsterPos.y+1.5f*monsterHeight )
			{
				float travelDistance = GameLogic.Instance.ColumnSpeed * Time.deltaTime;
				if( monsterPos.x - travelDistance - offset <= this.transform.position.x)
				{
					if(this.transform.position.x <= monsterPos.x+maxXoffset)
					{
						return true;
					}
				}

				if(previousPlayerPosition != this.transform.position)
				{
					return CheckPlayerCollectPass(previousPlayerPosition.x, this.transform.position.x, monsterPos.x, offset);
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Inclusive test of whether targetX - offset lies between startX and endX in either order.
	/// Example: start 2, end 1, target 1.5, offset 0 is true.
	/// </summary>
	private bool CheckPlayerCollectPass(float startX, float endX, float targetX, float offset)
	{
		float min;
		float max;

		if(startX > endX)
		{
			max = startX;
			min = endX;
		} else {
			max = endX;
			min = startX;
		}

		if(min <= targetX-offset && targetX-offset <= max) {
			return true;
		}

		return false;
	}

	public void Jump()
	{
		if( playerState == State.Walking)
		{
			SetJumpSpeed(maxHeight, jumpFactor);

			// On a column below y 3, a jump that starts at least jumpThroughPlatformClipping of
			// the spacing past the column's x is flagged as a head bump. With a spacing of 6 that
			// is 4.8 units in.
			if( this.transform.position.y < 3 )
			{
				if( this.transform.position.x - activeColumn.transform.position.x >= jumpThroughPlatformClipping * GameLogic.Instance.DistanceBetweenPlatforms)
				{
					bumpedHead = true;
				}
			}
			ResetWatchers();
			playerState = State.Jumping;
			playerAnimator.SetBool("Jumping",true);
			
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.Jump);
		}
	}

	/// <summary>
	/// Only from Walking. It uses longJumpHeight and longJumpFactor, a lower and longer arc than
	/// Jump, and ContinueLongJump steps it each frame.
	/// </summary>
	public void LongJump()
	{
		if( playerState == State.Walking)
		{
			SetJumpSpeed(longJumpHeight, longJumpFactor);
			ResetWatchers();

			GameLogic.Instance.achiMng.UpdateAchievement(Achievement.Id.LvlXWithoutLJump, GameLogic.Instance.CurrentLevel);

			playerState = State.LongJump;
			playerAnimator.SetBool("LongJump",true);
			playerAnimator.SetBool("Jumping",false);
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.LongJump);

			// reduce animation speed only for long jumps if game speeds up
			playerAnimator.speed /= 1f + (GameLogic.Instance.columnSpeedFactor-1)/4.42f * 0.7f;
		}
	}

	/// <summary>
	/// Advances stopwatch by the frame time on every call, so each state step calls it once per
	/// frame. In Falling the arc starts from rest; in other states it includes the upward velocity.
	/// The result is an offset from startY.
	/// </summary>
	public float GetNextPosition()
	{
		stopwatch += Time.deltaTime;

		if(playerState == State.Falling)
		{
			return 0.5f*(acceleration * stopwatch*stopwatch);
		}
		
		return velocity*stopwatch + 0.5f*(acceleration * stopwatch*stopwatch);
	}

	/// <summary>
	/// Example with spacing 6, ColumnSpeed 3, height 4 and factor 1/3: halfTime = 2/3, velocity =
	/// 12, acceleration = -18, and the offset at halfTime is 8 - 4 = 4. Mathf.Max keeps a stopped
	/// ColumnSpeed from dividing by zero.
	/// </summary>
	private void SetJumpSpeed(float height, float timeFactor)
	{
		halfTime = timeFactor *  (GameLogic.Instance.DistanceBetweenPlatforms / Mathf.Max(GameLogic.Instance.ColumnSpeed, 0.001f));
		velocity = 2*height/halfTime;
		acceleration = -(velocity / halfTime );
	}

	/// <summary>
	/// Returns the first platform y in activeColumn within the inclusive range between the two
	/// heights, taken in either order, or screenBottom when none is found. It stores the result in
	/// platY as well.
	/// </summary>
	private float FindYIntersection(float Ya, float Yb)
	{
		if (Ya>Yb) {
			float swappy = Ya; Ya = Yb; Yb = swappy;
		}

		for(int i = 0; i < activeColumn.Platforms.Count; i++)
		{
			platY = activeColumn.Platforms[i].transform.position.y;
			if(Ya <= platY && platY <= Yb)
			{
				return platY;
			}
		}

		platY = screenBottom;
		return platY;
	}

	public void SetStartSpeed() {
		RecalculateSpeedState(maxHeight, jumpFactor);
	}
	
	private void RecalculateSpeedState(float height, float timeFactor) {
		GameLogic.Instance.SetColumnSpeed();
		SetJumpSpeed(height, timeFactor);
	}
	
	/// <summary>
	/// Leaves Wait with a fall from the current height, using startY and stopwatch as PositionReset
	/// left them. In fly mode it goes straight to Walking.
	/// </summary>
	public void StartDrop()
	{
		FindCurrentColumn();
		SetJumpSpeed(maxHeight, jumpFactor);
		if(GameLogic.Instance.debugIsOn && GameLogic.Instance.debugVariables.flyMode)
		{
			playerState = State.Walking;
			playerAnimator.SetBool("Falling",false);
		} else {
			playerState = State.Falling;
			playerAnimator.SetBool("Falling",true);
		}
	}

	public void AddMonsterToActive(Monster monster)
	{
		activeMonsterList.Add(monster);
	}

	public void RemoveMonsterFromActive(Monster monster)
	{
		activeMonsterList.Remove(monster);
	}

	/// <summary>
	/// Maps each ability to its attack trigger and sound. Any other id only stops movement.
	/// </summary>
	public void PlayAnimation(Collectables.Id ability)
	{
		switch(ability) {
		case Collectables.Id.AbilityRabbit:
			playerAnimator.SetTrigger("Attack1");
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.PlayerAttackRabbit);
			break;
		case Collectables.Id.AbilityPig:
			playerAnimator.SetTrigger("Attack2");
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.PlayerAttackPig);
			break;
		case Collectables.Id.AbilityDog:
			playerAnimator.SetTrigger("Attack3");
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.PlayerAttackDog);
			break;
		case Collectables.Id.AbilityCow:
			playerAnimator.SetTrigger("Attack4");
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.PlayerAttackCow);
			break;
		}
		Stop();
	}

	/// <summary>
	/// Targets the first listed monster ahead of the player within abilityRange and at the same
	/// height within 0.1. Because the loop breaks on that monster, closestDistance ends as its
	/// distance.
	/// </summary>
	public bool Attack(Collectables.Id ability, int multiplier)
	{
		if(playerState == State.KnockedOut) {
			return false;
		}
		Monster closestMonster = null;
		float closestDistance = 100f;
		foreach( Monster monster in activeMonsterList )
		{
			closestDistance = monster.transform.position.x - this.transform.position.x;
			if(closestDistance > 0 && closestDistance < abilityRange)
			{
				
				if(Mathf.Abs(monster.transform.position.y - this.transform.position.y) < 0.1) {
					closestMonster = monster;
					break;
				}
			}
		}
		
		if(closestMonster == null) {
			return false;
		}
		
		// A hit needs the matching ability, a gap larger than minMonsterDistance and a monster not
		// yet defeated. A multiplier of 0 skips the combat UI outside debug mode. ReleaseState
		// later returns the player from Ability to Walking.
		if(ability == closestMonster.defeatedBy && closestDistance > minMonsterDistance && !closestMonster.Defeated) {
			closestMonster.Defeat();
			Debug.Log(closestMonster.monsterName+" has been attacked. ");
			if(multiplier != 0 || GameLogic.Instance.debugIsOn) {
				GameLogic.Instance.gameUI.StartCombat(closestMonster, multiplier);
			}
			playerState = State.Ability;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Starts a new arc at the current height.
	/// </summary>
	private void ResetWatchers()
	{
		stopwatch = 0;
		startY = this.transform.position.y;
	}

	/// <summary>
	/// Undoes a trap's skin, stops running tweens, and places the player unrotated at restartHeight
	/// above the start x. Speeds are rebuilt and the camera-hit visuals cleared, and the player
	/// waits in Wait.
	/// </summary>
	public void PositionReset()
	{
		if(gotBurned) {
			OnTrapReset();
		}
		iTween.Stop(this.gameObject);

		Vector3 respawnPos = new Vector3(GameLogic.Instance.CalculateStartX(), restartHeight, 0);

		playerState = State.Wait;
		this.transform.position = respawnPos;
		this.transform.rotation = Quaternion.identity;

		playerPosition = respawnPos;
		startY = respawnPos.y;
		stopwatch = 0;

		backwardsFall = false;

		previousPlayerPosition = this.transform.position;
		RecalculateSpeedState(maxHeight, jumpFactor);

		deadSoundPlayed = false;

		hasBeenSentToCamera = false;
		slideDownAtCamera = false;
		playerAnimator.SetBool("StickToCamera",false);
		BrokenBackground.SetActive(false);
	}

	/// <summary>
	/// Knocks the player out with a small arc of height 1. With probability 0.4 the player is
	/// instead tweened toward the camera, and iTween calls ReachedCamera by name when the move
	/// ends, so that method must keep its name.
	/// </summary>
	public void GetHitByMonster()
	{
		ResetWatchers();
		SetJumpSpeed(1, jumpFactor); // reset speed when defeated

		playerAnimator.SetTrigger("Dead");
		playerAnimator.SetBool("StickToCamera",true);
		playerState = State.KnockedOut;

		GameLogic.Instance.audioMng.Play(AudioMng.Clip.PlayerDead);

		if(Random.value > 0.6)
		{
			hasBeenSentToCamera = true;
			slideDownAtCamera = true;
			Vector3 destination = Camera.main.transform.position + new Vector3(0.3f,-0.4f,1.8f);
			iTween.MoveTo(this.gameObject, iTween.Hash("position", destination,"time",0.5,"easeType",iTween.EaseType.easeInCubic,"delay",0,"oncomplete","ReachedCamera"));

			// The y rotation falls in 60 to 120 degrees and the z rotation in 240 to 290.
			Vector3 destinationRot = new Vector3(0, 90+(0.5f-Random.value)*60 ,240+Random.value*50);
			iTween.RotateTo(this.gameObject, iTween.Hash("rotation", destinationRot, "time", 0.4, "easeType", iTween.EaseType.linear));
		}
	}

	public void ReachedCamera()
	{
		BrokenBackground.SetActive(true);
		GameLogic.Instance.audioMng.Play(AudioMng.Clip.HitScreen);
		StartCoroutine(DelayedFall());
		CreateGlassShardsEffect();
	}

	/// <summary>
	/// After 0.7 s, FallOffScreen takes over again and slides the player down from the camera.
	/// </summary>
	private IEnumerator DelayedFall()
	{
		yield return new WaitForSeconds(0.7f);
		hasBeenSentToCamera = false;
		GameLogic.Instance.audioMng.Play(AudioMng.Clip.SqueelDown);
	}

	public void CreateHeadBumpMonsterHitEffect(Vector3 center) {
		if (landEffect) {
			Instantiate(headBumpMonsterHitEffect, center + Vector3.up*0.2f, Quaternion.identity);
			
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.Thump);
		}
	}

	public void CreateHeadBumpEffect() {
		// Picks one of the headBumpEffect prefabs at random; the int overload of Random.Range
		// excludes Length.
		Instantiate(headBumpEffect[ Random.Range(0, headBumpEffect.Length) ], this.transform.position + Vector3.up*1.4f, Quaternion.identity);
		
		GameLogic.Instance.audioMng.Play(AudioMng.Clip.Thump);
	}

	public void CreateGlassShardsEffect() {
		if (shardsEffect) {
			Instantiate(shardsEffect, this.transform.position, Quaternion.identity);
		}
	}

	public void CreateLandEffect() {
		if (landEffect) {
			Instantiate(landEffect, this.transform.position, Quaternion.identity);
			
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.Thump);
		}
	}

	public void CreateTrapEffect(GameObject trapEffect, AudioMng.Clip clip) {
		if (trapEffect) {
			Instantiate(trapEffect, this.transform.position+Vector3.up*0.3f, Quaternion.identity);
			
			GameLogic.Instance.audioMng.Play(clip);
		}
	}
	
	/// <summary>
	/// Swaps the skin to the trap's material, freezes animation and enters BurnedToFrost.
	/// PositionReset calls OnTrapReset while gotBurned is set to undo this.
	/// </summary>
	public void OnTrapTriggered(GameObject trap)
	{
		gotBurned = true;
		
		Trap trapScript = trap.GetComponent<Trap>();
		GameLogic.Instance.store.skinsUI.SetSkinToMaterial(trapScript.materialSkinChange);
		
		playerAnimator.enabled = false;
		playerState = State.BurnedToFrost;

		CreateTrapEffect(trapScript.trapEffect, trapScript.audioOnTrigger);
	}

	public void OnTrapReset()
	{
		gotBurned = false;
		GameLogic.Instance.store.skinsUI.ResetSheepSkin();
		playerAnimator.enabled = true;
	}

	/// <summary>
	/// Skipped while the camera tween owns the position. After a camera hit, the player keeps its
	/// x, sinks by the arc value and moves in z. Otherwise it drifts left at knockOutFactor times
	/// ColumnSpeed, follows the arc from startY, and has its z set to pushOff.
	/// </summary>
	private void FallOffScreen()
	{
		if(!hasBeenSentToCamera)
		{
			float resultZ = this.transform.position.z;
			float resultY = this.transform.position.y;
			float backwardsOffset = GameLogic.Instance.ColumnSpeed * knockOutFactor * Time.deltaTime;
			float nextPosition = GetNextPosition();
			// acceleration is negative, so pushOff grows more negative over time and is capped at
			// -1.5.
			float pushOff = Mathf.Max(-1.5f,0.1f*acceleration*stopwatch);
			if(slideDownAtCamera) {
				this.transform.position = new Vector3(this.transform.position.x, resultY-nextPosition, resultZ + pushOff);
			} else {
				this.transform.position = new Vector3(this.transform.position.x - backwardsOffset, startY + nextPosition, pushOff);
			}
			
		}
		CheckForAbyss();
	}

	/// <summary>
	/// Reached from Update's left-edge check and from CheckForAbyss. It resets the player first and
	/// then reports the loss to GameLogic.
	/// </summary>
	private void LoseLife()
	{
		backwardsFall = false;
		stopwatch = 0;
		startY = restartHeight;
		PositionReset();
		GameLogic.Instance.LoseLife();
	}

	/// <summary>
	/// Plays the death sound once when y drops below bottomPlatformY - 1 (-4) outside a knockout.
	/// Reaching screenBottom costs a life, and the hint shows only when the player fell rather than
	/// being knocked out.
	/// </summary>
	public void CheckForAbyss() {
		if(!deadSoundPlayed && playerState != State.KnockedOut) {
			if(this.transform.position.y < bottomPlatformY-1) {
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.PlayerDead);
				deadSoundPlayed = true;
			}
		}

		// check for abyss (or end of camera's path)
		if(this.transform.position.y <= screenBottom)
		{
			if(playerState == State.KnockedOut) {
				GameLogic.Instance.gameUI.ShowHint = false;
			} else {
				GameLogic.Instance.gameUI.ShowHint = true;
			}
			LoseLife();
		}
	}
}
