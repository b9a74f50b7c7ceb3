/*
 * Drives one pooled monster on a platform. Initialize registers it with the player, and Attack
 * plays its per-type attack once per round. Interact decides whether the player's fall or long
 * jump beats it or it hits the player. HandleDefeat scores, counts and knocks it out, and a
 * long-jump defeat flies it off through iTween until ReachedCamera puts it back. Deactivate resets
 * its flags and returns it, inactive, to GameLogic.MonsterPool.
 */
using UnityEngine;

public class Monster : MonoBehaviour 
{
	public enum Id
	{
		Rabbit = 0,
		Pig = 1,
		Dog = 2,
		Cow = 3,
		
		/// <summary>
		/// Count equals the number of real ids above it; mType cast to int indexes the per-type
		/// tallies.
		/// </summary>
		Count = 4
	}

	/// <summary>
	/// defeated means beaten; knockedOut is set by HandleDefeat and makes Interact ignore any
	/// further contact.
	/// </summary>
	private bool defeated = false;
	private bool knockedOut = false;

	public int monsterOrder = 0;

	public Id mType = Id.Rabbit;
	public Collectables.Id defeatedBy = Collectables.Id.WateringCan;

	public Sprite abilitySprite;
	public Sprite collectableSprite;

	public Sprite monsterImage;
	public string monsterName;
	public string collectInfo;
	public string clickInfo;

	[SerializeField]
	GameObject hitEffect = null;
	[SerializeField]
	GameObject puffEffect = null;
	[SerializeField]
	Transform rootTrans = null;

	// level specific values
	public int scoreValue = 0;

	Animator MonsterAnimator;

	/// <summary>
	/// Zero means no position is saved: HandleDefeat stores the pre-flight position here, and
	/// ReachedCamera restores it and then clears it.
	/// </summary>
	Vector3 startPosition = Vector3.zero;

	int scoreMultiplier = 1;

	/// <summary>
	/// Limits Attack to one call until Update sees the monster more than twice animationRange ahead
	/// of the player in x.
	/// </summary>
	bool attackedThisRound = false;
	bool hasBeenLongJumpDefeated = false;

	public bool Defeated
	{
		get
		{
			return defeated;
		}
	}

	public bool KnockedOut
	{
		get
		{
			return (knockedOut);
		}
	}
		
	void Awake()
	{
		MonsterAnimator = gameObject.GetComponentInChildren<Animator>();
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(GameLogic.Instance.GetGameState == GameLogic.GameState.Pause)
		{
			return;
		}
		if(attackedThisRound)
		{
			if((this.transform.position.x - GameLogic.Instance.player.transform.position.x) > 2.0f * GameLogic.Instance.player.animationRange)
			{
				attackedThisRound = false;
			}
		}
	}

	public void Initialize()
	{
		GameLogic.Instance.player.AddMonsterToActive(this);
		// Requires Awake to have run first, because MonsterAnimator is assigned there.
		MonsterAnimator.speed = GameLogic.Instance.GetAnimationSpeed();
		hasBeenLongJumpDefeated = false;
		
		iTween.Stop(this.gameObject);
		this.transform.localScale = Vector3.one;
	}

