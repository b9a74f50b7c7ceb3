/*
 * Builds the game's object tree in code and wires it together. Prefabs are made under an inactive
 * holder, then the camera and background, the managers, the game logic with its player and
 * columns, and finally a canvas whose panels a chain of Build methods fills. Each builder creates
 * objects through SceneKit's helpers, writes the references straight into fields of GameLogic,
 * GameUI, Store and the other components, and hooks buttons to their methods. Some builders read
 * what an earlier one assigned, so the calls in Build keep a set order. Listener lambdas read
 * fields only when clicked, so they may name panels created later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static SceneKit;

/// <summary>
/// The game's scene in its plainest working form: what the Unity scene holds, built in code with blank
/// art, every inspector reference set and every button wired as the scene's listeners are.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Each platform mesh is 4.95 wide inside a 5.05 column step, which leaves a 0.1 gap between
    /// neighbouring platforms. The platforms sit half a step, 2.525, into their column.
    /// </summary>
    public const float PlatformWidth = 4.95f;
    public const float ColumnSpacing = 5.05f;

    /// <summary>
    /// Index i names the monster whose Monster.Id is (Monster.Id)i, whose ability is the i-th entry
    /// of BuildPrefabs' abilities and whose sidebar button ends up in abiButtons[i]. All of these
    /// orders must agree.
    /// </summary>
    static readonly string[] monsterNames = { "Rabbit", "Pig", "Dog", "Cow" };
    /// <summary>
    /// Build sets this first thing, and AchievementRow reads it without taking it as a parameter,
    /// so the row prefabs can only be made once Build has started.
    /// </summary>
    static Transform prefabs;

    public static void Build()
    {
        // Prefabs are assets, not scene objects: they wait under an inactive holder.
        prefabs = Inactive(Obj("Prefabs", null)).transform;

        // ---- Camera and background
        GameObject cameraObject = Obj("Main Camera", null, typeof(Camera), typeof(CameraShake));
        // Camera.main looks for this tag.
        cameraObject.tag = "MainCamera";
        // The same position is handed to GameLogic. The background collider below shares its x of
        // 17, so the camera starts centred on it.
        Vector3 startCameraPosition = new Vector3(17f, 1f, -16.56f);
        cameraObject.transform.position = startCameraPosition;

        // The background art, its collider and the game's HUD: shown only while a game runs.
        GameObject backgroundParent = Ui("backgroundParent", null, typeof(Canvas));
        BoxCollider backgroundCollider = Obj("backgroundCollider", backgroundParent.transform, typeof(BoxCollider)).GetComponent<BoxCollider>();
        // A 200 by 100 box centred at x 17 spans x -83 to 117, which covers the ten columns' reach
        // from -10.1 to 40.4.
        backgroundCollider.transform.position = new Vector3(17f, 0f, 0f);
        backgroundCollider.size = new Vector3(200f, 100f, 0.1f);
        // The two layers get different uvSpeed values: 0.02 for the background and 0.05, faster,
        // for the foreground.
        UVanimationScript backgroundAnimation = UvImage("backgroundAnimation", backgroundParent.transform, 0.02f);
        UVanimationScript foregroundAnimation = UvImage("foregroundAnimation", backgroundParent.transform, 0.05f);

        // ---- Managers
        GameObject managers = Obj("Managers", null);
        // The music plays through a source of its own. AudioMng and Profile share that source,
        // while AudioMng plays sounds through the AudioSource on its own object.
        AudioSource musicAS = Obj("musicAS", managers.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        musicAS.clip = new AudioClip("music");
        AudioMng audioMng = Obj("audioMng", managers.transform, typeof(AudioSource), typeof(AudioMng)).GetComponent<AudioMng>();
        audioMng.musicSource = musicAS;
        audioMng.soundSource = audioMng.GetComponent<AudioSource>();
        // The array is sized by Clip.Count and filled in enum order, so clips[(int)clip] in
        // AudioMng.Play finds a clip named for the value it was asked to play.
        audioMng.clips = new AudioClip[(int)AudioMng.Clip.Count];
        for (int i = 0; i < audioMng.clips.Length; i++)
            audioMng.clips[i] = new AudioClip(((AudioMng.Clip)i).ToString());
        AchievementMng achiMng = Obj("achiMng", managers.transform, typeof(AchievementMng)).GetComponent<AchievementMng>();
        // Achievements() yields its 22 entries in Achievement.Id order, which fits the 22-slot
        // arrays AchievementMng indexes by id.
        achiMng.Achievements = Achievements();
        Profile profile = Obj("profile", managers.transform, typeof(Profile)).GetComponent<Profile>();
        // The options slider built in BuildMainMenu writes this source's volume directly.
        profile.musicAS = musicAS;

        // ---- Game: the logic, the player and the columns (the background objects the menu switches off)
        GameObject game = Obj("Game", null);
        GameLogic logic = Obj("GameLogic", game.transform, typeof(Animator), typeof(GameLogic)).GetComponent<GameLogic>();
        logic.TimerAnimator = logic.GetComponent<Animator>();
        logic.startCameraPosition = startCameraPosition;
        logic.cameraObject = cameraObject;
        logic.backgroundAnimation = backgroundAnimation;
        logic.foregroundAnimation = foregroundAnimation;
        logic.audioMng = audioMng;
        logic.achiMng = achiMng;
        logic.profile = profile;
        logic.endlessEvents = new List<float> { 20f, 60f, 120f, 200f };
        // The monster pool is a root object, not a child of Game.
        logic.monsterPool = Obj("monsterPool", null);

        // BuildPlayer hands back the sheep's skin and belt renderers, so the UI and store builders
        // can attach materials and skins to them later.
        Player player = BuildPlayer(game.transform, prefabs, out SkinnedMeshRenderer sheepSkin, out SkinnedMeshRenderer sheepBelt);
        logic.player = player;

        logic.columnGrandParent = Obj("columnGrandParent", null);
        // The prefab column keeps its three platforms inactive. The ten scene columns below get
        // active ones.
        logic.columnPrefab = BuildColumn("columnPrefab", prefabs, false);
        for (int i = 0; i < 10; i++)
        {
            GameObject column = BuildColumn("Column", logic.columnGrandParent.transform, true);
            // Columns step 5.05 apart, starting two steps left of the origin: i 0 sits at x -10.1,
            // i 3 at 5.05 and i 9 at 35.35.
            column.transform.position = new Vector3((i - 2) * ColumnSpacing, 0f, 0f);
        }

        // Fills the logic's coin, scroll, trap, feedback, ability and monster prefab lists.
        // Everything lands under the inactive holder.
        BuildPrefabs(logic, prefabs);

        // ---- UI
        GameObject canvas = Ui("Canvas", null, typeof(Canvas), typeof(GameUI));
        GameUI ui = canvas.GetComponent<GameUI>();
        logic.gameUI = ui;
        ui.backgroundParent = backgroundParent;
        ui.backgroundCollider = backgroundCollider;
        // GameUI keeps this Material object, and the sheep's belt renderer is given the same one,
        // so the belt starts out drawn with what GameUI holds.
        ui.beltMat = new Material("beltMat");
        sheepBelt.material = ui.beltMat;
        ui.imgBackgroundColorOverlay = Img("imgBackgroundColorOverlay", backgroundParent.transform);
        // The broken background is a child of the canvas rather than of backgroundParent, and it
        // starts hidden.
        player.BrokenBackground = Inactive(Img("BrokenBackground", canvas.transform).gameObject);
        // BuildHud parents the HUD to ui.backgroundParent, so that field has to be assigned, as it
        // is above, before this call.
        BuildHud(ui, logic);
        BuildEndLevel(ui);
        BuildMainMenu(ui, logic, profile);
        BuildGameOver(ui, logic);
        Store store = BuildStore(ui, canvas.transform, sheepSkin, sheepBelt);
        logic.store = store;
        // pnlSetStartSpeed exists only after BuildMainMenu has run, so this line cannot move above
        // it. GameLogic and the start-speed panel share one SpeedSelector.
        logic.spdsel = ui.pnlSetStartSpeed.GetComponent<SpeedSelector>();
        ui.backgroundOverlayObject = Inactive(Img("backgroundOverlayObject", canvas.transform).gameObject);
        BuildPauseMenu(ui, logic);
        // BuildPopups fills the darkFader, purchaseUI and infoUI fields of the Store that
        // BuildStore returned, so it has to follow it.
        BuildPopups(store, canvas.transform);
    }

    static UVanimationScript UvImage(string name, Transform parent, float speed)
    {
        GameObject g = Ui(name, parent, typeof(Image), typeof(UVanimationScript));
        g.GetComponent<Image>().material = new Material(name);
        // Only the x speed is set; y stays 0. Each image gets a new Material named after the
        // object.
        g.GetComponent<UVanimationScript>().uvSpeed = new Vector2(speed, 0f);
        return g.GetComponent<UVanimationScript>();
    }

    static GameObject Effect(string name, Transform prefabs)
    {
        // Every effect prefab carries a DestroyAfter component and sits under the prefab holder.
        return Obj(name, prefabs, typeof(DestroyAfter));
    }

    static Player BuildPlayer(Transform parent, Transform prefabs, out SkinnedMeshRenderer sheepSkin, out SkinnedMeshRenderer sheepBelt)
    {
        GameObject g = Obj("player", parent, typeof(Animator), typeof(Player));
        // The player starts at x 8.5, over the platforms of the column at x 5.05 (its meshes span
        // 5.1 to 10.05), and 5 units above the top lane's y of 3.
        g.transform.position = new Vector3(8.5f, 8f, 0f);
        Player player = g.GetComponent<Player>();
        player.playerAnimator = g.GetComponent<Animator>();
        GameObject model = Obj("sheepModel", g.transform, typeof(MakeSound));
        sheepSkin = Obj("sheepSkin", model.transform, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        sheepBelt = Obj("sheepBelt", model.transform, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        player.landEffect = Effect("landEffect", prefabs);
        player.shardsEffect = Effect("shardsEffect", prefabs);
        player.headBumpEffect = new[] { Effect("headBumpEffect1", prefabs), Effect("headBumpEffect2", prefabs) };
        player.headBumpMonsterHitEffect = Effect("headBumpMonsterHitEffect", prefabs);
        return player;
    }

    static GameObject BuildColumn(string name, Transform parent, bool platformsActive)
    {
        GameObject column = Obj(name, parent);
        column.tag = "Column";
        // Lanes are made top to bottom, so lane 0 is the top platform and lane 2 the bottom one.
        string[] lanes = { "platformTop", "platformMid", "platformBot" };
        for (int lane = 0; lane < 3; lane++)
        {
            GameObject p = Obj(lanes[lane], column.transform, typeof(Platform));
            // Lane 0, 1 and 2 get local y 3, 0 and -3, all at x 2.525, half a column step.
            p.transform.localPosition = new Vector3(ColumnSpacing * 0.5f, 3f - 3f * lane, 0f);
            Obj("platformMesh", p.transform, typeof(MeshRenderer)).transform.localScale = new Vector3(PlatformWidth, 0.5f, 2f);
            // Every platform gets its own hidden 3D score text 2 units above it, wired to the
            // platform's txt3DScore and scoreTextAnimator.
            GameObject text = Inactive(Obj("txt3DScore", p.transform, typeof(TextMeshPro), typeof(Animator), typeof(EndPlatformScoreAnim)));
            text.transform.localPosition = new Vector3(0f, 2f, 0f);
            Platform platform = p.GetComponent<Platform>();
            platform.txt3DScore = text.GetComponent<TextMeshPro>();
            platform.scoreTextAnimator = text.GetComponent<Animator>();
            // The flag toggles only the three platform objects; the column object itself stays
            // active.
            p.SetActive(platformsActive);
        }
        column.AddComponent<Column>();
        return column;
    }

    static GameObject Collectable(string name, Transform prefabs, Collectables.Id id)
    {
        // All pickups share this builder. The Collectables id decides, inside Interact, what
        // touching them does.
        GameObject g = Obj(name, prefabs, typeof(Collectables));
        g.GetComponent<Collectables>().abilityID = id;
        return g;
    }

    static void BuildPrefabs(GameLogic logic, Transform prefabs)
    {
        logic.coinPrefabs = new List<GameObject>
        {
            Collectable("coinSquare", prefabs, Collectables.Id.CoinSquare),
            Collectable("coinTriangle", prefabs, Collectables.Id.CoinTriangle),
            Collectable("coinCircle", prefabs, Collectables.Id.CoinCircle)
        };
        logic.scrollPrefab = Collectable("scrollPrefab", prefabs, Collectables.Id.Scroll);
        // Interact has no case for FireTrap. The Trap component added here gets the fire effect,
        // the burned-sheep material and the Burn clip.
        GameObject trap = Collectable("fireTrap", prefabs, Collectables.Id.FireTrap);
        Trap trapScript = trap.AddComponent<Trap>();
        trapScript.trapEffect = Effect("fireEffect", prefabs);
        // The fire effect prefab carries its own AudioSource together with PlaySoundOnEnable.
        trapScript.trapEffect.AddComponent<AudioSource>();
        trapScript.trapEffect.AddComponent<PlaySoundOnEnable>();
        trapScript.materialSkinChange = new Material("burnedSheep");
        trapScript.audioOnTrigger = AudioMng.Clip.Burn;
        logic.trapPrefabs = new[] { trap };

        // Clues are made in square, triangle, circle order, matching the feedback indices 0, 1 and
        // 2 that Collectables.CollectCoin passes. Each clue's text is fixed from the coin values
        // as they are when Build runs.
        int[] values = { logic.squareValue, logic.triangleValue, logic.circleValue };
        logic.feedbackPrefabs = new List<GameObject>();
        foreach (int value in values)
        {
            // A coin value of 10, for example, gives an object named feedbackClue10 whose text
            // reads +10.
            GameObject clue = Obj("feedbackClue" + value, prefabs, typeof(TextMeshPro));
            clue.GetComponent<TextMeshPro>().text = "+" + value;
            logic.feedbackPrefabs.Add(clue);
        }

        Collectables.Id[] abilities = { Collectables.Id.AbilityRabbit, Collectables.Id.AbilityPig, Collectables.Id.AbilityDog, Collectables.Id.AbilityCow };
        // Score values rise by 50 per monster: rabbit 100, pig 150, dog 200 and cow 250.
        int[] scores = { 100, 150, 200, 250 };
        logic.monsterPrefabs = new List<GameObject>();
        logic.abilityPrefabs = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            // Ability prefab i is the pickup that monster prefab i is defeatedBy, so
            // abilityPrefabs and monsterPrefabs line up by index.
            logic.abilityPrefabs.Add(Collectable("ability" + monsterNames[i], prefabs, abilities[i]));
            GameObject m = Obj("monster" + monsterNames[i], prefabs, typeof(Monster));
            GameObject model = Obj("model", m.transform, typeof(Animator));
            Monster monster = m.GetComponent<Monster>();
            // These three fields are set through SetField with their names given as strings, so a
            // rename of those Monster fields is not caught when compiling.
            SetField(monster, "hitEffect", Effect("hitEffect" + monsterNames[i], prefabs));
            SetField(monster, "puffEffect", Effect("puffEffect" + monsterNames[i], prefabs));
            SetField(monster, "rootTrans", model.transform);
            // The type and monsterOrder both take the loop index, so both follow monsterNames
            // order.
            monster.mType = (Monster.Id)i;
            monster.monsterOrder = i;
            monster.defeatedBy = abilities[i];
            monster.monsterName = monsterNames[i].ToUpper();
            monster.scoreValue = scores[i];
            // The name is lowercased in the text, so the rabbit's line asks to collect "the rabbit
            // ability".
            monster.collectInfo = string.Format("Collect the {0} ability on the platforms.", monsterNames[i].ToLower());
            // Keys count from 1: the rabbit's hint names key 1, the cow's key 4.
            monster.clickInfo = string.Format("Press its button (key {0}) when a {1} is ahead.", i + 1, monsterNames[i].ToLower());
            monster.abilitySprite = new Sprite("ability" + monsterNames[i]);
            monster.collectableSprite = new Sprite("collectable" + monsterNames[i]);
            monster.monsterImage = new Sprite("monster" + monsterNames[i]);
            logic.monsterPrefabs.Add(m);
        }
    }

    static void BuildHud(GameUI ui, GameLogic logic)
    {
        Transform canvas = ui.transform;
        // The HUD hangs under backgroundParent and reads it from GameUI, which Build has assigned
        // by now.
        GameObject hud = Ui("hud", ui.backgroundParent.transform);
        ui.countersPanelTrnsf = (RectTransform)Ui("countersPanel", hud.transform).transform;
        Transform counters = ui.countersPanelTrnsf;
        RectTransform scorePanel = (RectTransform)Ui("scorePanel", counters).transform;
        ui.txtScore = Txt("txtScore", scorePanel, "0");
        // The bubble keeps the score panel and its own RectTransform.
        GameObject bubble = Ui("bubble", counters, typeof(ScoreBubble));
        ui.bubble = bubble.GetComponent<ScoreBubble>();
        ui.bubble.txtPoints = Txt("txtPoints", bubble.transform);
        ui.bubble.scorePanelTransform = scorePanel;
        ui.bubble.rectTransform = (RectTransform)bubble.transform;
        ui.lifePanel = Ui("lifePanel", counters);
        // The four hearts are buttons with no click listener.
        for (int i = 0; i < 4; i++)
            Btn("heart" + (i + 1), ui.lifePanel.transform, null);
        ui.lvlTxtAndSeparatorPanel = Ui("lvlTxtAndSeparatorPanel", counters);
        ui.txtLevel = Txt("txtLevel", ui.lvlTxtAndSeparatorPanel.transform, "01");
        ui.timeSlider = Sli("timeSlider", counters, 0f, 1f, false);
        ui.txtTimer = Txt("txtTimer", counters, "00:35");
        ui.txtGameFeedback = Inactive(Txt("txtGameFeedback", hud.transform).gameObject).GetComponent<TextMeshProUGUI>();

        ui.buttonsPanelTrnsf = (RectTransform)Ui("buttonsPanel", hud.transform).transform;
        ui.sidebarTrnsf = (RectTransform)Ui("sidebar", ui.buttonsPanelTrnsf).transform;
        // The sidebar's pause button and the pause menu's resume button call the same TogglePause.
        Btn("btnPause", ui.sidebarTrnsf, logic.TogglePause);
        ui.abiButtons = new AbilityButton[4];
        // ids runs from cow to rabbit while the names read monsterNames[3 - i]. So i 0 builds the
        // cow button and stores it at abiButtons[3], and in the end abiButtons[k] holds monster
        // k's ability: 0 rabbit, 1 pig, 2 dog, 3 cow.
        Collectables.Id[] ids = { Collectables.Id.AbilityCow, Collectables.Id.AbilityDog, Collectables.Id.AbilityPig, Collectables.Id.AbilityRabbit };
        for (int i = 0; i < 4; i++)
        {
            // Filled from the bottom: the rabbit, unlocked first, is the last child.
            Button b = Btn("btnAbility" + monsterNames[3 - i], ui.sidebarTrnsf, null);
            AbilityButton ab = b.gameObject.AddComponent<AbilityButton>();
            ab.btnAbility = b;
            ab.storedAbilityID = ids[i];
            ab.imgFeedback = Inactive(Img("imgFeedback", b.transform).gameObject).GetComponent<Image>();
            // A click runs AbilityButton.OnClick. It attacks with the stored ability and the
            // collected charge, and clears the charge only if the attack succeeds.
            b.onClick.AddListener(ab.OnClick);
            ui.abiButtons[3 - i] = ab;
        }
        // The locks go on the pig, dog and cow buttons. Belts gives the yellow, orange and green
        // belts 2, 3 and 4 enemies unlocked, the counts that first include those monsters, and the
        // rabbit button has no lock.
        ui.imgYellowLockObject = Img("imgYellowLock", ui.abiButtons[1].transform).gameObject;
        ui.imgOrangeLockObject = Img("imgOrangeLock", ui.abiButtons[2].transform).gameObject;
        ui.imgGreenLockObject = Img("imgGreenLock", ui.abiButtons[3].transform).gameObject;

        // Combat sequence: tokens to repeat in the middle, the colour buttons sliding in from both sides.
        ui.sequenceSprites = new Sprite[4];
        ui.sequenceHighlightedSprites = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            // Sprite i is named after (Sequence.Id)i, and its highlighted twin has " done"
            // appended.
            ui.sequenceSprites[i] = new Sprite(((Sequence.Id)i).ToString());
            ui.sequenceHighlightedSprites[i] = new Sprite(((Sequence.Id)i) + " done");
        }
        ui.sequencePanel = Inactive(Ui("sequencePanel", hud.transform));
        // Eight tokens are made, each an Image with a Sequence component, under a panel that
        // starts hidden.
        ui.seqTokens = new Sequence[8];
        for (int i = 0; i < ui.seqTokens.Length; i++)
            ui.seqTokens[i] = Ui("seqToken" + (i + 1), ui.sequencePanel.transform, typeof(Image), typeof(Sequence)).GetComponent<Sequence>();
        ui.seqTimeSlider = Sli("seqTimeSlider", ui.sequencePanel.transform, 0f, 1f, false);
        ui.leftSeqRTransf = (RectTransform)Ui("leftSeq", ui.sequencePanel.transform).transform;
        // The two halves start 300 to either side of the panel's centre.
        ui.leftSeqRTransf.anchoredPosition = new Vector2(-300f, 0f);
        ui.rightSeqRTransf = (RectTransform)Ui("rightSeq", ui.sequencePanel.transform).transform;
        ui.rightSeqRTransf.anchoredPosition = new Vector2(300f, 0f);
        for (int i = 0; i < 4; i++)
        {
            // Sequence ids 0 and 1 go to the left half and 2 and 3 to the right. Each button's
            // Sequence carries its id and handles the click.
            Button b = Btn("btn" + (Sequence.Id)i, i < 2 ? ui.leftSeqRTransf : ui.rightSeqRTransf, null);
            Sequence s = b.gameObject.AddComponent<Sequence>();
            s.seqID = (Sequence.Id)i;
            b.onClick.AddListener(s.OnClick);
        }
    }

    static void BuildEndLevel(GameUI ui)
    {
        Transform canvas = ui.transform;
        // Every end-of-level panel starts inactive under this one parent.
        ui.mainEndLevelPanel = Inactive(Ui("mainEndLevelPanel", canvas));
        Transform main = ui.mainEndLevelPanel.transform;
        ui.levelCompletePanel = Inactive(Ui("levelCompletePanel", main));
        ui.txtLevelCompleted = Txt("txtLevelCompleted", ui.levelCompletePanel.transform);
        ui.bonusLifePanel = Inactive(Ui("bonusLifePanel", main));
        Txt("txtBonusLife", ui.bonusLifePanel.transform, "BONUS LIFE");
        ui.lifeGreen = new Sprite("lifeGreen");
        ui.lifeRed = new Sprite("lifeRed");
        // The bonus-life image starts with the green sprite; GameUI also keeps the red one.
        ui.lifeImage = Img("lifeImage", ui.bonusLifePanel.transform, ui.lifeGreen);
        ui.skillPanel = Inactive(Ui("skillPanel", main));
        Txt("txtSkillUnlocked", ui.skillPanel.transform, "NEW SKILL UNLOCKED");
        ui.skillImage = Img("skillImage", ui.skillPanel.transform);
        ui.detailedInfoPanel = Inactive(Ui("detailedInfoPanel", main));
        Transform info = ui.detailedInfoPanel.transform;
        ui.txtTutorialMonsterName = Txt("txtTutorialMonsterName", info);
        ui.txtTutorialAbilityCollection = Txt("txtTutorialAbilityCollection", info);
        ui.txtTutorialAbilityAction = Txt("txtTutorialAbilityAction", info);
        ui.abilitySprite = Img("abilitySprite", info);
        ui.abilityIcon = Img("abilityIcon", info);
        ui.monsterImage = Img("monsterImage", info);
        // Closing the detailed info goes through GameUI.DoneReadingDetailedInfo.
        Btn("btnDoneReading", info, ui.DoneReadingDetailedInfo);
        ui.nextLevelPanel = Inactive(Ui("nextLevelPanel", main));
        ui.txtNextLevelBubble = Txt("txtNextLevelBubble", ui.nextLevelPanel.transform);
        ui.txtSpeedIncrease = Txt("txtSpeedIncrease", ui.nextLevelPanel.transform, "SPEED UP!");
        ui.countdownPanel = Inactive(Ui("countdownPanel", main));
        ui.txtCountdown = Txt("txtCountdown", ui.countdownPanel.transform);
        ui.txtCountdownTransform = ui.txtCountdown.rectTransform;
        // The hint is a child of the countdown panel, so it can only be seen while that panel is
        // active as well.
        ui.pnlHint = Inactive(Ui("pnlHint", ui.countdownPanel.transform));
        Txt("txtHint", ui.pnlHint.transform, "Long jump (q) over wide holes!");
    }

    static void BuildMainMenu(GameUI ui, GameLogic logic, Profile profile)
    {
        Transform canvas = ui.transform;
        // The main menu and the start-speed panel are the two panels here with a CanvasGroup, and
        // GameUI gets each group.
        ui.pnlMainMenu = Ui("pnlMainMenu", canvas, typeof(CanvasGroup));
        ui.mainMenuCanvasGroup = ui.pnlMainMenu.GetComponent<CanvasGroup>();
        Transform menu = ui.pnlMainMenu.transform;
        Txt("txtTitle", menu, "SHEEP RUNNER");
        // ui.pnlSetStartSpeed is assigned further down in this method. The lambda reads it only on
        // click, when it is set.
        Btn("btnPlay", menu, () => ui.pnlSetStartSpeed.SetActive(true));
        // The belts screen opens with -1, while the belt buttons below pass their own index, 0 to
        // 6.
        Btn("btnBelts", menu, () => { ui.pnlBelts.SetActive(true); ui.OpenBeltScreen(-1); });
        Btn("btnAchievements", menu, () => { ui.pnlAchievements.SetActive(true); ui.OpenAchievementsScreen(); });
        Btn("btnHighscores", menu, () => { ui.pnlHighscores.SetActive(true); ui.SetHighscoreList(); });
        Btn("btnStore", menu, () => ui.pnlStore.SetActive(true));
        Btn("btnOptions", menu, () => { ui.pnlOptions.SetActive(true); ui.OpenSettings(); });
        GameObject gameCenter = Btn("btnGameCenter", menu, logic.OpenGameCenter).gameObject;
        gameCenter.AddComponent<ExistsOnAndroid>();
        gameCenter.AddComponent<ExistsOnWP8>();
        Btn("btnQuit", menu, logic.Quit).gameObject.AddComponent<ExistsOnIOS>();

        // Start speed and game mode
        ui.pnlSetStartSpeed = Ui("pnlSetStartSpeed", canvas, typeof(CanvasGroup), typeof(SpeedSelector));
        ui.startSpeedPanelCanvasGroup = ui.pnlSetStartSpeed.GetComponent<CanvasGroup>();
        SpeedSelector spdsel = ui.pnlSetStartSpeed.GetComponent<SpeedSelector>();
        Transform speed = ui.pnlSetStartSpeed.transform;
        spdsel.txtSpeed = Txt("txtSpeed", speed);
        spdsel.txtCategory = Txt("txtCategory", speed);
        spdsel.speedSlider = Sli("speedSlider", speed, 1f, 30f, true);
        // Both listeners ignore the value handed in; they call SpeedSelector's methods, which take
        // no argument.
        spdsel.speedSlider.onValueChanged.AddListener(v => spdsel.SetNewSpeedText());
        spdsel.speedSlider.onValueChanged.AddListener(v => spdsel.SetNewSpeedValue());
        // Both mode buttons turn the background objects on, set the mode (classic false, endless
        // true) and then fade the main menu.
        Btn("btnClassic", speed, () => { logic.SetBackgroundObjects(true); logic.SetGameMode(false); ui.FadeMainMenu(); });
        Btn("btnEndless", speed, () => { logic.SetBackgroundObjects(true); logic.SetGameMode(true); ui.FadeMainMenu(); });
        Close("btnCloseSpeed", ui.pnlSetStartSpeed);

        // Belts
        ui.pnlBelts = Ui("pnlBelts", canvas);
        Close("btnCloseBelts", ui.pnlBelts);
        ui.beltPanel = Ui("beltPanel", ui.pnlBelts.transform);
        Transform belt = ui.beltPanel.transform;
        ui.belts = Belts();
        ui.beltButtons = new Button[7];
        for (int i = 0; i < 7; i++)
        {
            // This takes a copy on each pass. A lambda over i itself would see the loop's final
            // value, 7, on every belt button.
            int index = i;
            ui.beltButtons[i] = Btn("btnBelt" + ui.belts[i].beltName, belt, () => ui.OpenBeltScreen(index));
            Img("imgEarned", ui.beltButtons[i].transform);
        }
        ui.txtBeltScreenChallengeName = Txt("txtBeltScreenChallengeName", belt);
        ui.beltProgressSlider = Sli("beltProgressSlider", belt, 0f, 1f, false);
        ui.txtBeltScreenChallengeProgress = Txt("txtBeltScreenChallengeProgress", ui.beltProgressSlider.transform);
        ui.blackBeltObject = Inactive(Txt("blackBeltObject", belt, "You are a master of the black belt.").gameObject);
        ui.largeAnimalIcons = new LargeIcon[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject holder = Ui("large" + monsterNames[i], belt);
            Img("img" + monsterNames[i], holder.transform);
            // Each monster gets a holder with its image and a text that also carries the
            // LargeIcon, whose iconId is the monster's index.
            ui.largeAnimalIcons[i] = Ui("txt" + monsterNames[i] + "Defeated", holder.transform, typeof(TextMeshProUGUI), typeof(LargeIcon)).GetComponent<LargeIcon>();
            ui.largeAnimalIcons[i].iconId = (Monster.Id)i;
        }
        ui.pnlBeltHelp = Ui("pnlBeltHelp", canvas);
        Txt("txtBeltHelp", ui.pnlBeltHelp.transform, "Defeat the monsters of the challenge to earn the next belt.");
        Close("btnCloseBeltHelp", ui.pnlBeltHelp);
        // The help button only opens pnlBeltHelp, which has its own close button.
        ui.beltHelpButtonObject = Btn("btnBeltHelp", belt, () => ui.pnlBeltHelp.SetActive(true)).gameObject;

        // Achievements
        ui.pnlAchievements = Ui("pnlAchievements", canvas);
        Close("btnCloseAchievements", ui.pnlAchievements);
        ui.scrollRectContentTransform = Ui("achievementsContent", ui.pnlAchievements.transform).transform;
        // Both row prefabs go under the inactive prefab holder through the static prefabs field.
        ui.achiPrefab = AchievementRow(false);
        ui.achiSpecPrefab = AchievementRow(true);

        // High scores
        ui.pnlHighscores = Ui("pnlHighscores", canvas);
        ui.txtHighScoreOneToFive = Txt("txtHighScoreOneToFive", ui.pnlHighscores.transform);
        ui.txtHighScoreSixToTen = Txt("txtHighScoreSixToTen", ui.pnlHighscores.transform);
        Close("btnCloseHighscores", ui.pnlHighscores);

        // Options: the sliders drive the volumes as the scene's bindings do.
        ui.pnlOptions = Ui("pnlOptions", canvas);
        Transform options = ui.pnlOptions.transform;
        ui.musicVolume = Sli("musicVolume", options, 0f, 1f, false);
        // Music volume follows the slider as it moves, through the source Profile shares with
        // AudioMng.
        ui.musicVolume.onValueChanged.AddListener(v => profile.musicAS.volume = v);
        ui.soundVolume = Sli("soundVolume", options, 0f, 1f, false);
        ui.tutorialToggle = Ui("tutorialToggle", options, typeof(Toggle)).GetComponent<Toggle>();
        // Apply calls GameUI.ApplySettings before it hides the panel.
        Btn("btnApply", options, () => { ui.ApplySettings(); ui.pnlOptions.SetActive(false); });
        Close("btnCloseOptions", ui.pnlOptions);
        // Profile gets the same two slider objects that GameUI holds.
        profile.musicSlider = ui.musicVolume;
        profile.SFXSlider = ui.soundVolume;

        // Tutorial
        ui.pnlTutorial = Ui("pnlTutorial", canvas, typeof(Tutorial));
        Tutorial tutorial = ui.pnlTutorial.GetComponent<Tutorial>();
        RectTransform view = (RectTransform)Ui("tutorialView", ui.pnlTutorial.transform).transform;
        // The view is exactly one page in size, 800 by 450.
        view.sizeDelta = new Vector2(800f, 450f);
        tutorial.pnlTutorialPagesParent = (RectTransform)Ui("pnlTutorialPagesParent", view).transform;
        string[] pages =
        {
            "Jump with space, long jump with q.",
            "Move left and right to change your speed.",
            "Collect coins and scrolls; scrolls unlock new skills.",
            "Collect abilities and press their button to defeat the monster ahead.",
            "Repeat the colours in combat for a score multiplier."
        };
        for (int i = 0; i < pages.Length; i++)
        {
            GameObject page = Ui("page" + (i + 1), tutorial.pnlTutorialPagesParent, typeof(LayoutElement));
            ((RectTransform)page.transform).sizeDelta = new Vector2(800f, 450f);
            // Laid out side by side, as the pages' layout group does.
            page.transform.localPosition = new Vector3(800f * i, 0f, 0f);
            Txt("txtPage" + (i + 1), page.transform, pages[i]);
        }
        tutorial.txtPage = Txt("txtPage", ui.pnlTutorial.transform);
        // The arrows act on pointer down, through Down, rather than on click.
        tutorial.btnLeft = Down("btnLeft", ui.pnlTutorial.transform, tutorial.btnLeft_OnPointerDown);
        tutorial.btnRight = Down("btnRight", ui.pnlTutorial.transform, tutorial.btnRight_OnPointerDown);
    }

    static GameObject AchievementRow(bool withSlider)
    {
        // The row is parented to the static prefabs holder, so Build must have set that field
        // first.
        GameObject row = Ui(withSlider ? "achiSpecPrefab" : "achiPrefab", prefabs);
        if (withSlider)
        {
            AchievementWithSliderUI s = row.AddComponent<AchievementWithSliderUI>();
            s.txtName = Txt("txtName", row.transform);
            s.txtDescription = Txt("txtDescription", row.transform);
            s.imgIcon = Img("imgIcon", row.transform);
            // The progress slider of the slider row runs from 0 to 25.
            s.sliProgress = Sli("sliProgress", row.transform, 0f, 25f, true);
            s.txtProgress = Txt("txtProgress", row.transform);
        }
        else
        {
            AchievementWithButtonUI b = row.AddComponent<AchievementWithButtonUI>();
            b.txtName = Txt("txtName", row.transform);
            b.txtDescription = Txt("txtDescription", row.transform);
            b.imgIcon = Img("imgIcon", row.transform);
            b.btnStatus = Btn("btnStatus", row.transform, null);
        }
        return row;
    }

    static void BuildGameOver(GameUI ui, GameLogic logic)
    {
        Transform canvas = ui.transform;
        // The buy-life offer starts hidden under the canvas, outside the game-over screens.
        ui.pnlBuyLife = Inactive(Ui("pnlBuyLife", canvas, typeof(BuyLifeUI)));
        ui.pnlBuyLife.GetComponent<BuyLifeUI>().txtCoinStatus = Txt("txtCoinStatus", ui.pnlBuyLife.transform);
        Txt("txtBuyLife", ui.pnlBuyLife.transform, "OUT OF LIVES! Continue for 10 coins?");
        // logic.store is read only when the button is pressed, so it may be assigned later by
        // Build.
        Down("btnBuyLife", ui.pnlBuyLife.transform, () => logic.store.btnBuyLife_OnPointerDown());
        // Declining hides the offer first and then calls GameOver.
        Btn("btnDeclineLife", ui.pnlBuyLife.transform, () => { ui.pnlBuyLife.SetActive(false); logic.GameOver(); });

        // The game-over screens share this parent, and each one starts inactive.
        ui.pnlGameOverScreens = Inactive(Ui("pnlGameOverScreens", canvas));
        Transform screens = ui.pnlGameOverScreens.transform;
        ui.pnlNewHighscore = Inactive(Ui("pnlNewHighscore", screens));
        Txt("txtNewHighscore", ui.pnlNewHighscore.transform, "NEW HIGH SCORE!");
        ui.txtNewHighScoreOneToFive = Txt("txtNewHighScoreOneToFive", ui.pnlNewHighscore.transform);
        ui.txtNewHighScoreSixToTen = Txt("txtNewHighScoreSixToTen", ui.pnlNewHighscore.transform);
        Next("btnNextHighscore", ui.pnlNewHighscore, ui);

        ui.pnlBeltEarned = Inactive(Ui("pnlBeltEarned", screens));
        ui.txtBeltEarned = Txt("txtBeltEarned", ui.pnlBeltEarned.transform);
        ui.newBeltImage = Img("newBeltImage", ui.pnlBeltEarned.transform);
        Next("btnNextBeltEarned", ui.pnlBeltEarned, ui);

        ui.pnlBeltChallengeProgress = Inactive(Ui("pnlBeltChallengeProgress", screens));
        ui.txtBeltChallengeName = Txt("txtBeltChallengeName", ui.pnlBeltChallengeProgress.transform);
        ui.txtBeltChallengeProgressValue = Txt("txtBeltChallengeProgressValue", ui.pnlBeltChallengeProgress.transform);
        ui.sliBeltChallengeProgress = Sli("sliBeltChallengeProgress", ui.pnlBeltChallengeProgress.transform, 0f, 1f, false);
        Next("btnNextBeltProgress", ui.pnlBeltChallengeProgress, ui);

        ui.pnlOmamoriEarned = Inactive(Ui("pnlOmamoriEarned", screens, typeof(PlaySoundOnActivate)));
        // The reward screen's PlaySoundOnActivate is set to the coin clip.
        ui.pnlOmamoriEarned.GetComponent<PlaySoundOnActivate>().clip = AudioMng.Clip.CollectCoin;
        Txt("txtOmamoriEarned", ui.pnlOmamoriEarned.transform, "REWARD: +1 omamori, +1 coin");
        Next("btnNextReward", ui.pnlOmamoriEarned, ui);

        ui.pnlGameOver = Inactive(Ui("pnlGameOver", screens));
        Txt("txtGameOver", ui.pnlGameOver.transform, "GAME OVER");
        Btn("btnRestart", ui.pnlGameOver.transform, logic.Restart);
        Btn("btnMenu", ui.pnlGameOver.transform, logic.ExitToMenu);

        // The achievement popup sits directly on the canvas, outside the game-over screens, and
        // its button moves on to the next achievement.
        ui.pnlAchievementEarned = Inactive(Ui("pnlAchievementEarned", canvas));
        ui.txtAchievementEarned = Txt("txtAchievementEarned", ui.pnlAchievementEarned.transform);
        ui.imgAchievementEarned = Img("imgAchievementEarned", ui.pnlAchievementEarned.transform);
        Btn("btnNextAchievement", ui.pnlAchievementEarned.transform, ui.ShowNextAchievement);
    }

    /// <summary>A game-over screen's button: the screen closes and the next one opens.</summary>
    static void Next(string name, GameObject panel, GameUI ui)
    {
        // Capturing panel lets one helper serve every screen: each button hides its own panel
        // before GameUI picks the next one.
        Btn(name, panel.transform, () => { panel.SetActive(false); ui.ShowNextGameOverScreen(); });
    }

    static void BuildPauseMenu(GameUI ui, GameLogic logic)
    {
        // Unlike the end-of-level and game-over panels, the pause menu is not wrapped in Inactive.
        ui.pnlPauseMenu = Ui("pnlPauseMenu", ui.transform);
        Txt("txtPaused", ui.pnlPauseMenu.transform, "PAUSED");
        // Restart and exit are the same GameLogic methods the game-over screen's buttons call.
        Btn("btnResume", ui.pnlPauseMenu.transform, logic.TogglePause);
        Btn("btnPauseRestart", ui.pnlPauseMenu.transform, logic.Restart);
        Btn("btnExitToMenu", ui.pnlPauseMenu.transform, logic.ExitToMenu);
        Btn("btnPauseQuit", ui.pnlPauseMenu.transform, logic.Quit);
    }

    static Store BuildStore(GameUI ui, Transform canvas, SkinnedMeshRenderer sheepSkin, SkinnedMeshRenderer sheepBelt)
    {
        ui.pnlStore = Ui("pnlStore", canvas, typeof(Store));
        Store store = ui.pnlStore.GetComponent<Store>();
        Transform t = ui.pnlStore.transform;
        store.txtTitle = Txt("txtTitle", t, "PACKAGES");
        store.txtCoins = Txt("txtCoins", t);
        store.txtOmamori = Txt("txtOmamori", t);
        Txt("txtConversion", t, "Convert omamori to coins:");
        store.txtConversionOmamori = Txt("txtConversionOmamori", t);
        store.txtConversionCoins = Txt("txtConversionCoins", t);
        // The three tab buttons act on pointer down.
        store.btnPackages = Down("btnPackages", t, store.evTrigPackages_OnPointerDown);
        store.btnAdvertisement = Down("btnAdvertisement", t, store.evTrigAds_OnPointerDown);
        store.btnSkins = Down("btnSkins", t, store.evTrigSkins_OnPointerDown);
        Close("btnCloseStore", ui.pnlStore);

        // Coin packs: two for money, one converting omamori.
        store.packages = Ui("packages", t, typeof(PackagesUI));
        PackagesUI packs = store.packages.GetComponent<PackagesUI>();
        // package1 and package2 cost money: 100 coins at 0.99 and 550 coins at 4.99. package3
        // converts omamori, so its value and price are 0.
        packs.package1 = CoinPack("coinPack100", store.packages.transform, packs, true, 100, 0.99f);
        packs.package2 = CoinPack("coinPack550", store.packages.transform, packs, true, 550, 4.99f);
        packs.package3 = CoinPack("coinPackOmamori", store.packages.transform, packs, false, 0, 0f);
        // The price labels are fixed text and are not built from moneyPrice.
        packs.price1 = Txt("price1", packs.package1.transform, "0.99€");
        packs.price2 = Txt("price2", packs.package2.transform, "4.99€");
        packs.price3 = Txt("price3", packs.package3.transform, "10 omamori");

        GameObject ads = Ui("advertisementUI", t, typeof(AdvertisementUI));
        store.advertisementUI = ads.GetComponent<AdvertisementUI>();
        Txt("txtWatchAd", ads.transform, "Watch an ad for an omamori.");
        Btn("btnWatchAd", ads.transform, store.advertisementUI.btnWatchAd_OnClick);
        store.advertisementUI.btnRemoveAdsObject = Btn("btnRemoveAds", ads.transform, store.advertisementUI.btnRemoveAds_OnClick).gameObject;
        Txt("txtRemoveAds", store.advertisementUI.btnRemoveAdsObject.transform, "Remove ads for 50 coins");

        GameObject skins = Ui("skinsUI", t, typeof(SkinsUI));
        store.skinsUI = skins.GetComponent<SkinsUI>();
        store.skinsUI.sheepSkin = sheepSkin;
        store.skinsUI.sheepBelt = sheepBelt;
        store.skinsUI.burnedSheepMaterial = new Material("burnedSheep");
        GameObject scroll = Ui("skinsScrollRect", skins.transform, typeof(ScrollRect));
        // Scrolling the skins list reports its position to SkinsUI's scroll handler.
        scroll.GetComponent<ScrollRect>().onValueChanged.AddListener(store.skinsUI.scrollRect_OnValueChanged);
        string[] skinNames = { "Wool", "Night", "Snow", "Meadow", "Sunset", "Ocean", "Gold" };
        // prices[i] belongs to skinNames[i], so Wool is free and Gold costs 500.
        int[] prices = { 0, 100, 100, 200, 200, 300, 500 };
        for (int i = 0; i < skinNames.Length; i++)
        {
            GameObject g = Ui("skin" + skinNames[i], scroll.transform, typeof(SkinPackUI));
            SkinPackUI s = g.GetComponent<SkinPackUI>();
            s.skinMat = new Material("skin" + skinNames[i]);
            s.price = prices[i];
            s.txtUnlock = Txt("txtUnlock", g.transform, "UNLOCK");
            s.txtUnlocked = Txt("txtUnlocked", g.transform, "UNLOCKED");
            s.txtSelected = Txt("txtSelected", g.transform, "SELECTED");
            s.txtPrice = Txt("txtPrice", g.transform);
            s.imgCheckmark = Img("imgCheckmark", g.transform);
            s.imgDarkFader = Img("imgDarkFader", g.transform);
            // Skins join sheepSkinsList in this order, Wool first.
            store.skinsUI.sheepSkinsList.Add(s);
        }
        store.skinsUI.imgArrowLeftObject = Img("imgArrowLeft", skins.transform).gameObject;
        store.skinsUI.imgArrowRightObject = Img("imgArrowRight", skins.transform).gameObject;
        return store;
    }

    static CoinPackUI CoinPack(string name, Transform parent, PackagesUI packs, bool money, int value, float price)
    {
        GameObject g = Ui(name, parent, typeof(CoinPackUI));
        CoinPackUI pack = g.GetComponent<CoinPackUI>();
        pack.storeContainer = packs;
        pack.costsRealMoney = money;
        pack.packValue = value;
        pack.moneyPrice = price;
        // No store service answers here, so only the omamori pack is known to be available.
        pack.productAvailable = !money;
        pack.shade = Img("shade", g.transform).gameObject;
        pack.shade.AddComponent<OnActivateGrow>();
        Txt("txtPack", g.transform, money ? value + " coins" : "coins for omamori");
        return pack;
    }

    static void BuildPopups(Store store, Transform canvas)
    {
        // The dark fader starts hidden, while the purchase and info popups are not wrapped in
        // Inactive.
        store.darkFader = Inactive(Img("darkFader", canvas).gameObject);
        GameObject purchase = Ui("purchaseUI", canvas, typeof(PurchaseUI), typeof(OnActivateGrow));
        store.purchaseUI = purchase.GetComponent<PurchaseUI>();
        store.purchaseUI.txtInfo = Txt("txtInfo", purchase.transform);
        store.purchaseUI.txtCost = Txt("txtCost", purchase.transform);
        store.purchaseUI.imgCoin = Img("imgCoin", purchase.transform);
        store.purchaseUI.imgOmamori = Img("imgOmamori", purchase.transform);
        // Confirm and cancel go to PurchaseUI's own handlers.
        Btn("btnConfirm", purchase.transform, store.purchaseUI.btnConfirm_OnClick);
        Btn("btnCancel", purchase.transform, store.purchaseUI.btnCancel_OnClick);
        GameObject info = Ui("infoUI", canvas, typeof(InfoUI), typeof(OnActivateGrow));
        store.infoUI = info.GetComponent<InfoUI>();
        store.infoUI.txtInfo = Txt("txtInfo", info.transform);
        // The info popup's OK button closes it through Close.
        Close("btnOk", info);
    }

    static List<Achievement> Achievements()
    {
        // Row i becomes Achievement.Id i, so the rows must follow the enum's order. Each row holds
        // a name, a description and a TargetValue. The belt rows' targets, yellow 1 up to black 6,
        // equal those belts' indices in Belts.
        object[,] data =
        {
            { "Feet on the ground", "Reach level 10 without a long jump.", 10 },
            { "Untouchable", "Reach level 10 without losing a life.", 10 },
            { "Rabbit hunter", "Reach level 20 defeating only rabbits.", 10 },
            { "Pig wrestler", "Reach level 20 defeating only pigs.", 10 },
            { "Dog tamer", "Reach level 20 defeating only dogs.", 10 },
            { "Cow tipper", "Reach level 20 defeating only cows.", 10 },
            { "Green guard", "With the green belt, let no monster pass up to level 15.", 0 },
            { "Black guard", "With the black belt, let no monster pass up to level 20.", 0 },
            { "Quick nap", "Lose before level 3.", 3 },
            { "Top of the hill", "Reach level 30.", 30 },
            { "Regular", "Play 25 games.", 25 },
            { "Scorer", "Score 1.000 points.", 1000 },
            { "High scorer", "Score 5.000 points.", 5000 },
            { "Champion", "Score 10.000 points.", 10000 },
            { "Green belt", "Earn the green belt.", 3 },
            { "Black belt", "Earn the black belt.", 6 },
            { "Combo", "Score an 8x multiplier.", 8 },
            { "Yellow belt", "Earn the yellow belt.", 1 },
            { "Orange belt", "Earn the orange belt.", 2 },
            { "Blue belt", "Earn the blue belt.", 4 },
            { "Brown belt", "Earn the brown belt.", 5 },
            { "Brown guard", "With the brown belt, let no monster pass up to level 20.", 0 }
        };
        List<Achievement> list = new List<Achievement>();
        // GetLength(0) is the row count, 22.
        for (int i = 0; i < data.GetLength(0); i++)
        {
            // Icons are named by index: entry 3, for example, gets achievement3 and achievement3
            // faded.
            list.Add(new Achievement
            {
                achievementID = (Achievement.Id)i,
                achievementName = (string)data[i, 0],
                achievementDescription = (string)data[i, 1],
                TargetValue = (int)data[i, 2],
                icon = new Sprite("achievement" + i),
                fadedIcon = new Sprite("achievement" + i + " faded")
            });
        }
        return list;
    }

    static Belt[] Belts()
    {
        string[] names = { "WHITE", "YELLOW", "ORANGE", "GREEN", "BLUE", "BROWN", "BLACK" };
        // Colours follow names index for index, from white to black.
        Color[] colors = { Color.white, new Color(1f, 0.9f, 0f), new Color(1f, 0.5f, 0f), new Color(0f, 0.7f, 0f), new Color(0f, 0.3f, 1f), new Color(0.5f, 0.3f, 0.1f), new Color(0f, 0f, 0f) };
        // Each row pairs with monsterIds: rabbits, pigs, dogs and cows to defeat. The non-zero
        // entries per row go 1, 2, 3 and then 4 from green on, the same as enemies.
        int[][] totals =
        {
            new[] { 5, 0, 0, 0 }, new[] { 10, 5, 0, 0 }, new[] { 10, 10, 5, 0 }, new[] { 15, 10, 10, 5 },
            new[] { 20, 15, 10, 10 }, new[] { 25, 20, 15, 15 }, new[] { 30, 25, 20, 20 }
        };
        // enemiesUnlocked climbs by one from white to green and then stays at 4.
        int[] enemies = { 1, 2, 3, 4, 4, 4, 4 };
        Belt[] belts = new Belt[7];
        for (int i = 0; i < 7; i++)
        {
            // Every belt gets its own monsterIds array with the same four ids in the same order.
            belts[i] = new Belt
            {
                beltName = names[i],
                beltColor = colors[i],
                largeBeltSprite = new Sprite(names[i].ToLower() + "Belt"),
                enemiesUnlocked = enemies[i],
                beltChallenge = new BeltChallenge
                {
                    monsterIds = new[] { Monster.Id.Rabbit, Monster.Id.Pig, Monster.Id.Dog, Monster.Id.Cow },
                    totalToDefeat = totals[i]
                }
            };
        }
        return belts;
    }
}
