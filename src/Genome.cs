/*
 * Holds one evolved individual: its score counters plus separate lists of limb, neuron and link
 * genes. It can render the whole set as one bracketed, comma-separated text record.
 */
using UnityScript.Lang;
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Genome  {
	public	float fitness;
	public	float likeFitness;
	public	int tests;
	public	int mutations;
	public	int crossovers;
	public	int generations;
	public	Array limbs;
	public	Array neurons;
	public	Array links;
	public Genome () {
		limbs = new Array();
		neurons = new Array();
		links = new Array();
	}
	/// <summary>
	/// Each list's elements are turned to strings by their own toString, and limbs recurse into
	/// their children. The foreach casts every element, so each list must hold only its named gene
	/// type.
	/// </summary>
	public virtual string toString() {
		Array limbds = new Array();
		foreach (GenomeLimb limb in limbs) {
			limbds.Add(limb.toString());
		}
		Array neuronds = new Array();
		foreach (GenomeNeuron neuron in neurons) {
			neuronds.Add(neuron.toString());
		}
		Array linkds = new Array();
		foreach (GenomeLink link in links) {
			linkds.Add(link.toString());
		}
		return "[" + fitness + "," + likeFitness + "," + tests + "," + mutations + "," + crossovers + "," + generations + "," + GenomeEvolver.artos(limbds) + "," + GenomeEvolver.artos(neuronds) + "," + GenomeEvolver.artos(linkds) + "]";
	}
}
