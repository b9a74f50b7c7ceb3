/*
 * Holds one platform's optional item, monster and coin list and removes them together. It also
 * shows a floating score text and shakes itself when bumped from below. HandleHeadBump starts the
 * shake and half-scores any undefeated monster, and Update decays the shake each frame.
 */
using UnityEngine;
using System.Collections.Generic;


public class Platform : MonoBehaviour 
{
	public TMPro.TextMeshPro txt3DScore;

	public Animator scoreTextAnimator;

	Collectables item;
	Monster monster;
	List<Collectables> coins = new List<Collectables>();

	public Collectables Item
	{
		get
		{
			return item; 
		}
		set
		{
			item = value;
		}
	}

	public Monster Monster
	{
		get
		{
			return monster; 
		}
		set
		{
			monster = value;
		}
	}

	public List<Collectables> Coins
	{
		get
		{
			return coins; 
		}
		set
		{
			coins = value;
		}
	}



	public bool HasItem()
	{
		return (item != null);
	}

	public bool HasCoin()
	{
		return (coins.Count > 0);
	}

	public bool HasMonster()
	{
		return (monster != null);
	}
	
	public void Show3DScoreText(string textToDisplay)
	{
		txt3DScore.text = textToDisplay;
		txt3DScore.gameObject.SetActive(true);
		scoreTextAnimator.speed = GameLogic.Instance.platform3DTextSpeedMultiplier * GameLogic.Instance.GetAnimationSpeed();
	}

	public void Hide3DScoreText()
	{
		txt3DScore.gameObject.SetActive(false);
	}
	
	public void DeactivateMonster()
	{
		if(monster != null)
		{
			monster.Deactivate();
			monster = null;
		}
	}
	
	public void DestroyItems()
	{
		if(item != null)
		{
			Destroy(item.gameObject);
			item = null;
		}

		DeactivateMonster();

		DestroyCoins();
	}

	public void DestroyCoin(Collectables coin)
	{
		coins.Remove(coin);
		Destroy(coin.gameObject);
	}

	public void DestroyCoins()
	{
		if(coins.Count > 0)
		{
			foreach(Collectables c in coins)
			{
				Destroy(c.gameObject);
			}
		}
		coins.Clear();

	}

	bool isShaking = false;
	float magnitude = 1.0f;
	float starty;

	public void HandleHeadBump()
	{
		

		// starty is captured only when a shake begins, so a second bump during a shake keeps the
		// resting height.
		if(!isShaking)
		{
			starty = this.transform.position.y;
			magnitude = 0.3f;
			isShaking = true;
		}

		if(monster != null)
		{
			if(!monster.Defeated)
			{
				// Bumping a monster doubles the starting magnitude and scores half: a scoreValue
				// of 25 shows +12, which matches floor(0.5 × 25) at multiplier 1.
				magnitude = 0.6f;
				monster.Defeat();
				
				monster.HandleDefeat(0.5f);	

				Show3DScoreText(string.Format("+{0}", (int)(monster.scoreValue * 0.5f)));
				GameLogic.Instance.player.CreateHeadBumpMonsterHitEffect(this.transform.position);
			}
		}
	}

	public void OnDrawGizmos()
	{
		if(monster!= null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawCube(this.transform.position, Vector3.one*2.0f);
		}
	}

	public void Update()
	{
		if(isShaking)
		{
			// Each frame lifts y by a random amount from 0 to magnitude, then decays magnitude by
			// 0.95. A start of 0.3 drops below 0.2 after 8 frames and 0.6 after 22, and then y
			// snaps back to starty.
			if(magnitude > 0.2f)
			{
				transform.position = new Vector3(transform.position.x, starty + Random.value * magnitude, transform.position.z);
				magnitude = magnitude * 0.95f;
			}
			else
			{
				transform.position = new Vector3(transform.position.x, starty, transform.position.z);
				isShaking = false;
			}
		}
	}

	
	
}
