/*
 * A node the player clicks to launch a signal. It hands itself to its output as the starter and
 * propagates from there; outputs reached along the way are collected in outputTree. Each instance
 * takes its clip from a shared static counter, and StopAudio fades its sound.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class NodeStarter : MonoBehaviour
{
    public Output  output;
    public Button  button;

    public bool started;
    
    public SpriteRenderer backGnd;

    public UnityScript.Lang.Array outputTree;

    public AudioClip[] sounds;

	[NonSerialized] public static float pitcherTimer;
	[NonSerialized] public static int id;

    public bool disabling;

	public AudioSource click;

    public virtual void Start()
    {
        started = false;
        outputTree = new UnityScript.Lang.Array();

		// The index is clamped, so with three sounds every starter after the third reuses the last
		// clip.
		GetComponent<AudioSource>().clip = sounds[Mathf.Clamp(id, 0, sounds.Length - 1)];
		id++;

        disabling = false;
    }

    public virtual void Update()
    {
		// When another starter's signal reaches this node, it only recolors, and the started flag
		// then blocks a launch from here.
		if (!started && output && output.isAssigned)
		{
			started = true;
			((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = Globals.gamma.wire1;
			backGnd.color = Globals.gamma.starter1;
		}

        // A click is ignored unless the output has at least one neighbor link.
        if (!started && button.Clicked() && output && output.assignedInput.Length > 0)
        {
			output.starter = this;
			output.AssignNext();

			((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = Globals.gamma.wire1;

			GetComponent<AudioSource>().Play();
			click.Play();

			backGnd.color = Globals.gamma.starter1;

			// Clears the static Button.clickable flag shared by all Button instances.
			Button.clickable = false;

			started = true;
		}
	}

    public virtual IEnumerator StopAudio()
    {
        if (!disabling)
        {
            bool end = false;
            // Real time keeps the quarter-second fade independent of Time.timeScale, and the
            // disabling flag stops fades from overlapping.
            float timer = Time.realtimeSinceStartup;
            disabling = true;

            while (!end)
            {
                float t = (Time.realtimeSinceStartup - timer) * 4;
                if (t > 1) end = true;

                GetComponent<AudioSource>().volume = Mathf.Lerp(1, 0, t);

                yield return null;
            }

            GetComponent<AudioSource>().Stop();
        }
    }

    public virtual void StartPitcher()
	{
		if (pitcherTimer == 0) pitcherTimer = Time.realtimeSinceStartup;
	}

}
