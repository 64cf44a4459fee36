using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from cleared PlayerPrefs and a new scene of the example's, driven by its commands.
public abstract class SceneTest
{
    protected SceneTest()
    {
        // xUnit builds a new instance for every test, so each test starts with no saved state and
        // no ad failure.
        PlayerPrefs.DeleteAll();
        AdsController.fail = false;
    }

    protected static void Start(int progress = -1, bool editor = false)
    {
        // The default of -1 leaves the prefs empty, as on a new player's first launch.
        if (progress >= 0)
        {
            PlayerPrefs.SetInt("Progress", progress);
            PlayerPrefs.SetInt("lastLv", progress);
        }
        Player.Build(editor);
    }

    protected static void Play()
    {
        Assert.True(Player.Press("Play"));
        Player.Wait(5.5f);
    }

    /// <summary>
    /// Throws when no level is loaded.
    /// </summary>
    protected static Transform Level => Globals.levelContainer.GetChild(0);

    protected static Transform Piece(string name)
    {
        // Only direct children of the level are searched; the result is null if none matches.
        foreach (Transform t in Level) if (t.name == name) return t;
        return null;
    }

    protected static void TapOn(string piece) => Player.Tap(Piece(piece).position.x, Piece(piece).position.y);

    protected static float Angle(string piece) => Piece(piece).eulerAngles.z;

    protected static T Get<T>(string piece) => Piece(piece).GetComponent<T>();

    // Runs frames until the condition holds, for at most the given seconds.
    protected static bool Until(Func<bool> condition, float seconds)
    {
        // Assumes 60 frames per second, so 2 seconds is at most 120 frames. The condition is
        // checked once more after the last frame.
        for (int i = 0; i < seconds * 60 && !condition(); i++) Player.Frame();
        return condition();
    }

    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        // Console.Out is restored even when the action throws.
        try { action(); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    /// <summary>
    /// GameObject.Find only returns active objects; the bool conversion is false when nothing is
    /// found.
    /// </summary>
    protected static bool Shown(string name) => GameObject.Find(name);
}
