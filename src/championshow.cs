/*
 * Replays an already built creature. On start it puts every limb's rigidbody to sleep. Once three
 * seconds have passed since the creature's starttime, it evaluates the creature's neural network
 * each frame. CurrentCreature must be assigned before Start runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class championshow : MonoBehaviour
{
    public Creature CurrentCreature;

    public Transform flabel;

    public Vector3 startpos;

    public Vector3 distfit;

    public rootscript RootController;

    public championshow()
    {
        startpos = new Vector3(0f, 0f, 0f);
        distfit = new Vector3(0f, 0f, 0f);
    }

    public virtual void Start()
    {
        // Requires a scene object named "aroot" that carries rootscript.
        RootController = (rootscript)GameObject.Find("aroot").GetComponent(typeof(rootscript));
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(CurrentCreature.limbs);
        while (enumerator.MoveNext())
        {
            Transform transform = (Transform)enumerator.Current;
            transform.rigidbody.Sleep();
            UnityRuntimeServices.Update(enumerator, transform);
        }
    }

    public virtual void Update()
    {
        // Until starttime plus 3 the network stays idle, e.g. starttime 10 first evaluates past
        // time 13.
        if (!(Time.time <= CurrentCreature.starttime + 3f))
        {
            CurrentCreature.NeuralNet.evaluate();
        }
    }

    public virtual void Main()
    {
    }
}
