/*
 * Tracks the frame rate and tunes the population cap on the rootscript of the same object. Every
 * updateInterval seconds of game time it averages the frames seen. After the first five seconds it
 * adds one to maxpopulation above 65 fps while below maxpopulationtotal, subtracts one below 45
 * fps, and never leaves it under 10.
 */
using System;
using UnityEngine;

[Serializable]
public class FrameCounter : MonoBehaviour
{
    public float updateInterval;

    private float accum;

    private int frames;

    private float timeleft;

    private rootscript rs;

    public float AverageFps;

    public FrameCounter()
    {
        updateInterval = 2f;
    }

    public virtual void Start()
    {
        rs = (rootscript)base.transform.GetComponent(typeof(rootscript));
        timeleft = updateInterval;
    }

    public virtual void Update()
    {
        timeleft -= Time.deltaTime;
        // Time.deltaTime is scaled by timeScale, so this ratio is the real frame rate of this
        // frame.
        accum += Time.timeScale / Time.deltaTime;
        frames = checked(frames + 1);
        if (!(timeleft > 0f))
        {
            AverageFps = accum / frames;
            timeleft = updateInterval;
            if (!(Time.time <= 5f))
            {
                if (AverageFps > 65f && rs.maxpopulation < rs.maxpopulationtotal)
                    rs.maxpopulation = checked(rs.maxpopulation + 1);

                if (AverageFps < 45f)
                    rs.maxpopulation = checked(rs.maxpopulation - 1);

                if (rs.maxpopulation < 10)
                    rs.maxpopulation = 10;
            }
            accum = 0f;
            frames = 0;
        }
    }

    public virtual void Main()
    {
    }
}
