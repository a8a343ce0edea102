/*
 * Runtime neuron filled from a GenomeNeuron by transcribe; evaluate then picks an operation by
 * ntype and writes one result to outputs[0].
 */
using UnityScript.Lang;
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class rNeuron  {
	public	int ntype = 3;
	public	float[] inputs = new float[3];
	public	float[] outputs = new float[1];
	public	Array memory = new Array();
	public virtual void transcribe( GenomeNeuron gn ) {
		ntype = gn.ntype;
		// Copies gn.inputscount values, so that count must not exceed the length of inputs (three
		// here), or indexing fails.
		for (int i = 0; (i < gn.inputscount); ++i) {
			inputs[i] = gn.inputs[i];
		}
	}
	public virtual float evaluate() {
		switch (ntype) {
			case 0:
				outputs[0] = (inputs[0] + inputs[1]);
				break;
			case 1:
				outputs[0] = (inputs[0] * inputs[1]);
				break;
			case 2:
				// A zero divisor skips the division, so outputs[0] keeps its previous value.
				if (inputs[1] != 0) outputs[0] = (inputs[0] / inputs[1]);
				break;
			case 3:
				outputs[0] = Convert.ToSingle((inputs[0] < inputs[1] + inputs[2]));
				break;
			case 4:
				outputs[0] = Convert.ToSingle((inputs[0] > inputs[1]));
				break;
			case 5:
				outputs[0] = Mathf.Sign(inputs[0]);
				break;
			case 6:
				outputs[0] = Mathf.Max(inputs[0],inputs[1]);
				break;
			case 7:
				outputs[0] = Mathf.Min(inputs[0],inputs[1]);
				break;
			case 8:
				outputs[0] = Mathf.Abs(inputs[0]);
				break;
			case 9:
				outputs[0] = (inputs[0] + inputs[1] + inputs[2]) / 3;
				break;
			case 10:
				outputs[0] = Mathf.Sin(inputs[0]);
				break;
			case 11:
				outputs[0] = Mathf.Cos(inputs[0]);
				break;
			case 12:
				outputs[0] = Mathf.Atan(inputs[0]);
				break;
			case 13:
				float t = 1 + Mathf.Pow(2.71828f,-inputs[0]);
				if (t != 0) outputs[0] = 1 / t;
				break;
			case 14:
				// Running average: with inputs[1] = 4, an old output of 0 and an input of 8, the
				// result is 0*0.75 + 8/4 = 2.
				if (inputs[1] != 0) outputs[0] = (outputs[0] * (1 - (1 / inputs[1])) + inputs[0] / inputs[1]);
				break;
			case 15:
				memory.Push(inputs[0]);
				// Delay line: only once more than inputs[1] values are queued is the oldest one
				// emitted.
				if (memory.length > inputs[1]) outputs[0] = (float)memory.Shift();
				break;
			case 16:
				outputs[0] = (10 * Mathf.Sin(inputs[0] * Time.time));
				break;
			case 17:
				outputs[0] = (10 * Mathf.PingPong(Time.time * inputs[0], 1));
				break;
		}
		return outputs[0];
	}
}
