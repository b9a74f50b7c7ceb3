/*
 * Runs the in-game interface: the score bubble and its queue, a timed combo-sequence minigame
 * during combat, the chain of end-of-level screens, the belt and high-score screens, the game-over
 * screen queue, the achievement list, the settings and the main-menu fade. Update drives two state
 * machines each frame: cState for combat (ZoomIn, Sequence, Wait, ZoomOut, then back to Count) and
 * endLevelScreen for level transitions. The combat machine uses unscaled time because it pushes
 * Time.timeScale near zero. Both machines share the currentTime timer. Initialize must run first,
 * because it records the start positions, heart buttons and canvas scale that later code reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using System;

public class GameUI : MonoBehaviour {
    #region Variables
	/*
		* ----------------------------------------------------------
		* ENUMS 
		* ----------------------------------------------------------
		*/

	#region private enums
	private enum TransitionScreen
	{
		/// <summary>
		/// Member order is load-bearing. NextEndLevelScreen advances by adding one to the stored
		/// integer value, so the screens play LevelComplete, BonusLife, UnlockedSkill,
		/// NewLevelSpeed and then reach Count, which ends the chain. Wait sits between screens, and
		/// Inactive means no transition is running.
		/// </summary>
		Wait,
		Inactive,
		LevelComplete,
		BonusLife,
		UnlockedSkill,
		NewLevelSpeed,

		Count
	};
	
	/// <summary>
	/// Each value is used as an index into endLevelBonuses, which has exactly three slots.
	/// </summary>
	private enum EndLevelBonus
	{
		Life,
		Unlock,
		Speed
	}
	#endregion

	/// <summary>
	/// ShowNextGameOverScreen reads these values from the front of gameOverScreenList. End is never
	/// removed, so it stays as the final screen.
	/// </summary>
	public enum GameOverScreen
	{
		NewHighScore,
		BeltLevelUp,
		BeltProgress,
		Advertisement,
		Reward,
		End,

		Count
	}

	/// <summary>
	/// Count means no combat is running. cState starts there, Update's combat switch is skipped
	/// while it holds, and StartCombat refuses to start unless cState is Count.
	/// </summary>
	public enum CombatState {
		ZoomIn,
		Sequence,
		Wait,
		ZoomOut,

		Count
	}
	
	/*
		* ----------------------------------------------------------
		* PUBLIC VARIABLES
		* ----------------------------------------------------------
		*/

	private System.Globalization.NumberFormatInfo numberFormatInfo;

	public CanvasGroup mainMenuCanvasGroup;
	public CanvasGroup startSpeedPanelCanvasGroup;
	public TextMeshProUGUI txtGameFeedback;

	[Header("Main menu panels")]
	public GameObject pnlMainMenu;
	public GameObject pnlAchievements;
	public GameObject pnlBelts;
	public GameObject pnlHighscores;
	public GameObject pnlStore;
	public GameObject pnlTutorial;

	[Header("Game UI panels")]
	public TextMeshProUGUI txtScore;
	public ScoreBubble bubble;
	public GameObject lifePanel;
	public GameObject lvlTxtAndSeparatorPanel;
	public TextMeshProUGUI txtLevel;
	public RectTransform sidebarTrnsf;
	public RectTransform buttonsPanelTrnsf;
	public RectTransform countersPanelTrnsf;

	[Header("Popup panels")]
	public GameObject pnlOptions;
	public GameObject pnlPauseMenu;
	public GameObject pnlSetStartSpeed;

	[Header("Background")]
	public GameObject backgroundOverlayObject;
	public GameObject backgroundParent;
	public Image imgBackgroundColorOverlay;
	public Collider backgroundCollider;

	[Header("Time")]
	public Slider timeSlider;
	public TextMeshProUGUI txtTimer;

	/// <summary>
	/// Holds the integer value of the screen that last entered Wait. Update uses it to pick which
	/// slide animation to run, and NextEndLevelScreen adds one to it to reach the next screen.
	/// </summary>
	private int previousTransitionState;

	[Header("Level transition")]
	public GameObject mainEndLevelPanel;
	public GameObject levelCompletePanel;
	public TextMeshProUGUI txtLevelCompleted;
	
	/// <summary>
	/// Origin of the level-number slide, taken from txtNextLevelBubble in Initialize and OnResize,
	/// and restored when the transition chain ends.
	/// </summary>
	private Vector3 completedLevelTextStartPos;
	/// <summary>
	/// Vector from an image's start position to its target. The Move methods scale it by a 0 to 1
	/// fraction, so 0.5 places the image halfway.
	/// </summary>
	private Vector3 slideToPlaceDirection;

	public GameObject bonusLifePanel;
	public Image lifeImage;
	public Sprite lifeGreen;
	public Sprite lifeRed;
	private Vector3 lifeImageStartPos;

	public GameObject detailedInfoPanel;
	public TextMeshProUGUI txtTutorialMonsterName;
	public TextMeshProUGUI txtTutorialAbilityCollection;
	public TextMeshProUGUI txtTutorialAbilityAction;
	public Image abilitySprite;
	public Image abilityIcon;
	public Image monsterImage;
	/// <summary>
	/// True while the detailed monster info panel is open. It stops CheckForNewSkill from running
	/// again and stops click or key input from skipping ahead, until DoneReadingDetailedInfo clears
	/// it.
	/// </summary>
	private bool reading;

	public GameObject skillPanel;
	public Image skillImage;
	private Vector3 skillImageStartPos;

	public GameObject nextLevelPanel;
	public TextMeshProUGUI txtSpeedIncrease;
	public TextMeshProUGUI txtNextLevelBubble;

	public GameObject countdownPanel;
	public TextMeshProUGUI txtCountdown;

	/// <summary>
	/// One timer shared by the combat Sequence and Wait states and by the end-level Wait state.
	/// Each user resets it to 0 when it moves on.
	/// </summary>
	private float currentTime;

	[Header("Belts")]
	public GameObject beltPanel;
	public TextMeshProUGUI txtBeltScreenChallengeName;
	public TextMeshProUGUI txtBeltScreenChallengeProgress;
	public GameObject blackBeltObject;
	public GameObject beltHelpButtonObject;
	public GameObject pnlBeltHelp;
	public Slider beltProgressSlider;
	public Material beltMat;
	public Button[] beltButtons;
	public LargeIcon[] largeAnimalIcons;
	public Belt[] belts;

	[Header("Game over panels")]
	public GameObject pnlBuyLife;
	public GameObject pnlGameOverScreens;
	public GameObject pnlGameOver; // image
	public GameObject pnlOmamoriEarned; // image

	public GameObject pnlBeltChallengeProgress;
	public TextMeshProUGUI txtBeltChallengeName;
	public TextMeshProUGUI txtBeltChallengeProgressValue;
	public Slider sliBeltChallengeProgress;

	public GameObject pnlBeltEarned;
	public Image newBeltImage;
	public TextMeshProUGUI txtBeltEarned;

	public GameObject pnlNewHighscore;
	public TextMeshProUGUI txtNewHighScoreOneToFive;
	public TextMeshProUGUI txtNewHighScoreSixToTen;

	public GameObject pnlAchievementEarned;
	public Image imgAchievementEarned;
	public TextMeshProUGUI txtAchievementEarned;

	[Header("Achievements")]
	public GameObject achiPrefab;
	public GameObject achiSpecPrefab;
	public Transform scrollRectContentTransform;

	[Header("Highscores")]
	public TextMeshProUGUI txtHighScoreOneToFive;
	public TextMeshProUGUI txtHighScoreSixToTen;

	[Header("Options")]
	public Slider musicVolume;
	public Slider soundVolume;
	public Toggle tutorialToggle;

	[Header("Abilities")]
	public AbilityButton[] abiButtons;
	
	public GameObject imgYellowLockObject;
	public GameObject imgOrangeLockObject;
	public GameObject imgGreenLockObject;

	// Old variables
	[Header("Sequencing")]

	public Sprite[] sequenceSprites;
	public Sprite[] sequenceHighlightedSprites;
	private Monster targetMonster;
	private float targetDistance;
	private float targetScale;
	/// <summary>
	/// Canvas scale factor, used to turn a panel's sizeDelta into the offset that slides it fully
	/// off screen.
	/// </summary>
	private float canvasScale;
	
	/// <summary>
	/// Point amounts of 10 or more that wait their turn for the score bubble. Update shows the
	/// front entry once the bubble is hidden and no combat is running.
	/// </summary>
	private List<Int32> bubbleQueue = new List<Int32>();
	/// <summary>
	/// Position in activeSequence of the next token the player must match.
	/// </summary>
	private int seqIndex;
	private bool seqCompleted;
	
	public RectTransform leftSeqRTransf;
	private Vector3 leftSeqStartPos;
	public RectTransform rightSeqRTransf;
	private Vector3 rightSeqStartPos;

	public GameObject sequencePanel;

	public Sequence[] seqTokens;
	public Slider seqTimeSlider;
	/// <summary>
	/// Set by EndCombat. The Wait state does not move on to ZoomOut until this is true and 0.8
	/// unscaled seconds have passed.
	/// </summary>
	private bool endCombat;

	public GameObject pnlHint;
	public RectTransform txtCountdownTransform;

	/// <summary>
	/// One-shot flag. ResetPanels reads it to show the hint panel and then clears it.
	/// </summary>
	private bool showHint;
	#endregion

	#region Properties

	public List<Int32> BubbleQueue {
		get { return bubbleQueue; }
	}

	public List<Button> LifePanelHearts {
		get { return lifePanelHearts; }
	}

	public Belt[] Belts {
		get { return belts; }
	}

	public bool SeqCompleted {
		get {
			return seqCompleted;
		}
		set {
			seqCompleted = value;
		}
	}

	public bool ShowHint {
		get {
			return showHint;
		}
		set {
			showHint = value;
		}
	}

	#endregion

	#region Private Variables

	/// <summary>
	/// Total real seconds allowed to enter the sequence. With the defaults it is 1.0 + 0.5 × 4 =
	/// 3.0 seconds; StartCombat changes seqItemCount first.
	/// </summary>
	private float GetSequenceTime() {
		return baseSequenceTime + timePerSequence * seqItemCount;
	}

	public float feedbackWaitTime = 3f;

	/// <summary>
	/// Filled from lifePanel's child buttons in Initialize and indexed by the lives count. Index
	/// Lives is the slot a bonus life slides into, and ResetLives needs at least four entries.
	/// </summary>
	private List<Button> lifePanelHearts = new List<Button> ();
	/// <summary>
	/// Game-over screens are shown from the front of this list. Every entry except End is removed
	/// as it is shown.
	/// </summary>
	public List<GameOverScreen> gameOverScreenList = new List<GameOverScreen>();

	#endregion // region private vars

	/// <summary>
	/// Combat state. It starts at Count, meaning no combat is active.
	/// </summary>
	private CombatState cState = CombatState.Count;
	
	private TransitionScreen endLevelScreen = TransitionScreen.Inactive;
	/// <summary>
	/// Which end-of-level bonuses apply, indexed by EndLevelBonus and set by ShowEndLevelScreens.
	/// </summary>
	private bool[] endLevelBonuses = new bool[3];
	/// <summary>
	/// Delay in end-level seconds before a slide animation starts moving.
	/// </summary>
	public float waitTime = 0.75f;
	/// <summary>
	/// Seconds a slide animation takes, and also how long the Wait state lingers before advancing
	/// from a screen without its own animation.
	/// </summary>
	private float maxTime = 1f;

	private List<GameObject> achiObjects = new List<GameObject>();

	public float baseSequenceTime = 1.0f;
	public float timePerSequence = 0.5f;

	/// <summary>
	/// Camera target during ZoomIn, recomputed every frame from the player's position plus
	/// cameraZoomInOffset.
	/// </summary>
	private Vector3 zoomInPosition = Vector3.zero;
	private Vector3 cameraZoomInOffset = new Vector3 (1f, 1.5f, -3.5f);
	/// <summary>
	/// Full camera travel distance for the zoom, reset in StartCombat. ZoomIn and ZoomOut divide by
	/// it to get the fraction of the path covered.
	/// </summary>
	private float zoomDistance = 0.4f;
	public float camSpeed = 2.5f;

	/// <summary>
	/// Number of tokens in the current sequence. StartCombat sets it to baseSeqCount times the
	/// monster multiplier.
	/// </summary>
	private int seqItemCount = 4;
	/// <summary>
	/// Divisor that turns a sequence length into a multiplier exponent. With 2, a 4-token sequence
	/// gives 4 / 2 = 2.
	/// </summary>
	private int baseSeqCount = 2;
	/// <summary>
	/// Tokens shown for the current combat, in the order they must be entered. The list is only
	/// cleared when ZoomOut finishes.
	/// </summary>
	private List<Sequence> activeSequence = new List<Sequence> ();

	#region Initialize
	/// <summary>
	/// Must run before Update and the score methods. It fixes the number format and caches the
	/// heart buttons, slide start positions and canvas scale, then leaves only the main menu panel
	/// active.
	/// </summary>
	public void Initialize() {
		numberFormatInfo = new System.Globalization.NumberFormatInfo();
		// Groups thousands with dots when used with the "#,0" format, so a score of 1234567 shows
		// as 1.234.567.
		numberFormatInfo.NumberGroupSeparator = ".";

		lifePanelHearts.AddRange(lifePanel.GetComponentsInChildren<Button> ());

		completedLevelTextStartPos = txtNextLevelBubble.transform.position;
		lifeImageStartPos = lifeImage.transform.position;
		skillImageStartPos = skillImage.transform.position;

		// The sequence halves are tracked in anchored (canvas) space. ZoomIn slides them from
		// these start points to the anchor origin.
		leftSeqStartPos = new Vector3(leftSeqRTransf.anchoredPosition.x, leftSeqRTransf.anchoredPosition.y, 0);
		rightSeqStartPos = new Vector3(rightSeqRTransf.anchoredPosition.x, rightSeqRTransf.anchoredPosition.y, 0);
		canvasScale = sidebarTrnsf.GetComponentInParent<Canvas>().scaleFactor;

		pnlMainMenu.SetActive (true);
		pnlAchievements.SetActive (false);
		pnlBelts.SetActive (false);
		pnlBeltHelp.SetActive (false);
		pnlHighscores.SetActive (false);
		pnlStore.SetActive (false);
		pnlTutorial.SetActive (false);
		pnlOptions.SetActive (false);
		pnlPauseMenu.SetActive (false);
		pnlSetStartSpeed.SetActive (false);
	}
	#endregion // region initialize

	#region Unity Calls

	/// <summary>
	/// Pausing freezes everything below, including combat, the bubble queue and the level
	/// transition.
	/// </summary>
	private void Update() {
		
		if (GameLogic.Instance.GetGameState == GameLogic.GameState.Pause) {
			return;
		}

		// Activate bubble from queue if available
		if (cState == CombatState.Count && bubbleQueue.Count > 0 && !bubble.gameObject.activeSelf && GameLogic.Instance.GetGameState != GameLogic.GameState.GameOver) {
			bubble.SetPointsText(bubbleQueue[0]);
			bubbleQueue.RemoveAt(0);
			bubble.gameObject.SetActive(true);
		}

		if(cState != CombatState.Count) {
			float dist = 0f;
			switch(cState) {
				// dist is 1 minus the remaining camera distance divided by zoomDistance, so it
				// grows from about 0 toward 1 as the camera closes in. Vector3.Lerp clamps dist,
				// so negative values act as 0. The camera itself moves a camSpeed-scaled share of
				// the gap each frame in unscaled time, because StartCombat has set timeScale to
				// 0.01.
				case CombatState.ZoomIn:					
					zoomInPosition = GameLogic.Instance.player.transform.position + cameraZoomInOffset;
					dist = 1.0f - Vector3.Distance(GameLogic.Instance.cameraObject.transform.position, zoomInPosition) / zoomDistance;

					GameLogic.Instance.cameraObject.transform.position = Vector3.Lerp(GameLogic.Instance.cameraObject.transform.position, zoomInPosition, camSpeed * Time.unscaledDeltaTime);

					// The buttons panel slides down and the counters panel slides up by their
					// scaled heights, while the sequence halves slide to center, all in step with
					// the camera.
					buttonsPanelTrnsf.anchoredPosition = Vector3.Lerp(Vector3.zero, new Vector3(buttonsPanelTrnsf.anchoredPosition.x, -buttonsPanelTrnsf.sizeDelta.y * canvasScale, 0), dist);
					countersPanelTrnsf.anchoredPosition = Vector3.Lerp(Vector3.zero, new Vector3(countersPanelTrnsf.anchoredPosition.x, countersPanelTrnsf.sizeDelta.y * canvasScale, 0), dist);
					leftSeqRTransf.anchoredPosition = Vector3.Lerp(leftSeqStartPos, Vector3.zero, dist);
					rightSeqRTransf.anchoredPosition = Vector3.Lerp(rightSeqStartPos, Vector3.zero, dist);
					
					if(dist >= 0.99f) {
						sequencePanel.SetActive(true);
						cState = CombatState.Sequence;
					}
					break;
				// timeScale eases toward targetScale, so the world advances just enough for the
				// player to reach the monster as the sequence time runs out.
				case CombatState.Sequence:
					currentTime += Time.unscaledDeltaTime;
					Time.timeScale = Mathf.Lerp(Time.timeScale, targetScale, Time.unscaledDeltaTime * 3f);
					float sequenceTime = GetSequenceTime();
					seqTimeSlider.value = currentTime / sequenceTime;
					if(currentTime >= sequenceTime) {
						currentTime = 0;
						// Scale is recomputed from the gap that remains, so the following Wait
						// state matches the new distance.
						targetDistance = targetMonster.transform.position.x - GameLogic.Instance.player.transform.position.x;
						targetScale = GetTargetScale(targetDistance, sequenceTime);

						sequencePanel.SetActive(false);
						txtGameFeedback.gameObject.SetActive(true);
						if(seqCompleted) {
							// Integer division sets the exponent: 4 tokens give 2^(4/2) = 4x, and
							// 6 tokens give 2^3 = 8x. A monster worth 100 then adds 400 points.
							int multiplier = (int) Mathf.Pow(2, activeSequence.Count / baseSeqCount);
							txtGameFeedback.text = string.Format("{0}x MULTIPLIER\n+{1} POINTS", multiplier, targetMonster.scoreValue * multiplier);
							seqCompleted = false;
							AddScore(targetMonster.scoreValue * multiplier);
							GameLogic.Instance.achiMng.UpdateAchievement(Achievement.Id.BigMultiplier, multiplier);
						} else {							
							AddScore(targetMonster.scoreValue);
							txtGameFeedback.text = string.Format("+{0} POINTS", targetMonster.scoreValue);
						}
						cState = CombatState.Wait;
					}
					break;
				// The sequence halves slide out past the left and right edges while time eases
				// toward 0.4 speed. The state only ends once EndCombat has been called and 0.8
				// unscaled seconds have passed.
				case CombatState.Wait:					
					leftSeqRTransf.anchoredPosition = Vector3.Lerp(leftSeqRTransf.anchoredPosition, new Vector3(-leftSeqRTransf.sizeDelta.x * canvasScale, leftSeqRTransf.anchoredPosition.y, 0), Time.unscaledDeltaTime * 8f);
					rightSeqRTransf.anchoredPosition = Vector3.Lerp(rightSeqRTransf.anchoredPosition, new Vector3(rightSeqRTransf.sizeDelta.x * canvasScale, rightSeqRTransf.anchoredPosition.y, 0), Time.unscaledDeltaTime * 8f);
					Time.timeScale = Mathf.Lerp(Time.timeScale, 0.4f, Time.unscaledDeltaTime * 2f);
					currentTime += Time.unscaledDeltaTime;
					if(endCombat && currentTime >= 0.8f) {
						currentTime = 0;
						endCombat = false;
						cState = CombatState.ZoomOut;
					}
					break;
				// The camera returns at twice camSpeed, and timeScale blends toward 1 by the same
				// fraction dist.
				case CombatState.ZoomOut:					
					dist = 1.0f - Vector3.Distance(GameLogic.Instance.cameraObject.transform.position, GameLogic.Instance.startCameraPosition) / zoomDistance;
					Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, dist);

					GameLogic.Instance.cameraObject.transform.position = Vector3.Lerp(GameLogic.Instance.cameraObject.transform.position, GameLogic.Instance.startCameraPosition, 2f * camSpeed * Time.unscaledDeltaTime);

					buttonsPanelTrnsf.anchoredPosition = Vector3.Lerp(new Vector3(buttonsPanelTrnsf.anchoredPosition.x, -buttonsPanelTrnsf.sizeDelta.y * canvasScale, 0), Vector3.zero, dist);
					countersPanelTrnsf.anchoredPosition = Vector3.Lerp(new Vector3(countersPanelTrnsf.anchoredPosition.x, countersPanelTrnsf.sizeDelta.y * canvasScale, 0), Vector3.zero, dist);

					// Near the end everything snaps exactly into place, the token sprites are
					// unhighlighted and activeSequence is emptied, so the next StartCombat begins
					// clean.
					if(dist >= 0.999f) {
						ResetSequence();
						txtGameFeedback.gameObject.SetActive(false);
						GameLogic.Instance.cameraObject.transform.position = GameLogic.Instance.startCameraPosition;
						buttonsPanelTrnsf.anchoredPosition = Vector3.zero;
						countersPanelTrnsf.anchoredPosition = Vector3.zero;
						activeSequence.Clear();
						cState = CombatState.Count;
					}
					break;
				default: break;
			}
			
		}

		// Rebuilt every frame from the sidebar children that carry an AbilityButton. Keys 1 to 4
		// press them in reverse order, so key 1 presses the fourth button found.
		List<AbilityButton> buttons = new List<AbilityButton> ();
		// populate list
		for(int i = 0; i < sidebarTrnsf.childCount; i++) {
			AbilityButton button = sidebarTrnsf.GetChild(i).GetComponent<AbilityButton>();
			if(button != null)
				buttons.Add (button);
		}

		// Debug
		if (Input.GetKeyDown (KeyCode.Alpha1)) {
			buttons [3].OnClick ();
		}
		if (Input.GetKeyDown (KeyCode.Alpha2)) {
			buttons [2].OnClick ();
		}
		if (Input.GetKeyDown (KeyCode.Alpha3)) {
			buttons [1].OnClick ();
		}
		if (Input.GetKeyDown (KeyCode.Alpha4)) {
			buttons [0].OnClick ();
		}

		// Start level transition
		if (endLevelScreen != TransitionScreen.Inactive) {
			switch (endLevelScreen) {
			// Scaled deltaTime drives the transition timer. When the screen that entered Wait has
			// a slide, that slide runs and decides when to advance. Otherwise the screen lingers
			// for maxTime.
			case TransitionScreen.Wait:
				currentTime += Time.deltaTime;
				
				if (previousTransitionState == (int)TransitionScreen.BonusLife) {
					MoveLifeImage ();
				} else if (previousTransitionState == (int)TransitionScreen.UnlockedSkill) {
					MoveAbilityIcon ();
				} else if (previousTransitionState == (int)TransitionScreen.NewLevelSpeed) {
					MoveLevelText ();
				} else if (maxTime <= currentTime) {
					currentTime = 0f;
					NextEndLevelScreen ();
				}
				break;
			case TransitionScreen.LevelComplete: 
				{
					GameLogic.Instance.audioMng.Play (AudioMng.Clip.LevelUp);
					levelCompletePanel.SetActive (true);
					// Shows the level before CurrentLevel, zero-padded to two digits. With
					// CurrentLevel 5, the text reads LEVEL 04 COMPLETED.
					txtLevelCompleted.text = string.Format ("LEVEL\n{0:00}\nCOMPLETED", GameLogic.Instance.CurrentLevel - 1);
					TransitionToWait ();
				}
				break;
			case TransitionScreen.BonusLife:
				CheckForBonusLifeSetup ();
				break;
			case TransitionScreen.UnlockedSkill:
				CheckForNewSkill ();
				break;
			case TransitionScreen.NewLevelSpeed:
				CheckForNewLevelSetup ();
				break;
			}

			// A click, Enter or Space skips the running slide. It snaps the image to its target,
			// applies that screen's effect (gain a life, update the level text or enable the
			// ability button) and advances. Because the chain advances right away, the effect is
			// not applied a second time by the Move method.
			if(!reading) {
				if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) {
					// direct landing
					if(previousTransitionState == (int)TransitionScreen.BonusLife) {
						lifeImage.transform.position = lifePanelHearts[GameLogic.Instance.Lives].transform.position;
						GameLogic.Instance.GainLife();				
					} else if(previousTransitionState == (int)TransitionScreen.NewLevelSpeed) {
						txtNextLevelBubble.transform.position = txtLevel.transform.position;
						txtLevel.text = GameLogic.Instance.CurrentLevel.ToString("0#");
					} else if (previousTransitionState == (int)TransitionScreen.UnlockedSkill) {
						skillImage.transform.position = sidebarTrnsf.GetChild(sidebarTrnsf.childCount - GameLogic.Instance.SkillsUnlocked).transform.position;
						ActivateAbilityButton();			
					}
					
					currentTime = 0;
					NextEndLevelScreen();
				}
			}			
		}
	}
	#endregion

	#region Sequence
	public CombatState GetCombatState() {
		return cState;
	}

	// Called at start of combat
	private void InitializeSequence() {
		// The first seqItemCount tokens each get a random monster id in 0 to MonsterPrefabs.Count
		// - 1, and Random.Range excludes the maximum. The id picks the sprite, so sequenceSprites
		// needs an entry for each monster prefab. Tokens beyond the count are hidden.
		seqIndex = 0;		
		for(int i = 0; i < seqTokens.Length; i++) {
			if(i < seqItemCount) {
				int rand = UnityEngine.Random.Range(0, GameLogic.Instance.MonsterPrefabs.Count);
				seqTokens[i].gameObject.GetComponent<Image>().sprite = sequenceSprites[rand];
				seqTokens[i].SeqID = (Sequence.Id)rand;
				seqTokens[i].gameObject.SetActive(true);
				activeSequence.Add(seqTokens[i]);
			} else {
				seqTokens[i].gameObject.SetActive(false);
			}	
		}
	}
	// Called by buttons
	public void AddToSequence(Sequence.Id seq) {
		// Input is ignored once the sequence is complete, until the combat resets the flag.
		if(seqCompleted) {
			return;
		}

		// A correct press highlights the token and advances. Matching the last token gives the
		// monster a multiplier of Count / baseSeqCount. A wrong press sends progress back to the
		// first token.
		if(activeSequence[seqIndex].SeqID == seq) {
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.Punch);
			activeSequence[seqIndex].GetComponent<Image>().sprite = sequenceHighlightedSprites[(int)activeSequence[seqIndex].SeqID];

			// Add to sequence
			seqIndex++;
			if(seqIndex == activeSequence.Count) {
				seqCompleted = true;
				targetMonster.AddMultiplier(activeSequence.Count / baseSeqCount);
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.Taunt);
			}

		} else {			
			ResetSequence();
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.Misses);
		}
	}

	/// <summary>
	/// Restores the plain sprite on every active token and points back at the first one. The tokens
	/// stay in activeSequence.
	/// </summary>
	private void ResetSequence() {
		for(int i = 0; i < activeSequence.Count; i++) {
			activeSequence[i].GetComponent<Image>().sprite = sequenceSprites[(int)activeSequence[i].SeqID];		
		}
		seqIndex = 0;
	}

	// Called by monster.cs
	public void EndCombat() {
		// Only raises a flag. The Wait state reads it, so calling this before Wait is reached
		// still ends combat once Wait has run 0.8 seconds.
		endCombat = true;
	}

	/// <summary>
	/// Ignored while a combat is in progress. Stopping the camera shake before the zoom keeps it
	/// from fighting the camera movement.
	/// </summary>
	public void StartCombat (Monster monster, int multiplier) {
		if(cState != CombatState.Count) {
			return;
		}
		// Activate camera
		Camera.main.GetComponent<CameraShake>().Stop();
		targetMonster = monster;
		seqItemCount = baseSeqCount * multiplier;
		InitializeSequence();

		// Faster column speed means faster zooms: a ColumnSpeed of 8 gives 2 + 8 × 0.125 = 3.
		camSpeed = 2f + (GameLogic.Instance.ColumnSpeed * 0.125f);

		// Find point to zoom in
		float dist = targetMonster.transform.position.x - GameLogic.Instance.player.transform.position.x;		
		dist -= 0.4f; // excludes the box collider	collision detection
		if(dist > GameLogic.Instance.player.animationRange) {
			dist -= GameLogic.Instance.player.animationRange;
		} else {			
			dist -= GameLogic.Instance.player.minMonsterDistance;
		}

		float seqTime = GetSequenceTime();

		targetScale = GetTargetScale(dist, seqTime);

		endCombat = false;
		// Nearly freezes the world during ZoomIn; the Sequence state then eases timeScale toward
		// targetScale.
		Time.timeScale = 0.01f;
		zoomInPosition = GameLogic.Instance.player.transform.position + cameraZoomInOffset;
		zoomDistance = Vector3.Distance(GameLogic.Instance.startCameraPosition, zoomInPosition);
		currentTime = 0;
		cState = CombatState.ZoomIn;
		GameLogic.Instance.audioMng.Play(AudioMng.Clip.Whoosh);
	}

	/// <summary>
	/// Returns the time scale at which covering dist at ColumnSpeed takes targetTime real seconds.
	/// For example, a gap of 3 at speed 6 takes 0.5 game seconds, which spread over 3 seconds gives
	/// a scale of about 0.167. Distances below 0.1 are raised to 0.1, which keeps the scale above
	/// zero.
	/// </summary>
	private float GetTargetScale(float dist, float targetTime) {
		if(dist <= 0.1f) {
			dist = 0.1f;
		}

		float travelTime = dist / GameLogic.Instance.ColumnSpeed;
		return travelTime / targetTime;
	}
	#endregion


	#region OnResize
	/// <summary>
	/// Recaptures the screen edges, every slide start position, the bubble start and the canvas
	/// scale after the layout changes. Without this, animations would start from stale positions.
	/// </summary>
	private void OnResize() {
		RaycastForScreenMinMax();
		leftSeqStartPos = new Vector3(leftSeqRTransf.anchoredPosition.x, leftSeqRTransf.anchoredPosition.y, 0);
		rightSeqStartPos = new Vector3(rightSeqRTransf.anchoredPosition.x, rightSeqRTransf.anchoredPosition.y, 0);
		
		completedLevelTextStartPos = txtNextLevelBubble.transform.position;
		lifeImageStartPos = lifeImage.transform.position;
		skillImageStartPos = skillImage.transform.position;

		bubble.SetStartPos();
		
		canvasScale = sidebarTrnsf.GetComponentInParent<Canvas>().scaleFactor;
	}
	#endregion

	#region Feedback

	/// <summary>
	/// Names the monster at index SkillsUnlocked, which is the one after those already unlocked,
	/// and hides the message after feedbackWaitTime seconds.
	/// </summary>
	public void ShowScrollFeedback() {
		txtGameFeedback.text = String.Format("Unlocked {0} for next level!", GameLogic.Instance.MonsterPrefabs[GameLogic.Instance.SkillsUnlocked].GetComponent<Monster>().monsterName);
		txtGameFeedback.gameObject.SetActive(true);
		StartCoroutine(WaitThenHide());
	}

	private IEnumerator WaitThenHide() {
		yield return new WaitForSeconds(feedbackWaitTime);
		txtGameFeedback.gameObject.SetActive(false);
	}

	/// <summary>
	/// Credits the queued points and the bubble currently shown in one AddScoreDirect call, then
	/// empties the queue so nothing is counted twice.
	/// </summary>
	public void AddAllScoreFromQueue() {
		int points = 0;
		foreach(Int32 val in bubbleQueue) {
			points += val;
		}
		
		if(bubble.gameObject.activeSelf) {
			points += bubble.MyPoints;
			bubble.ResetBubble();
		}
		AddScoreDirect(points);
		bubbleQueue.Clear();
	}
	
	/// <summary>
	/// Hides the hint panel and returns the countdown text to its default place.
	/// </summary>
	public void ResetLJumpHint() {
		showHint = false;
		pnlHint.SetActive (false);
		txtCountdownTransform.anchoredPosition = Vector2.zero;
	}

	#endregion

	#region End Level Screens

	/// <summary>
	/// Prepares the overlay for a new level or transition. When the hint is shown, the countdown
	/// text moves up 80 units to make room for it. Clearing showHint means the hint only appears on
	/// the next call if it is set again.
	/// </summary>
	public void ResetPanels() {
		reading = false;
		mainEndLevelPanel.SetActive(true);
		countdownPanel.SetActive(true);
		pnlHint.SetActive (showHint);
		if (showHint) {
			txtCountdownTransform.anchoredPosition = new Vector2(0, 80);
		} else {
			txtCountdownTransform.anchoredPosition = Vector2.zero;
		}
		showHint = false;
		backgroundOverlayObject.SetActive (true);
		pnlGameOverScreens.SetActive(false);
		pnlBeltEarned.SetActive(false);
		pnlBeltChallengeProgress.SetActive(false);
		pnlNewHighscore.SetActive(false);
		pnlAchievementEarned.SetActive(false);
		pnlGameOver.SetActive(false);
		pnlBuyLife.SetActive(false);
		levelCompletePanel.SetActive(false);
		bonusLifePanel.SetActive(false);
		skillPanel.SetActive(false);
		detailedInfoPanel.SetActive(false);
		nextLevelPanel.SetActive(false);
	}

	/// <summary>
	/// The heart slides into slot Lives, just past the current lives. With 3 lives the red sprite
	/// is used; otherwise the green one. When the bonus does not apply, the screen is skipped at
	/// once.
	/// </summary>
	private void CheckForBonusLifeSetup() {
		if(endLevelBonuses[(int)EndLevelBonus.Life]) {
			lifeImage.transform.position = lifeImageStartPos;
			lifeImage.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1f);
			if(GameLogic.Instance.Lives == 3) {
				lifeImage.sprite = lifeRed;
			} else {
				lifeImage.sprite = lifeGreen;
			}			
			bonusLifePanel.SetActive(true);
			GameLogic.Instance.audioMng.Play(AudioMng.Clip.LevelUpScreen);
			
			slideToPlaceDirection = lifePanelHearts[GameLogic.Instance.Lives].transform.position - lifeImage.transform.position;
			
			TransitionToWait();
		} else {
			NextEndLevelScreen();
		}
	}

	/// <summary>
	/// Waits waitTime and then slides over maxTime. With the defaults, at currentTime 1.25 the
	/// fraction is (1.25 - 0.75) / 1 = 0.5, so the heart is halfway there at scale 0.7. At 1.75 it
	/// lands and the life is granted.
	/// </summary>
	private void MoveLifeImage() {
		if(currentTime < waitTime) {
			return;
		}
		if (maxTime + waitTime <= currentTime) {
			lifeImage.transform.position = lifePanelHearts[GameLogic.Instance.Lives].transform.position;					
			currentTime = 0f;
			GameLogic.Instance.GainLife();
			NextEndLevelScreen ();
		} else {
			float distance = (currentTime - waitTime) / maxTime;
			
			lifeImage.transform.position = lifeImageStartPos + (slideToPlaceDirection * distance);
			lifeImage.rectTransform.localScale = new Vector3(1.2f - distance, 1.2f - distance, 1f);
		}
	}

	/// <summary>
	/// This screen always runs because it checks no flag. Only the speed-increase text depends on
	/// the Speed bonus.
	/// </summary>
	private void CheckForNewLevelSetup() {
		txtNextLevelBubble.transform.position = completedLevelTextStartPos;
		txtNextLevelBubble.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1f);
		GameLogic.Instance.audioMng.Play(AudioMng.Clip.LevelUpScreen);
		nextLevelPanel.SetActive(true);
		txtNextLevelBubble.text = GameLogic.Instance.CurrentLevel.ToString("0#");
		
		txtSpeedIncrease.gameObject.SetActive(endLevelBonuses[(int)EndLevelBonus.Speed]);

		slideToPlaceDirection = txtLevel.transform.position - txtNextLevelBubble.transform.position;
		
		TransitionToWait();
	}

	/// <summary>
	/// Same timing as MoveLifeImage. The number shrinks from 1.5 toward 0.5 as it travels, and
	/// txtLevel is only updated when it lands.
	/// </summary>
	private void MoveLevelText() {
		if (currentTime < waitTime) {
			return;
		}
		if (maxTime + waitTime <= currentTime) {
			txtNextLevelBubble.transform.position = txtLevel.transform.position;

			currentTime = 0f;
			txtLevel.text = GameLogic.Instance.CurrentLevel.ToString("0#");
			NextEndLevelScreen ();
		} else {
			float distance = (currentTime - waitTime) / maxTime;
			
			txtNextLevelBubble.transform.position = completedLevelTextStartPos + (slideToPlaceDirection * distance);
			txtNextLevelBubble.rectTransform.localScale = new Vector3(1.5f - distance, 1.5f - distance, 1f);
		}
	}

	/// <summary>
	/// Closing the panel while endLevelScreen is UnlockedSkill makes MoveAbilityIcon run next.
	/// Starting its timer at maxTime skips most of the delay, so the ability button is enabled once
	/// maxTime + waitTime is reached, about 0.75 seconds later with the defaults.
	/// </summary>
	public void DoneReadingDetailedInfo() {
		detailedInfoPanel.SetActive(false);
		currentTime = maxTime;
		reading = false;
		TransitionToWait();
	}

	/// <summary>
	/// Index SkillsUnlocked - 1 is the monster just unlocked. The full description is shown when
	/// the profile has not yet shown that many monsters or the tutorial is on; otherwise the
	/// ability icon slides to its sidebar slot.
	/// </summary>
	private void CheckForNewSkill() {
		if(reading) {
			return;
		}
		if(endLevelBonuses[(int)EndLevelBonus.Unlock]) {
			Monster monster = GameLogic.Instance.MonsterPrefabs[GameLogic.Instance.SkillsUnlocked - 1].GetComponent<Monster>();

			if(GameLogic.Instance.profile.MonstersShown < GameLogic.Instance.SkillsUnlocked || GameLogic.Instance.profile.Tutorial) {
				// show description panel
				
				abilityIcon.sprite = monster.collectableSprite;
				abilitySprite.sprite = monster.abilitySprite;
				monsterImage.sprite = monster.monsterImage;
				txtTutorialMonsterName.text = monster.monsterName;
				txtTutorialAbilityCollection.text = monster.collectInfo;
				txtTutorialAbilityAction.text = monster.clickInfo;
				
				detailedInfoPanel.SetActive(true);
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.LevelUpScreen);
				
				reading = true;
			} else {
				skillPanel.SetActive(true);
				skillImage.sprite = monster.abilitySprite;
				skillImage.transform.position = skillImageStartPos;
				skillImage.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1f);
				// Sidebar slots are counted from the end. With 5 children and 1 skill unlocked,
				// the target is child 4, the last one.
				slideToPlaceDirection = sidebarTrnsf.GetChild(sidebarTrnsf.childCount - GameLogic.Instance.SkillsUnlocked).transform.position - skillImage.transform.position;
				
				TransitionToWait();
			}
		} else {
			NextEndLevelScreen();
		}		
	}

	/// <summary>
	/// Same timing as the other slides. On landing, the button for the newly unlocked skill becomes
	/// interactable.
	/// </summary>
	private void MoveAbilityIcon() {
		if(currentTime < waitTime) {
			return;
		}

		if(maxTime + waitTime <= currentTime) {
			skillImage.transform.position = sidebarTrnsf.GetChild(sidebarTrnsf.childCount - GameLogic.Instance.SkillsUnlocked).transform.position;			
			
			currentTime = 0f;
			ActivateAbilityButton();
			NextEndLevelScreen ();
		} else {			
			float distance = (currentTime - waitTime) / maxTime;
			
			skillImage.transform.position = skillImageStartPos + (slideToPlaceDirection * distance);
			skillImage.rectTransform.localScale = new Vector3(1.5f - distance, 1.5f - distance, 1f);
		}
	}

	/// <summary>
	/// Records which screen is pausing, so the Wait state and NextEndLevelScreen know which slide
	/// to run and where to continue.
	/// </summary>
	private void TransitionToWait() {
		previousTransitionState = (int)endLevelScreen;
		endLevelScreen = TransitionScreen.Wait;
	}

	#endregion // region endLevelScreens

	#region addScore
	/// <summary>
	/// Amounts under 10 go straight to the score. Larger ones use the bubble, or join the queue
	/// while the bubble is busy or a combat is running. Once the queue holds more than 10 entries,
	/// the oldest is credited directly before the new one is added.
	/// </summary>
	public void AddScore(int points) {
		if(points >= 10) {			
			if(bubble.gameObject.activeSelf || cState != CombatState.Count) {
				if(bubbleQueue.Count > 10) {
					AddScoreDirect(bubbleQueue[0]);
					bubbleQueue.RemoveAt(0);
				}
				bubbleQueue.Add(points);
			} else {
				bubble.SetPointsText(points);
				bubble.gameObject.SetActive(true);
			}
		} else {
			AddScoreDirect(points);
		}
	}

	/// <summary>
	/// The only place the score text is refreshed, formatted with dot-grouped thousands.
	/// </summary>
	public void AddScoreDirect(int points) {
		GameLogic.Instance.Score += points;
		txtScore.text = GameLogic.Instance.Score.ToString ("#,0", numberFormatInfo);
	}
	#endregion

	#region Time Slider
	/// <summary>
	/// Sets the slider to the elapsed fraction, for example 15 of 60 seconds gives 0.25.
	/// </summary>
	public void SetTimeSliderValue(float totalTime, float currentTime){
		timeSlider.value = currentTime / totalTime;
	}
	#endregion

	#region Belts
	/*
		* ----------------------------------------------------------
		* BELTS
		* ----------------------------------------------------------
		*/

	#region SetBeltButtonVisuals
	private void SetBeltButton(int index, bool set) {
		// Belts up to the player's current index are opaque and later ones half transparent. The
		// first child, shown only for belts below the current index, marks completed belts. With
		// BeltIdx 2, buttons 0 to 2 are opaque and only 0 and 1 show the child.
		beltButtons [index].interactable = set;

		Color color = beltButtons [index].GetComponent<Image> ().color;
		
		bool belt = false;
		if (index <= GameLogic.Instance.profile.BeltIdx) {
			color.a = 1.0f;
		} else {
			color.a = 0.5f;
		}
		
		if (index < GameLogic.Instance.profile.BeltIdx) {
			belt = true;
		}
		beltButtons [index].transform.GetChild (0).gameObject.SetActive (belt);
		
		beltButtons [index].GetComponent<Image> ().color = color;
	
	}
	#endregion // SetBeltButtonVisuals
	#region OpenBeltScreen
	/// <summary>
	/// -1 opens the player's current belt. Indices below 6 are challenge belts, and 6 is the black
	/// belt. Every belt button stays clickable except the one being viewed.
	/// </summary>
	public void OpenBeltScreen(int beltID) {
		blackBeltObject.SetActive(false);
		beltHelpButtonObject.SetActive (true);

		if (beltID == -1) {
			beltID = GameLogic.Instance.profile.BeltIdx;
		}

		if (beltID == GameLogic.Instance.profile.BeltIdx) {
			beltProgressSlider.gameObject.SetActive (true);
		} else {
			beltProgressSlider.gameObject.SetActive (false);
		}

		// is not black belt
		if(beltID < 6) {
			// set challenge name instead of black belt title
			txtBeltScreenChallengeName.text = string.Format("{0} BELT CHALLENGE", belts[beltID].beltName);
			txtBeltScreenChallengeName.color = belts[beltID].beltColor;

			// Set belts up to current selected belt available
			for (int i = 0; i < beltID; i++) {
				SetBeltButton(i, true);
			}

			SetBeltButton(beltID, false);
			
			// Enables each button after the selected one, up to the last one.
			for(int i = beltID; i < beltButtons.Length - 1; i++) {
				SetBeltButton(i+1, true);
			}

			// open challenge
			for(int i = 0; i < largeAnimalIcons.Length; i++) {
				if(GameLogic.Instance.IsTracked(largeAnimalIcons[i].iconId, beltID)) {
					largeAnimalIcons[i].transform.parent.gameObject.SetActive(true);
					int total = 0;
					int current = 0;

					for(int j = 0; j < belts[beltID].beltChallenge.monsterIds.Length; j++) {
						if(belts[beltID].beltChallenge.monsterIds[j] == largeAnimalIcons[i].iconId) {
							current = GameLogic.Instance.profile.MonstersDefeated[j];
							total = belts[beltID].beltChallenge.totalToDefeat[j];
							break;
						}
					}
					// Completed belts show full progress, later belts show none
					if(beltID < GameLogic.Instance.profile.BeltIdx) {
						current = total;						
					} else if (beltID > GameLogic.Instance.profile.BeltIdx) {
						current = 0;
					}

					largeAnimalIcons[i].gameObject.GetComponent<TextMeshProUGUI>().text = string.Format("{0}/{1}", Mathf.Clamp(current, 0, total), total);
				} else {
					largeAnimalIcons[i].transform.parent.gameObject.SetActive(false);				
				}
			}

			SetBeltProgressSliderValue();

		} else {
			// Black Belt
			for (int i = 0; i < 6; i++) {
				SetBeltButton(i, true);
			}

			SetBeltButton(6, false);			


			for (int i = 0; i < largeAnimalIcons.Length; i++) {
				largeAnimalIcons[i].transform.parent.gameObject.SetActive(false);		
			}

			beltProgressSlider.gameObject.SetActive (false);
			blackBeltObject.SetActive(true);
			beltHelpButtonObject.SetActive (false);			
			txtBeltScreenChallengeName.text = "BLACK BELT CHAMPION";
			txtBeltScreenChallengeName.color = belts[6].beltColor;
		}

		beltPanel.SetActive(true);
	}
	
	/// <summary>
	/// Always measures the player's current belt. Each challenge entry counts at most its target,
	/// so with targets 10 and 5 and defeats 12 and 2, progress is 10 + 2 = 12 of 15, which gives
	/// 80% and a slider value of 0.8.
	/// </summary>
	public void SetBeltProgressSliderValue() {
		int total = 0;
		int current = 0;
		for(int i = 0; i < belts[GameLogic.Instance.profile.BeltIdx].beltChallenge.totalToDefeat.Length; i++) {
			int challengeTotal = belts[GameLogic.Instance.profile.BeltIdx].beltChallenge.totalToDefeat[i];
			current += Mathf.Clamp(GameLogic.Instance.profile.MonstersDefeated[i], 0, challengeTotal);
			total += challengeTotal;
		}

		string percentageString = string.Format("{0}%", Mathf.Clamp(Mathf.RoundToInt(100f * current / total), 0, 100));
		txtBeltScreenChallengeProgress.text = txtBeltChallengeProgressValue.text = percentageString;

		float progress = (float)current / total;
		beltProgressSlider.value = progress;
		sliBeltChallengeProgress.value = progress;
	}
	#endregion // OpenBeltScreen

	#region OpenBeltLevelUpScreen
	/// <summary>
	/// Shows the name and large sprite of the belt at the profile's current index.
	/// </summary>
	public void OpenBeltLevelUpScreen() {
		txtBeltEarned.text = string.Format("YOU HAVE EARNED THE \n{0} BELT", belts [GameLogic.Instance.profile.BeltIdx].beltName);
		newBeltImage.sprite = belts [GameLogic.Instance.profile.BeltIdx].largeBeltSprite;
		pnlBeltEarned.SetActive(true);
	}
	#endregion // OpenBeltLevelUpScreen
	
	#region OpenBeltProgressScreen
	/// <summary>
	/// Shows the current belt's challenge name. SetBeltProgressSliderValue fills in the slider and
	/// percentage on this panel.
	/// </summary>
	public void OpenBeltProgressScreen() {
		
		txtBeltChallengeName.text = string.Format("{0} BELT CHALLENGE", belts [GameLogic.Instance.profile.BeltIdx].beltName);
		pnlBeltChallengeProgress.SetActive(true);
	}
	#endregion // OpenBeltProgressScreen
		
	#region Belt Locks
	/// <summary>
	/// Each lock hides once the belt index reaches its threshold: yellow at 1, orange at 2, green
	/// at 3.
	/// </summary>
	public void ShowBeltLocks() {
		if (1 <= GameLogic.Instance.profile.BeltIdx) {
			imgYellowLockObject.SetActive (false);
		} else {
			imgYellowLockObject.SetActive (true);
		}

		if (2 <= GameLogic.Instance.profile.BeltIdx) {
			imgOrangeLockObject.SetActive (false);	
		} else {
			imgOrangeLockObject.SetActive (true);	
		}

		if (3 <= GameLogic.Instance.profile.BeltIdx) {
			imgGreenLockObject.SetActive (false);
		} else {
			imgGreenLockObject.SetActive (true);
		}
	}
	#endregion // Belt Locks
	#endregion // region Belts

	#region ShowEndLevelScreens
	// Used by level buttons
	public void ShowEndLevelScreens(bool bonusLife, bool newSkill, bool speedUp) {
		// Only records the bonuses and selects the first screen; Update runs the chain from the
		// next frame.
		mainEndLevelPanel.SetActive(true);
		backgroundOverlayObject.SetActive (true);
		endLevelBonuses[(int)EndLevelBonus.Life] = bonusLife;
		endLevelBonuses[(int)EndLevelBonus.Unlock] = newSkill;
		endLevelBonuses[(int)EndLevelBonus.Speed] = speedUp;
		endLevelScreen = TransitionScreen.LevelComplete;
	}
	/// <summary>
	/// Hides the panel of the screen that just finished and moves to the next one by adding one to
	/// its value. After NewLevelSpeed it reaches Count, restores the slide images' start positions
	/// and scales for the next level, turns the transition off and starts the game.
	/// </summary>
	public void NextEndLevelScreen() {
		switch ((TransitionScreen)previousTransitionState) {
		case TransitionScreen.LevelComplete:
			levelCompletePanel.SetActive (false);
			break;
		case TransitionScreen.BonusLife:
			bonusLifePanel.SetActive (false);
			break;
		case TransitionScreen.UnlockedSkill:
			skillPanel.SetActive (false);
			break;
		case TransitionScreen.NewLevelSpeed:
			nextLevelPanel.SetActive (false);
			break;
		}

		previousTransitionState++;
		endLevelScreen = (TransitionScreen)previousTransitionState;
		
		if (endLevelScreen == TransitionScreen.Count) {
			lifeImage.transform.position = lifeImageStartPos ;
			lifeImage.rectTransform.localScale = new Vector3 (1.2f, 1.2f, 1f);

			txtNextLevelBubble.transform.position = completedLevelTextStartPos;
			txtNextLevelBubble.rectTransform.localScale = new Vector3 (1.5f, 1.5f, 1f);

			skillImage.transform.position = skillImageStartPos;
			skillImage.rectTransform.localScale = new Vector3 (1.5f, 1.5f, 1f);
			
			endLevelScreen = TransitionScreen.Inactive;
			countdownPanel.SetActive(true);
			GameLogic.Instance.StartGame();
		}
	}
	#endregion // region ShowEndLevelScreens

	#region ActivateAbilityButton

	/// <summary>
	/// The button at index SkillsUnlocked - 1 belongs to the newest skill, so this must run after
	/// the unlock count has gone up.
	/// </summary>
	public void ActivateAbilityButton() {
		abiButtons [GameLogic.Instance.SkillsUnlocked-1].btnAbility.interactable = true;
	}

	/// <summary>
	/// Only the first button that stores this ability id gets the multiplier.
	/// </summary>
	public void AddMultiplierToButton(Collectables.Id abilityID, Platform parentPlatform) {
		for (int i = 0; i < abiButtons.Length; i++) {
			if (abiButtons [i].storedAbilityID == abilityID) {
				abiButtons [i].AddMultiplier(parentPlatform);
				break;
			}
		}
	}

	/// <summary>
	/// Disables every ability button, but in debug mode re-enables those for skills already
	/// unlocked.
	/// </summary>
	public void ResetAbilityButtons() {
		for (int i = 0; i < abiButtons.Length; i++) {
			abiButtons [i].ResetMultiplier ();
			abiButtons [i].btnAbility.interactable = false;
			if (GameLogic.Instance.debugIsOn && i < GameLogic.Instance.SkillsUnlocked) {
				abiButtons [i].btnAbility.interactable = true;
			}
		}
		ResetAbilityFeedbacks ();
	}

	public void ResetAbilityFeedbacks() {
		for (int i = 0; i < abiButtons.Length; i++) {
			abiButtons [i].imgFeedback.gameObject.SetActive (false);
		}
	}

	#endregion

	#region Raycast Border Edges
	/// <summary>
	/// Casts rays through the right and left screen edges at mid-height against the background
	/// collider, up to 100 units away, and hands the hit x positions to GameLogic. The left value
	/// is multiplied by 1.06 before use.
	/// </summary>
	public void RaycastForScreenMinMax() {
		Camera cam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ();
		RaycastHit rayHit;
		Ray ray = cam.ScreenPointToRay (new Vector2 (cam.pixelWidth, cam.pixelHeight * 0.5f));
		backgroundCollider.Raycast(ray, out rayHit, 100f);
		
		float rightSide = rayHit.point.x;
		
		ray = cam.ScreenPointToRay (new Vector2 (0f, cam.pixelHeight * 0.5f));
		backgroundCollider.Raycast(ray, out rayHit, 100f);		
		float leftSide = rayHit.point.x;
		float leftScreenEdge = leftSide - 2f;	// Assumes the screen won't be stretched larger than 16:9
		
		GameLogic.Instance.SetScreenMinMaxX (rightSide, leftSide * 1.06f);
		GameLogic.Instance.LeftScreenEdge = leftScreenEdge;
	}

	#endregion

	#region Achievements

	/// <summary>
	/// Enables the first three hearts and disables the fourth, so the life panel needs at least
	/// four buttons.
	/// </summary>
	public void ResetLives() {		
		GameLogic.Instance.Lives = 3;		
		for (int i = 0; i < GameLogic.Instance.Lives; i++) {
			LifePanelHearts[i].interactable = true;
		}
		LifePanelHearts[3].interactable = false;
	}

	public void ResetBubbles() {
		bubbleQueue.Clear();
		bubble.ResetBubble();
	}

	/// <summary>
	/// Builds two five-row columns: ranks 1 to 5 as "rank. score", and ranks 6 to 10 with the rank
	/// after the score. Empty slots show dashes. Only the first entry equal to the new score is
	/// fully red, and Highscores needs at least ten entries.
	/// </summary>
	public void NewHighScore(int score) {
		bool equalFound = false;
		txtNewHighScoreOneToFive.text = string.Empty;
		txtNewHighScoreSixToTen.text = string.Empty;

		for (int i = 1; i <= 5; i++) {
			if (GameLogic.Instance.profile.Highscores [i - 1] > 0) {
				if (score == GameLogic.Instance.profile.Highscores [i - 1] && !equalFound) {
					txtNewHighScoreOneToFive.text += string.Format ("<color=red>{0}. {1}</color>\n", i, GameLogic.Instance.profile.Highscores [i - 1].ToString ("#,0", numberFormatInfo));
					equalFound = true;
				} else {
					txtNewHighScoreOneToFive.text += string.Format ("<color=red>{0}.</color> {1}\n", i, GameLogic.Instance.profile.Highscores [i - 1].ToString ("#,0", numberFormatInfo));
				}
			} else {
				txtNewHighScoreOneToFive.text += string.Format ("<color=red>{0}.</color> -----\n", i);
			}

			if (GameLogic.Instance.profile.Highscores [i + 5 - 1] > 0) {
				if (score == GameLogic.Instance.profile.Highscores [i - 1 + 5] && !equalFound) {
					txtNewHighScoreSixToTen.text += string.Format ("<color=red>{0} .{1}</color>\n",  GameLogic.Instance.profile.Highscores [i + 5 - 1].ToString ("#,0", numberFormatInfo), i + 5);
					equalFound = true;
				} else {
					txtNewHighScoreSixToTen.text += string.Format ("{0} <color=red>.{1}</color>\n", GameLogic.Instance.profile.Highscores [i + 5 - 1].ToString ("#,0", numberFormatInfo), i + 5);
				}
			} else {
				txtNewHighScoreSixToTen.text += string.Format ("----- <color=red>.{0}</color>\n", i + 5);
			}
		}
		pnlNewHighscore.SetActive(true);
	}

	/// <summary>
	/// Same two-column layout as NewHighScore, but without highlighting a new entry.
	/// </summary>
	public void SetHighscoreList() {
		txtHighScoreOneToFive.text = string.Empty;
		txtHighScoreSixToTen.text = string.Empty;

		for (int i = 1; i <= 5; i++) {
			if (GameLogic.Instance.profile.Highscores [i - 1] > 0) {
				txtHighScoreOneToFive.text += string.Format ("<color=red>{0}.</color> {1}\n", i, GameLogic.Instance.profile.Highscores [i - 1].ToString ("#,0", numberFormatInfo));
			} else {
				txtHighScoreOneToFive.text += string.Format ("<color=red>{0}.</color> -----\n", i);
			}

			if (GameLogic.Instance.profile.Highscores [i + 5 - 1] > 0) {
				txtHighScoreSixToTen.text += string.Format ("{0} <color=red>.{1}</color>\n", GameLogic.Instance.profile.Highscores [i + 5 - 1].ToString ("#,0", numberFormatInfo), i + 5);
			} else {
				txtHighScoreSixToTen.text += string.Format ("----- <color=red>.{0}</color>\n", i + 5);
			}
		}
	}

	public void InitializeGameOverScreens() {
		backgroundOverlayObject.SetActive(true);
		pnlGameOverScreens.SetActive(true);
	}

	// Used by AdvertisementUI.ShowAdvertisement()

	public void OnAdvertisementWatched() {
		// Putting Reward at the front makes it the next screen shown.
		gameOverScreenList.Insert(0, GameOverScreen.Reward);
	}

	/// <summary>
	/// An empty list gets End, and End is never removed, so repeated calls keep showing the
	/// game-over panel. Advertisement is removed before the ad is shown, so the ad cannot trigger
	/// itself again.
	/// </summary>
	public void ShowNextGameOverScreen() {
		if (gameOverScreenList.Count == 0) {
			gameOverScreenList.Add (GameOverScreen.End);
		}

		switch (gameOverScreenList[0]) {
		case GameOverScreen.NewHighScore: 
			GameLogic.Instance.audioMng.Play (AudioMng.Clip.NewHighscore);
			NewHighScore (GameLogic.Instance.Score);
			gameOverScreenList.RemoveAt (0);
			break;
		case GameOverScreen.BeltLevelUp:
			GameLogic.Instance.audioMng.Play (AudioMng.Clip.NewBeltEarned);
			OpenBeltLevelUpScreen ();
			gameOverScreenList.RemoveAt (0);
			break;
		case GameOverScreen.BeltProgress: 
			OpenBeltProgressScreen ();
			gameOverScreenList.RemoveAt (0);
			break;
		case GameOverScreen.Advertisement:
			gameOverScreenList.RemoveAt(0);
			AdvertisementUI.ShowAdvertisement();
			break;
		case GameOverScreen.Reward: 
			GameLogic.Instance.store.AddOmamori(1);
			GameLogic.Instance.store.AddCoins(1);
			pnlOmamoriEarned.SetActive(true);
			gameOverScreenList.RemoveAt (0);
			break;
		case GameOverScreen.End: 
			pnlGameOver.SetActive (true);
			break;
		}

	}

	/// <summary>
	/// Shows one new achievement per call and removes it from the list. When none are left, it
	/// hides the panel and moves on through the game-over screens.
	/// </summary>
	public void ShowNextAchievement() {
		if (GameLogic.Instance.NewAchievements.Count > 0) {
			GameLogic.Instance.audioMng.Play (AudioMng.Clip.AchievementUnlocked);
			txtAchievementEarned.text = string.Format ("Congratulations!\nYou completed \"{0}\"", GameLogic.Instance.NewAchievements [0].achievementName);
			imgAchievementEarned.sprite = GameLogic.Instance.NewAchievements [0].icon;
			GameLogic.Instance.NewAchievements.RemoveAt (0);
		} else {
			pnlAchievementEarned.SetActive (false);
			ShowNextGameOverScreen ();
		}
	}
	#endregion // region Achievements

	#region Settings

	/// <summary>
	/// Saves the current values of the two sliders and the toggle to the profile.
	/// </summary>
	public void ApplySettings() {
		GameLogic.Instance.profile.SaveOptionsSettings (musicVolume.value, soundVolume.value, tutorialToggle.isOn);
	}


	/// <summary>
	/// Loads the saved values into the controls. Calling ApplySettings without this would save
	/// whatever the controls last held.
	/// </summary>
	public void OpenSettings() {
		musicVolume.value = GameLogic.Instance.profile.MusicVolume;
		soundVolume.value = GameLogic.Instance.profile.SoundVolume;
		tutorialToggle.isOn = GameLogic.Instance.profile.Tutorial;
	}
	#endregion // region Settings

	#region Achievement Objects

	/// <summary>
	/// The list is built once. After that, a content holding 22 or more children is only refreshed.
	/// </summary>
	public void OpenAchievementsScreen() {
		if(scrollRectContentTransform.childCount >= 22) {
			UpdateAchievementObjects ();
		} else {
			InitializeAchievementObjects ();
		}
	}

	/// <summary>
	/// Objects are added in index order, so achiObjects[i] always matches achievement i in
	/// UpdateAchievementObjects.
	/// </summary>
	private void InitializeAchievementObjects() {
		for(int i = 0; i < 22; i++) {
			// PlayGameXTimes uses the slider prefab. It is the only achievement with a progress
			// count.
			if(i == (int)Achievement.Id.PlayGameXTimes) {
				var go = Instantiate(achiSpecPrefab, transform.position, Quaternion.identity);
				SetAchievementObject(go, i, true);
				go.transform.SetParent(scrollRectContentTransform, false);
				achiObjects.Add(go);				
			} else {
				var go = Instantiate (achiPrefab, transform.position, Quaternion.identity);				
				SetAchievementObject(go, i, false);
				go.transform.SetParent (scrollRectContentTransform, false);
				achiObjects.Add (go);
			}
		}
	}

	private void UpdateAchievementObjects() {
		for(int i = 0; i < achiObjects.Count; i++) {
			if(i == (int)Achievement.Id.PlayGameXTimes) {
				SetAchievementObject(achiObjects[i], i , true);
			} else {
				SetAchievementObject(achiObjects[i], i, false);
			}
		}
	}


	/// <summary>
	/// The slider version reads its progress from the PlayGameXTimes achievement. The button
	/// version is only clickable once the achievement is confirmed. Both use the faded icon until
	/// confirmation.
	/// </summary>
	private void SetAchievementObject(GameObject achiObject, int index, bool special) {
		if (special) {
			AchievementWithSliderUI sliderUI = achiObject.GetComponent<AchievementWithSliderUI> ();
						
			sliderUI.txtName.text = GameLogic.Instance.achiMng.Achievements [index].achievementName;
			sliderUI.txtDescription.text = GameLogic.Instance.achiMng.Achievements [index].achievementDescription;
			sliderUI.sliProgress.value = GameLogic.Instance.achiMng.Achievements [(int)Achievement.Id.PlayGameXTimes].Count;
			sliderUI.txtProgress.text = string.Format ("{0} / {1}", GameLogic.Instance.achiMng.Achievements [(int)Achievement.Id.PlayGameXTimes].Count, GameLogic.Instance.achiMng.Achievements [(int)Achievement.Id.PlayGameXTimes].TargetValue); 

			if (GameLogic.Instance.achiMng.Achievements [index].Confirmed) {
				sliderUI.imgIcon.sprite = GameLogic.Instance.achiMng.Achievements [index].icon;
			} else {
				sliderUI.imgIcon.sprite = GameLogic.Instance.achiMng.Achievements [index].fadedIcon;
			}
		} else {
			AchievementWithButtonUI buttonUI = achiObject.GetComponent<AchievementWithButtonUI> ();		
			
			buttonUI.txtName.text = GameLogic.Instance.achiMng.Achievements [index].achievementName;
			buttonUI.txtDescription.text = GameLogic.Instance.achiMng.Achievements [index].achievementDescription;

			if (GameLogic.Instance.achiMng.Achievements [index].Confirmed) {
				buttonUI.imgIcon.sprite = GameLogic.Instance.achiMng.Achievements [index].icon;
				buttonUI.btnStatus.interactable = true;

			} else {
				buttonUI.imgIcon.sprite = GameLogic.Instance.achiMng.Achievements [index].fadedIcon;
				buttonUI.btnStatus.interactable = false;

			}
		}
	}
	#endregion

	#region Start Screen

	/// <summary>
	/// Resets game state first, then fades the menu out and starts the game.
	/// </summary>
	public void FadeMainMenu() {
		GameLogic.Instance.ResetAllVariables ();
		StartCoroutine(Fade());
	}

	/// <summary>
	/// Lowers alpha by 0.053 every 0.016 scaled seconds until it drops below zero, which takes 20
	/// steps, about a third of a second. The menu's children are reactivated and alpha restored, so
	/// the menu shows correctly when opened again.
	/// </summary>
	private IEnumerator Fade() {		
		float alpha = 1f;
		while(alpha >= 0) {
			mainMenuCanvasGroup.alpha = alpha;
			startSpeedPanelCanvasGroup.alpha = alpha;
			yield return new WaitForSeconds(0.016f);
			alpha -= 0.053f;
		}
		pnlSetStartSpeed.SetActive (false);
		pnlMainMenu.SetActive (false);
		for (int i = 0; i < pnlMainMenu.transform.childCount; i++) {
			pnlMainMenu.transform.GetChild(i).gameObject.SetActive(true);
		}
		mainMenuCanvasGroup.alpha = 1f;
		startSpeedPanelCanvasGroup.alpha = 1f;

		GameLogic.Instance.StartGame ();
		yield return null;
	}

	#endregion
}
