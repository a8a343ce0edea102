/*
 * Component holding a single public integer, ci; its update hooks do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class actorprops : MonoBehaviour
{
    public int ci;

    public actorprops()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
