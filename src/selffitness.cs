/*
 * Scores a creature's locomotion while it walks toward a series of targets, and hands the result
 * to the shared evaluation objects. Start finds those objects on "aroot", puts the limbs to sleep
 * and schedules two calls: wakeup after half a second, then fitness every half second once the
 * start wait has passed. Each fitness call adds up distance, height and ground-contact terms. It
 * moves the target three times through reTarget and writes the creature's fitness. When evaluation
 * time ends, it records the genome in the pool and removes the creature. FixedUpdate runs the
 * neural net only after fitness or the display branch sets evaluate.
 */
using System;
using UnityEngine;

[Serializable]
public class selffitness : MonoBehaviour
{
    public Creature Organism;
    private rootscript rs;
    private creaturecare cc;
    private Vector3 startpos = new Vector3(0,0,0);
    private Vector3 lastpos = new Vector3(0,0,0);
    /// <summary>
    /// Seconds between fitness calls; it is also the per-step weight in the final division.
    /// </summary>
    private float fitstep = 0.5f;
    private int evalsteps;
    private float distanceFitness;
    private float distanceSubFitness = 0;
    private float distanceFitnessAccum;
    private float maxHeightFitness;
    private float heightFitness;
    private float heightFitnessAccum;
    private float noTouchGroundFitness;
    private float noTouchGroundFitnessAccum;
    private float targetFollowFitness;
    private float stableVelocityFitness;
    private float targetFitness;
    private float targetFitnessAccum;
    private Vector3 d1;
    private Vector3 d2;
    private float[] sensoutputs;
    
    private float lastdir;
    private float dir;
    private float dirstab;
    
    private int targetrotation = 0;
    private int targetOrder;
    /// <summary>
    /// All six orders of the three headings 0, 120 and 240 degrees; one row is chosen for each
    /// creature.
    /// </summary>
    private int[][] targetOrderArray = new int[][] { new int[] {0, 120, 240}, new int[] {0, 240, 120},
                                        new int[] {120, 0, 240}, new int[] {120, 240, 0},
                                        new int[] {240, 0, 120}, new int[] {240, 120, 0} };

    private int waitStartTime = 5;
    
    public bool evaluate;
    public UnityScript.Lang.Array sensInputs;
    
