/*
 * Animates a finish node once the signal reaches its output during play. It takes the starter from
 * that output, spins half a turn and pushes its arms outward, then sets hasFinished after a fixed
 * delay. Activate records the starting angle and arm positions that Update interpolates from.
 */
using System;
using UnityEngine;

public class NodeFinish : MonoBehaviour
{

    public Output output;
    public Transform[] arm;

    public bool hasFinished;
    public bool activated;

    public NodeStarter starter;

    private Vector2[] startPos;
    private float startAngle;

    private float startTime;

    public virtual void Start()
    {

    }

    public virtual void Update()
    {
        // Only reacts in State.game, so a signal that reaches the finish after the game is over
        // does nothing here.
        if (!activated && Globals.gameState == State.game && output.isAssigned)
        {
            starter = output.starter;
            Activate();
            activated = true;
        }

        float sTime = 1;

        if (activated)
        {
            // The node's angle is startAngle plus an offset from Sys.SmoothLerp between 0 and -180
            // degrees, driven by elapsed time over sTime seconds.
            float curAngle = startAngle + Sys.SmoothLerp(0, -180, (Time.time - startTime) / sTime);
            Vector3 vec = transform.eulerAngles;
            vec.z = curAngle;
            transform.eulerAngles = vec;

            if (Time.time - startTime >= 0.57f)
            {
                // From 0.57 seconds on, each arm slides from its start position to twice that
                // local position over the next second; Vector2.Lerp holds it there afterwards.
                for (int i = 0; i < arm.Length; i++) arm[i].localPosition = Vector2.Lerp(startPos[i], startPos[i] * 2 - new Vector2(0, 0), Time.time - startTime - 0.57f);
            }

            if (Time.time - startTime >= 2.538f) hasFinished = true;
        }
    }

    public virtual void Activate()
    {
        activated = true;
        hasFinished = false;
        output.isWorkOut = true;
        startTime = Time.time;

        startPos = new Vector2[arm.Length];
        startAngle = transform.eulerAngles.z;
        for (int i = 0; i < arm.Length; i++) startPos[i] = arm[i].localPosition;

        GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.95f, 1.05f);
        GetComponent<AudioSource>().Play();

        ((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = Globals.gamma.wire1;

        ((SpriteRenderer)arm[0].GetComponent(typeof(SpriteRenderer))).color = Color.Lerp(Globals.gamma.wire0, Globals.gamma.wire1, 0.7f);
        ((SpriteRenderer)arm[1].GetComponent(typeof(SpriteRenderer))).color = Color.Lerp(Globals.gamma.wire0, Globals.gamma.wire1, 0.7f);
    }
}
