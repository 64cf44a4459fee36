/*
 * Drives the game's menu screens and the fades between them, with the integer menuState recording
 * which screen is showing. Update turns the Escape key into the transition that leaves the current
 * state, and the Show* methods stop any running coroutine and start one timed transition
 * coroutine. Each transition sets the new state first, turns off clickable and turns on
 * inputBlocker, and animates the fade plane, radial gradient, audio volume or exit-button position
 * by real elapsed time. Most transitions swap screens while the fade plane is opaque, and all of
 * them restore input when their loop ends. Start runs once to store the exit button's home
 * position, build the level list from Globals.progress and update the launch count and no-ads flag
 * in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GameMenu: MonoBehaviour
{
    /// <summary>
    /// Screen state set by the transition coroutines: 0 main, 1 in game, 11 exit prompt over the
    /// game, 2 level list, 3 exit prompt over the main screen, 12 win screen. Update handles every
    /// state except 12, so Escape does nothing on the win screen.
    /// </summary>
    public int       menuState;

    public CanvasRenderer exitMenu;
    public CanvasRenderer txtExit;
    public CanvasRenderer txtYes;
    public CanvasRenderer txtNo;
    public bool            exitMenuFlag;

    /// <summary>
    /// Full-screen overlay whose alpha is raised to 1 to hide a screen swap and then lowered again;
    /// it is only active while a transition needs it.
    /// </summary>
    public CanvasGroup     fadePlane;
    public GameObject      inputBlocker;

    public RectTransform scr_Main;
    public RectTransform scr_LevelList;
    public RectTransform scr_LevelListGradient;
    public RectTransform radialGrad;
    public RectTransform scr_GameExit;
    public RectTransform scr_Win;
    public RectTransform btn_ExitMenu;
    public    UnityEngine.UI.Button      btn_LevelList;
    public    UnityEngine.UI.Button      btn_Restart;
    /// <summary>
    /// Anchored home position of btn_ExitMenu, read once in Start; the main-exit transitions slide
    /// the button between this point and the origin.
    /// </summary>
    private   Vector2     startPos_BtnMenuExit;

    public AudioSource   audioC5;
    public AudioSource   audioE5;
    public AudioSource   audioG5;

    /// <summary>
    /// Gates the Escape handling in Update; each transition clears it at start and sets it again
    /// when its loop finishes, so a key press during an animation is ignored.
    /// </summary>
    public bool          clickable;

    public GameObject    btn_LightTheme;
    public GameObject    btn_DarkTheme;
    public GameObject    btn_NoAds;
    public bool          btn_NoAdsState;

    virtual public void   Start()
    {
        this.menuState = 0;

        this.exitMenuFlag = true;

        // Must run before any transition moves the button, otherwise the stored home position
        // would be a moved one.
        this.startPos_BtnMenuExit = this.btn_ExitMenu.anchoredPosition;

        this.LevelListInit();

        this.clickable = true;

        Button.clickable = true;

        this.btn_NoAdsState = true;

        // First run: create the counter at 1, and set Purchase_NoAds to 1 only if a Progress key
        // is already saved, otherwise to 0. Later runs: add one to the stored counter, for example
        // 4 becomes 5, and store it in both Globals.launchCounter and PlayerPrefs.
        if (!PlayerPrefs.HasKey("SystemCounter"))
        {
            PlayerPrefs.SetInt("SystemCounter", 1);
            if (PlayerPrefs.HasKey("Progress"))
            {
                PlayerPrefs.SetInt("Purchase_NoAds", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Purchase_NoAds", 0);
            }
        }
        else
        {
            // On the first run this branch is skipped, so Globals.launchCounter is not assigned
            // here.
            Globals.launchCounter = PlayerPrefs.GetInt("SystemCounter") + 1;
            PlayerPrefs.SetInt("SystemCounter", Globals.launchCounter);
        }

        // The flag is read after the branch above, so on a first run it reflects the value just
        // written.
        Globals.noads = Sys.IntToBool(PlayerPrefs.GetInt("Purchase_NoAds"));

        // With no-ads on, both theme buttons move to the same anchored position (-640, -35), and
        // the no-ads button is hidden and its state flag cleared.
        if (Globals.noads)
        {
            ((RectTransform)Globals.menu.btn_LightTheme.GetComponent(typeof(RectTransform))).anchoredPosition = new Vector3(-640f, -35f, 0f);
            ((RectTransform)Globals.menu.btn_DarkTheme.GetComponent(typeof(RectTransform))).anchoredPosition = new Vector3(-640f, -35f, 0f);
            this.btn_NoAds.SetActive(false);
            this.btn_NoAdsState = false;
            AdsController.oldNoAds = Globals.noads;
        }

    } //Start

    virtual public void   Update()
    {
        // Only one transition is chosen per key press; the one started changes menuState, so the
        // next press takes the reverse path, for example 0 to 3 and then 3 back to 0.
        if (Input.GetKeyDown(KeyCode.Escape) && this.clickable)
        {
            if (this.menuState == 0) this.ShowExitFromMain();
            else if (this.menuState == 1) this.ShowExitFromGame();
            else if (this.menuState == 11) this.ShowGameFromExit();
            else if (this.menuState == 2) this.ShowMainFromLevelList();
            else if (this.menuState == 3) this.ShowMainFromExit();

        }
    } //Update

    /// <summary>
    /// Sets state 1 and blocks input, but nothing here clears the block again. It also returns the
    /// exit button under scr_Main at its stored position and reloads the no-ads flag from
    /// PlayerPrefs.
    /// </summary>
    virtual public void   StartGame()
    {
        this.menuState = 1;
        this.btn_ExitMenu.transform.SetParent(this.scr_Main.transform);
        this.btn_ExitMenu.anchoredPosition = this.startPos_BtnMenuExit;
        this.clickable = false;
        this.inputBlocker.SetActive(true);
        Globals.noads = Sys.IntToBool(PlayerPrefs.GetInt("Purchase_NoAds"));
    } //StartGame

    virtual public void   StopGame()
    {
    } //StopGame

    /// <summary>
    /// Shows the level-list children at indexes 0 through Globals.progress and hides the rest; for
    /// example, progress 2 with five children shows children 0, 1 and 2. The level-list button can
    /// only be pressed once progress is above 0.
    /// </summary>
    virtual public void   LevelListInit()
    {
        for (int i = 0; i < this.scr_LevelList.childCount; i++)
        {
            if (i > Globals.progress)
            {
                this.scr_LevelList.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                this.scr_LevelList.GetChild(i).gameObject.SetActive(true);
            }
        }

        if (Globals.progress == 0)
        {
            this.btn_LevelList.interactable = false;
        }
        else
        {
            this.btn_LevelList.interactable = true;
        }
    } //LevelListInit

    virtual public void   ShowMainFromGameExit()
    {
        // StopAllCoroutines halts every coroutine on this component, so a transition that is
        // interrupted stays wherever it stopped, and only the new one runs.
        this.StopAllCoroutines();
        this.StartCoroutine(this.ShowMainFromGameExitYield());
    } //ShowMainFromGameExit

    virtual public void   ShowGameFromExit()
    {
        this.StopAllCoroutines();
        this.StartCoroutine(this.ShowGameFromExitYield());
    } //ShowGameFromExit

    virtual public void   ShowExitFromGame()
    {
        this.StopAllCoroutines();
        this.StartCoroutine(this.ShowExitFromGameYield());
    } //ShowExitFromGame

    virtual public void   ShowMainFromExit()
    {
        this.StopAllCoroutines();
        this.StartCoroutine(this.ShowMainFromExitYield());
    } //ShowMainFromExit

    virtual public void   ShowExitFromMain()
    {
        // Acts only from the main screen (state 0) or its exit prompt (state 3). A second call
        // while the prompt is up quits the application, and in any other state the call does
        // nothing.
        if (this.menuState == 0)
        {
            this.StopAllCoroutines();
            this.StartCoroutine(this.ShowExitFromMainYield());
        }
        else if (this.menuState == 3)
        {
            Application.Quit();
        }
    } //ShowExitFromMain

    virtual public void   ShowLevelList()
    {
        this.StopAllCoroutines();
        this.StartCoroutine(this.ShowLevelListYield());
    } //ShowLevelList

    virtual public void   ShowMainFromLevelList()
    {
        this.StopAllCoroutines();
        this.StartCoroutine(this.ShowMainFromLevelListYield());
    } //ShowMainFromLevelList

    virtual public void   ShowWin()
    {
        this.StopAllCoroutines();
        this.StartCoroutine(this.ShowWinYield());
    } //ShowWin

    virtual public IEnumerator ShowWinYield()
    {
        this.menuState = 12;
        bool flag = false;
        // Timing uses Time.realtimeSinceStartup, so the animation runs on real time and does not
        // depend on Time.timeScale.
        float timer = Time.realtimeSinceStartup;
        this.fadePlane.gameObject.SetActive(true);
        this.fadePlane.alpha = 0f;
        ((Image)this.fadePlane.GetComponent(typeof(Image))).color = Globals.gamma.main;
        this.clickable = false;
        this.inputBlocker.SetActive(true);

        while (!flag)
        {
            // Here timeScale equals elapsed seconds, and the loop ends on the first frame after 1
            // s. Mathf.Lerp clamps t to 0..1, so the fade reaches alpha 1 at 0.25 s, while the
            // volume falls from 1 to 0 over the whole second.
            float timeScale = (Time.realtimeSinceStartup - timer) * 1f;
            if (timeScale > 1f) flag = true;
            this.fadePlane.alpha = Mathf.Lerp(0, 1f, timeScale * 4f);
            AudioListener.volume = Mathf.Lerp(1f, 0, timeScale * 1f);
            // From 0.25 s the win screen is activated once (guarded by activeSelf), the level is
            // cleared and Restart is hidden. The overlay then fades from 1 at 0.25 s to 0.5 at 0.5
            // s and to 0 at 0.75 s.
            if (timeScale > 0.25f)
            {
                if (!this.scr_Win.gameObject.activeSelf)
                {
                    this.scr_Win.gameObject.SetActive(true);
                    Globals.game.ClearLevel();
                    this.btn_Restart.gameObject.SetActive(false);
                }
                this.fadePlane.alpha = Mathf.Lerp(1f, 0, (timeScale - 0.25f) * 2f);
            }
            yield return null;
        }
        this.fadePlane.gameObject.SetActive(false);
        this.clickable = true;
        this.inputBlocker.SetActive(false);
    } //ShowWinYield

    virtual public IEnumerator ShowMainFromGameExitYield()
    {
        CanvasGroup cGroup = default(CanvasGroup);
        this.menuState = 0;
        bool flag = false;
        float timer = Time.realtimeSinceStartup;
        this.fadePlane.gameObject.SetActive(true);
        this.fadePlane.alpha = 0f;
        // cGroup is only fetched when the win screen is not up; the loop reads it only while
        // radialGrad is active.
        if (!this.scr_Win.gameObject.activeSelf)
        {
            this.radialGrad.gameObject.SetActive(true);
            cGroup = (CanvasGroup)this.radialGrad.GetComponent(typeof(CanvasGroup));
        }

        this.clickable = false;
        this.inputBlocker.SetActive(true);
        Globals.game.PauseGame(false);

        while (!flag)
        {
            float timeScale = (Time.realtimeSinceStartup - timer) * 1f;
            if (timeScale > 1f) flag = true;
            // Here timeScale equals elapsed seconds: volume and overlay reach 1 at 0.25 s, and the
            // gradient fades out over the full second.
            AudioListener.volume = Mathf.Lerp(0, 1f, timeScale * 4f);
            this.fadePlane.alpha = Mathf.Lerp(0, 1f, timeScale * 4f);
            if (this.radialGrad.gameObject.activeSelf)
            {
                cGroup.alpha = Mathf.Lerp(1f, 0, timeScale);
            }

            if (timeScale > 0.25f)
            {
                // The screen swap runs once: after the game-exit or win screen is hidden, this
                // condition is false on later frames, so ClearLevel is called only once.
                if (this.scr_GameExit.gameObject.activeSelf || this.scr_Win.gameObject.activeSelf)
                {
                    this.scr_GameExit.gameObject.SetActive(false);
                    this.scr_Win.gameObject.SetActive(false);
                    this.scr_Main.gameObject.SetActive(true);
                    Globals.game.ClearLevel();
                }

                this.fadePlane.alpha = Mathf.Lerp(1f, 0, (timeScale - 0.25f) * 2f);
            }

            yield return null;
        }
        this.fadePlane.gameObject.SetActive(false);
        this.radialGrad.gameObject.SetActive(false);
        this.clickable = true;
        this.inputBlocker.SetActive(false);
    } //ShowMainFromGameExitYield

    virtual public IEnumerator ShowGameFromExitYield()
    {
        this.menuState = 1;
        bool flag = false;
        float timer = Time.realtimeSinceStartup;
        this.radialGrad.gameObject.SetActive(true);
        this.fadePlane.gameObject.SetActive(true);
        this.fadePlane.alpha = 0f;
        CanvasGroup cGroup = (CanvasGroup)this.radialGrad.GetComponent(typeof(CanvasGroup));
        cGroup.alpha = 0f;
        this.clickable = false;
        this.inputBlocker.SetActive(true);
        Globals.game.PauseGame(false);

        while (!flag)
        {
            // Doubling the elapsed time makes this transition last about 0.5 s. The overlay is
            // opaque at timeScale 0.5 (0.25 s), the swap happens then, and the overlay is clear
            // again by timeScale 1.
            float timeScale = (Time.realtimeSinceStartup - timer) * 2f;
            if (timeScale > 1f) flag = true;
            AudioListener.volume = Mathf.Lerp(0, 1f, timeScale * 4f);
            this.fadePlane.alpha = Mathf.Lerp(0, 1f, timeScale * 2f);
            // cGroup alpha was set to 0 above but is reset toward 1 on the first frame, so the
            // gradient fades out from fully visible.
            cGroup.alpha = Mathf.Lerp(1f, 0, timeScale);
            if (timeScale > 0.5f)
            {
                if (this.scr_GameExit.gameObject.activeSelf)
                {
                    this.scr_GameExit.gameObject.SetActive(false);
                    this.btn_Restart.gameObject.SetActive(true);
                }

                this.fadePlane.alpha = Mathf.Lerp(1f, 0, (timeScale - 0.5f) * 2f);
            }

            yield return null;
        }
        this.fadePlane.gameObject.SetActive(false);
        this.radialGrad.gameObject.SetActive(false);
        this.clickable = true;
        this.inputBlocker.SetActive(false);
    } //ShowGameFromExitYield

    virtual public IEnumerator ShowExitFromGameYield()
    {
        // Runs over about 0.5 s. The game is paused, volume falls to 0 by the end, the overlay
        // peaks at timeScale 0.25, and the exit screen is activated from that point while the
        // radial gradient fades in and stays visible.
        this.menuState = 11;
        bool flag = false;
        float timer = Time.realtimeSinceStartup;
        this.radialGrad.gameObject.SetActive(true);
        this.fadePlane.gameObject.SetActive(true);
        this.fadePlane.alpha = 0f;
        ((Image)this.fadePlane.GetComponent(typeof(Image))).color = Globals.gamma.main;
        CanvasGroup cGroup = (CanvasGroup)this.radialGrad.GetComponent(typeof(CanvasGroup));
        cGroup.alpha = 0f;
        this.clickable = false;
        this.inputBlocker.SetActive(true);
        Globals.game.PauseGame(true);

        while (!flag)
        {
            float timeScale = (Time.realtimeSinceStartup - timer) * 2f;
            if (timeScale > 1f) flag = true;
            AudioListener.volume = Mathf.Lerp(1f, 0, timeScale * 1f);
            this.fadePlane.alpha = Mathf.Lerp(0, 1f, timeScale * 4f);
            cGroup.alpha = Mathf.Lerp(0, 1f, timeScale);
            if (timeScale > 0.25f)
            {
                if (!this.scr_GameExit.gameObject.activeSelf)
                {
                    this.scr_GameExit.gameObject.SetActive(true);
                    this.btn_Restart.gameObject.SetActive(false);
                }

                this.fadePlane.alpha = Mathf.Lerp(1f, 0, (timeScale - 0.25f) * 2f);
            }

            yield return null;
        }
        this.fadePlane.gameObject.SetActive(false);
        this.clickable = true;
        this.inputBlocker.SetActive(false);
    } //ShowExitFromGameYield

    virtual public IEnumerator ShowMainFromExitYield()
    {
        this.menuState = 0;
        bool flag = false;
        float timer = Time.realtimeSinceStartup;
        this.fadePlane.gameObject.SetActive(true);
        this.radialGrad.gameObject.SetActive(true);
        CanvasGroup cGroup = (CanvasGroup)this.radialGrad.GetComponent(typeof(CanvasGroup));
        this.clickable = false;
        this.inputBlocker.SetActive(true);

        while (!flag)
        {
            float timeScale = (Time.realtimeSinceStartup - timer) * 2f;
            if (timeScale > 1f) flag = true;
            // Slides the exit button from the origin back to its stored home position while the
            // gradient and overlay fade out. This reverses the main-exit prompt transition.
            float xLerp = Sys.SmoothLerp(0, this.startPos_BtnMenuExit.x, timeScale);
            float yLerp = Sys.SmoothLerp(0, this.startPos_BtnMenuExit.y, timeScale);
            this.btn_ExitMenu.anchoredPosition = new Vector2(xLerp, yLerp);
            cGroup.alpha = Mathf.Lerp(1f, 0, timeScale * 2f);
            this.fadePlane.alpha = Mathf.Lerp(1f, 0, timeScale);
            yield return null;
        }
        // The button goes back under scr_Main only after the slide ends, so it is drawn as part of
        // the main screen again.
        this.btn_ExitMenu.SetParent(this.scr_Main.transform);
        this.fadePlane.gameObject.SetActive(false);
        this.radialGrad.gameObject.SetActive(false);
        this.clickable = true;
        this.inputBlocker.SetActive(false);
    } //ShowMainFromExitYield

    virtual public IEnumerator ShowExitFromMainYield()
    {
        this.menuState = 3;
        bool flag = false;
        float timer = Time.realtimeSinceStartup;
        this.fadePlane.gameObject.SetActive(true);
        // SetParent makes the button the last child of scr_Main's parent. Because uGUI draws later
        // siblings on top, the button is drawn after scr_Main and all its children.
        this.btn_ExitMenu.SetParent(this.scr_Main.transform.parent);
        this.radialGrad.gameObject.SetActive(true);
        CanvasGroup cGroup = (CanvasGroup)this.radialGrad.GetComponent(typeof(CanvasGroup));
        this.clickable = false;
        this.inputBlocker.SetActive(true);

        while (!flag)
        {
            float timeScale = (Time.realtimeSinceStartup - timer) * 2f;
            if (timeScale > 1f) flag = true;
            float xLerp = Sys.SmoothLerp(this.startPos_BtnMenuExit.x, 0, timeScale);
            float yLerp = Sys.SmoothLerp(this.startPos_BtnMenuExit.y, 0, timeScale);
            this.btn_ExitMenu.anchoredPosition = new Vector2(xLerp, yLerp);
            cGroup.alpha = Mathf.Lerp(0, 1f, timeScale);
            this.fadePlane.alpha = Mathf.Lerp(0, 1f, timeScale * 2f);
            yield return null;
        }
        // The overlay and gradient are left active at full alpha to form the backdrop of the exit
        // prompt; ShowMainFromExitYield fades them out.
        this.clickable = true;
        this.inputBlocker.SetActive(false);
    } //ShowExitFromMainYield

    virtual public IEnumerator ShowLevelListYield()
    {
        this.menuState = 2;
        bool flag = false;
        float timer = Time.realtimeSinceStartup;
        this.fadePlane.gameObject.SetActive(true);
        this.fadePlane.alpha = 0f;
        this.clickable = false;
        this.inputBlocker.SetActive(true);

        while (!flag)
        {
            // Over about 0.5 s the overlay reaches alpha 1 at timeScale 0.25. At that point the
            // main screen and the overlay are switched off together and the level list is shown.
            float timeScale = (Time.realtimeSinceStartup - timer) * 2f;
            if (timeScale > 1f) flag = true;
            this.fadePlane.alpha = Mathf.Lerp(0, 1f, timeScale * 4f);
            if (timeScale > 0.25f)
            {
                if (!this.scr_LevelList.gameObject.activeSelf)
                {
                    this.scr_Main.gameObject.SetActive(false);
                    this.fadePlane.gameObject.SetActive(false);
                    this.scr_LevelList.gameObject.SetActive(true);
                    this.scr_LevelListGradient.gameObject.SetActive(true);
                }
                // The gradient's x moves as Lerp(0, 2700, timeScale - 0.25); for example,
                // timeScale 0.75 gives x = 1350 and timeScale 1 gives 2025. The gradient is hidden
                // once the loop ends.
                float a = Mathf.Lerp(0, 2700f, (timeScale - 0.25f) * 1f);
                Vector2 currentPos = this.scr_LevelListGradient.anchoredPosition;
                currentPos.x = a;
                this.scr_LevelListGradient.anchoredPosition = currentPos;
            }

            yield return null;
        }
        this.scr_LevelListGradient.gameObject.SetActive(false);
        this.clickable = true;
        this.inputBlocker.SetActive(false);
    } //ShowLevelListYield

    virtual public IEnumerator ShowMainFromLevelListYield()
    {
        this.menuState = 0;
        bool flag = false;
        float timer = Time.realtimeSinceStartup;
        this.fadePlane.gameObject.SetActive(true);
        this.fadePlane.alpha = 0f;
        this.clickable = false;
        this.inputBlocker.SetActive(true);

        while (!flag)
        {
            float timeScale = (Time.realtimeSinceStartup - timer) * 2f;
            if (timeScale > 1f) flag = true;
            this.fadePlane.alpha = Mathf.Lerp(0, 1f, timeScale * 2f);
            // Fade in to opaque by timeScale 0.5, swap the main screen back in at that point, then
            // fade out by timeScale 1, which is about 0.5 s in all.
            if (timeScale >= 0.5f)
            {
                if (!this.scr_Main.gameObject.activeSelf)
                {
                    this.scr_Main.gameObject.SetActive(true);
                    this.scr_LevelList.gameObject.SetActive(false);
                }

                this.fadePlane.alpha = Mathf.Lerp(1f, 0, (timeScale - 0.5f) * 2f);
            }

            yield return null;
        }
        this.fadePlane.gameObject.SetActive(false);
        this.clickable = true;
        this.inputBlocker.SetActive(false);
    } //ShowMainFromLevelListYield

    virtual public void   ShareFacebook()
    {
        string fbID = "YOUR_FACEBOOK_APP_ID";

        this.StartCoroutine(Sys.ShareFacebook(fbID, "https://dash.example/", "Dash", "dash.example", "Try the new and exciting puzzle game!"));
    } //ShareFacebook

    virtual public void   ShareTwitter()
    {
        string url = "http://twitter.com/intent/tweet";

        // Builds a tweet-intent address with each query value URL-escaped and opens it in the
        // platform's default handler.
        Application.OpenURL(url + "?text=" + WWW.EscapeURL("Try the new and exciting puzzle game!") + "&url=" + WWW.EscapeURL("https://dash.example/") + "&related=" + WWW.EscapeURL("@VelvaVan") + "&lang=" + WWW.EscapeURL("en"));
    } //ShareTwitter

    virtual public void   ShareVk()
    {
        this.StartCoroutine(Sys.ShareVk("https://dash.example/", "Dash", "Оцени новую увлекательную головоломку!"));
    } //ShareVk

    /// <summary>
    /// Passes the address straight to Application.OpenURL.
    /// </summary>
    virtual public void   OpenURL(string url)
    {
        Application.OpenURL(url);
    } //OpenURL

    virtual public void   ExitGame()
    {
        Application.Quit();
    } //ExitGame

    virtual public void   Main()
    {
    }
}
