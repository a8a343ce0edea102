/*
 * Turns this object each frame to face the target on the horizontal plane. It also stretches its z
 * scale to half the distance.
 */
using System;
using UnityEngine;

[Serializable]
public class targettrack : MonoBehaviour
{
    public Transform ttarget;
    
    public Transform myTransform;
    public float smooth = 2.0f;
    
    public virtual void Awake ()
    {
        myTransform = transform;
    }
    
    public virtual void Update()
    {
    	var dir = ttarget.position - myTransform.position;
    	// Zeroing y keeps the rotation level.
    	dir.y = 0;
    	var adir = Quaternion.LookRotation(dir);
    	myTransform.rotation = adir;
    	var rdir = dir.magnitude / 2;
    	var scale = myTransform.localScale;
    	scale.z = rdir;
    	myTransform.localScale = scale;
    }
   
}
