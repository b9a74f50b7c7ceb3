/*
 * Runs a lane-based side-scroller. A state machine in Update moves a run through countdown, play,
 * level transition, the final level and game over. Columns of lane platforms are taken from a
 * pool, or instantiated, and placed one spacing step to the right of the rightmost column. Start
 * collects the scene's columns, measures that spacing, pairs ability prefabs with monster prefabs
 * and precomputes the endless speed curve; ResetAllVariables followed by StartGame then begins a
 * run. Scroll speed comes from columnSpeedFactor, which grows per level or with elapsed time and
 * is scaled by the player's position. Timers, lives, skill unlocks, scroll spawn times and the
 * next monster and ability columns are shared state that LevelUp, LoseLife and GameOver advance or
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{
    #region Singleton
    private static GameLogic _instance;
    public static GameLogic Instance
    {
        get
        {
            // The instance is looked up on first access and cached. If no active GameLogic is
            // found, the cache stays null and the lookup is repeated on the next access.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameLogic>();
            }
            return _instance;
        }
    }
    #endregion

    [Header("Main ref")]
    public Player player;
    public Profile profile;
    public GameUI gameUI;
    public AudioMng audioMng;
    public AchievementMng achiMng;
    public Store store;

    [Header("Debug")]
    public bool debugIsOn;
    public DebugVariables debugVariables = new DebugVariables();

    [Header("Animation")]
    public Animator TimerAnimator;

    [Header("Level design")]
    public float platformSpawnChance = 0.75f;
    public float bottomHoleSpawnChance = 0.2f;
    public float fireTrapSpawnChance = 0.05f;
    public float fireTrapSpawnHeight = 0.1f;
    public int maxPlatformsBeforeBotHole = 3;
    public int maxPlatformsInRow = 4;
    /// <summary>
    /// One counter per lane: index 0 is the top lane, 1 the middle and 2 the bottom, matching the
    /// labels on the debug panel. Other code reads and writes it through PlatformsSinceLastHole.
    /// </summary>
    int[] platformsSinceLastHole = new int[3];
    public float collectableSpawnChance = 0.8f;
    /// <summary>
    /// Start overwrites this with the measured platform width plus gapBetweenPlatforms. The value
    /// here only holds until then.
    /// </summary>
    float distanceBetweenPlatforms = 5.05f;
    public float gapBetweenPlatforms = 0.1f;
    public float floorHeight = 3f;
    int numberOfLanes = 3;
    public int columnScorePoints = 1;
    public float collectableSpawnHeight = 1.5f;
    private int currentLevel = 1;
    public int maxLevel = 30;
    float screenXMin;
    /// <summary>
    /// SetScreenMinMaxX replaces this. Update spawns a column whenever the rightmost column is
    /// within one spacing of this x.
    /// </summary>
    float screenXMax = 34f;

    public float maxRedColorizeAlpha = 0.4f;
    public float maxSoundPitchModifier = 2f;

    [Header("Speed settings")]
    public float minColumnSpeed = 2f;
    /// <summary>
    /// Derived in SetColumnSpeed from minColumnSpeed, columnSpeedFactor and the player's position.
    /// It is not set directly here except through the ColumnSpeed setter.
    /// </summary>
    float columnSpeed;
    public float maxSpeedIncreasePercentage = 0.3f;
    public int startSpeedLevel = 1;
    /// <summary>
    /// SetStartSpeedFactor sets this to speedFactorLevelStep raised to (level - 1). With a step of
    /// 1.06, level 3 gives 1.06² ≈ 1.1236. LevelUp multiplies it by the step, and IncreaseSpeed
    /// raises it over time.
    /// </summary>
    public float columnSpeedFactor = 1f;
    public float speedFactorLevelStep = 1.06f;
    public float platform3DTextSpeedMultiplier = 0.6f;
    /// <summary>
    /// A percentage of the screen width trimmed off the right side to get playerMaxXPosition. For
    /// example, 5 on a 0–34 range caps the player at 32.3.
    /// </summary>
    public float screenPositionLimitPercentage = 5f;
    float playerMinXPosition;
    float playerMaxXPosition;

    //this is just for quick reference
    Column previousColumn;
    /// <summary>
    /// Deactivated columns waiting for reuse. RemoveColumn appends to it and SpawnColumn takes from
    /// index 0.
    /// </summary>
    List<Column> aColumnsPool = new List<Column>();
    List<Column> aColumns = new List<Column>();

    int columnsSpawned;

    [Header("Monster spawn")]
    public int[] endlessFreq = new int[2] { 8, 3 };
    public int[] regularFreq = new int[2] { 9, 4 };
    int monsterSpawnFrequency = 9;
    int monsterSpawnOffset = 4;
    /// <summary>
    /// Expressed as a value of columnsSpawned, not as a position. FindMonsterSpawnPoint sets it.
    /// </summary>
    int nextMonsterSpawnColumn;
    List<int> abilitySpawnColumns = new List<int>();
    /// <summary>
    /// Passed to each new column's SetColumnPlatforms. Inside this class it is only ever set to
    /// true; clearing it goes through the public ScrollSpawn setter.
    /// </summary>
    bool scrollSpawn;
    int scrollSpawnIndex;

    [Header("Skill n scroll")]
    public int scrollStartSpawnLevel = 1;
    /// <summary>
    /// Thresholds in gameTimer terms, in descending order, consumed from scrollSpawnIndex onward by
    /// CheckForScrollSpawn.
    /// </summary>
    List<float> scrollSpawnTimes = new List<float>();
    int scrollSpawnsPerLevel = 1;
    int maxScrollSpawnsPerLevel = 3;
    /// <summary>
    /// A pending skill request from SkillUnlocked. LevelUp turns it into an actual unlock, and
    /// while it is set, CheckForScrollSpawn spawns no more scrolls.
    /// </summary>
    bool newSkillUnlocked;
    /// <summary>
    /// Start and a belt level-up in GameOver replace this with the current belt's enemiesUnlocked
    /// value.
    /// </summary>
    public int maxSkills = 4;
    public int skillsUnlocked = 0;

    #region References
    [Header("Prefabs")]
    public GameObject columnPrefab;
    public GameObject scrollPrefab;
    public GameObject[] trapPrefabs;
    public List<GameObject> coinPrefabs = new List<GameObject>();
    public List<GameObject> monsterPrefabs = new List<GameObject>();
    public List<GameObject> abilityPrefabs = new List<GameObject>();
    public List<GameObject> feedbackPrefabs = new List<GameObject>();
    public int squareValue = 100, triangleValue = 50, circleValue = 20;

    [Header("References")]
    public UVanimationScript backgroundAnimation;
    public UVanimationScript foregroundAnimation;
    public GameObject columnGrandParent;

    public SpeedSelector spdsel;

    public GameObject cameraObject;
    public GameObject monsterPool;
    #endregion

    public Vector3 startCameraPosition;

    #region Getters & Setters

    public GameObject MonsterPool
    {
        get
        {
            return monsterPool;
        }

        set
        {
            monsterPool = value;
        }
    }
    /// <summary>
    /// Works out where the player sits within the allowed x range (0 at the minimum, 1 at the
    /// maximum), multiplies that by factor × maxSpeedIncreasePercentage, adds the factor and scales
    /// the result by 0.6. Example: player at the midpoint, factor 1 and 0.3 give 0.6 × (0.15 + 1) =
    /// 0.69. Unlike SetColumnSpeed, the position ratio is not clamped here.
    /// </summary>
    public float GetAnimationSpeed()
    {
        return 0.6f * (((player.transform.position.x - playerMinXPosition) / (playerMaxXPosition - playerMinXPosition)) * (columnSpeedFactor * maxSpeedIncreasePercentage) + columnSpeedFactor);
    }
    public int[] MonstersDefeated
    {
        get
        {
            return monstersDefeated;
        }

        set
        {
            monstersDefeated = value;
        }
    }
    public int[] MonstersUndefeated
    {
        get
        {
            return monstersUndefeated;
        }

        set
        {
            monstersUndefeated = value;
        }
    }
    public List<Achievement> NewAchievements
    {
        get
        {
            return newAchievements;
        }

        set
        {
            newAchievements = value;
        }
    }

    /// <summary>
    /// A fixed 0.25 with no setter, so other code can only read it.
    /// </summary>
    public float PlatformOffset
    {
        get
        {
            return platformOffset;
        }
    }
    public float ColumnSpeed
    {
        get
        {
            return columnSpeed;
        }

        set
        {
            columnSpeed = value;
        }
    }
    public List<Column> AColumns
    {
        get
        {
            return aColumns;
        }
    }
    public float ScreenXMin
    {
        get
        {
            return screenXMin;
        }
    }
    public float DistanceBetweenPlatforms
    {
        get
        {
            return distanceBetweenPlatforms;
        }
    }
    public float PlayerMinXPosition
    {
        get
        {
            return playerMinXPosition;
        }
    }
    public float PlayerMaxXPosition
    {
        get
        {
            return playerMaxXPosition;
        }
    }
    public int NumberOfLanes
    {
        get
        {
            return numberOfLanes;
        }
    }
    public int[] PlatformsSinceLastHole
    {
        get
        {
            return platformsSinceLastHole;
        }

        set
        {
            platformsSinceLastHole = value;
        }
    }
    public int SkillsUnlocked
    {
        get
        {
            return skillsUnlocked;
        }
    }
    public int ColumnsSpawned
    {
        get
        {
            return columnsSpawned;
        }
    }
    public float FloorHeight
    {
        get
        {
            return floorHeight;
        }
    }
    /// <summary>
    /// Write-only from outside. The column spawner reads the flag inside this class.
    /// </summary>
    public bool ScrollSpawn
    {
        set
        {
            scrollSpawn = value;
        }
    }
    public int Score
    {
        get
        {
            return score;
        }

        set
        {
            score = value;
        }
    }
    #endregion
    public GameState GetGameState
    {
        get
        {
            return gameState;
        }
    }
    public int CurrentLevel
    {
        get
        {
            return currentLevel;
        }
    }
    public int Lives
    {
        get
        {
            return lives;
        }

        set
        {
            lives = value;
        }
    }
    public int NextMonsterSpawnColumn
    {
        get
        {
            return nextMonsterSpawnColumn;
        }
        set
        {
            nextMonsterSpawnColumn = value;
        }
    }
    public List<int> AbilitySpawnColumns
    {
        get
        {
            return abilitySpawnColumns;
        }

        set
        {
            abilitySpawnColumns = value;
        }
    }
    public float CollectableSpawnHeight
    {
        get
        {
            return collectableSpawnHeight;
        }
    }
    public float GameTimer
    {
        get
        {
            return gameTimer;
        }
    }
    public float LeftScreenEdge
    {
        get
        {
            return leftScreenEdge;
        }
        set
        {
            leftScreenEdge = value;
        }
    }
    public int CoinStreamLane
    {
        get
        {
            return coinStreamLane;
        }
    }

    bool isEndless;
    public bool IsEndless
    {
        get
        {
            return isEndless;
        }
    }

    /// <summary>
    /// A run starts in Wait, so Update's switch does nothing until StartGame or Restart changes the
    /// state.
    /// </summary>
    GameState gameState = GameState.Wait;
    private GameState previousState;
    public enum GameState
    {
        Initialize,
        Countdown,
        TransitionToPlay,
        Play,
        MaxLevel,
        LevelTransition,
        Pause,
        Wait,
        GameOver,
    }

    /// <summary>
    /// Spawns a short-lived feedback effect at a world position and destroys it after one second.
    /// An index past the end of the list falls back to the last prefab.
    /// </summary>
    public void CreateFeedbackClue(Vector3 position, int index)
    {
        GameObject newPrefab;
        if (index < feedbackPrefabs.Count)
        {
            newPrefab = feedbackPrefabs[index];
        }
        else
        {
            newPrefab = feedbackPrefabs[feedbackPrefabs.Count - 1];
        }
        var obj = Instantiate(newPrefab, position, Quaternion.identity);
        Destroy(obj, 1);
    }
    public List<GameObject> MonsterPrefabs
    {
        get
        {
            return monsterPrefabs;
        }
    }
    /// <summary>
    /// In classic levels this counts down from levelTime. In endless mode and on the max level it
    /// counts up from 0.
    /// </summary>
    float gameTimer;
    /// <summary>
    /// Holds both the "get ready" countdown and the half-second "GO!" hold; the active state
    /// decides how fast it falls.
    /// </summary>
    float countdownTimer;
    /// <summary>
    /// The lane (0–2) for the coin stream. SpawnColumn moves it by at most one lane per column
    /// unless keepStreamLane is set.
    /// </summary>
    int coinStreamLane = 1;
    public bool keepStreamLane;

    [Header("Time")]
    public float startLevelTime = 35;
    public float levelTime = 35;
    public float countdownSeconds = 3;

    public float slowModeSpeedFactor = 1f;
    int lives = 3;

    [Header("Endless")]
    public List<float> endlessEvents = new List<float>();
    int eventIndex;
    public float maxSpeedTime = 300f;
    /// <summary>
    /// Both are set once in Start from maxLevel, speedFactorLevelStep and maxSpeedTime, and used by
    /// IncreaseSpeed and GetCurrentSpeedRatio.
    /// </summary>
    float maxSpeedFactor, dtSpeedStep;

    float leftScreenEdge;

    int score = 0;

    /// <summary>
    /// Indexed by (int)Monster.Id. GameOver uses the counts for the "only this animal" achievements
    /// and passes them to the profile stats.
    /// </summary>
    int[] monstersDefeated = new int[(int)Monster.Id.Count];
    int[] monstersUndefeated = new int[(int)Monster.Id.Count];

    List<Achievement> newAchievements = new List<Achievement>();

    /// <summary>
    /// While true, Countdown keeps the level timer running even outside Play, so a lost life does
    /// not pause level time. It is cleared when play resumes and on level up.
    /// </summary>
    bool lostLife;
    float platformOffset = 0.25f;
    /// <summary>
    /// The Time.timeScale saved when pausing and restored on resume.
    /// </summary>
    float timeScale = 1f;
    List<Animator> activeAnimators = new List<Animator>();
    /// <summary>
    /// Initializes the managers in a fixed order and builds the column list from the scene. It then
    /// sets the timers, skill cap, monster frequencies and ability ordering, and either starts a
    /// debug run straight away or hides the play field behind the menu.
    /// </summary>
    void Start()
    {
        // -1 lets Unity use the platform's default frame rate.
        Application.targetFrameRate = -1;
        
        // The play field is switched on first because FindGameObjectsWithTag only returns active
        // objects. Without this, the starting columns would not be found.
        SetBackgroundObjects(true);

        profile.Initialize();
        gameUI.Initialize();
        audioMng.Initialize();
        player.Initialize();
        store.Initialize();
        gameUI.ResetLives();
        gameUI.RaycastForScreenMinMax();
        //Put all starting level columns in a List 
        GameObject[] allColumns;
        // At least one active object tagged "Column" must exist, because allColumns[0] and
        // aColumns[0] are read below.
        allColumns = GameObject.FindGameObjectsWithTag("Column");
        for (int i = 0; i < allColumns.Length; i++)
        {
            aColumns.Add(allColumns[i].GetComponent<Column>());
        }
        // The spacing is the full width of the first column's first platform renderer plus the
        // gap. Example: extents.x of 2.475 and a gap of 0.1 give 2 × 2.475 + 0.1 = 5.05.
        distanceBetweenPlatforms = (2 * allColumns[0].transform.GetChild(0).GetChild(0).GetComponent<Renderer>().bounds.extents.x) + gapBetweenPlatforms;

        // Picks the scene column with the largest x as previousColumn, so new columns continue
        // from the right end.
        previousColumn = aColumns[0];
        for (int i = 1; i < aColumns.Count; i++)
        {
            if (previousColumn.transform.position.x < aColumns[i].transform.position.x)
            {
                previousColumn = aColumns[i];
            }
        }
        gameTimer = levelTime;
        countdownTimer = countdownSeconds;
        UpdateTimer();
        gameUI.SetTimeSliderValue(levelTime, gameTimer);
        // The current belt's enemiesUnlocked sets how many skills can be unlocked in a run.
        maxSkills = gameUI.Belts[profile.BeltIdx].enemiesUnlocked;

        if (isEndless)
        {
            monsterSpawnFrequency = endlessFreq[0];
            monsterSpawnOffset = endlessFreq[1];
        }
        else
        {
            monsterSpawnFrequency = regularFreq[0];
            monsterSpawnOffset = regularFreq[1];
        }

        // Rebuilds abilityPrefabs so that slot i holds the ability whose abilityID equals monster
        // i's defeatedBy, aligning the two lists by index. A later match overwrites an earlier
        // one, and slots with no match stay null.
        GameObject[] orderedAbilityPrefabs = new GameObject[abilityPrefabs.Count];
        for (int i = 0; i < monsterPrefabs.Count; i++)
        {
            for (int j = 0; j < monsterPrefabs.Count; j++)
            {
                if (monsterPrefabs[i].GetComponent<Monster>().defeatedBy == abilityPrefabs[j].GetComponent<Collectables>().abilityID)
                {
                    orderedAbilityPrefabs[i] = abilityPrefabs[j];
                }
            }
        }
        abilityPrefabs.Clear();
        abilityPrefabs.AddRange(orderedAbilityPrefabs);

        //speed stuff
        maxSpeedFactor = Mathf.Pow(speedFactorLevelStep, maxLevel - 1);
        dtSpeedStep = (maxSpeedFactor - 1) / maxSpeedTime;

        // Tints the background red in proportion to how far the speed has climbed toward
        // maxSpeedFactor.
        gameUI.imgBackgroundColorOverlay.color = new Color(1f, 0f, 0f, maxRedColorizeAlpha * GetCurrentSpeedRatio());
        audioMng.SetNewMusicRatio(0);

        if (debugIsOn && debugVariables.skipMainMenu)
        {
            gameUI.pnlMainMenu.SetActive(false);
            //Only for debug at the moment
            ResetAllVariables();
            StartGame();
        }
        else
        {
            // Hides the play field until a mode is chosen. This also deactivates this object's
            // parent, which stops this component's Update until it is reactivated.
            SetBackgroundObjects(false);
        }
    }
    void Update()
    {
        // Pause and restart keys are read before the pause check, so they still work while the
        // game is paused.
        if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePause();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            Restart();
        }
        // While paused, nothing below runs, including the state machine and column spawning.
        if (gameState == GameState.Pause)
        {
            return;
        }

        if (debugIsOn && debugVariables.debugPanel.activeSelf)
        {
            string debugText = "Columns spawned: " + columnsSpawned + "\n";
            debugText += "Column speed: " + columnSpeed + "\n";
            debugText += "Platforms in a row:\n";
            debugText += "Top: " + platformsSinceLastHole[0] + "\n";
            debugText += "Mid: " + platformsSinceLastHole[1] + "\n";
            debugText += "Bot: " + platformsSinceLastHole[2] + "\n";
            debugText += "Spawn columns:\n";
            debugText += "Monster - " + nextMonsterSpawnColumn + "\n";
            debugText += "Abilities - ";
            foreach (var item in abilitySpawnColumns)
            {
                debugText += item + " ";
            }
            debugText += "\n";
            debugText += "Scroll spawn time: ";
            foreach (int item in scrollSpawnTimes)
            {
                debugText += item + " ";
            }
            debugText += "\n";
            debugText += "Game state: " + gameState + "\n";
            debugText += "Player state: " + player.PlayerState + "\n";
            debugText += "Combat state: " + gameUI.GetCombatState() + "\n";
            debugText += "Time scale: " + Time.timeScale + "\n";
            debugVariables.debugPanel.GetComponentInChildren<Text>().text = debugText;
        }

        // Each frame runs only the current state's step. State changes made here take effect on
        // the next frame.
        switch (gameState)
        {
            case GameState.Initialize:
                ResetAllVariables();
                StartGame();
                break;
            case GameState.Countdown:
                // Runs the "get ready" countdown. Once it drops below zero, "GO!" is shown for
                // half a second in TransitionToPlay.
                Countdown();
                if (countdownTimer < 0)
                {
                    Instance.audioMng.Play(AudioMng.Clip.CollectAbility);
                    gameUI.txtCountdown.text = "GO!";
                    countdownTimer = 0.5f;
                    gameState = GameState.TransitionToPlay;
                }
                break;
            case GameState.TransitionToPlay:
                Countdown();
                // Any click or touch during "GO!" ends the hold immediately.
                if(Input.GetMouseButton(0) || Input.touchCount > 0)
                {
                    countdownTimer = -1f;
                }
                if (countdownTimer < 0)
                {
                    // Hides the countdown and end-of-level panels, drops the player in and rearms
                    // the countdown for the next time it is needed.
                    gameUI.txtCountdown.transform.parent.gameObject.SetActive(false);
                    gameUI.countdownPanel.SetActive(false);
                    gameUI.mainEndLevelPanel.SetActive(false);
                    gameUI.backgroundOverlayObject.SetActive(false);
                    lostLife = false;
                    player.StartDrop();
                    ResetTimer(TimerType.Countdown);

                    // The last level counts up in MaxLevel instead of running down a level timer.
                    if (CurrentLevel < maxLevel)
                        gameState = GameState.Play;
                    else
                        gameState = GameState.MaxLevel;
                }
                break;
            case GameState.Play:
                if (isEndless)
                {
                    CountUp();
                    IncreaseSpeed();

                    // At most one endless event fires per frame. Example: events [30, 90] unlock a
                    // skill once gameTimer passes 30 s and again after 90 s.
                    if (endlessEvents.Count > eventIndex && endlessEvents[eventIndex] < gameTimer)
                    {
                        UnlockNewSkill();
                        if (eventIndex < endlessEvents.Count) eventIndex++;
                    }
                }
                else
                {
                    Countdown();
                    // The level ends one second after zero. Because GetRoundTime rounds up and
                    // floors at 0, the display shows 00:00 during that extra second.
                    if (gameTimer <= -1f)
                    {
                        TimerAnimator.SetBool("Blink", false);
                        gameState = GameState.LevelTransition;
                    }
                    else
                    {
                        CheckForScrollSpawn();
                    }
                }
                break;
            case GameState.LevelTransition:
                // The level-up waits until the player leaves the Ability state, so an ability in
                // progress finishes first.
                if (player.PlayerState != Player.State.Ability)
                {
                    LevelUp();
                    gameState = GameState.Wait;
                }
                break;
            case GameState.MaxLevel:
                CountUp();
                IncreaseSpeed();
                // Ends the run once the count-up passes 5999 seconds, which displays as 99:59.
                if (gameTimer > 5999)
                {
                    GameOver();
                }
                break;
            case GameState.GameOver:
                break;
            default:
                break;
        }

        // Runs in every state except Pause and adds at most one column per frame. It spawns when
        // the rightmost column comes within one spacing of screenXMax.
        if (previousColumn.transform.position.x <= screenXMax + distanceBetweenPlatforms)
        {
            SpawnColumn();
        }
    }
    /// <summary>
    /// The point a quarter of the way across the screen. Example: min 0 and max 34 give 0 + 34 ×
    /// 0.25 = 8.5.
    /// </summary>
    public float CalculateStartX()
    {
        return (screenXMin + ((screenXMax - screenXMin) * 0.25f));
    }
    /// <summary>
    /// Takes xMax first, then xMin. The player may move from the screen's left edge to the right
    /// edge minus screenPositionLimitPercentage of the width. The player is repositioned at once,
    /// so player must already exist.
    /// </summary>
    public void SetScreenMinMaxX(float xMax, float xMin)
    {
        screenXMax = xMax;
        screenXMin = xMin;

        float screenRange = screenXMax - screenXMin;

        playerMinXPosition = xMin;
        playerMaxXPosition = (screenXMax - (screenRange * screenPositionLimitPercentage * 0.01f));
        player.PositionReset();

        // A zero range would make the position ratio in SetColumnSpeed and GetAnimationSpeed
        // divide by zero.
        if (playerMaxXPosition - playerMinXPosition == 0)
        {
            Debug.LogError("Somebody call the code doctor!");
        }
    }
    /// <summary>
    /// This must be called before a run starts, because ResetAllVariables reads isEndless to choose
    /// monster frequencies, lives and the level label.
    /// </summary>
    public void SetGameMode(bool endless)
    {
        isEndless = endless;
        if (!profile.tutorialFinished)
        {
            gameUI.pnlTutorial.SetActive(true);
        }
    }
    /// <summary>
    /// Sets the factor for a chosen start level and updates the red tint and music ratio to match
    /// it.
    /// </summary>
    public void SetStartSpeedFactor(int lvl)
    {
        startSpeedLevel = lvl;
        columnSpeedFactor = Mathf.Pow(speedFactorLevelStep, lvl - 1);

        gameUI.imgBackgroundColorOverlay.color = new Color(1f, 0f, 0f, maxRedColorizeAlpha * GetCurrentSpeedRatio());
        audioMng.SetNewMusicRatio(GetCurrentSpeedRatio());
    }
    /// <summary>
    /// Applies the belt colour and locks, then hands over to the countdown on the next Update.
    /// </summary>
    public void StartGame()
    {
        gameUI.beltMat.color = gameUI.Belts[Instance.profile.BeltIdx].beltColor;
        gameUI.ShowBeltLocks();
        gameState = GameState.Countdown;
    }
    /// <summary>
    /// Deactivating transform.parent also deactivates this object, so GameLogic's Update stops
    /// while the play field is hidden.
    /// </summary>
    public void SetBackgroundObjects(bool set)
    {
        columnGrandParent.SetActive(set);
        gameUI.backgroundParent.SetActive(set);
        transform.parent.gameObject.SetActive(set);
    }
    /// <summary>
    /// This only records a request. The skill is granted in LevelUp, and nothing is recorded once
    /// the cap is reached.
    /// </summary>
    public void SkillUnlocked() //used for requesting new skill
    {
        if (skillsUnlocked < maxSkills)
        {
            newSkillUnlocked = true;
        }
    }
    /// <summary>
    /// Grants a skill immediately and does nothing at the cap. On the first skill it schedules the
    /// next monster and its ability columns from the current column count.
    /// </summary>
    void UnlockNewSkill() //used in skill unlock, called form level up and endless event
    {
        if (skillsUnlocked < maxSkills)
        {
            skillsUnlocked++;
            if (skillsUnlocked == 1)
            {
                FindMonsterSpawnPoint();
            }
            gameUI.ActivateAbilityButton();
        }
    }

    /// <summary>
    /// Always restarts consumption at index 0. At the skill cap the list stays empty, so
    /// CheckForScrollSpawn never fires.
    /// </summary>
    void SetNewScrollSpawnTimes()
    {
        scrollSpawnIndex = 0;
        scrollSpawnTimes.Clear();
        if (skillsUnlocked >= maxSkills)
        {
            //no more scrolls to spawn
            return;
        }
        // One spawn time per equal window, centred in it with ±3 s jitter. With 35 s and 2 spawns:
        // about 8.75 and 26.25 s into the level. They are kept as gameTimer values (26.25 and
        // 8.75), since gameTimer counts down in classic levels.
        float timeWindow = levelTime / scrollSpawnsPerLevel;
        for (int i = 1; i <= scrollSpawnsPerLevel; i++)
        {
            float randTime = (i - 1) * timeWindow + 0.5f * timeWindow + UnityEngine.Random.Range(-3f, 3f);
            scrollSpawnTimes.Add(levelTime - randTime);
        }
    }

    void CheckForScrollSpawn()
    {
        // Fires at most one scroll per frame. The list is in descending gameTimer order, so each
        // threshold passes in turn as the classic countdown falls below it.
        if (scrollSpawnTimes.Count > scrollSpawnIndex
            && scrollStartSpawnLevel <= currentLevel
            && !newSkillUnlocked
            && scrollSpawnTimes[scrollSpawnIndex] > gameTimer)
        {
            scrollSpawnIndex++;
            scrollSpawn = true;
        }
    }

    void ResetPlayerAnimator()
    {
        player.ResetAnimator();
    }
    enum TimerType
    {
        Countdown,
        Level,
        Any
    }
    /// <summary>
    /// Any resets both timers. At the max level or in endless mode the level timer starts from 0
    /// with the slider full, because those modes count up.
    /// </summary>
    void ResetTimer(TimerType timeType)
    {
        if (timeType == TimerType.Any || timeType == TimerType.Countdown)
        {
            countdownTimer = countdownSeconds;
        }
        if (timeType == TimerType.Any || timeType == TimerType.Level)
        {
            if (currentLevel == maxLevel || isEndless)
            {
                gameTimer = 0;
                gameUI.SetTimeSliderValue(1, 1);
            }
            else
            {
                gameTimer = levelTime;
                gameUI.SetTimeSliderValue(levelTime, gameTimer);
            }
        }
    }

    /// <summary>
    /// Capped at 4 lives. The heart at index lives, read before the increment, is re-enabled, so
    /// heart i stands for life i + 1.
    /// </summary>
    public void GainLife()
    {
        if (lives < 4)
        {
            gameUI.LifePanelHearts[lives].interactable = true;
            lives++;
        }
    }
    /// <summary>
    /// Records the level reached before the life is lost. Lives never go below 0, and the heart at
    /// the new lives index is greyed out (3 → 2 greys out heart 2). With lives left, the level
    /// restarts from the countdown with lostLife set; otherwise the buy-life panel opens.
    /// </summary>
    public void LoseLife()
    {
        gameUI.ResetAbilityFeedbacks();

        achiMng.UpdateAchievement(Achievement.Id.LvlXWithoutLifeLost, CurrentLevel);

        lives--;

        if (lives < 0)
        {
            lives = 0;
        }
        gameUI.LifePanelHearts[lives].interactable = false;
        if (lives > 0)
        {
            lostLife = true;
            ClearAllMonsters();
            gameUI.ResetPanels();
            ResetPlayerAnimator();
            gameState = GameState.Countdown;
        }
        else
        {
            ShowBuyLifePanel();
        }
    }
    /// <summary>
    /// Speed is the minimum speed × factor × (1 + position ratio × maxSpeedIncreasePercentage). The
    /// ratio is floored at 0 but not capped at 1. Example: min 2, factor 1, 0.3 gives 2 at the left
    /// limit and 2.6 at the right limit. The player animator's speed follows the same factor.
    /// </summary>
    public void SetColumnSpeed()
    {
        float playerXInRange = (player.transform.position.x - playerMinXPosition) / (playerMaxXPosition - playerMinXPosition);
        if (playerXInRange < 0f) playerXInRange = 0f;
        columnSpeed = minColumnSpeed * columnSpeedFactor * (1f + (playerXInRange * maxSpeedIncreasePercentage));
        player.playerAnimator.speed = (playerXInRange * columnSpeedFactor * maxSpeedIncreasePercentage) + columnSpeedFactor;
        player.playerAnimator.SetFloat("speed", ((playerXInRange * columnSpeedFactor * maxSpeedIncreasePercentage) + columnSpeedFactor));
    }
    /// <summary>
    /// Scores a point and counts the column only during Play or MaxLevel. Columns spawned during
    /// countdown, transitions or game over do not advance monster scheduling.
    /// </summary>
    public Column SpawnColumn()
    {
        if (gameState == GameState.Play || gameState == GameState.MaxLevel)
        {

            gameUI.AddScore(columnScorePoints);
            columnsSpawned++;
        }

        Column spawnRef;
        if (aColumnsPool.Count > 0)
        {
            spawnRef = aColumnsPool[0];
            spawnRef.gameObject.SetActive(true);
            aColumnsPool.RemoveAt(0);
        }
        else
        {
            // A new instance is parented with worldPositionStays false, which changes its world
            // position. The position is therefore set again below, after the column is in place.
            var column = Instantiate(columnPrefab, previousColumn.transform.position + Vector3.right * distanceBetweenPlatforms, Quaternion.identity);
            spawnRef = column.GetComponent<Column>();
            spawnRef.transform.SetParent(columnGrandParent.transform, false);
        }
        aColumns.Add(spawnRef);

        spawnRef.transform.position = previousColumn.transform.position + Vector3.right * distanceBetweenPlatforms;

        // Random walk of -1, 0 or +1, clamped to lanes 0–2. Example: from lane 2, a +1 step clamps
        // back to 2, so an edge lane stays put two times in three.
        if (!keepStreamLane)
        {
            int randLane = UnityEngine.Random.Range(-1, 2);
            coinStreamLane = Mathf.Clamp(coinStreamLane + randLane, 0, 2);
        }

        // This must run after the column is positioned and the stream lane is chosen, since the
        // platforms are laid out from that state.
        spawnRef.SetColumnPlatforms(scrollSpawn);

        previousColumn = spawnRef;
        return spawnRef;
    }
    /// <summary>
    /// Returns a column to the pool and deactivates it. The column's items are not cleared here.
    /// </summary>
    public void RemoveColumn(Column column)
    {
        aColumnsPool.Add(column);
        aColumns.Remove(column);
        column.gameObject.SetActive(false);
    }
    /// <summary>
    /// Picks the column count at which the next monster appears. The base is the next multiple of
    /// monsterSpawnFrequency strictly above columnsSpawned, plus a random offset from 0 to
    /// monsterSpawnOffset. It then picks 1–3 distinct earlier columns for ability pickups.
    /// </summary>
    public void FindMonsterSpawnPoint()
    {
        // Example: 13 columns with a frequency of 9 give 13 − 4 + 9 = 18. An exact multiple such
        // as 18 gives 27, so the base is always ahead.
        int x = columnsSpawned - (columnsSpawned % monsterSpawnFrequency) + monsterSpawnFrequency;
        nextMonsterSpawnColumn = UnityEngine.Random.Range(x, x + monsterSpawnOffset + 1);// +1 because max is not included

        int abilityCount = UnityEngine.Random.Range(1, 4);
        abilitySpawnColumns.Clear();
        // Only the columns strictly between now and the monster are candidates. Example: monster
        // at 20 after 13 columns gives 6 candidates, 14–19. If there are fewer candidates than the
        // ability count, no ability columns are chosen.
        int columnsFromNowToMonsterSpawn = nextMonsterSpawnColumn - columnsSpawned - 1;
        List<int> possibleSpawnColumns = new List<int>();
        if (columnsFromNowToMonsterSpawn >= abilityCount)
        {
            for (int i = 0; i < columnsFromNowToMonsterSpawn; i++)
            {
                possibleSpawnColumns.Add(columnsSpawned + 1 + i);
            }
            for (int i = 0; i < abilityCount; i++)
            {
                int columnToRemove = possibleSpawnColumns[UnityEngine.Random.Range(0, possibleSpawnColumns.Count)];
                abilitySpawnColumns.Add(columnToRemove);
                possibleSpawnColumns.Remove(columnToRemove);
            }
        }
    }
    /// <summary>
    /// Covers only the columns in aColumns, so pooled columns keep whatever they held.
    /// </summary>
    public void ClearAllItems()
    {
        //clear all columns
        for (int i = 0; i < aColumns.Count; i++)
        {
            //go from top to bot (special cause we need to destroy platform item)
            for (int j = 0; j < aColumns[i].Platforms.Count; j++)
            {
                aColumns[i].Platforms[j].DestroyItems();
            }
        }
    }
    /// <summary>
    /// Unpauses first so animators and time scale are restored. The actual reset happens in the
    /// Initialize state on the next Update.
    /// </summary>
    public void Restart()
    {
        if (gameState == GameState.Pause)
        {
            TogglePause();
        }
        gameState = GameState.Initialize;
    }
    /// <summary>
    /// Puts everything back to level 1 for a new run. The order matters: levelTime and currentLevel
    /// are set before ResetTimer reads them, columnsSpawned and the monster frequency are set
    /// before FindMonsterSpawnPoint, and skillsUnlocked is set before SetNewScrollSpawnTimes.
    /// </summary>
    public void ResetAllVariables()
    {
        levelTime = startLevelTime;
        #region Dev stuff

        // Debug values override the inspector settings for this run.
        if (debugIsOn)
        {
            minColumnSpeed = debugVariables.minColSpeed;
            bottomHoleSpawnChance = debugVariables.bottomHoleChance;
            countdownSeconds = debugVariables.countdownTime;
            levelTime = debugVariables.levelTime;
            monsterSpawnFrequency = debugVariables.monsterSpawnFreq;
            monsterSpawnOffset = debugVariables.monsterSpawnOffset;
        }
        #endregion
        #region Reset all the things
        Time.timeScale = 1f;
        gameUI.pnlPauseMenu.SetActive(false);
        gameUI.txtCountdown.text = string.Empty;
        gameUI.ShowHint = false;
        gameUI.ResetPanels();
        newAchievements.Clear();
        gameUI.ResetBubbles();
        // The starting speed comes from the speed selector's chosen level.
        SetStartSpeedFactor(spdsel.SpeedLevel);
        ResetPlayerAnimator();
        TimerAnimator.SetBool("Blink", false);
        #endregion
        #region Level related stuff
        currentLevel = 1;
        if (debugIsOn)
        {
            currentLevel = debugVariables.startLevel;
            startSpeedLevel = currentLevel;
            // In debug mode the speed is at least the factor for the debug start level.
            SetStartSpeedFactor(Mathf.Max(spdsel.SpeedLevel, currentLevel));
        }
        gameUI.txtLevel.text = String.Format("{0:00}", currentLevel);
        #endregion
        #region Score
        score = 0;
        gameUI.AddScore(0); //just update visuals with add 0 to score func
        #endregion
        #region Time
        ResetTimer(TimerType.Any);
        UpdateTimer();
        #endregion
        #region Act- Skills
        columnsSpawned = 0;
        skillsUnlocked = 0;
        scrollSpawnsPerLevel = 1;
        if (debugIsOn)
        {
            scrollStartSpawnLevel = debugVariables.scrollStartLevel;
            skillsUnlocked = debugVariables.skillsUnlocked;
        }
        gameUI.ResetLives();
        lostLife = false;
        gameUI.ResetAbilityButtons();
        eventIndex = 0;

        keepStreamLane = false;
        player.PositionReset();

        Array.Clear(monstersDefeated, 0, monstersDefeated.Length);
        Array.Clear(monstersUndefeated, 0, monstersUndefeated.Length);

        // Endless runs get one extra life through GainLife, within its cap of 4, and hide the
        // level label.
        if (isEndless)
        {
            monsterSpawnFrequency = endlessFreq[0];
            monsterSpawnOffset = endlessFreq[1];
            gameUI.lvlTxtAndSeparatorPanel.SetActive(false);

            GainLife();
        }
        else
        {
            monsterSpawnFrequency = regularFreq[0];
            monsterSpawnOffset = regularFreq[1];
            gameUI.lvlTxtAndSeparatorPanel.SetActive(true);
        }
        // Debug frequencies are applied last so they win over the per-mode pair chosen just above.
        if (debugIsOn)
        {
            monsterSpawnFrequency = debugVariables.monsterSpawnFreq;
            monsterSpawnOffset = debugVariables.monsterSpawnOffset;
        }
        SetNewScrollSpawnTimes();
        FindMonsterSpawnPoint();
        #endregion
        #region Achievement

        achiMng.ResetAllAchievements();

        #endregion
        #region Gameover screens
        gameUI.SeqCompleted = false;
        #endregion
        ClearAllItems();
    }
    /// <summary>
    /// Advances to the next level and gathers flags for the end-of-level screens. It returns at
    /// once with no lives left. If the player was knocked out during the transition, that costs a
    /// life and may open the buy-life panel.
    /// </summary>
    public void LevelUp()
    {
        if (lives <= 0)
        {
            return;
        }
        bool isNewLife = false;
        bool isNewSkill = false;
        bool isNewSpeed = false;

        if (player.PlayerState == Player.State.KnockedOut)
        {
            //player got knocked out during transit to level up
            lives--;
            gameUI.LifePanelHearts[lives].interactable = false;

            if (lives > 0)
            {
                ClearAllMonsters();
                ResetPlayerAnimator();
            }
            else
            {
                ShowBuyLifePanel();
                return;
            }
        }
        // The new level's time is startLevelTime + 2 × the level just finished. Example: 35 after
        // level 4 gives 43 s for level 5.
        levelTime = startLevelTime + ((currentLevel + 1) * 2 - 2);
        if (debugIsOn)
        {
            levelTime = debugVariables.levelTime;
        }

        // Only flags a new life for the end-level screens after levels 3, 6, 9 and so on, when
        // below 4 lives; no life is added here.
        if ((CurrentLevel % 3) == 0 && lives < 4)
        {
            isNewLife = true;
        }
        lostLife = false;

        ResetPlayerAnimator();
        TimerAnimator.SetBool("Blink", false);

        currentLevel++;

        // Runs after currentLevel++ so that reaching maxLevel switches the timer to counting up
        // from 0.
        ResetTimer(TimerType.Any);
        UpdateTimer();

        // Levels already covered by the chosen start speed do not multiply the factor again.
        // Example: start speed 3 (1.06²) stays the same through level 3 and becomes 1.06³ on
        // reaching level 4.
        if (CurrentLevel > startSpeedLevel)
        {
            columnSpeedFactor *= speedFactorLevelStep;
            gameUI.imgBackgroundColorOverlay.color = new Color(1f, 0f, 0f, maxRedColorizeAlpha * GetCurrentSpeedRatio());
            audioMng.SetNewMusicRatio(GetCurrentSpeedRatio());
            isNewSpeed = true;
        }
        // A pending skill request is granted and the scroll count drops back to 1. Otherwise, past
        // scrollStartSpawnLevel, each level adds one scroll, up to maxScrollSpawnsPerLevel. New
        // times are drawn using the new levelTime.
        if (skillsUnlocked < maxSkills)
        {
            if (newSkillUnlocked)
            {
                skillsUnlocked++;

                isNewSkill = true;
                newSkillUnlocked = false;
                scrollSpawnsPerLevel = 1;
            }
            else if (CurrentLevel > (scrollStartSpawnLevel) && scrollSpawnsPerLevel < maxScrollSpawnsPerLevel)
            {
                scrollSpawnsPerLevel++;
            }
            SetNewScrollSpawnTimes();
        }

        // Monster and ability columns are counted from 0 in each level, so the count resets before
        // rescheduling.
        columnsSpawned = 0;

        ClearAllMonsters();
        FindMonsterSpawnPoint();

        gameUI.ResetAbilityFeedbacks();
        gameUI.ResetLJumpHint();

        player.PositionReset();

        gameUI.ShowEndLevelScreens(isNewLife, isNewSkill, isNewSpeed);
    }
    /// <summary>
    /// The first entry in the belt challenge with this monster id decides the result. The monster
    /// is tracked only if its totalToDefeat is above 0, and an id with no entry is not tracked.
    /// </summary>
    public bool IsTracked(Monster.Id id, int beltID)
    {
        BeltChallenge bChallenge = gameUI.Belts[beltID].beltChallenge;
        for (int i = 0; i < bChallenge.monsterIds.Length; i++)
        {
            if (bChallenge.monsterIds[i] == id)
            {
                if (bChallenge.totalToDefeat[i] > 0)
                {

                    return true;
                }
                else
                {

                    return false;
                }
            }
        }
        return false;
    }
    public void ClearAllMonsters()
    {
        //clear all columns
        for (int i = 0; i < aColumns.Count; i++)
        {
            //go from top to bot (special cause we need to destroy platform item)
            for (int j = 0; j < aColumns[i].Platforms.Count; j++)
            {
                aColumns[i].Platforms[j].DeactivateMonster();
            }
        }
    }
    /// <summary>
    /// Rounds up and floors at 0. Example: 2.1 gives 3 and -0.4 gives 0.
    /// </summary>
    int GetRoundTime(float timer)
    {
        int seconds = Mathf.CeilToInt(timer);
        if (seconds < 0)
        {
            seconds = 0;
        }
        return seconds;
    }
    /// <summary>
    /// Pausing leaves Time.timeScale at 1. The freeze comes from disabling every Animator found and
    /// from Update returning early. Resuming re-enables the animators that still exist, keeps the
    /// player's animator off if it got burned, and restores the saved time scale and state.
    /// </summary>
    public void TogglePause()
    {
        if (!(gameState == GameState.Pause))
        {
            previousState = gameState;

            timeScale = Time.timeScale;
            Time.timeScale = 1f;
            activeAnimators.Clear();
            activeAnimators.AddRange(FindObjectsOfType<Animator>());
            foreach (Animator animator in activeAnimators)
                animator.enabled = false;

            gameState = GameState.Pause;
        }
        else
        {
            foreach (Animator animator in activeAnimators)
            {
                if (animator != null)
                    animator.enabled = true;
            }

            if (player.GotBurned)
            {
                player.playerAnimator.enabled = false;
            }

            Time.timeScale = timeScale;
            gameState = previousState;
        }
        backgroundAnimation.isPaused = (gameState == GameState.Pause);
        foregroundAnimation.isPaused = (gameState == GameState.Pause);
        gameUI.backgroundOverlayObject.SetActive(gameState == GameState.Pause);
        gameUI.pnlPauseMenu.SetActive(gameState == GameState.Pause);
    }
    /// <summary>
    /// Serves both the start countdown and the level clock. The countdown runs at double speed, so
    /// 3 seconds take 1.5 s, and each frame with a click or touch takes off another 0.5.
    /// </summary>
    void Countdown()
    {
        if (gameState == GameState.Countdown)
        {
            // Exact equality holds only on the first frame after ResetTimer, so the start speed is
            // set once per countdown.
            if (countdownTimer == countdownSeconds)
            {
                player.SetStartSpeed();
            }
            if (Input.touchCount > 0 || Input.GetMouseButton(0))
            {
                countdownTimer -= 0.5f;
            }
            countdownTimer -= Time.deltaTime * 2f;
            int cdSec = GetRoundTime(countdownTimer);
            int val = cdSec % 60;
            gameUI.txtCountdown.text = "GET\nREADY\n" + val;
        }
        else if (gameState == GameState.TransitionToPlay)
        {
            countdownTimer -= Time.deltaTime;
        }

        // Level time also runs during the countdown after a lost life, because lostLife keeps this
        // branch active outside Play.
        if (gameState == GameState.Play || lostLife)
        {
            if (isEndless || currentLevel == maxLevel)
            {
                gameTimer += Time.deltaTime;
            }
            else
            {
                gameTimer -= Time.deltaTime;
            }

            if (gameState == GameState.Play && !isEndless)
            {
                gameUI.SetTimeSliderValue(levelTime, gameTimer);
                int rgameTimer = GetRoundTime(gameTimer);
                // The timer animator starts blinking once the rounded classic timer reaches 10.
                if (rgameTimer == 10)
                {
                    TimerAnimator.SetBool("Blink", true);
                }
            }
            UpdateTimer();
        }
    }
    /// <summary>
    /// Shows the rounded-up time as mm:ss. Example: 125.3 → 126 → 02:06.
    /// </summary>
    void UpdateTimer()
    {
        int rgameTimer = GetRoundTime(gameTimer);

        int seconds = rgameTimer % 60;
        int min = rgameTimer / 60;

        gameUI.txtTimer.text = String.Format("{0:00}:{1:00}", min, seconds);
    }
    void CountUp()
    {
        gameTimer += Time.deltaTime;
        UpdateTimer();
    }
    /// <summary>
    /// In endless mode the factor follows 1 + dtSpeedStep × gameTimer and only ever rises. Example:
    /// 150 s × 0.0147 gives about 3.21. Otherwise, as used in MaxLevel, it grows by dtSpeedStep per
    /// second from its current value.
    /// </summary>
    void IncreaseSpeed()
    {
        //speed up platforms according to time
        if (isEndless)
        {
            float tempSpeedFactor = 1 + (dtSpeedStep) * gameTimer;
            if (columnSpeedFactor < tempSpeedFactor)
            {
                columnSpeedFactor = tempSpeedFactor;
                gameUI.imgBackgroundColorOverlay.color = new Color(1f, 0f, 0f, maxRedColorizeAlpha * GetCurrentSpeedRatio());
                SetColumnSpeed();
            }
        }
        else
        {
            columnSpeedFactor += dtSpeedStep * Time.deltaTime;
            gameUI.imgBackgroundColorOverlay.color = new Color(1f, 0f, 0f, maxRedColorizeAlpha * GetCurrentSpeedRatio());
            SetColumnSpeed();
        }
        audioMng.SetNewMusicRatio(GetCurrentSpeedRatio());
    }
    /// <summary>
    /// Where the factor sits between 1 and maxSpeedFactor, clamped to 0–1. Example: 1.06¹⁴ ≈ 2.26
    /// gives 1.26 / 4.42 ≈ 0.285.
    /// </summary>
    public float GetCurrentSpeedRatio()
    {
        return Mathf.Clamp((columnSpeedFactor - 1) / (maxSpeedFactor - 1), 0, 1);
    }
    /// <summary>
    /// Returns the defeat count for this monster only when none of it got away and every defeat in
    /// the run was this monster; otherwise it returns 0. Example: defeats [5, 0, 0, 0] with no
    /// undefeated rabbits give 5 for Rabbit.
    /// </summary>
    int CheckAnimals(Monster.Id monId)
    {
        if (monstersUndefeated[(int)monId] > 0)
            return 0;


        int defeated = monstersDefeated[(int)monId];
        if (defeated == GetDefeated())
            return defeated;
        return 0;

    }
    int GetDefeated()
    {
        int count = 0;
        for (int i = 0; i < monstersDefeated.Length; i++)
        {
            count += monstersDefeated[i];
        }
        return count;
    }
    int GetUndefeated()
    {
        int count = 0;
        for (int i = 0; i < monstersUndefeated.Length; i++)
        {
            count += monstersUndefeated[i];
        }
        return count;
    }
    /// <summary>
    /// Parks the game in Wait behind the buy-life panel. OnLifeBought resumes play.
    /// </summary>
    void ShowBuyLifePanel()
    {
        gameUI.backgroundOverlayObject.SetActive(true);
        gameUI.pnlBuyLife.SetActive(true);
        gameState = GameState.Wait;
    }
    /// <summary>
    /// Resumes the current level from the countdown with one more life. lostLife keeps the level
    /// clock running through that countdown.
    /// </summary>
    public void OnLifeBought()
    {
        GainLife();
        ClearAllMonsters();
        gameUI.ResetPanels();
        ResetPlayerAnimator();
        lostLife = true;
        gameState = GameState.Countdown;
    }
    /// <summary>
    /// Ends the run. It reports the score, updates achievements, and saves profile stats and the
    /// profile. It also builds the ordered list of game-over screens, so the optional screens come
    /// before the final End screen.
    /// </summary>
    public void GameOver()
    {
        gameUI.gameOverScreenList.Clear();

        //score
        GameCenterSingleton.Instance.ReportScore(score, isEndless ? "71" : "70");
        audioMng.Play(AudioMng.Clip.GameOver);
        ClearAllItems();
        player.PositionReset();

        if (!isEndless)
        {
            //Achievement
            achiMng.UpdateAchievement(Achievement.Id.LvlXWithoutLJump, CurrentLevel);
            achiMng.UpdateAchievement(Achievement.Id.LvlXWithoutLifeLost, CurrentLevel);
            if (CurrentLevel >= 20)
            {
                achiMng.UpdateAchievement(Achievement.Id.DefeatOnlyRabbits, CheckAnimals(Monster.Id.Rabbit));
                achiMng.UpdateAchievement(Achievement.Id.DefeatOnlyPigs, CheckAnimals(Monster.Id.Pig));
                achiMng.UpdateAchievement(Achievement.Id.DefeatOnlyDogs, CheckAnimals(Monster.Id.Dog));
                achiMng.UpdateAchievement(Achievement.Id.DefeatOnlyCows, CheckAnimals(Monster.Id.Cow));
            }
            // The black-belt check comes first, so a black belt between levels 15 and 19 falls
            // through to the green-belt achievement instead.
            if (GetDefeated() > 0)
            {
                if (Instance.profile.BeltIdx == 6 && CurrentLevel >= 20)
                {
                    achiMng.UpdateAchievement(Achievement.Id.DefeatAllBlackBeltLvlX, GetUndefeated());
                }
                else if (Instance.profile.BeltIdx >= 3 && CurrentLevel >= 15)
                {
                    achiMng.UpdateAchievement(Achievement.Id.DefeatAllGreenBeltLvlX, GetUndefeated());
                }
            }
            achiMng.UpdateAchievement(Achievement.Id.PlayGameXTimes, 0); //This needs to stay so we show an achievement when earned
            achiMng.UpdateAchievement(Achievement.Id.LoseBeforeLvlX, CurrentLevel);
            achiMng.UpdateAchievement(Achievement.Id.ReachMaxLvl, CurrentLevel);
        }
        // Classic runs pass the number of unlocked skills to the profile stats; endless runs pass
        // 0.
        int infoScreensSeen = 0;
        if (!isEndless)
        {
            infoScreensSeen = skillsUnlocked;
        }
        gameUI.AddAllScoreFromQueue();
        // Reads index 9, so Highscores needs at least 10 entries. It is read before the stats put the
        // score into the table.
        bool isNewHighscore = score > Instance.profile.Highscores[9];
        Instance.profile.UpdateProfileStats(monstersDefeated, score, infoScreensSeen);

        if (isNewHighscore)
        {
            gameUI.gameOverScreenList.Add(GameUI.GameOverScreen.NewHighScore);
            achiMng.UpdateAchievement(Achievement.Id.GetHighScoreX, score);
            achiMng.UpdateAchievement(Achievement.Id.GetHighScoreY, score);
            achiMng.UpdateAchievement(Achievement.Id.GetHighScoreZ, score);
        }
        if (!isEndless)
        {
            // A full belt progress slider means a belt level-up. The skill cap is then re-read for
            // the new belt.
            if (gameUI.beltProgressSlider.value == 1)
            {
                gameUI.gameOverScreenList.Add(GameUI.GameOverScreen.BeltLevelUp);

                maxSkills = gameUI.Belts[Instance.profile.BeltIdx].enemiesUnlocked;
                achiMng.UpdateAchievement(Achievement.Id.EarnGreenBelt, Instance.profile.BeltIdx);
                achiMng.UpdateAchievement(Achievement.Id.EarnBlackBelt, Instance.profile.BeltIdx);
            }
            else
            {
                gameUI.gameOverScreenList.Add(GameUI.GameOverScreen.BeltProgress);

            }
        }

        // Exactly one of the reward or advertisement screens is queued, and End is always last.
        if (store.advertisementUI.AdsRemoved)
        {
            gameUI.gameOverScreenList.Add(GameUI.GameOverScreen.Reward);
        }
        else
        {
            gameUI.gameOverScreenList.Add(GameUI.GameOverScreen.Advertisement);
        }

        gameUI.gameOverScreenList.Add(GameUI.GameOverScreen.End);

        gameUI.InitializeGameOverScreens();

        gameState = GameState.GameOver;

        // Achievements are confirmed before newAchievements is checked, so any earned ones are
        // shown ahead of the game-over screens.
        achiMng.Confirm();

        if (newAchievements.Count > 0)
        {
            gameUI.ShowNextAchievement();
            gameUI.pnlAchievementEarned.SetActive(true);
        }
        else
        {
            gameUI.ShowNextGameOverScreen();
        }
        Instance.profile.SaveProfile();
    }
    public void OpenGameCenter()
    {
    }
    /// <summary>
    /// Unpauses, resets the run and returns to the menu. SetBackgroundObjects(false) also stops
    /// this component's Update until play starts again.
    /// </summary>
    public void ExitToMenu()
    {
        if (gameState == GameState.Pause)
        {
            TogglePause();
        }
        ResetAllVariables();
        gameUI.pnlMainMenu.SetActive(true);
        SetBackgroundObjects(false);
        audioMng.TransitionMusic();
        gameState = GameState.Wait;
    }
    public void Quit()
    {
        Application.Quit();
    }
}