    /// <summary>
    /// Enables every limb actuator. It also keeps each limb's sensor outputs array by reference, so
    /// fitness reads the contact values the sensors write later.
    /// </summary>
    public virtual void wakeup ()
    {
    	sensInputs = new UnityScript.Lang.Array();

    	actuators limbActuators;
    	sensors limbSensors;
    	foreach (Transform limb in Organism.limbs)
    	{
    		limbActuators = limb.GetComponent<actuators>();
    		if(limbActuators != null) limbActuators.en = 1;
    	      
    		limbSensors = limb.GetComponent<sensors>();
    		if(limbSensors != null) sensInputs.Add(limbSensors.outputs);
    	}
    	
    	// The Min keeps the index at 5 or lower in case Random.value returns exactly 1.
    	targetOrder = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * targetOrderArray.Length), targetOrderArray.Length - 1);
    }
    
    /// <summary>
    /// Before moving the target, scores the leg just walked: horizontal distance to the old target
    /// from where the leg began, minus the distance from here. For example, 10 minus 4 adds 6. A
    /// negative change lowers the total, which fitness floors at zero. It also banks the leg's
    /// distance and restarts distance measuring from the current position.
    /// </summary>
    public virtual void reTarget(int step)
    {
    	float radius = creaturecare.targetdistance;
     
    	Transform headpos = (Transform)Organism.limbs[0];
    
    	// Rotates the +z unit vector by step degrees about y, scales it to the radius and offsets
    	// it by the first limb's x and z. Y stays 0.
    	Vector3 newpos = new Vector3(0, 0, 1);
    	Quaternion rot = Quaternion.AngleAxis(step, new Vector3(0, 1, 0));
    	newpos = rot * newpos;
    	newpos *= radius;
    	newpos.x = newpos.x + headpos.position.x;
    	newpos.z = newpos.z + headpos.position.z;
    	
    	d1 = Organism.targetpos.position - startpos;
    	d1.y = 0;
    	d2 = Organism.targetpos.position - transform.position;
    	d2.y = 0;
    	
    	targetFitnessAccum = d1.magnitude - d2.magnitude;
    	
    	targetFitness += targetFitnessAccum;
    	
    	startpos = transform.position;
    	distanceFitnessAccum += distanceSubFitness;
    	distanceSubFitness = 0;   
    	
    	Organism.targetpos.position = newpos;
    }
    
    /// <summary>
    /// Scales fit by how far Time.time has moved from stime toward stime plus dur, clamped to 0..1.
    /// With stime -500 and dur 800, at time 100 the factor is 600/800 = 0.75.
    /// </summary>
    public virtual object Ramp (object stime, object dur, object fit)
    {
    	float v = 0.0f;
    	float start = Convert.ToSingle(stime);
    	
    	if(Time.time > start) v = Mathf.Clamp((Time.time - start)/Convert.ToSingle(dur),0,1);
    	
    	return Convert.ToSingle(fit) * v;
    }
    
    public virtual void fitness()
    {
    	var divfitness = 1.0f;
    	
    	// Show 0 is a scored run; any other value only runs the net and removes the creature when
    	// time is up.
    	if(Organism.show == 0)
    	{
    	if(Time.time <= (Organism.starttime + waitStartTime)) return;
    		
    	// A start position with z still 0 marks the first call, which sets the baseline and places
    	// the first target.
    	if(startpos.z == 0)//first evaluation
    	{
    		startpos = transform.position;
    		lastpos = transform.position;
    		evaluate = true;
    		
    		lastdir = sensoutputs[4];
    		
    		reTarget(targetOrderArray[targetOrder][0]);
    	}
    	
    	evalsteps = evalsteps + 1;
    	
    	var d = Vector2.Distance(new Vector2(startpos.x, startpos.z), new Vector2(transform.position.x, transform.position.z));
    	lastpos.x = transform.position.x;
    	lastpos.z = transform.position.z;
    	
    	distanceSubFitness = d;
    	distanceFitness = distanceFitnessAccum + distanceSubFitness;
    	
    	
    	// Averages this object's height minus half the first limb's y scale over all steps.
    	heightFitnessAccum = heightFitnessAccum + (transform.position.y - (((Transform)Organism.limbs[0]).localScale.y / 2));
    	heightFitness = heightFitnessAccum / evalsteps;
    	
    	maxHeightFitness = Mathf.Max(maxHeightFitness, transform.position.y - (((Transform)Organism.limbs[0]).localScale.y / 2));
    	
    	var i = 0;
    	// Each sensor adds 1 while it is off the ground. The first sensor gets three more, for a
    	// weight of 4 in all.
    	for(; i<sensInputs.length; i = i + 1)
    		noTouchGroundFitnessAccum = noTouchGroundFitnessAccum + (1-((float[])sensInputs[i])[0]);
    	noTouchGroundFitnessAccum = noTouchGroundFitnessAccum + (1-((float[])sensInputs[0])[0])*3;
    	noTouchGroundFitness = noTouchGroundFitnessAccum / (evalsteps * sensInputs.length);
    	
   		if (targetFitness < 0) targetFitness = 0;
   		
   		// The target moves at one third and two thirds of evaltime. The targetrotation flag makes
   		// each move happen once.
   		if ((Time.time > (Organism.starttime+waitStartTime+(Organism.evaltime/3f))) && (targetrotation == 0)) {
    		reTarget(targetOrderArray[targetOrder][1]);
    		targetrotation = 1;
    	}
    	
    	if ((Time.time > (Organism.starttime+waitStartTime+(2*Organism.evaltime/3f))) && (targetrotation == 1)) {
    		reTarget(targetOrderArray[targetOrder][2]);
    		targetrotation = 2;
    	}
    	
    	// Calling reTarget here, before the score is built, adds the last leg's target progress to
    	// the score.
    	if (Time.time > (Organism.starttime+waitStartTime+Organism.evaltime)) {
    		reTarget(0);
    		targetrotation = 3;
    	}
   		
   		// An integer 0 or 1 gate: moved terms count only after more than 0.01 of travel.
   		var distFitness = 0;
   		if(distanceFitness > 0.01f)
   			distFitness = (int)divfitness;
   		
   		var distanceF = (float)Ramp(-500.0f, 800.0f, distanceFitness);
   		var targetF = (float)Ramp(-1000.0f, 1500.0f, targetFitness);
    	
    	//TYPY FITNESS
		//0 - Tylko i jedynie odleglosc przemieszczenia tworzenia
		//1 - Stara funkcja oceniajaca
		//2 - Nowa funkcja odleglosc * height
		//3 - Nowa funkcja odleglosc * height + target
    	
    	if (rs.fitnesstype == 0) Organism.fitness = 4*distanceF;
    	if (rs.fitnesstype == 1) Organism.fitness = 10*distFitness * maxHeightFitness;
    	if (rs.fitnesstype == 2) Organism.fitness = distFitness*heightFitness + distFitness*maxHeightFitness + distFitness*noTouchGroundFitness + distanceF*heightFitness + distanceF*0.1f + Organism.genome.likeFitness;
    	if (rs.fitnesstype == 3) Organism.fitness = distFitness*heightFitness + distFitness*maxHeightFitness + distFitness*noTouchGroundFitness + distanceF*heightFitness + distanceF*0.05f + targetF + distanceF*targetF + Organism.genome.likeFitness;
    	
    	// Divides by elapsed scored time; for example, 20 steps times 0.5 gives 10.
    	Organism.fitness = Organism.fitness / (evalsteps * fitstep);
    	
    	if (transform.position.y < 0) cc.killCreature(Organism);
    	
    	if (Time.time > (Organism.starttime+waitStartTime+Organism.evaltime)) 
    	{
    		// On later tests of the same genome, the lowest score is kept.
    		if (Organism.genome.tests > 0) Organism.genome.fitness =  Mathf.Min(Organism.genome.fitness, Organism.fitness); else Organism.genome.fitness = Organism.fitness;
			Organism.genome.tests = Organism.genome.tests + 1;
			
			// Outside genapproach, a genome joins the pool only when it clears three quarters of
			// minfitness and is not already there by Equals. Under genapproach it is always added.
			if ((Organism.genome.fitness > rs.minfitness * 0.75f) && (!rootscript.genapproach))
			{
				bool isNew = true;
				int j = 0;
				for (; j<rs.genopool.length; j = j + 1) {
					if (object.Equals(rs.genopool[j], Organism.genome)) {
							isNew = false;
							break;
					}
				}
				
				if (isNew) rs.genopool.Add(Organism.genome);
			}
			if (rootscript.genapproach) rs.genopool.Add(Organism.genome);
			
    		cc.killCreature(Organism);
    	}
    	
    	} else {
			//waiting before evaluation
			if(Time.time > (Organism.starttime + 2))
				evaluate = true;
				
			if(Time.time > (Organism.starttime + waitStartTime + Organism.evaltime))
				cc.killCreature(Organism);
    	}
    }
    
    public virtual void Start()
    {
        GameObject go = GameObject.Find("aroot");
		rs = go.GetComponent<rootscript>();
		cc = go.GetComponent<creaturecare>();
		
		sensoutputs = transform.GetComponent<sensors>().outputs;
		
		//FREEZING PHYS
		foreach (Transform limb in Organism.limbs)
		{
			limb.rigidbody.Sleep();
		}
		
		Invoke("wakeup",0.5f);
		InvokeRepeating("fitness",waitStartTime,fitstep);
    }
    
    public virtual void FixedUpdate()
    {
    	if(evaluate) Organism.NeuralNet.evaluate();
    }
}