	public void Attack()
	{
		if(attackedThisRound)
		{
			return;
		}

		MonsterAnimator.SetTrigger("Attack");

		switch(mType)
		{
			case Id.Rabbit:
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.RabbitAttack);
				break;
			case Id.Pig:
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.PigAttack);
				break;
			case Id.Dog:
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.DogAttack);
				break;
			case Id.Cow:
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.CowAttack);
				break;
				
		}



		attackedThisRound = true;
	}

	public void AddMultiplier(int multiplier)
	{
		// Doubles per step: 0 gives 1, and 3 gives 2^3 = 8.
		scoreMultiplier = (int)Mathf.Pow(2.0f, multiplier);
	}

	public void Interact()
	{
		if(knockedOut == true)
		{
			return;
		}

		if (!defeated)
		{
			if(GameLogic.Instance.player.PlayerState == Player.State.Falling)
			{
				// A stomp needs the player's y, minus 0.8 of monsterHeight, to be above this
				// monster's y: player y 3 with height 2 gives 1.4, which beats a monster at y 1.
				if((GameLogic.Instance.player.transform.position.y -
					(0.8f * GameLogic.Instance.player.monsterHeight)) >
					this.transform.position.y)
				{

					GameLogic.Instance.player.TriggeredOnce = true;
							defeated = true;

				}
			}
		}

		if (!defeated)
		{
			// A long jump defeats the monster at any height and marks it for the fly-off in
			// HandleDefeat.
			if(GameLogic.Instance.player.PlayerState == Player.State.LongJump)
			{
				GameLogic.Instance.player.TriggeredOnce = true;
				defeated = true;
				hasBeenLongJumpDefeated = true;
			}
		}

		// Scores at full ratio; the score text shows scoreValue without the multiplier.
		if (defeated)	//Monster defeated
		{
			if(GameLogic.Instance.gameUI.GetCombatState() == GameUI.CombatState.Count)
			{
				GetComponentInParent<Platform>().Show3DScoreText(string.Format("+{0}", scoreValue));
			}
						
			HandleDefeat(1.0f);
			CreatePunchEffect();
			
			

		}
		else  //Monster muches Player
		{
			CreatePunchEffect();
			GameLogic.Instance.player.GetHitByMonster();
		}

		GameLogic.Instance.gameUI.ResetAbilityFeedbacks();
		
	}
	
	public void CreatePunchEffect()
	{
		if(hitEffect)
		{
			// Spawned one unit up and one unit along negative z; the punch sound plays only when
			// hitEffect is assigned.
			GameObject.Instantiate(hitEffect, this.transform.position + Vector3.up + Vector3.back, Quaternion.identity);

			GameLogic.Instance.audioMng.Play(AudioMng.Clip.Punch);
		}
	}
	
	
	public void CreatePuffEffect()
	{
		if(puffEffect)
		{
			GameObject.Instantiate(puffEffect, rootTrans.position + Vector3.up, Quaternion.identity);
		}
	}
	
	public void OnDestroy() 
	{	
	}

	public void HandleDefeat(float appliedScoreRatio)
	{
		// Adds floor(ratio × scoreValue × scoreMultiplier): ratio 0.5, value 25 and multiplier 2
		// give 25. Only the Count combat state awards points.
		if(GameLogic.Instance.gameUI.GetCombatState() == GameUI.CombatState.Count)
		{
			GameLogic.Instance.gameUI.AddScore(Mathf.FloorToInt(appliedScoreRatio * (scoreValue * scoreMultiplier)));

			GameLogic.Instance.achiMng.UpdateAchievement(Achievement.Id.BigMultiplier, scoreMultiplier);
		}

		if(!GameLogic.Instance.IsEndless)
		{
			GameLogic.Instance.MonstersDefeated[(int)this.mType]++;
		}

		knockedOut = true;		

		MonsterAnimator.SetBool("Die", true);

		switch(this.mType)
		{
			case Id.Rabbit:
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.RabbitKO);
				break;
			case Id.Pig:
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.PigKO);
				break;
			case Id.Dog:
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.DogKO);
				break;
			case Id.Cow:
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.CowKO);
				break;
				
		}
		GameLogic.Instance.player.ReleaseState();
		GameLogic.Instance.gameUI.EndCombat();

		if(hasBeenLongJumpDefeated == true)
		{
			// Saves the position only once, so a repeat call keeps the original spot.
			if(startPosition == Vector3.zero)
			{
				startPosition = this.transform.position;
			}

			// Moves 3 right and 2.4 down to z 7 over 0.7 s, calling ReachedCamera at the end; a
			// separate 1.3 s tween shrinks it to 0.01.
			Vector3 target = new Vector3(this.transform.position.x + 3f, this.transform.position.y - 2.4f, 7f);
			
			iTween.MoveTo(this.gameObject, iTween.Hash(
			"position", target,
			"time", 0.7f,
			"easeType", iTween.EaseType.easeInCubic, 
			"delay", 0,
			"oncomplete", "ReachedCamera"));

			
			iTween.ScaleTo(this.gameObject, new Vector3(0.01f, 0.01f, 0.01f), 1.3f);

			GameLogic.Instance.audioMng.Play(AudioMng.Clip.Misses);
			
		}
	}

	public void ReachedCamera()
	{
		Debug.Log("reached camera monster");
		CreatePuffEffect();

		if(startPosition != Vector3.zero)
		{
			this.transform.position = startPosition;
		}
		startPosition = Vector3.zero;
	}

	public void Defeat()
	{
		defeated = true;
	}

	public void Deactivate()
	{
		GameLogic.Instance.player.TriggeredOnce = false;
		GameLogic.Instance.player.RemoveMonsterFromActive(this);

		if(GameLogic.Instance.gameUI.GetCombatState() == GameUI.CombatState.Wait)
		{
			GameLogic.Instance.gameUI.EndCombat();
		}

		if(GameLogic.Instance.player.PlayerState == Player.State.Ability)
		{
			GameLogic.Instance.player.ReleaseState();
		}

		if(!defeated)
		{

			// Counts as undefeated only while it is still ahead of the player in x.
			if(this.transform.position.x > GameLogic.Instance.player.transform.position.x)
			{
				GameLogic.Instance.MonstersUndefeated[(int)this.mType]++;
			}
		}

		defeated = false;
		knockedOut = false;

		scoreMultiplier = 1;
		attackedThisRound = false;

		// Reparents into the pool without keeping world position, then zeroes the position and
		// hides the object.
		this.transform.SetParent(GameLogic.Instance.MonsterPool.transform, false);
		this.transform.position = Vector3.zero;
		this.gameObject.SetActive(false);

	}

	public void AnimationEnded()
	{	
		// When this is the platform's Monster, DestroyItems deactivates it into the pool before
		// the tween stops.
		GetComponentInParent<Platform>().DestroyItems();

		iTween.Stop(this.gameObject);
		this.transform.localScale = Vector3.one;
	}

}
