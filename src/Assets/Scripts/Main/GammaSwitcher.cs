/*
 * Paints one object with a color from the active theme, chosen by colorID, and repaints it
 * whenever Globals.gamma changes, which LateUpdate checks every frame. SwitchGamma picks its
 * target in priority order: camera, then sprite, then UI image, then a plain Renderer's shared
 * material. LightDown is a coroutine that fades the object's color toward the theme's wire0 color
 * over about one second.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GammaSwitcher : MonoBehaviour
{

    public string colorID;

    private Camera cam;
    private SpriteRenderer spr;
    private Image img;

    private Color oldColor;
    private Color oldColor2;

    private bool lightIsOff = false;

    private Gamma oldGamma;

    private bool init = false;

	public virtual void Start()
	{
        // Records the current theme so that LateUpdate reacts only to later changes.
        if (!init) oldGamma = Globals.gamma;
		SwitchGamma();

        lightIsOff = false;
	}

    public virtual void LateUpdate()
    {
        // The themes are compared with Equals each frame, so assigning a different Gamma to
        // Globals.gamma is enough to trigger a repaint.
        if (!oldGamma.Equals(Globals.gamma))
        {
			oldGamma = Globals.gamma;
			SwitchGamma();
        }
    }

    public static void SwitchAll()
	{
		GammaSwitcher[] gammaS = (GammaSwitcher[])FindObjectsOfType(typeof(GammaSwitcher));
		foreach (GammaSwitcher gs in gammaS) gs.SwitchGamma();
	}

	public virtual void SwitchGamma()
	{
        Color col = new Color();

        switch (colorID)
        {
            case "main":    col = Globals.gamma.main;    break;
            case "wire0":   col = Globals.gamma.wire0;   break;
            case "wire1":   col = Globals.gamma.wire1;   break;
				
            case "menu":    col = Globals.gamma.menu;    break;

            case "logo":    col = Globals.gamma.logo;    break;
            case "lvlButton": col = Globals.gamma.lvlButton; break;
            case "starter0":  col = Globals.gamma.starter0;  break;
            case "starter1":  col = Globals.gamma.starter1;  break;

			case "lvlLabel": col = Globals.gamma.lvlLabel; break;
            case "wire0Alpha":    col = Globals.gamma.wire0Alpha;    break;

            case "underline":     col = Globals.gamma.underline;     break;

            case "null":    col = Color.black; break;

            // An unknown colorID only logs an error; col keeps its new Color() value and is still
            // applied below.
            default:         Debug.LogError("Color is Empty!!!" + gameObject.name); break;
		}

		// Components are looked up lazily and cached, so SwitchGamma also works when SwitchAll
		// calls it before this object's Start has run.
		if (!cam) cam = (Camera)GetComponent(typeof(Camera));
		if (!spr) spr = (SpriteRenderer)GetComponent(typeof(SpriteRenderer));
		if (!img) img = (Image)GetComponent(typeof(Image));

        if (cam) cam.backgroundColor = col;
        else if (spr) spr.color = col;
        else if (img) img.color = col;

        else if (GetComponent<Renderer>() && !spr)
        {
            // This Renderer branch ignores colorID and writes both wire colors into the shared
            // material, which changes every object using that material.
            GetComponent<Renderer>().sharedMaterial.SetColor("_Color", Globals.gamma.wire0);
            GetComponent<Renderer>().sharedMaterial.SetColor("_ColorL", Globals.gamma.wire1);
        }
	}

	public virtual IEnumerator LightDown()
	{
		if (!lightIsOff)
		{
            if (!cam) cam = (Camera)GetComponent(typeof(Camera));
            if (!spr) spr = (SpriteRenderer)GetComponent(typeof(SpriteRenderer));
            if (!img) img = (Image)GetComponent(typeof(Image));

            bool end = false;

            float timer = Time.time;
			Color startColor = Color.white;

			if (spr)
			{
				startColor = spr.color;
				// Objects named BlotSmall start the fade from wire0 rather than their current
				// color; objects named Blot do the same in the Renderer branch.
				if (gameObject.name.Equals("BlotSmall")) startColor = Globals.gamma.wire0;
			}
			else if (img) startColor = img.color;
			else if (GetComponent<Renderer>() && !spr)
			{
				startColor = Globals.gamma.wire1;
				if (gameObject.name.Equals("Blot")) startColor = Globals.gamma.wire0;
			}

			while (!end)
			{
				// t is elapsed seconds, so the fade lasts about one second; the loop runs one more
				// frame after t passes 1, and Color.Lerp clamps that frame to the destination
				// color.
				float t = (Time.time - timer) * 1;
				if (t > 1) end = true;

				Color destCol = Globals.gamma.wire0;

				Color col = Color.Lerp(startColor, destCol, t); 

                if (spr) spr.color = col;
				else if (img) img.color = col;
				else if (GetComponent<Renderer>() && !spr) GetComponent<Renderer>().sharedMaterial.SetColor("_ColorL", col);

				yield return null;
			}
		}
	}
}
