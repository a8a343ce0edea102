/*
 * Plain container for one creature: its neural network, the limb transforms built for it, brain
 * and target transforms, timing, fitness, genome and overlap flag.
 */
using System;
using UnityEngine;

[Serializable]
public class Creature
{
    public NeuralNetwork NeuralNet;

    public UnityScript.Lang.Array limbs;

    public Transform brain;

    public Transform targetpos;

    public float starttime;

    public float evaltime;

    public float fitness;

    public Genome genome;

    public int intersects;

    public int trainingslot;

    public int show;

    public Creature()
    {
        NeuralNet = new NeuralNetwork();
        limbs = new UnityScript.Lang.Array();
    }
}
