using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Drives a limb's configurable joint toward target angular velocities read from its own inputs
/// array.
/// </summary>
[Serializable]
public class actuators : MonoBehaviour
{
	private int numofinputs;

	private float maxspringpower;

	private float maxmotorvelocity;

	private float maxmotorforce;

	private float maxtarget;

	private float limitmin;

	private float limitmax;

	private float motorspread;

	private float smoothness;

	public int en;

	private float velx;

	private float vely;

	private float tvelx;

	private float tvely;

	public ConfigurableJoint cj;

	public actuators()
	{
		numofinputs = 2;
		maxspringpower = 30f;
		maxmotorvelocity = 100f;
		maxtarget = 65f;
		smoothness = 20f;
	}

	public virtual void Awake()
	{
		// Motor force scales with this limb's own mass, so heavier limbs get proportionally
		// stronger drives.
		maxmotorforce = base.rigidbody.mass * 0.9f;
		cj = (ConfigurableJoint)base.GetComponent(typeof(ConfigurableJoint));
	}

	public virtual void Update()
	{
		// The drive only runs while en is nonzero; selffitness.wakeup sets it.
		if (en != 0)
		{
			// A joint whose low and high X limits are equal cannot move, so it is skipped.
			if (cj.lowAngularXLimit.limit != cj.highAngularXLimit.limit)
			{
				tvelx = Mathf.Clamp(1f * inputs[0], 0f - maxmotorvelocity, maxmotorvelocity);
				tvely = Mathf.Clamp(1f * inputs[1], 0f - maxmotorvelocity, maxmotorvelocity);
				// Exponential smoothing: with smoothness 20 each frame keeps 19/20 of the old
				// velocity and adds 1/20 of the target, so a step of 100 reaches about 64 after 20
				// frames.
				velx = velx * ((smoothness - 1f) / smoothness) + tvelx / smoothness;
				vely = vely * ((smoothness - 1f) / smoothness) + tvely / smoothness;
				JointDrive angularXDrive = cj.angularXDrive;
				angularXDrive.maximumForce = maxmotorforce;
				cj.angularXDrive = angularXDrive;
				JointDrive angularYZDrive = cj.angularYZDrive;
				angularYZDrive.maximumForce = maxmotorforce;
				cj.angularYZDrive = angularYZDrive;
				// The target velocity is a struct copy; it must be reassigned to the joint for the
				// change to take effect.
				Vector3 targetAngularVelocity = cj.targetAngularVelocity;
				targetAngularVelocity.x = velx;
				cj.targetAngularVelocity = targetAngularVelocity;
				targetAngularVelocity = cj.targetAngularVelocity;
				targetAngularVelocity.y = vely;
				cj.targetAngularVelocity = targetAngularVelocity;
			}
		}
	}

	public virtual void Main()
	{
	}

	/// <summary>
	/// This limb's own inputs: its genome's starting values, then what its links write.
	/// </summary>
	public float[] inputs = new float[] { 10f, 0f, 5f, 5f };

	public static float[] oldinputs = new float[] { 5f, 5f, 5f, 5f };
}
