/*
 * Drives the game without a player at the keyboard, turning typed commands into input and
 * rendering the visible state as text. Start resets the shared clock, input, ads and prefs,
 * registers both scene builders and loads one. From then on every step of game time goes through
 * Frame, which advances the engine by one sixtieth of a second and then plays the animation events
 * in Clips. Execute maps one command line to key presses, axis holds, clicks, value sets, drags or
 * reflected method calls, and most of its branches end by running at least one frame so the effect
 * shows. State lives in static fields across calls, so Start must run before anything else and
 * again to begin afresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Does the host's part: loads a scene, runs frames at 60 a second of game time, fires the animation
/// events that the clips would, and turns typed commands into input, clicks and waits.
/// </summary>
public static class Host
{
    /// <summary>
    /// Seconds of game time per frame; Wait divides by this to count frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;
    /// <summary>
    /// Set by the quit command or the application's quitting event; Wait stops early and the
    /// reading loop ends once it is true.
    /// </summary>
    public static bool Quit;

    /// <summary>
    /// Game time at which each component's simulated clip was first seen; After adds and removes
    /// entries, and Clips drops those whose objects are destroyed or inactive.
    /// </summary>
    static Dictionary<Component, float> clipStarted = new Dictionary<Component, float>();
    /// <summary>
    /// Game time before which no further footstep sounds, keeping steps 0.3 s apart.
    /// </summary>
    static float nextFootStep;
    /// <summary>
    /// Step counter; foot++ % 2 + 1 alternates the footstep argument 1, 2, 1, 2. Start does not
    /// reset it.
    /// </summary>
    static int foot;

    public const string Help =
        "Commands, one a line:\n" +
        "  space | q | p | r | escape | enter | 1 | 2 | 3 | 4   press that key for one frame\n" +
        "  left [S] | right [S]     hold the horizontal axis for S seconds (0.5)\n" +
        "  tap                      press the mouse button for one frame\n" +
        "  click NAME               click the button or click handler of that name\n" +
        "  set NAME VALUE           set a slider (number), toggle (on/off) or scroll view (0..1)\n" +
        "  drag NAME left|right     begin a drag on that object\n" +
        "  event NAME METHOD [INT]  fire an animation event on that object\n" +
        "  wait S                   let S seconds of game time pass\n" +
        "  screen                   print what is on the screen\n" +
        "  quit                     end the program";

    /// <summary>
    /// Execute checks these words before its switch, so a key word never reaches the other
    /// commands.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        { "space", KeyCode.Space }, { "q", KeyCode.Q }, { "p", KeyCode.P }, { "r", KeyCode.R },
        { "escape", KeyCode.Escape }, { "enter", KeyCode.Return },
        { "1", KeyCode.Alpha1 }, { "2", KeyCode.Alpha2 }, { "3", KeyCode.Alpha3 }, { "4", KeyCode.Alpha4 }
    };

    /// <summary>Starts the player afresh with the named scene and runs its first frame.</summary>
    public static void Start(string scene = "Game")
    {
        // Clears static state so a new Start does not inherit time, held input, ad state or saved
        // preferences from the previous run.
        Time.Reset();
        Input.Reset();
        Advertisement.Reset();
        PlayerPrefs.Reset();
        Quit = false;
        clipStarted.Clear();
        nextFootStep = 0f;
        // Removing before adding keeps exactly one OnQuit subscription, however many times Start
        // runs.
        Application.quitting -= OnQuit;
        Application.quitting += OnQuit;
        Engine.RegisterScene("Game", GameScene.Build);
        Engine.RegisterScene("Splash", BuildSplash);
        Engine.LoadScene(scene);
        // Runs one frame so the loaded scene has updated once before the first command arrives.
        Frame();
    }

    static void OnQuit()
    {
        Quit = true;
    }

    /// <summary>A splash screen that loads the game after its delay; escape leaves.</summary>
    static void BuildSplash()
    {
        // The fields are set by reflection, as the inspector would set them: wait 3 seconds, then
        // load Game.
        GameObject splash = new GameObject("splash", typeof(LoadSceneAfter), typeof(ExitOnEscape));
        SceneKit.SetField(splash.GetComponent<LoadSceneAfter>(), "sceneNameToLoad", "Game");
        SceneKit.SetField(splash.GetComponent<LoadSceneAfter>(), "timeToWaitBeforeLoad", 3f);
    }

    public static void Frame()
    {
        Engine.Frame(FrameTime);
        // Runs after the engine frame so it sees the animator flags and player state that this
        // frame's updates left.
        Clips();
    }

    public static void Wait(float seconds)
    {
        // Rounds up so a partial frame counts as a whole one, and subtracts 0.001 so float error
        // on an exact multiple adds no extra frame: 0.5 s gives 30 frames, 0.51 s gives 31, and
        // zero or negative gives none.
        int frames = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
        for (int i = 0; i < frames && !Quit; i++)
            Frame();
    }

    /// <summary>
    /// The animation events the clips fire: the 3D score text hides when its clip ends, a monster's death
    /// clip ends a second after it starts, and the run clip steps while the sheep walks.
    /// </summary>
    static void Clips()
    {
        // Each active score text hides one second of game time after it is first seen.
        foreach (EndPlatformScoreAnim text in UnityEngine.Object.FindObjectsOfType<EndPlatformScoreAnim>())
            After(text, 1f, text.HideGameObject);
        foreach (Monster monster in UnityEngine.Object.FindObjectsOfType<Monster>())
        {
            // Stands in for the death clip: one second after Die is first seen set, the flag is
            // cleared and AnimationEnded runs, as the clip's end event would.
            Animator animator = monster.GetComponentInChildren<Animator>();
            if (animator.GetBool("Die"))
                After(monster, 1f, () => { animator.SetBool("Die", false); monster.AnimationEnded(); });
        }
        // Keys are copied first because removing entries while enumerating the dictionary itself
        // would throw; the Unity bool test is false for destroyed components.
        foreach (Component c in clipStarted.Keys.ToArray())
        {
            if (!c || !c.gameObject.activeInHierarchy)
                clipStarted.Remove(c);
        }
        GameLogic logic = UnityEngine.Object.FindObjectOfType<GameLogic>();
        // Footsteps sound only while the sheep walks with its animator enabled, at most one every
        // 0.3 s.
        if (logic && logic.player.PlayerState == Player.State.Walking && logic.player.playerAnimator.enabled && Time.time >= nextFootStep)
        {
            nextFootStep = Time.time + 0.3f;
            logic.player.GetComponentInChildren<MakeSound>().MakeFootStep(foot++ % 2 + 1);
        }
    }

    /// <summary>
    /// The first call for a component records the time and returns; later calls fire once the span
    /// has passed. For example, seen at t = 2.0 with span 1, it fires on the first frame at t ≥
    /// 3.0, and the entry is removed, so a component that still qualifies starts a fresh timer on
    /// the next frame.
    /// </summary>
    static void After(Component c, float seconds, Action ended)
    {
        float start;
        if (!clipStarted.TryGetValue(c, out start))
            clipStarted[c] = Time.time;
        else if (Time.time - start >= seconds)
        {
            clipStarted.Remove(c);
            ended();
        }
    }

    /// <summary>An object by name, active ones first.</summary>
    public static GameObject Find(string name)
    {
        // Names must match exactly; an inactive match is returned only when no active one exists,
        // and the result is null when there is none.
        GameObject[] all = Engine.AllObjects().Where(g => g.name == name).ToArray();
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
    }

    /// <summary>Carries out one typed command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        // Runs of spaces collapse. Only the command word is lowercased, so object and method names
        // stay case-sensitive.
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return string.Empty;
        string cmd = w[0].ToLowerInvariant();
        KeyCode key;
        if (keys.TryGetValue(cmd, out key))
        {
            Input.PressKey(key);
            Frame();
            return string.Empty;
        }
        switch (cmd)
        {
            case "left":
            case "right":
                // The axis is held for the whole wait (0.5 s, 30 frames, by default) and then
                // released.
                Input.SetAxis("Horizontal", cmd == "left" ? -1f : 1f);
                Wait(w.Length > 1 ? Number(w[1]) : 0.5f);
                Input.SetAxis("Horizontal", 0f);
                return string.Empty;
            case "tap":
                Input.Click();
                Frame();
                return string.Empty;
            case "wait":
                Wait(w.Length > 1 ? Number(w[1]) : 1f);
                return string.Empty;
            case "screen":
                return Screen();
            case "quit":
                Quit = true;
                return string.Empty;
            case "help":
                return Help;
        }
        // Every command below needs a NAME as its second word.
        if (w.Length < 2)
            return "Unknown command. " + Help;
        GameObject target = Find(w[1]);
        // An object that exists but is inactive is reported as absent.
        if (target == null || !target.activeInHierarchy)
            return "Nothing named " + w[1] + " is on the screen.";
        switch (cmd)
        {
            case "click":
                // The button's onClick runs only while it is interactable, but click handlers such
                // as the pointer-down triggers run regardless. A disabled button that has a
                // handler therefore still fires that handler, and only one with neither is
                // refused.
                Button button = target.GetComponent<Button>();
                IPointerClickHandler[] handlers = target.GetComponents<IPointerClickHandler>();
                if (button == null && handlers.Length == 0)
                    return w[1] + " can't be clicked.";
                if (button != null && !button.interactable && handlers.Length == 0)
                    return w[1] + " is not interactable.";
                if (button != null && button.interactable)
                    button.onClick.Invoke();
                foreach (IPointerClickHandler h in handlers)
                    h.OnPointerClick(new PointerEventData());
                break;
            case "set":
                if (w.Length < 3)
                    return "set NAME VALUE";
                // Checked in order: a slider takes a number, a toggle is on for "on", "true" or
                // "1" and off otherwise, and a scroll view gets a horizontal position with
                // vertical 0.
                if (target.GetComponent<Slider>() != null)
                    target.GetComponent<Slider>().value = Number(w[2]);
                else if (target.GetComponent<Toggle>() != null)
                    target.GetComponent<Toggle>().isOn = w[2] == "on" || w[2] == "true" || w[2] == "1";
                else if (target.GetComponent<ScrollRect>() != null)
                    target.GetComponent<ScrollRect>().normalizedPosition = new Vector2(Number(w[2]), 0f);
                else
                    return w[1] + " can't be set.";
                break;
            case "drag":
                foreach (IBeginDragHandler h in target.GetComponents<IBeginDragHandler>())
                    h.OnBeginDrag(new PointerEventData { delta = new Vector2(w.Length > 2 && w[2] == "right" ? 50f : -50f, 0f) });
                break;
            case "event":
                if (w.Length < 3)
                    return "event NAME METHOD [INT]";
                foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                {
                    // GetMethod by name alone finds public methods only. Every behaviour on the
                    // object that has the method gets called, with the int argument (default 0)
                    // for one-parameter methods and no arguments otherwise.
                    MethodInfo m = mb.GetType().GetMethod(w[2]);
                    if (m != null)
                        m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { w.Length > 3 ? int.Parse(w[3]) : 0 } : null);
                }
                break;
            default:
                return "Unknown command. " + Help;
        }
        // Click, set, drag and event all end with one frame, so their results are visible to the
        // next screen.
        Frame();
        return string.Empty;
    }

    static float Number(string s)
    {
        // Invariant culture makes "0.5" parse the same under any system locale; text that is not a
        // number throws out of Execute.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>The active panels' texts, buttons, sliders and toggles, then the world in front of the sheep.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        // Only parentless canvases are walked, and Describe recurses into their children.
        foreach (GameObject root in Engine.AllObjects().Where(g => g.transform.parent == null && g.GetComponent<Canvas>() != null))
            Describe(root, 0, sb);
        GameLogic logic = UnityEngine.Object.FindObjectOfType<GameLogic>();
        // The world rows are left out while the game is in its Wait state.
        if (logic && logic.GetGameState != GameLogic.GameState.Wait)
            World(logic, sb);
        return sb.ToString().TrimEnd();
    }

    static void Describe(GameObject g, int depth, StringBuilder sb)
    {
        // Checks activeSelf because the recursion already stops at inactive ancestors. A page slid
        // out of view is skipped together with its children.
        if (!g.activeSelf || OutOfView(g))
            return;
        List<string> parts = new List<string>();
        TMP_Text tmp = g.GetComponent<TMP_Text>();
        // Strips rich-text tags, trims, and joins lines with " / ", so "<b>Best</b>\n 12" prints
        // as "Best / 12".
        if (tmp != null && tmp.text.Length > 0)
            parts.Add(g.name + ": " + Regex.Replace(Regex.Replace(tmp.text, "<[^>]*>", string.Empty).Trim(), " *\n *", " / "));
        Button button = g.GetComponent<Button>();
        if (button != null)
            parts.Add("[" + g.name + "]" + (button.interactable ? string.Empty : " (disabled)"));
        Slider slider = g.GetComponent<Slider>();
        if (slider != null)
            parts.Add(g.name + " = " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        Toggle toggle = g.GetComponent<Toggle>();
        if (toggle != null)
            parts.Add(g.name + " = " + (toggle.isOn ? "on" : "off"));
        // Click handlers without a Button print in brackets like buttons, since click NAME works
        // on them too.
        if (button == null && g.GetComponent<IPointerClickHandler>() != null)
            parts.Add("[" + g.name + "]");
        Sequence token = g.GetComponent<Sequence>();
        if (token != null && button == null)
            parts.Add("(" + g.GetComponent<Image>().sprite.name + ")");
        Image image = g.GetComponent<Image>();
        // Only images whose names start with "img" are listed, with their sprite name when they
        // have one.
        if (image != null && button == null && g.name.StartsWith("img"))
            parts.Add("<" + g.name + (image.sprite != null ? ": " + image.sprite.name : string.Empty) + ">");
        // Indents two spaces per depth. Depth grows only below an object that printed, so silent
        // containers do not indent their children.
        if (parts.Count > 0)
            sb.Append(' ', depth * 2).AppendLine(string.Join("  ", parts));
        for (int i = 0; i < g.transform.childCount; i++)
            Describe(g.transform.GetChild(i).gameObject, parts.Count > 0 ? depth + 1 : depth, sb);
    }

    /// <summary>A tutorial page that its sliding parent has moved out of the view.</summary>
    static bool OutOfView(GameObject g)
    {
        LayoutElement page = g.GetComponent<LayoutElement>();
        // Adds the parent's x to the page's own x. With width 400 and the parent at -400, the page
        // at 400 sits at 0 and is shown, while the page at 0 sits at 400 ≥ 200 and is hidden.
        return page != null && Mathf.Abs(g.transform.parent.localPosition.x + g.transform.localPosition.x) >= page.preferredWidth * 0.5f;
    }

    /// <summary>The three lanes of the columns from the sheep's onward: == platform, blank hole, @ the sheep.</summary>
    static void World(GameLogic logic, StringBuilder sb)
    {
        Player player = logic.player;
        Vector3 p = player.transform.position;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "World: sheep at x {0:0.0} y {1:0.0} ({2}), speed {3:0.00}", p.x, p.y, player.PlayerState, logic.ColumnSpeed));
        // Keeps columns with x > sheep x - 2 × spacing, which means columns up to one spacing
        // behind the sheep, then takes the nearest seven in order.
        List<Column> columns = logic.AColumns.Where(c => c.transform.position.x + logic.DistanceBetweenPlatforms > p.x - logic.DistanceBetweenPlatforms)
            .OrderBy(c => c.transform.position.x).Take(7).ToList();
        string[] lanes = { "top", "mid", "bot" };
        for (int lane = 0; lane < 3; lane++)
        {
            StringBuilder row = new StringBuilder("  " + lanes[lane] + " ");
            foreach (Column column in columns)
            {
                // AllPlatforms is indexed by lane (0 top, 1 mid, 2 bot), and Platforms holds only
                // those present, so an absent platform prints as a blank hole.
                Platform platform = column.AllPlatforms[lane];
                string cell = "  ";
                if (column.Platforms.Contains(platform))
                {
                    cell = "==";
                    // Precedence is monster (xx once defeated, else the first two letters of its
                    // name), then item (first two characters of its ability), then coins (c and a
                    // count), then plain platform.
                    if (platform.HasMonster())
                        cell = platform.Monster.Defeated ? "xx" : platform.Monster.monsterName.Substring(0, 2);
                    else if (platform.HasItem())
                        cell = platform.Item.abilityID.ToString().Substring(0, 2);
                    else if (platform.HasCoin())
                        cell = "c" + platform.Coins.Count;
                }
                // The sheep's mark replaces the left bar of the cell whose column span (x, x +
                // spacing] and vertical band (y - 0.5, y + FloorHeight - 0.5) both contain it. For
                // example, a platform at y 2 with FloorHeight 3 covers 1.5 to 4.5.
                bool here = column.transform.position.x < p.x && p.x <= column.transform.position.x + logic.DistanceBetweenPlatforms
                    && p.y > platform.transform.position.y - 0.5f && p.y < platform.transform.position.y + logic.FloorHeight - 0.5f;
                row.Append(here ? "@" : "|").Append(cell);
            }
            sb.AppendLine(row.Append("|").ToString());
        }
    }
}
