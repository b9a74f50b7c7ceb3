/*
 * Moves one column of platform lanes leftward and fills it with platforms, holes, traps, coins and
 * special pickups. Each unpaused frame the column moves at GameLogic's column speed. Once it is
 * far enough past the left screen edge, it hides its platforms and asks GameLogic to remove it.
 * SetColumnPlatforms chooses holes using per-lane counters kept in GameLogic, so consecutive
 * columns share that state. It then may put an ability, a monster or a scroll on the coin stream
 * lane. Awake must run first, because it collects the lane platforms that every spawn method
 * indexes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Column : MonoBehaviour
{
	enum Row {
		Top,
		Mid,
		Bot
	}

	/// <summary>
	/// Local position for a monster on its platform, set in Awake: x is 0.35 of the platform
	/// spacing (spacing 4 gives 1.4), y is PlatformOffset.
	/// </summary>
	Vector3 monsterOffset;

	/// <summary>
	/// Platforms in use in this column; rebuilt by SetColumnPlatforms, extended by
	/// FindAndClearPlatform, and walked by DeactivatePlatforms.
	/// </summary>
	private List<Platform> platforms = new List<Platform>();
	/// <summary>
	/// Every child's Platform in child order, so lane numbers 0, 1 and 2 are child indices.
	/// </summary>
	private List<Platform> allPlatformChildren = new List<Platform>();

	private float offScreenDeleteBuffer = 8.0f;
	/// <summary>
	/// Overwritten from GameLogic on every unpaused frame.
	/// </summary>
	private float speed = 5f;

	public Column()
	{
				
	}

	public List<Platform> Platforms
	{
		get
		{
			return platforms;
		}
	}

	public List<Platform> AllPlatforms
	{
		get
		{
			return allPlatformChildren;
		}
	}

	void Awake()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			allPlatformChildren.Add(transform.GetChild(i).GetComponent<Platform>());
			// Only children active at Awake start out in the in-use list.
			if (transform.GetChild(i).gameObject.activeSelf)
				platforms.Add(transform.GetChild(i).GetComponent<Platform>());
		}
		monsterOffset = new Vector3(GameLogic.Instance.DistanceBetweenPlatforms * 0.35f, GameLogic.Instance.PlatformOffset, 0);
	}

	// Update is called once per frame
	void Update()
	{
		if (GameLogic.Instance.GetGameState == GameLogic.GameState.Pause)
			return;
		
		speed = GameLogic.Instance.ColumnSpeed;
		transform.position += Vector3.left * speed * Time.deltaTime;

		// Removal point is ScreenXMin minus one platform spacing minus the buffer; ScreenXMin -10
		// and spacing 4 give -22.
		if (transform.position.x <= GameLogic.Instance.ScreenXMin - GameLogic.Instance.DistanceBetweenPlatforms - offScreenDeleteBuffer)
		{
			// Items are destroyed and platforms hidden before the column is handed back.
			DeactivatePlatforms();
			GameLogic.Instance.RemoveColumn(this);
		}
	}

	public void DeactivatePlatforms()
	{
		foreach (Platform p in platforms)
		{
			p.DestroyItems();
			p.Hide3DScoreText();
			p.gameObject.SetActive(false);
		}
	}

	public void SetColumnPlatforms(bool scrollSpawn)
	{
		platforms.Clear();
		
		// Lanes 0 and 1 are decided here; PlatformsSinceLastHole counts consecutive platforms per
		// lane and is reset to 0 by a hole.
		for (int i = 0; i < 2; i++)
		{
			// A zero counter for lane 0 at this point means lane 0 got a hole in this column, so
			// lane 1 is forced to have a platform.
			if (i == 1 && GameLogic.Instance.PlatformsSinceLastHole[0] == 0)
			{
				SetPlatform(i);
				GameLogic.Instance.PlatformsSinceLastHole[i]++;
				break;
			}
			
			if (GameLogic.Instance.PlatformsSinceLastHole[i] < GameLogic.Instance.maxPlatformsInRow)
			{
				// A lane that had a hole in the previous column (counter 0) always gets a
				// platform, so a lane never has two holes in a row; a lane at maxPlatformsInRow
				// skips this and gets a hole.
				if (Random.value < GameLogic.Instance.platformSpawnChance || GameLogic.Instance.PlatformsSinceLastHole[i] == 0)
				{
					SetPlatform(i);
					GameLogic.Instance.PlatformsSinceLastHole[i]++;
					continue;
				}
			}

			GameLogic.Instance.PlatformsSinceLastHole[i] = 0;
		}
		
		// Bottom gets a hole only when its previous column had a platform, the middle counter is
		// between 1 and maxPlatformsBeforeBotHole, and the roll is below bottomHoleSpawnChance;
		// counter[1] = 3, max 5, chance 0.2, roll 0.1 gives a hole.
		if (GameLogic.Instance.PlatformsSinceLastHole[2] == 0 || 0 >= GameLogic.Instance.PlatformsSinceLastHole[1] || GameLogic.Instance.PlatformsSinceLastHole[1] > GameLogic.Instance.maxPlatformsBeforeBotHole || Random.value >= GameLogic.Instance.bottomHoleSpawnChance)
		{
			SetPlatform(2);
			GameLogic.Instance.PlatformsSinceLastHole[2]++;
		}
		else
		{
			GameLogic.Instance.PlatformsSinceLastHole[2] = 0; //hole
		}

		bool abilitiesOrMonstersSpawn = false;

		if (GameLogic.Instance.SkillsUnlocked > 0)
		{
			// When SpawnAbility is delayed, it bumps this entry to the next column before the
			// Remove call, so the entry survives for the next column.
			if (GameLogic.Instance.AbilitySpawnColumns.Contains(GameLogic.Instance.ColumnsSpawned))
			{
				SpawnAbility();
				GameLogic.Instance.AbilitySpawnColumns.Remove(GameLogic.Instance.ColumnsSpawned);
				abilitiesOrMonstersSpawn = true;
			}

			if (GameLogic.Instance.ColumnsSpawned >= GameLogic.Instance.NextMonsterSpawnColumn)
			{
				SpawnMonster();
				abilitiesOrMonstersSpawn = true;
			}
		}

		// Ability, monster and scroll all use the coin stream lane platform. A scroll is therefore
		// skipped when either of the others was tried, even if that attempt was delayed.
		if (scrollSpawn && !abilitiesOrMonstersSpawn)
		{	
			SpawnScroll();
		}
	}

	GameObject GetRandomTrap()
	{
		return GameLogic.Instance.trapPrefabs[UnityEngine.Random.Range(0, GameLogic.Instance.trapPrefabs.Length)];
	}

	void SetPlatform(int lane)
	{
		Platform platform = allPlatformChildren[lane];
		platform.gameObject.SetActive(true);

		// A trap roll wins over coins; only lanes 0 and 1 place a trap, at relative x 0.6 and 0.1,
		// so lane 2 gets nothing on a trap roll.
		if (GameLogic.Instance.fireTrapSpawnChance > UnityEngine.Random.value)
		{
			if (lane == 0)
				SpawnCollectable(GetRandomTrap(), platform, GameLogic.Instance.fireTrapSpawnHeight, 0.6f);
			if (lane == 1)
				SpawnCollectable(GetRandomTrap(), platform, GameLogic.Instance.fireTrapSpawnHeight, 0.1f);
		}
		else if (Random.value < GameLogic.Instance.collectableSpawnChance || lane == GameLogic.Instance.CoinStreamLane)
		{
			int amount;
			float val = Random.value;

			// Stream lane: 1, 2 or 3 coins at 60/30/10 percent; other lanes: 1 to 5 coins at
			// 30/25/20/15/10 percent.
			if (lane == GameLogic.Instance.CoinStreamLane)
			{
				if (val < 0.6f) amount = 1;
				else if (val < 0.9f) amount = 2;
				else amount = 3;
			}
			else
			{
				if (val < 0.3f) amount = 1;
				else if (val < 0.55f) amount = 2;
				else if (val < 0.75f) amount = 3;
				else if (val < 0.9f) amount = 4;
				else amount = 5;
			}

			for (int i = 0; i < amount; i++)
			{
				float x;
				// One coin sits at 0.5, two at 0.2 and 0.8, and more are spread evenly from 0 to
				// 1; three coins give 0, 0.5 and 1.
				if (amount == 1)
				{
					x = 0.5f;
				}
				else if (amount == 2)
				{
					x = 0.2f + i * 0.6f;
				}
				else
				{
					x = (float)i / (amount - 1);
				}
				// Stream lane coins use prefab index 2; other lanes use index 1 at 70 percent and
				// index 0 otherwise.
				if (lane == GameLogic.Instance.CoinStreamLane)
				{
					SpawnCoin(x, 2, platform);
				}
				else 
				{
					val = Random.value;
					if (val <= 0.7f)
						SpawnCoin(x, 1, platform);
					else 
						SpawnCoin(x, 0, platform);
				}
			}
		}

		platforms.Add(platform);
	}

	void SpawnCollectable (GameObject collectablePrefab, Platform platform, float collectableSpawnHeight)
	{
		GameObject collectable = Instantiate(collectablePrefab, Vector3.up * collectableSpawnHeight, Quaternion.identity);
		// With worldPositionStays false, the instantiate position becomes the local offset on the
		// platform.
		collectable.transform.SetParent(platform.transform, false);
		platform.Item = collectable.GetComponent<Collectables>();
	}

	void SpawnCollectable (GameObject collectablePrefab, Platform platform, float collectableSpawnHeight, float relativeX)
	{
		// relativeX 0 to 1 maps to -0.35 to +0.35 of the spacing; spacing 4 and relativeX 0.6 give
		// 0.28.
		Vector3 position = new Vector3((0.7f * relativeX - 0.35f) * GameLogic.Instance.DistanceBetweenPlatforms, collectableSpawnHeight, 0);
		GameObject collectable = Instantiate(collectablePrefab, position, Quaternion.identity);
		collectable.transform.SetParent(platform.transform, false);
		platform.Item = collectable.GetComponent<Collectables>();
	}

	void SpawnCoin (float relativeX, int coinIndex, Platform platform)
	{
		Vector3 position = new Vector3((0.7f * relativeX - 0.35f) * GameLogic.Instance.DistanceBetweenPlatforms, GameLogic.Instance.CollectableSpawnHeight, 0);
		GameObject collectable = Instantiate(GameLogic.Instance.coinPrefabs[coinIndex], position, Quaternion.identity);
		collectable.transform.SetParent(platform.transform, false);
		// Coins go into the platform's Coins list, separate from its single Item.
		platform.Coins.Add(collectable.GetComponent<Collectables>());
	}

	void SpawnScroll ()
	{
		// When delayed, ScrollSpawn stays set, so a later column tries again.
		if (IsDelayNeeded())
			return;

		Platform platform = FindAndClearPlatform();
		SpawnCollectable(GameLogic.Instance.scrollPrefab, platform, GameLogic.Instance.CollectableSpawnHeight);
		GameLogic.Instance.ScrollSpawn = false;
	}

	void SpawnMonster ()
	{
		if (IsDelayNeeded())
		{
			// A delayed monster pushes the spawn threshold one column later, so the next column
			// retries.
			GameLogic.Instance.NextMonsterSpawnColumn++;
			return;
		}

		Platform platform = FindAndClearPlatform();
		float val = Random.value;
		int index = 0;
		// Two skills pick 60/40, three pick 50/30/20 and four pick 40/30/20/10; any other count
		// keeps index 0.
		switch (GameLogic.Instance.SkillsUnlocked)
		{
		case 1:
			index = 0;
			break;
		case 2:
			index = val < 0.6f ? 0 : 1;
			break;
		case 3:
			if (val < 0.5f)
				index = 0;
			else if (val < 0.8f)
				index = 1;
			else
				index = 2;
			break;
		case 4:
			if (val < 0.4f)
				index = 0;
			else if (val < 0.7f)
				index = 1;
			else if (val < 0.9f)
				index = 2;
			else
				index = 3;
			break;
		}
        
		GameObject monster = null;
		
		// A pooled monster whose mType matches the index is reused first; a new one is
		// instantiated only when none matches.
		for (int i = 0; i < GameLogic.Instance.MonsterPool.transform.childCount; i++)
		{
			Monster m = GameLogic.Instance.MonsterPool.transform.GetChild(i).GetComponent<Monster>();
			
			if ((int)m.mType == index)
			{
				monster = GameLogic.Instance.MonsterPool.transform.GetChild(i).gameObject;
				// Set before reparenting with worldPositionStays false, so it acts as the local
				// offset on the platform.
				monster.transform.position = monsterOffset;
				monster.SetActive(true);
				break;
			}
		}
		
		if (monster == null)
		{
			monster = Instantiate(GameLogic.Instance.MonsterPrefabs[index], monsterOffset, Quaternion.identity);
			monster.SetActive(true);
		}
		monster.transform.SetParent(platform.transform, false);
		platform.Monster = monster.GetComponent<Monster>();
		platform.Monster.Initialize();
		GameLogic.Instance.FindMonsterSpawnPoint();
	}

	void SpawnAbility ()
	{
		if (IsDelayNeeded())
		{
			// Shifts this column's entry by one so the ability is retried on the next column.
			int index = GameLogic.Instance.AbilitySpawnColumns.FindIndex(ColumnMatch);
			if (index >= 0)
			{
				GameLogic.Instance.AbilitySpawnColumns[index]++;
			}
			return;
		}

		Platform platform = FindAndClearPlatform();

		// The integer Range excludes its upper bound, giving an index from 0 to SkillsUnlocked -
		// 1.
		int abilityIndex = UnityEngine.Random.Range(0, GameLogic.Instance.SkillsUnlocked);
		SpawnCollectable(GameLogic.Instance.abilityPrefabs[abilityIndex], platform, GameLogic.Instance.CollectableSpawnHeight);
	}

	bool ColumnMatch (int val)
	{
		if (val == GameLogic.Instance.ColumnsSpawned)
			return true;
		return false;
	}

	/// <summary>
	/// Reports whether the coin stream lane has no active platform in this column and stores that
	/// answer in keepStreamLane.
	/// </summary>
	bool IsDelayNeeded ()
	{
		Platform platform = allPlatformChildren[GameLogic.Instance.CoinStreamLane];

		if (platform.gameObject.activeSelf)
		{
			GameLogic.Instance.keepStreamLane = false;
			return false;
		}
		else
		{
			GameLogic.Instance.keepStreamLane = true;
			return true;
		}
	}

	Platform FindAndClearPlatform()
	{
		int lane = GameLogic.Instance.CoinStreamLane;
		Platform platform = allPlatformChildren[lane];

		if (!platform.gameObject.activeSelf)
		{
			platform.gameObject.SetActive(true);
			platforms.Add(platform);
		}

		// Existing coins and item are removed, so the spawned object is alone on the platform.
		if (platform.HasItem() || platform.HasCoin())
			platform.DestroyItems();

		return platform;
	}

}
