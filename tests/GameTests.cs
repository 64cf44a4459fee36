using System.Globalization;
using UnityEngine;
using Xunit;

public class GameTests : SceneTest
{
    [Fact]
    public void StartUpOfANewPlayer()
    {
        Start();

        // The menu and the game controller sit on one GameObject, so both globals must point at
        // it.
        Assert.Same(Globals.menu.gameObject, Globals.game.gameObject);
        Assert.Equal(0, Globals.progress);
        // The first build of a fresh install counts as one launch; every later Build adds one.
        Assert.Equal(1, PlayerPrefs.GetInt("SystemCounter"));
        Assert.Equal(0, PlayerPrefs.GetInt("Purchase_NoAds"));
        Assert.True(Shown("NoAds"));
        Assert.True(Globals.menu.scr_LevelList.GetChild(0).gameObject.activeSelf);
        Assert.False(Globals.menu.scr_LevelList.GetChild(1).gameObject.activeSelf);
        Assert.False(Player.Press("LevelList"));
        Play();
        // A fresh player gets Level1, whose container ends up at this height rather than at zero.
        Assert.Equal(-0.62f, Level.position.y, 3);
    }

    [Fact]
    public void StartUpKeepsProgressThemeAndNoAdsOfAnEarlierPlayer()
    {
        // The theme is stored before the build, so the build itself has to read it back.
        PlayerPrefs.SetInt("GammaID", 1);
        Start(progress: 1);

        Assert.Equal(1, Globals.lastLv);
        Assert.Same(Globals.data.gamma[1], Globals.gamma);
        Assert.Equal(Globals.data.gamma[1].main, Camera.main.backgroundColor);
        Assert.True(Shown("DarkTheme") && !Shown("LightTheme"));
        Assert.Equal(1, PlayerPrefs.GetInt("Purchase_NoAds"));
        Assert.False(Shown("NoAds"));
        Assert.Equal(new Vector2(-640, -35), Globals.menu.btn_DarkTheme.GetComponent<RectTransform>().anchoredPosition);
        Assert.True(Globals.menu.scr_LevelList.GetChild(1).gameObject.activeSelf);

        Player.Build(false);
        // A second Build keeps PlayerPrefs, so it behaves like a relaunch and the counter goes
        // from 1 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("SystemCounter"));
        Play();
        // Saved levels are zero-based and names one-based: lastLv 1 loads "Level2".
        Assert.Equal("Level2", Level.name);
        Assert.Equal(0f, Level.position.y);
    }

    [Fact]
    public void PlayLoadsTheSavedLevel()
    {
        Start();
        Assert.True(Player.Press("Play"));
        // The label is checked partway through the load; 2 + 3.5 seconds matches the 5.5 that Play
        // waits.
        Player.Wait(2);
        Assert.Equal("Level: 1", Globals.game.levelNameLabel.GetComponent<UnityEngine.UI.Text>().text);
        Player.Wait(3.5f);

        Assert.Equal("Level1", Level.name);
        Assert.True(Shown("Restart") && !Shown("LevelName") && !Shown("scr_Main"));
        Assert.Equal(State.game, Globals.gameState);
        TapOn("Conductor");
        // eulerAngles.z is always in [0, 360), so a quarter turn reads as 90 and never as -270.
        Assert.Equal(90, Angle("Conductor"), 3);
    }

    [Fact]
    public void LevelListOffersUnlockedLevels()
    {
        Start(progress: 1);
        Assert.True(Player.Press("LevelList"));
        Player.Wait(1);
        // Escape closes the level list and returns to the main screen.
        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        Assert.True(Shown("scr_Main") && !Shown("Level1"));

        Player.Press("LevelList");
        Player.Wait(1);
        Assert.True(Shown("Level1") && Shown("Level2"));
        Assert.True(Player.Press("Level1"));
        Player.Wait(5.5f);
        Assert.Equal("Level1", Level.name);
        // Choosing a level from the list also stores it as the last level.
        Assert.Equal(0, Globals.lastLv);
    }

