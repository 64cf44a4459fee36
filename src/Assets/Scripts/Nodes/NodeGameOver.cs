/*
 * Runs the losing sequence when the signal reaches this node while play is running. It sets the
 * game state to gameOver, fades out every starter's audio, spins the node and its center, grows a
 * blot and its shader scale, fades its own sound, and spawns up to 15 small blots. A static
 * timestamp lets other game-over nodes that are reached within half a second join in without
 * sound.
 */
using System;
using UnityEngine;

public class NodeGameOver : MonoBehaviour
{

    public Transform center;
    public Transform blot;

    public Output output;

    public Color activeColor;
    public Color normalColor;

    public GameObject blotSmall;

    private bool activated;
    private float startTime;

    private SpriteRenderer sprOuter;
    private SpriteRenderer sprInner;

    private float startBlotScale;

    private float blotsTimer;
    private int blotsCounter;

    private float aVol;

	[NonSerialized] public static float gameOverTimer;

    public virtual void Start()
    {
        sprOuter = GetComponent<SpriteRenderer>();
        sprInner = center.GetComponent<SpriteRenderer>();

        startBlotScale = blot.localScale.x;
		// Resets the horizontal texture offset on the blot's own material instance.
		Vector2 offset = blot.GetComponent<Renderer>().material.mainTextureOffset;
		offset.x = 0;
		blot.GetComponent<Renderer>().material.mainTextureOffset = offset;

        aVol = GetComponent<AudioSource>().volume;
    }

    public virtual void Update()
    {
        if (!activated && output.isAssigned)
        {
            if (Globals.gameState == State.game)
            {
                Activate(false);

                NodeStarter[] nStarters = (NodeStarter[])FindObjectsOfType(typeof(NodeStarter));
                foreach (NodeStarter n in nStarters) StartCoroutine(n.StopAudio());

                // The first small blot appears half a second after activation.
                blotsTimer = Time.time + 0.5f;
                Globals.gameState = State.gameOver;

				gameOverTimer = Time.time;

				activated = true;
            }

            // This check also runs in the same frame as the branch above, with zero elapsed time,
            // and activates again muted with the same startTime.
            if (Globals.gameState == State.gameOver)
            {
                if (Time.time - gameOverTimer < 0.5f)
                {
                    Activate(true);
                    blotsTimer = Time.time + 0.5f;
                    activated = true;
                }
            }
        }

        // The center's spin rate in degrees per second: -30 while idle, moving to -60 over one
        // second after activation.
        float sTime = -30;

        if (activated)
        {
            // The node's own spin rate ramps from 0 to 80 degrees per second over a third of a
            // second.
            transform.Rotate(new Vector3(0, 0, Mathf.Lerp(0, 80, (Time.time - startTime) * 3) * Time.deltaTime));

            sTime = Mathf.Lerp(-30, -60, (Time.time - startTime) * 1);

            // The blot reaches scale 2 after about 3.3 seconds, and the sound below fades to
            // silence over 5 seconds.
            float bScale = Mathf.Lerp(startBlotScale, 2, (Time.time - startTime) * 0.3f);
            blot.localScale = new Vector3(bScale, bScale, 1);

            blot.GetComponent<Renderer>().material.SetFloat("_Scale", Sys.SmoothLerp(0, 2, (Time.time - startTime) * 0.07f));

            GetComponent<AudioSource>().volume = Mathf.Lerp(aVol, 0, (Time.time - startTime) * 0.2f);

            if (Time.time > blotsTimer)
            {
                if (blotsCounter < 15)
                {
                    Blot smallBlot = Instantiate(blotSmall, transform.position, Quaternion.identity).GetComponent<Blot>();
                    smallBlot.transform.parent = Globals.levelContainer;

                    // Later blots start larger, at 0.25 per second since activation, so a blot
                    // spawned at four seconds gets scale 1.
                    smallBlot.scale = (Time.time - startTime) * 0.25f;
                    smallBlot.center = transform.position;

                    blotsTimer = Time.time + UnityEngine.Random.Range(0.2f, 0.4f);
                    blotsCounter++;
                }
            }
        }

        // The center's angle is absolute time times the rate, wrapped to 0..360, rather than a sum
        // built up frame by frame.
        float newEulerZ = Mathf.Repeat(Time.time * sTime, 360);
        Vector3 centerEuler = center.eulerAngles;
        centerEuler.z = newEulerZ;
        center.eulerAngles = centerEuler;
    }

    public virtual void Activate(bool mute)
    {
        activated = true;
        startTime = Time.time;

        if (!mute) GetComponent<AudioSource>().Play();
    }
}
