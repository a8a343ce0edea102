/*
 * Describes one limb gene, a node in a tree of child limbs with its own links, input constants,
 * offset from its parent, scale and joint limits. The whole tree can be written out recursively as
 * bracketed text.
 */
using UnityScript.Lang;
using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class GenomeLimb  {
	public	GenomeLimb par;
	public	int limbtype = 1;
	public	Array limbs = new Array();
	public	Array links = new Array();
	public	int outputscount = 7;
	public	int inputscount;
	public	float[] inputs = new float[] {5f,5f,5f,5.00001f};
	public	int[] inputsocc = new int[4];
	public	Vector3 parentpos = new Vector3(0,-0.5f,0);
	public	float rot;
	public	Vector3 scale = new Vector3(1,1,1);
	public	float jointmin;
	public	float jointmax;
	public	float jointy;
	/// <summary>
	/// Packs the three components into an Array so that vectors go through GenomeEvolver.artos like
	/// the other lists.
	/// </summary>
	public virtual Array vtoar( Vector3 v ) {
		return new Array((IEnumerable)new float[]{v.x,v.y,v.z});
	}
	/// <summary>
	/// The concatenation fixes the field order of the output. Each child limb adds its own nested
	/// bracketed record, so a limb two levels deep appears inside two outer brackets.
	/// </summary>
	public virtual string toString() {
		Array limbds = new Array();
		foreach (GenomeLimb limb in limbs) {
			limbds.Add(limb.toString());
		}
		Array linkds = new Array();
		foreach (GenomeLink link in links) {
			linkds.Add(link.toString());
		}
		return "[" + limbtype + "," + GenomeEvolver.artos(limbds) + "," + GenomeEvolver.artos(linkds) + "," + outputscount + "," + inputscount + "," + GenomeEvolver.artos(inputs) + "," + GenomeEvolver.artos(inputsocc) + "," + GenomeEvolver.artos(vtoar(parentpos)) + "," + rot + "," + GenomeEvolver.artos(vtoar(scale)) + "," + jointmin + "," + jointmax + "," + jointy + "]";
	}
}
