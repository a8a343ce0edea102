/*
 * Fills a per-limb outputs array that the fitness code and the creature read. Collision callbacks
 * set index 0 as a contact flag. Update writes rotation, heading and target distance values, which
 * depend on sensortype.
 */
using System;
using UnityEngine;

[Serializable]
public class sensors : MonoBehaviour
{
    public float[] outputs = new float[9];
    
    public int sensortype;
    
    public Transform ttarget;
    public Transform tparent;
    public sensors head;
    
    public Transform myTransform;
    private Vector3 dir;
    private float velsmooth = 100.0f;
    private Vector3 vel = new Vector3(0,0,0);
    
    private Vector3 u = new Vector3(0,0,1);
    private Vector3 f = new Vector3(1,0,0);
    
    public virtual void Awake ()
    {
        myTransform = transform;
    }
    
    public virtual void OnCollisionStay()
    {
    	outputs[0] = 1;
    }
    public virtual void OnCollisionEnter()
    {
    	outputs[0] = 1;
    }
    public virtual void OnCollisionExit(Collision collisionInfo)
    {
    	outputs[0] = 0;
    }
    
    public virtual void Update()
    {
    	if(sensortype == 1)//orientation
    	{
    		dir = ttarget.position - myTransform.position;
    		var xzDir = new Vector2(dir.x,dir.z);
    		
    		// The target offset is turned into xzDir before dir is reused for the Euler difference
    		// from the parent.
    		dir = myTransform.rotation.eulerAngles - tparent.rotation.eulerAngles;
    		
    		outputs[1] = dir.x;
    		outputs[2] = dir.y;
    		outputs[3] = dir.z;
    		// Heading values come from the head sensor, so only the targeting type computes them.
    		outputs[4] = head.outputs[4];
    		outputs[5] = head.outputs[5];
    		outputs[6] = xzDir.magnitude;
    	}
    	
    	if(sensortype == 0)//targeting
    	{
    		outputs[1] = myTransform.rotation.eulerAngles.x;
    		outputs[2] = myTransform.rotation.eulerAngles.y;
    		outputs[3] = myTransform.rotation.eulerAngles.z;
    	
    		//Skierunek celu do obiektu
    		dir = ttarget.position - myTransform.position;
    		var xzDir = new Vector2(dir.x,dir.z);
    		
    		outputs[6] = xzDir.magnitude;
    		
    		xzDir.Normalize();
   			
   			Vector2 xDir = new Vector2(transform.forward.x, transform.forward.z);
   			xDir.Normalize();
			
			// Wraps the target bearing minus the facing angle into -π..π. For example, 3.0 minus
			// -3.0 is 6.0, which becomes about -0.28.
			float headingError = Mathf.Atan2(xzDir.y, xzDir.x) - Mathf.Atan2(xDir.y, xDir.x);
			if (headingError < -Mathf.PI) headingError = headingError + 2 * Mathf.PI;
			if (headingError > Mathf.PI) headingError = headingError - 2 * Mathf.PI;
			
			outputs[4] = headingError;
			outputs[5] = Mathf.Sign(headingError);
    	}
    }
}
