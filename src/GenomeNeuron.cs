/*
 * Describes one neuron gene with an operation type, input and output counts and default input
 * constants, formatted through GenomeEvolver.artos.
 */
using UnityScript.Lang;
using System;
using UnityEngine;

[Serializable]
public class GenomeNeuron  {
	public	int ntype = 3;
	public	int inputscount = 3;
	public	int outputscount = 1;
	public	float[] inputs = new float[]{5f,5f,5.0001f};
	public	int[] inputsocc = new int[3];
	public virtual string toString() {
		return "[" + ntype + "," + inputscount + "," + outputscount + "," + GenomeEvolver.artos(inputs) + "," + GenomeEvolver.artos(inputsocc) + "]";
	}
}
