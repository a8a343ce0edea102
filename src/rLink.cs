/*
 * Copies one slot of a source array into one slot of a target array, scaled by weight.
 */
using UnityScript.Lang;
using System;
using UnityEngine;

[Serializable]
public class rLink  {
	public	float[] input;
	public	int inputi;
	public	float[] output;
	public	int outputi;
	public	float weight = 1;
	public virtual void evaluate() {
		output[outputi] = (input[inputi] * weight);
	}
}
