/*
 * Holds the game's shared state as static fields. These include references to the main controllers
 * found by name in the scene, the current theme, player progress, signal-travel constants and the
 * current game state as State codes. Awake fills them in, so other scripts should read them only
 * after it has run. Progress and the theme index are stored through PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Integer codes that scripts compare against Globals.gameState.
/// </summary>
public static class State
{
    [NonSerialized] public static int menu = 0;
    [NonSerialized] public static int game = 1;
    [NonSerialized] public static int gameOver = 2;
    [NonSerialized] public static int finish = 3;
}

public class Globals : MonoBehaviour
{
    [NonSerialized] public static GameObject canvas;

    [NonSerialized] public static GameController game;
    [NonSerialized] public static OutputController outc;
    [NonSerialized] public static Data data;
    [NonSerialized] public static GameMenu menu;

    [NonSerialized] public static GameObject currentLevel;
    [NonSerialized] public static Text levelNameLabel;

    [NonSerialized] public static int lastLv;
    [NonSerialized] public static int gameState;

    [NonSerialized] public static Gamma gamma;
    [NonSerialized] public static GammaSwitcher gammaSW;
    [NonSerialized] public static int gammaId;

    [NonSerialized] public static bool isRunning;

    [NonSerialized] public static int progress;

    [NonSerialized] public static Transform levelContainer;

    [NonSerialized] public static int launchCounter;

    [NonSerialized] public static float lightSpeed;
    [NonSerialized] public static float lightSFactor;
    [NonSerialized] public static float lightSFactorForce;

    [NonSerialized] public static float worldHeight;

    [NonSerialized] public static bool noads;

    [NonSerialized] public static int gameCounter;
    [NonSerialized] public static bool debug;

	public virtual void Awake () 
    {
        canvas = GameObject.Find("Canvas");

        game = (GameController)GameObject.Find("MainController").GetComponent(typeof(GameController));
        outc = (OutputController)GameObject.Find("MainController").GetComponent(typeof(OutputController));
        data = (Data)GameObject.Find("MainController").GetComponent(typeof(Data));
        menu = (GameMenu)GameObject.Find("MainController").GetComponent(typeof(GameMenu));
        levelContainer = GameObject.Find("LevelContainer").transform;

        gammaSW = (GammaSwitcher)GameObject.Find("MainController").GetComponent(typeof(GammaSwitcher));
        // LoadGamma reads data.gamma and the menu buttons, so this call must stay after the
        // lookups above.
        LoadGamma();

        // These are the base travel-speed values; conductors wait length / (lightSpeed *
        // speedFactor) seconds per line.
        lightSpeed = 7.5f;
        lightSFactor = 0.4f;
        lightSFactorForce = 1.7f;

        isRunning = true;

        LoadProgress();

        gameState = State.menu;

        // The full visible height in world units of the orthographic main camera, which is twice
        // its orthographicSize.
        worldHeight = Camera.main.orthographicSize * 2;
	}

    public virtual void Update () 
    {

	}

    public static void LoadProgress()
    {
        // Only the Progress key is checked; lastLv is read with it, and PlayerPrefs.GetInt returns
        // 0 if that key is missing.
        if (PlayerPrefs.HasKey("Progress"))
        {
            progress = PlayerPrefs.GetInt("Progress");
            lastLv = PlayerPrefs.GetInt("lastLv");
        }
        else
        {
            progress = 0;
            lastLv = 0;
        }
    }
    
    public static void SaveProgress()
    {
        // Progress only grows: with progress 3 and lastLv 5 it becomes 5, while lastLv 2 leaves it
        // at 3.
        if (lastLv > progress) progress = lastLv;
        PlayerPrefs.SetInt("Progress", progress);
        PlayerPrefs.SetInt("lastLv", lastLv);
    }

	public static void LoadGamma()
	{	
		if (PlayerPrefs.HasKey("GammaID")) gammaId = PlayerPrefs.GetInt("GammaID");
		else gammaId = 0;

		gamma = data.gamma[gammaId];

		// Theme 0 shows the light-theme button and hides the dark one; any other index does the
		// reverse.
		if (gammaId == 0)
		{
			menu.btn_LightTheme.SetActive(true);
			menu.btn_DarkTheme.SetActive(false);
		}
		else
		{
			menu.btn_LightTheme.SetActive(false);
			menu.btn_DarkTheme.SetActive(true);
		}
	}

	/// <summary>
	/// Only the index is stored; LoadGamma looks the theme itself up again in data.gamma.
	/// </summary>
	public static void SaveGamma() => PlayerPrefs.SetInt("GammaID", gammaId);
}
