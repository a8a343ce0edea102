/*
 * Describes one weighted connection gene, addressed at each end by a domain, an n and an i, and
 * written out as a seven-value bracketed record.
 */
using UnityScript.Lang;
using System;
using UnityEngine;

[Serializable]
public class GenomeLink  {

	public	int inputdomain;
	public	int inputn;
	public	int inputi;
	public	int outputdomain;
	public	int outputn;
	public	int outputi;
	public	float weight = 1;
	public virtual string toString() {
		return "[" + inputdomain + "," + inputn + "," + inputi + "," + outputdomain + "," + outputn + "," + outputi + "," + weight + "]";
	}
}