    [Fact]
    public void TapTurnsAConductorAndRelinksItsEnds()
    {
        Start();
        Play();
        LConductor conductor = Get<LConductor>("Conductor");
        Output finishEnd = Get<NodeFinish>("Finish").output;
        Assert.Null(finishEnd.assignedInput);

        TapOn("Conductor");

        Assert.Equal(90, Angle("Conductor"), 3);
        Assert.Same(conductor.sfx_Switch, conductor.GetComponent<AudioSource>().clip);
        Assert.True(conductor.GetComponent<AudioSource>().isPlaying);
        // Turning the conductor connects the finish to the conductor's first end.
        Assert.Equal(new[] { conductor.outputs[0] }, finishEnd.assignedInput);
    }

    [Fact]
    public void LightRunsAlongTheConductorToADeadend()
    {
        Start();
        Play();
        TapOn("Starter");

        Assert.True(Get<NodeStarter>("Starter").started);
        Assert.Equal(Globals.gamma.wire1, Get<SpriteRenderer>("Starter").color);
        LConductor conductor = Get<LConductor>("Conductor");
        Assert.True(conductor.outputs[0].isInput);
        Assert.False(conductor.outputs[1].isAssigned);
        // Until with 0.5 s allows at most 30 frames.
        Assert.True(Until(() => Shown("Deadend"), 0.5f));
        Assert.True(conductor.outputs[1].isAssigned && conductor.outputs[0].isWorkOut);
        // The dead end is placed directly under the level container, not inside the level.
        Assert.Same(Globals.levelContainer, GameObject.Find("Deadend").transform.parent);

        TapOn("Conductor");
        Assert.Equal(180, Angle("Conductor"), 3);
    }

    [Fact]
    public void FinishingLevelOneLoadsLevelTwoAndLevelTwoEndsInTheWinScreen()
    {
        Start();
        Play();
        TapOn("Conductor");
        TapOn("Starter");
        Assert.True(Until(() => Shown("Win"), 0.5f));
        Assert.True(Get<NodeFinish>("Finish").activated);
        Player.Wait(1);
        Assert.NotEqual(0, Angle("Finish"));

        // Winning level one stores lastLv 1 and Progress 1 before Level2 is loaded.
        Assert.True(Until(() => PlayerPrefs.GetInt("lastLv") == 1, 3));
        Assert.Equal(1, PlayerPrefs.GetInt("Progress"));
        Player.Wait(5.5f);
        Assert.Equal("Level2", Level.name);

        TapOn("ConductorA");
        TapOn("ConductorB");
        TapOn("Starter");
        Assert.True(Until(() => Shown("scr_Win"), 4));
        // The win screen clears the level container.
        Assert.Equal(0, Globals.levelContainer.childCount);
        Player.Wait(1);
        Assert.True(Player.Press("Menu"));
        Player.Wait(1.5f);
        Assert.True(Shown("scr_Main") && !Shown("scr_Win"));
    }

    [Fact]
    public void GameOverReloadsTheLevelAsThePlayerLeftIt()
    {
        Start(progress: 1);
        Play();
        TapOn("ConductorB");
        Transform lost = Level;
        TapOn("Starter");

        Assert.True(Until(() => Globals.gameState == State.gameOver, 1));
        // The starter is checked for disabling only after one more frame.
        Player.Frame();
        Assert.True(Get<NodeStarter>("Starter").disabling);
        Assert.True(Until(() => Shown("BlotSmall"), 1));
        Assert.True(Until(() => AdsController.fail, 3.5f));
        Assert.True(Until(() => Globals.gameState == State.game, 2));
        Assert.NotSame(lost, Level);
        // The reloaded level keeps the turn the player made before losing.
        Assert.Equal(270, Angle("ConductorB"), 3);
    }

    [Fact]
    public void NoChancesLeftReloadsTheLevel()
    {
        Start();
        Play();
        Transform lost = Level;
        TapOn("Starter");

        // With progress 0 the level is reloaded once the chances run out; the loop waits for the
        // new level and for input to be enabled again.
        Assert.True(Until(() => Level != lost && Globals.gameState == State.game && Button.clickable, 4));
        Assert.True(AdsController.fail);
        Assert.False(Get<NodeStarter>("Starter").started);
    }

