/*
 * Keeps the colours of the two themes, each a Gamma of colours named by role, along with the win
 * and game-over sound prefabs that the scene builder fills in.
 */
using System;
using UnityEngine;

[Serializable]
public class Gamma
{
    /// <summary>
    /// Alpha is 1 unless given; in both sets wire0Alpha is wire0 at half alpha, and wire1, starter1
    /// and underline share one colour.
    /// </summary>
    public Color main, wire0, wire1, menu, logo, lvlButton, starter0, starter1, lvlLabel, wire0Alpha, underline;
}

public class Data : MonoBehaviour
{
    // 0: the light theme, 1: the dark one.
    public Gamma[] gamma =
    {
        new Gamma
        {
            main = new Color(0.94f, 0.94f, 0.91f), wire0 = new Color(0.7f, 0.7f, 0.7f), wire1 = new Color(1f, 0.6f, 0.1f),
            menu = new Color(0.2f, 0.2f, 0.2f), logo = new Color(0.2f, 0.2f, 0.2f), lvlButton = new Color(0.3f, 0.3f, 0.3f),
            starter0 = new Color(0.8f, 0.8f, 0.8f), starter1 = new Color(1f, 0.6f, 0.1f), lvlLabel = new Color(0.2f, 0.2f, 0.2f),
            wire0Alpha = new Color(0.7f, 0.7f, 0.7f, 0.5f), underline = new Color(1f, 0.6f, 0.1f)
        },
        new Gamma
        {
            main = new Color(0.1f, 0.1f, 0.12f), wire0 = new Color(0.3f, 0.3f, 0.33f), wire1 = new Color(0.3f, 0.8f, 1f),
            menu = new Color(0.9f, 0.9f, 0.9f), logo = new Color(0.9f, 0.9f, 0.9f), lvlButton = new Color(0.8f, 0.8f, 0.8f),
            starter0 = new Color(0.25f, 0.25f, 0.27f), starter1 = new Color(0.3f, 0.8f, 1f), lvlLabel = new Color(0.9f, 0.9f, 0.9f),
            wire0Alpha = new Color(0.3f, 0.3f, 0.33f, 0.5f), underline = new Color(0.3f, 0.8f, 1f)
        }
    };

    public GameObject pfb_win;
    public GameObject pfb_gameOver;
}
