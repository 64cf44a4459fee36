/*
 * Models a rotatable conductor piece that relays a signal from whichever of its outputs becomes an
 * input to its other outputs, after a timed travel delay. A click turns it and asks the global
 * OutputController to recompute neighbor links. Once the delay passes, the starter and speed
 * factor are handed on through Output.AssignNext.
 */
using System;
using UnityEngine;

public class LConductor : MonoBehaviour
{

    public GameObject wire;

    public Output[]   outputs;

	public Button button;
	public AudioClip sfx_Switch;

    private bool isStarted;
    private bool lineFinished;
    private float startTime;
    private float length;
    private float speedFactor;

    private NodeStarter starter;

    private Output assignedOut;

    private AudioSource aud;
    private Renderer rend;

    public virtual void Start()
    {
        length = 1;
		aud = GetComponent<AudioSource>();
		rend = GetComponent<Renderer>();
	}

	public virtual void Update()
	{
		if (button.Clicked())
		{
			Vector3 euler = transform.localEulerAngles;
			// Turns 90 degrees clockwise and wraps the angle into 0..360, so z 0 becomes 270.
			euler.z = Mathf.Repeat(transform.localEulerAngles.z - 90, 360);
			transform.localEulerAngles = euler;
			
			// Passing false keeps the existing assignment state while links are rebuilt for the
			// new orientation.
			Globals.outc.RefreshBounds(false);
			aud.clip = sfx_Switch;
			aud.pitch = UnityEngine.Random.Range(0.96f, 1.04f);
			aud.spatialBlend = 0;
			aud.Play();
		}

		if (!isStarted)
		{
			foreach (Output o in outputs) if (o.isInput)
			{
				assignedOut = o;
				StartLine();
			}
		}
		else if (!lineFinished && Time.time - startTime >= length / (Globals.lightSpeed * speedFactor))
		{
			// The travel delay is length / (lightSpeed * speedFactor); with length 1, lightSpeed
			// 7.5 and factor 1 that is about 0.13 seconds.
			lineFinished = true;
			assignedOut.isWorkOut = true;

			foreach (Output o in outputs) if (!o.Equals(assignedOut))
			{
				o.starter = starter;
				o.speedFactor = speedFactor;
				o.isAssigned = true;
				o.AssignNext();
			}
		}
	}

	public virtual void StartLine()
    {
        isStarted = true;
        startTime = Time.time;
        starter = assignedOut.starter;
        speedFactor = assignedOut.speedFactor;
        // When the input arrives at the second output, the wire shader's direction is set to -1 so
        // its animation runs backwards.
        if (assignedOut.Equals(outputs[1])) SetReverse(true);
    }

    public virtual void SetReverse(bool state)
    {
        if (state) wire.GetComponent<Renderer>().material.SetFloat("_Dir", -1);
        else wire.GetComponent<Renderer>().material.SetFloat("_Dir", 1);
    }
}