    [Fact]
    public void RestartLoadsTheLevelAgain()
    {
        Start();
        Play();
        TapOn("Conductor");
        Assert.True(Player.Press("Restart"));
        Player.Wait(5.5f);
        Assert.Equal(180, Angle("Conductor"), 3);
    }

    [Fact]
    public void ExitDialogsPauseReturnAndQuit()
    {
        Start();
        Play();
        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        Assert.True(Shown("scr_GameExit") && !Shown("Restart"));
        // The exit dialog pauses the game until it is closed.
        Assert.Equal(0, Time.timeScale);
        Player.Press("No");
        Player.Wait(1);
        Assert.True(!Shown("scr_GameExit") && Shown("Restart"));
        Assert.Equal(1, Time.timeScale);

        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        Player.Press("Yes");
        Player.Wait(1.5f);
        Assert.True(Shown("scr_Main"));
        Assert.Equal(0, Globals.levelContainer.childCount);

        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        // On the main screen Escape slides the exit button to (0, 0), and a second Escape moves it
        // back to (280, -560).
        Assert.Equal(new Vector2(0, 0), Globals.menu.btn_ExitMenu.anchoredPosition);
        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        Assert.Equal(new Vector2(280, -560), Globals.menu.btn_ExitMenu.anchoredPosition);
        Assert.False(Engine.quit);
        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        Player.Press("ExitMenu");
        Assert.True(Engine.quit);

        // The flag is reset so that the Quit button is tested on its own.
        Engine.quit = false;
        Player.Press("Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ThemeSwitchIsShownSavedAndLoaded()
    {
        Start();
        Play();
        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        Player.Press("Yes");
        Player.Wait(1.5f);
        Player.Press("LightTheme");

        Assert.Equal(Globals.data.gamma[1].main, Camera.main.backgroundColor);
        Assert.True(Shown("DarkTheme") && !Shown("LightTheme"));
        Assert.Equal(1, PlayerPrefs.GetInt("GammaID"));

        Player.Build(false);
        Assert.Equal(Globals.data.gamma[1].main, Camera.main.backgroundColor);
        Player.Press("DarkTheme");
        Assert.Equal(Globals.data.gamma[0].main, Camera.main.backgroundColor);
    }

    [Fact]
    public void ShareButtonsOpenTheirPages()
    {
        Start();
        // The Vk button only appears when the build runs under a Russian culture.
        Assert.False(Shown("Vk"));
        string opened = Printed(() =>
        {
            Player.Press("Facebook");
            Player.Press("Twitter");
            Player.Press("Site");
        });
        Assert.Contains("OpenURL https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=https%3A%2F%2Fdash.example%2F&name=Dash", opened);
        Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=Try+the+new+and+exciting+puzzle+game!&url=https%3A%2F%2Fdash.example%2F", opened);
        // The newline makes sure the URL ends here.
        Assert.Contains("OpenURL https://dash.example/\n", opened);

        CultureInfo culture = CultureInfo.CurrentCulture;
        // The culture is read during Build, and it is restored in finally so later tests run under
        // the usual culture.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        try { Player.Build(false); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Contains("OpenURL https://vk.com/share.php?url=https%3A%2F%2Fdash.example%2F&title=Dash", Printed(() => Player.Press("Vk")));
    }

    [Fact]
    public void KeyPPrintsTheOutputTree()
    {
        Start();
        Play();
        TapOn("Conductor");
        TapOn("Starter");
        Until(() => Get<NodeFinish>("Finish").activated, 1);

        string printed = Printed(() => Player.Key(KeyCode.P));
        // Each line pairs an end with the piece it belongs to, and dashes separate the pieces.
        Assert.Contains("Output (Output)\nConductor\n----------\nOutput (Output)\nFinish\n", printed);
    }
}
