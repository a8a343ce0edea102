/*
 * Runs GenomeEvolver.BRAINCYCLES rounds. In each round every link copies its weighted value first,
 * and then every neuron recomputes its output, so neurons see outputs from the previous round.
 */
using UnityScript.Lang;
using System;
using UnityEngine;

[Serializable]
public class NeuralNetwork  {
	public	object[] neurons = new object[0];
	public	object[] links = new object[0];
	public virtual void evaluate() {
		for (int i = 0; i < GenomeEvolver.BRAINCYCLES; ++i) {
			foreach (rLink link in links) {
				link.evaluate();
			}
			foreach (rNeuron neuron in neurons) {
				neuron.evaluate();
			}
		}
	}
}
