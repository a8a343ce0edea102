/*
 * Plays this object's audio on impacts faster than 1 when the other object has a rigidbody.
 */
using System;
using UnityEngine;

[Serializable]
public class sound : MonoBehaviour
{
    public virtual void OnCollisionEnter (object collision)
    {
    	Collision hit = (Collision)collision;
    	if(hit.relativeVelocity.magnitude > 1 && hit.rigidbody != null)
    	{
    		var localscale = hit.rigidbody.gameObject.transform.localScale;
    		// For scale 1,1,1: vol is 3, bps is 0.25 and pitch is 0.125.
    		var vol = localscale.x + localscale.y + localscale.z;
    		
    		var bps = 1 - (vol/4);
    		
    		Debug.Log(bps);
    		
    		audio.volume = ((hit.relativeVelocity.magnitude*vol)/2);
    		audio.pitch = bps/2;
    		
    		audio.Play();
    	}
    }
}
