// Plays the Unity player's part for Dash, and no more: it builds the scene the way the editor's scene holds it,
// runs frames of 1/60 s on the Unity stand-in (stubs/) and hands typed input to the game.
// Start: dotnet run --project example [-- editor]. Commands, one a line on standard input:
//   tap X Y     a tap at the world point X Y (in the editor scene also handed to DrawLine.Drawing())
//   rtap X Y    the same with the right button (editor scene)
//   key NAME    a key by its KeyCode name: Escape, P, Q, S
//   press NAME  the UI button on the object of that name, as a touch would press it
//   wait S      S seconds of frames
//   look        every active object of the scene with its world position, z angle and what it shows
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UI = UnityEngine.UI;

/// <summary>
/// Tap, Key, Press and Look each run one frame after their work, so the input reaches that frame's
/// Update. drawLine is the only state kept between commands, and each Build sets or clears it.
/// </summary>
public static class Player
{
    // The level editor's tool, in the editor scene only.
    public static DrawLine drawLine;

    public static void Main(string[] args)
    {
        // Only an exact first argument "editor" picks the editor scene; any other argument gives
        // the plain one. Engine.quit is checked before each read, so the loop ends either at end
        // of input or after the frame that set it.
        Build(args.Length > 0 && args[0] == "editor");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Run(string line)
    {
        // Runs of spaces count as one separator, and a blank line returns before any frame runs.
        // Arguments are not checked here: "tap 1" throws IndexOutOfRangeException, a bad number
        // throws FormatException, and a key name of the wrong case throws ArgumentException, since
        // Enum.Parse matches case-sensitively.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "tap": Tap(Number(w[1]), Number(w[2])); break;
            case "rtap": Tap(Number(w[1]), Number(w[2]), 1); break;
            case "key": Key(Enum.Parse<KeyCode>(w[1])); break;
            case "press": Press(w[1]); break;
            case "wait": Wait(Number(w[1])); break;
            case "look": Look(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>
    /// The invariant culture reads "0.5" the same on any machine locale; "0,5" throws.
    /// </summary>
    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Time advances a fixed 1/60 s per frame, whatever the wall clock does, so timing depends only
    /// on the commands given.
    /// </summary>
    public static void Frame() => Engine.Frame(1 / 60f);

    public static void Wait(float seconds)
    {
        // Runs seconds × 60 frames, rounded to a whole count: wait 1 gives 60 frames and wait 0.5
        // gives 30, while zero or a negative value runs none.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
    }

    public static void Tap(float x, float y, int button = 0)
    {
        // Maps world units to pixels, taking the view as ten units tall and centred on the origin.
        // On a 1920 × 1080 screen, tap 1 2 becomes pixel (1068, 756): 1 × 108 + 960 and 2 × 108 +
        // 540.
        Engine.Tap(new Vector2(x * Screen.height / 10f + Screen.width / 2f, y * Screen.height / 10f + Screen.height / 2f), button);
        // The press counts for the next frame, so this is the frame in which Button.Clicked can
        // see it.
        Frame();
        // Called after the frame rather than inside it. Outside the editor scene drawLine is null,
        // and its bool conversion is then false.
        if (drawLine) drawLine.Drawing();
    }

    public static void Key(KeyCode key)
    {
        Engine.Key(key);
        // As with Tap, the key is seen during this frame.
        Frame();
    }

    public static bool Press(string name)
    {
        // Find sees only active objects in the scene, so a button on a hidden screen is not found;
        // when names are shared, the first one created wins.
        GameObject go = GameObject.Find(name);
        UI.Button button = go ? go.GetComponent<UI.Button>() : null;
        // Mirrors a touch: a button that is not interactable, or an inputBlocker that is active
        // together with all its parents, swallows the press.
        bool pressed = button && button.interactable && !Globals.menu.inputBlocker.activeInHierarchy;
        // Runs the onClick listeners directly, so the button's position and the tap mapping play
        // no part.
        if (pressed) button.onClick.Invoke();
        else Console.WriteLine("nothing pressed: " + name);
        // The frame runs whether or not anything was pressed, so a refused press still moves time
        // on by 1/60 s.
        Frame();
        return pressed;
    }

    public static void Look()
    {
        // FindObjectsOfType gives only active objects in the scene; keeping those without a parent
        // starts each tree exactly once, and Show walks down from there.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) if (t.parent == null) Show(t, "");
        // Looking also costs a frame, so a look placed between waits shifts later timing by 1/60
        // s.
        Frame();
    }

    private static void Show(Transform t, string indent)
    {
        // An inactive object hides its whole subtree, even children that are active themselves.
        if (!t.gameObject.activeSelf) return;
        // The first match in this order wins, so an object with both Text and Image shows its
        // text.
        string shown = t.GetComponent<UI.Text>() ? "\"" + t.GetComponent<UI.Text>().text + "\""
            : t.GetComponent<UI.Image>() ? t.GetComponent<UI.Image>().color.ToString()
            : t.GetComponent<SpriteRenderer>() ? t.GetComponent<SpriteRenderer>().color.ToString()
            : t.GetComponent<Camera>() ? t.GetComponent<Camera>().backgroundColor.ToString() : "";
        // The angle is the world z, parents' turns included, wrapped into 0 to 360 and rounded to
        // a whole degree.
        Console.WriteLine(indent + t.name + " " + t.position + " " + t.eulerAngles.z.ToString("F0", CultureInfo.InvariantCulture) + " " + shown);
        foreach (Transform child in t) Show(child, indent + "  ");
    }

    // The scene, as the editor's scene holds it; the editor scene adds the level editor's tool.
    public static void Build(bool editor)
    {
        // Reset empties the object list first, so a second Build starts from an empty scene.
        Engine.Reset();
        // The colour IDs given here and in the later Gamma calls (main, wire0, starter0) are names
        // of the colour fields of Data's Gamma class.
        Gamma(new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(GammaSwitcher)), "main");

        // One object carries every controller, and Get finds each of them by its type.
        GameObject main = new GameObject("MainController", typeof(Globals), typeof(GameController), typeof(OutputController), typeof(Data), typeof(GameMenu));
        GameController game = Get<GameController>(main);
        GameMenu menu = Get<GameMenu>(main);
        Data data = Get<Data>(main);
        // The win and game-over sounds are prefab templates, kept out of the scene until cloned.
        data.pfb_win = Sound("Win");
        data.pfb_gameOver = Sound("GameOver");
        game.levelContainer = new GameObject("LevelContainer").transform;
        // Both levels are prefabs too, so until they are instantiated they neither show in Look
        // nor get Update. Their order gives the indices that the level-list buttons pass: 0 for
        // Level1 and 1 for Level2.
        game.levels = new[] { Level1(), Level2() };

        GameObject canvas = Ui("Canvas", null);
        game.levelNameLabel = Get<CanvasRenderer>(Ui("LevelName", canvas, typeof(CanvasRenderer), typeof(UI.Text)));
        game.levelNameLabel.gameObject.SetActive(false);

        GameObject scrMain = Ui("scr_Main", canvas);
        GameObject light = null, dark = null;
        // Play passes -1, while the level-list buttons below pass 0 and 1.
        UiButton("Play", scrMain, () => { menu.StartGame(); game.ChangeLevel(-1); });
        menu.btn_LevelList = Get<UI.Button>(UiButton("LevelList", scrMain, menu.ShowLevelList));
        menu.btn_ExitMenu = Get<RectTransform>(UiButton("ExitMenu", scrMain, menu.ShowExitFromMain));
        menu.btn_ExitMenu.anchoredPosition = new Vector2(280, -560);
        // light and dark are declared before either lambda so that each lambda can reach the
        // other; both are read at click time, when both are already set. Both buttons start
        // active, and a click hides the one pressed and shows the other.
        light = menu.btn_LightTheme = UiButton("LightTheme", scrMain, () => { game.SwitchTheme(1); light.SetActive(false); dark.SetActive(true); });
        dark = menu.btn_DarkTheme = UiButton("DarkTheme", scrMain, () => { game.SwitchTheme(0); dark.SetActive(false); light.SetActive(true); });
        // Both buttons share one spot, set in a single chained assignment.
        light.GetComponent<RectTransform>().anchoredPosition = dark.GetComponent<RectTransform>().anchoredPosition = new Vector2(-560, -35);
        // An empty listener, so pressing NoAds does nothing but run a frame.
        menu.btn_NoAds = UiButton("NoAds", scrMain, () => { });
        UiButton("Facebook", scrMain, menu.ShareFacebook);
        UiButton("Twitter", scrMain, menu.ShareTwitter);
        UiButton("Vk", scrMain, menu.ShareVk).AddComponent(typeof(VkHider));
        UiButton("Site", scrMain, () => menu.OpenURL("https://dash.example/"));

        // Hidden returns the object, so the screen's buttons are parented under it while it is
        // already inactive; Find and Press miss them until the screen is shown.
        GameObject levelList = Hidden(menu.scr_LevelList = Get<RectTransform>(Ui("scr_LevelList", canvas)));
        UiButton("Level1", levelList, () => { menu.StartGame(); game.ChangeLevel(0); });
        UiButton("Level2", levelList, () => { menu.StartGame(); game.ChangeLevel(1); });
        Hidden(menu.scr_LevelListGradient = Get<RectTransform>(Ui("scr_LevelListGradient", canvas)));
        GameObject gameExit = Hidden(menu.scr_GameExit = Get<RectTransform>(Ui("scr_GameExit", canvas)));
        UiButton("Yes", gameExit, menu.ShowMainFromGameExit);
        UiButton("No", gameExit, menu.ShowGameFromExit);
        UiButton("Menu", Hidden(menu.scr_Win = Get<RectTransform>(Ui("scr_Win", canvas))), menu.ShowMainFromGameExit);
        UiButton("Quit", Hidden(menu.radialGrad = Get<RectTransform>(Ui("radialGrad", canvas, typeof(CanvasGroup)))), menu.ExitGame);
        menu.scr_Main = Get<RectTransform>(scrMain);
        Hidden(menu.fadePlane = Get<CanvasGroup>(Ui("fadePlane", canvas, typeof(CanvasGroup), typeof(UI.Image))));
        // The blocker starts hidden, so Press works from the first command.
        Hidden(menu.inputBlocker = Ui("inputBlocker", canvas));
        Hidden(menu.btn_Restart = Get<UI.Button>(UiButton("Restart", canvas, game.RestartLevel)));

        // Cleared on every Build, so a plain rebuild after an editor one leaves no old tool for
        // Tap to call.
        drawLine = null;
        if (editor)
        {
            drawLine = Get<DrawLine>(new GameObject("DrawLine", typeof(DrawLine)));
            drawLine.width = 0.1f;
            drawLine.mat = new Material();
            drawLine.labAngle = Get<UI.Text>(Ui("AngleLabel", canvas, typeof(UI.Text)));
            drawLine.levelName = Get<UI.Text>(Ui("LevelNameField", canvas, typeof(UI.Text)));
            drawLine.levelName.text = "level1";
        }
        // This frame sends Awake and Start to every script active in the scene before the first
        // command; hidden screens and prefabs get theirs only once they are active in the scene.
        Frame();
    }

    // Level 1: one tap on the conductor joins the starter to the finish.
    private static GameObject Level1()
    {
        // In world terms, the starter's end is at (-0.5, 0), on the conductor's (0.5, 0) end
        // turned by 180. The conductor's other end is at (0, -0.5), and the finish's end is at (0,
        // 0.5). At a conductor z angle of 90, the ends lie at (0, 0.5) and (-0.5, 0), meeting
        // both.
        GameObject level = Prefab(new GameObject("Level1", typeof(LinePlacer)));
        Starter(level, -1, 0);
        Conductor(level, "Conductor", 0, 0, 180);
        Finish(level, 0, 1, 0, -0.5f);
        return level;
    }

    // Level 2: conductor A first sends light down into the game-over node; a tap on A and one on B reach the finish.
    private static GameObject Level2()
    {
        // World ends: the starter's is at (-1.5, 0). A, at 180, has (-1.5, 0) and (-1, -0.5), the
        // latter on the game-over end. B, at 0, has (-0.5, 1), on the finish end, and (-1, 1.5).
        // With A at 90 its ends are (-1, 0.5) and (-1.5, 0), and with B at 270 its ends are (-1,
        // 0.5) and (-0.5, 1), which closes the path.
        GameObject level = Prefab(new GameObject("Level2", typeof(LinePlacer)));
        Starter(level, -2, 0);
        Conductor(level, "ConductorA", -1, 0, 180);
        GameOver(level, -1, -1);
        Conductor(level, "ConductorB", -1, 1, 0);
        Finish(level, 0, 1, -0.5f, 0);
        return level;
    }

    private static void Starter(GameObject level, float x, float y)
    {
        // The root takes the wire0 colour and its Back child starter0. The starter is not turned,
        // so its output sits at (x + 0.5, y).
        GameObject go = Gamma(Make("Starter", level, x, y, typeof(NodeStarter), typeof(SpriteRenderer), typeof(AudioSource), typeof(Button), typeof(GammaSwitcher)), "wire0");
        NodeStarter starter = Get<NodeStarter>(go);
        starter.backGnd = Get<SpriteRenderer>(Gamma(Make("Back", go, 0, 0, typeof(SpriteRenderer), typeof(GammaSwitcher)), "starter0"));
        starter.click = Get<AudioSource>(Make("Click", go, 0, 0, typeof(AudioSource)));
        starter.sounds = new[] { Clip("Starter") };
        starter.button = Get<Button>(go);
        starter.output = End(go, 0.5f, 0);
    }

    // An L: ends at local (0.5, 0) and (0, 0.5).
    private static void Conductor(GameObject level, string name, float x, float y, float angle)
    {
        GameObject go = Make(name, level, x, y, typeof(LConductor), typeof(AudioSource), typeof(Button));
        LConductor conductor = Get<LConductor>(go);
        conductor.wire = Gamma(Make("Wire", go, 0, 0, typeof(MeshRenderer), typeof(GammaSwitcher)), "wire0");
        Get<MeshRenderer>(conductor.wire).sharedMaterial = new Material();
        // The ends are children in local coordinates, so the turn set below carries them: at 180,
        // (0.5, 0) lands at (x - 0.5, y).
        conductor.outputs = new[] { End(go, 0.5f, 0), End(go, 0, 0.5f) };
        conductor.button = Get<Button>(go);
        conductor.sfx_Switch = Clip("Switch");
        // Set once the children exist; localEulerAngles writes the angle directly.
        go.transform.localEulerAngles = new Vector3(0, 0, angle);
    }

    private static void Finish(GameObject level, float x, float y, float endX, float endY)
    {
        GameObject go = Gamma(Make("Finish", level, x, y, typeof(NodeFinish), typeof(SpriteRenderer), typeof(AudioSource), typeof(GammaSwitcher)), "wire0");
        NodeFinish finish = Get<NodeFinish>(go);
        finish.output = End(go, endX, endY);
        // Two arms, a quarter unit to either side of the centre.
        finish.arm = new[] { Make("Arm", go, -0.25f, 0, typeof(SpriteRenderer)).transform, Make("Arm", go, 0.25f, 0, typeof(SpriteRenderer)).transform };
    }

    // Its end is on the edge towards the conductor above it.
    private static void GameOver(GameObject level, float x, float y)
    {
        GameObject go = Gamma(Make("GameOver", level, x, y, typeof(NodeGameOver), typeof(SpriteRenderer), typeof(AudioSource), typeof(GammaSwitcher)), "wire0");
        NodeGameOver node = Get<NodeGameOver>(go);
        node.center = Make("Center", go, 0, 0, typeof(SpriteRenderer)).transform;
        node.blot = Make("Blot", go, 0, 0, typeof(MeshRenderer)).transform;
        node.output = End(go, 0, 0.5f);
        // blotSmall stays outside the level's tree, so a clone of the level keeps pointing at this
        // same template instead of a copy.
        node.blotSmall = Prefab(new GameObject("BlotSmall", typeof(SpriteRenderer), typeof(Blot)));
    }

    private static Output End(GameObject piece, float x, float y) => Get<Output>(Make("Output", piece, x, y, typeof(Output)));

    private static GameObject Sound(string name)
    {
        GameObject go = Prefab(new GameObject(name, typeof(AudioSource), typeof(PlayAndDestroy)));
        Get<AudioSource>(go).clip = Clip(name);
        return go;
    }

    /// <summary>
    /// 4410 samples at 44100 Hz on one channel make a clip 0.1 s long; false asks for no streaming.
    /// </summary>
    private static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    private static GameObject Prefab(GameObject go)
    {
        Engine.Prefab(go);
        return go;
    }

    private static GameObject Make(string name, GameObject parent, float x, float y, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // The parent comes first and the local position second, because assigning a parent keeps
        // the world position. In the other order, (0.5, 0) under a parent at (-1, 0) would end up
        // as local (1.5, 0).
        if (parent) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// RectTransform heads the list, so the new object takes it as its transform.
    /// </summary>
    private static GameObject Ui(string name, GameObject parent, params Type[] types) => Make(name, parent, 0, 0, [typeof(RectTransform), .. types]);

    private static GameObject UiButton(string name, GameObject parent, UnityAction action)
    {
        GameObject go = Ui(name, parent, typeof(UI.Button), typeof(UI.Image));
        Get<UI.Button>(go).onClick.AddListener(action);
        return go;
    }

    // What the scene starts hidden.
    private static GameObject Hidden(Component c)
    {
        // Clears only the object's own flag and returns the object, so the call can be chained.
        c.gameObject.SetActive(false);
        return c.gameObject;
    }

    private static GameObject Hidden(GameObject go) => Hidden(go.transform);

    private static GameObject Gamma(GameObject go, string colorID)
    {
        // The object needs a GammaSwitcher: without one, Get gives null and this line throws
        // NullReferenceException.
        Get<GammaSwitcher>(go).colorID = colorID;
        return go;
    }

    /// <summary>
    /// Gives null when the object has no component of that type.
    /// </summary>
    private static T Get<T>(GameObject go) => go.GetComponent<T>();
}
