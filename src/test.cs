/*
 * Builds a two-bone chain from this object's body. The first bone is placed on a random point of a
 * unit cube around this object and aimed outward. It is hinged to this body, and the second bone
 * is placed past its end and hinged to it.
 */
using System;
using UnityEngine;

[Serializable]
public class test : MonoBehaviour
{
	public Transform firstBone;   // Drag another GameObject here in the Inspector
    public Transform secondBone;
    
    /// <summary>
    /// One axis is fixed at ±0.5 and the other two are random in about -0.5..0.5. This picks a
    /// point on one face of a unit cube.
    /// </summary>
    public virtual Vector3 RandomizeParentPos()
    {
    	var r1 = UnityEngine.Random.value - 0.5f;
    	var r2 = UnityEngine.Random.value - 0.5f;
    	var r3 = Mathf.Sign((UnityEngine.Random.value - 0.5f))*0.5f;
    	
    	var selectp = UnityEngine.Random.value;
    	
    	if (selectp < 0.333f) { return new Vector3(r2,r1,r3); }
    	if (selectp < 0.666f) { return new Vector3(r1,r3,r2); }
    	return new Vector3(r3,r1,r2);
    }
    
    public virtual void Start()
    {
    	var r = RandomizeParentPos();
    	
    	firstBone.rigidbody.Sleep();
    	secondBone.rigidbody.Sleep();
    	
    	firstBone.position = r + transform.position;
    		
		// Aims away from this object, then pitches by -90 so the bone's local y lies along that
		// line.
		firstBone.rotation = Quaternion.LookRotation(firstBone.position - transform.position, new Vector3(1,0,0));
    	firstBone.Rotate(-90, 0, 0);
    	
    	var v1 = new Vector3(0,-firstBone.localScale.y/2,0);
    	
    	// Moves half the bone's length along its own y axis.
    	firstBone.Translate(v1);
    	
    	Rigidbody rb = transform.rigidbody;
    	HingeJoint joint = firstBone.GetComponent<HingeJoint>();
    	joint.connectedBody = rb;
    	
    	var lv = new Vector3(0,-0.5f,0);
    	secondBone.position = firstBone.position;
    	secondBone.rotation = firstBone.rotation;
    	// Half the first bone's y scale along its own y, starting from its center, lands the
    	// second bone at the first bone's end.
    	secondBone.Translate(new Vector3(lv.x*firstBone.localScale.x, lv.y*firstBone.localScale.y, lv.z*firstBone.localScale.z));
    	
    	secondBone.rotation = Quaternion.LookRotation(secondBone.position - firstBone.position, new Vector3(1,0,0));
    	secondBone.Rotate(-90, 0, 0);
    	
    	v1 = new Vector3(0,-secondBone.localScale.y/2,0);
    	
    	secondBone.Translate(v1);
    	
    	rb = firstBone.rigidbody;
    	joint = secondBone.GetComponent<HingeJoint>();
    	joint.connectedBody = rb;
    }
	
  	public virtual void Update()
  	{
    }
}
