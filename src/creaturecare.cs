/*
 * Builds physical creatures from a Genome and removes them again. addCreature transcribes the
 * genome's neurons and links into the creature's NeuralNetwork. addLimb then walks the genome's
 * limb tree depth first: it instantiates a skin prefab for each limb, joints it to its parent, and
 * adds links tying neurons to limb sensors and actuators into one shared list. The component's own
 * transform serves as a placement cursor, moved to each limb's pose before instantiation.
 * Afterwards the creature gets a target and its limbs' sensors learn the root limb; an overlapping
 * body is destroyed instead of being grounded and handed to its selffitness component.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class creaturecare : MonoBehaviour
{
	public Transform skin1a;

	public Transform skin1b;

	public Transform skin2a;

	public Transform skin2b;

	public Transform skin3a;

	public Transform skin3b;

	/// <summary>
	/// addLimb's root call fills this with three pairs, skin1a/skin1b through skin3a/skin3b.
	/// activeSkin picks the pair and a limb's limbtype picks the prefab within it.
	/// </summary>
	public object[] skins;

	/// <summary>
	/// Index into skins, so 0 to 2; the default 1 selects skin2a and skin2b.
	/// </summary>
	public int activeSkin;

	/// <summary>
	/// Prefab instantiated as each creature's target; addTarget expects a targettrack component on
	/// it.
	/// </summary>
	public Transform targetobject;

	/// <summary>
	/// Creatures accepted by addCreatureScreen; killCreature removes entries and creaturescnt
	/// reports the length.
	/// </summary>
	public UnityScript.Lang.Array livingAr;

	public Creature activeCreature;

	public creaturecare()
    {
        skins = new object[0];
        activeSkin = 1;
        livingAr = new UnityScript.Lang.Array();
    }

    /// <summary>
    /// Radius that addCreature hands to addTarget: the target is placed this far along world +z
    /// from the root limb.
    /// </summary>
    public static int targetdistance = 15;

    /// <summary>
    /// Reads the creature through dynamic property lookups, so any object with these members works.
    /// Once genome.tests is above zero, the genome's fitness replaces the creature's own. {4:F03}
    /// prints three decimals, e.g. 1.23456 as 1.235.
    /// </summary>
    public virtual string getInfoText(object c)
    {
        object fitness = UnityRuntimeServices.GetProperty(c, "fitness");
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "genome"), "tests"), 0)))
        {
            fitness = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "genome"), "fitness");
        }
        return string.Format("Active creature: \n {0} neurons  \n {1} brain links \n {2} links  \n {3} body parts  \n fitness {4:F03} \n\n {5} mutations \n {6} crossovers \n {7} tests finished ", new object[]
        {
            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "NeuralNet"), "neurons"), "length"),
            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "genome"), "links"), "length"),
            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "NeuralNet"), "links"), "length"),
            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "limbs"), "length"),
            fitness,
            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "genome"), "mutations"),
            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "genome"), "crossovers"),
            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(c, "genome"), "tests")
        });
    }

    /// <summary>
    /// Instantiates one limb and, recursively, all its children, returning the new limb's
    /// transform. A null par marks the root; child calls pass the limb just made. creature collects
    /// every limb object in creation order, and links collects every rLink, shared across the whole
    /// recursion.
    /// </summary>
    public virtual Transform addLimb(Transform par, GenomeLimb limb, Creature creature, UnityScript.Lang.Array links)
    {
        sensors limbSensors = null;
        actuators limbActuators = null;
        object limbObject;
        if (par == null)
        {
            // Only the root call builds the skins table, so child calls rely on their root having
            // set it.
            skins = new Transform[][]
            {
                new Transform[]
                {
                    skin1a,
                    skin1b
                },
                new Transform[]
                {
                    skin2a,
                    skin2b
                },
                new Transform[]
                {
                    skin3a,
                    skin3b
                }
            };
            // Picks skins[activeSkin][limbtype], so limbtype must be 0 or 1. With activeSkin 1 and
            // limbtype 0 this is skin2a, placed at the cursor's pose.
            limbObject = UnityEngine.Object.Instantiate((UnityEngine.Object)RuntimeServices.Coerce(RuntimeServices.GetSlice(skins[activeSkin], string.Empty, new object[]
            {
                limb.limbtype
            }), typeof(UnityEngine.Object)), base.transform.position, base.transform.rotation);
            RuntimeServices.SetProperty(limbObject, "localScale", limb.scale);
        }
        else
        {
            // Child placement starts from the parent's pose. Translate works in the cursor's local
            // axes, here the parent's, with parentpos scaled per axis by the parent's size:
            // parentpos (0.5,0,0) on a parent of scale (2,1,1) moves 1 unit along the parent's x.
            base.transform.position = par.position;
            base.transform.rotation = par.rotation;
            base.transform.Translate(new Vector3(limb.parentpos.x * par.localScale.x, limb.parentpos.y * par.localScale.y, limb.parentpos.z * par.localScale.z));
            // Faces the cursor away from the parent's centre. The -90 degree X turn then lines its
            // local Y up with that parent-to-limb direction, and limb.rot spins it about that
            // axis.
            base.transform.rotation = Quaternion.LookRotation(base.transform.position - par.position, new Vector3(1f, 0f, 0f));
            base.transform.Rotate(-90f, 0f, 0f);
            base.transform.Rotate(0f, limb.rot, 0f);
            // Probes 0.65 of the limb's height along local -Y, then backs up 0.15, so the limb is
            // created half its height from the attachment point, e.g. 1 unit for scale.y 2.
            base.transform.Translate(new Vector3(0f, -limb.scale.y * 0.65f, 0f));
            // Any collider within min(scale)/2.2 of the probe point flags the whole creature as
            // overlapping; for scale (1,2,0.5) the radius is about 0.227. addCreature later
            // discards flagged creatures.
            if (Physics.CheckSphere(base.transform.position, Mathf.Min(new float[]
            {
                limb.scale.x,
                limb.scale.y,
                limb.scale.z
            }) / 2.2f))
            {
                creature.intersects = 1;
            }
            base.transform.Translate(new Vector3(0f, limb.scale.y * 0.15f, 0f));
            limbObject = UnityEngine.Object.Instantiate((UnityEngine.Object)RuntimeServices.Coerce(RuntimeServices.GetSlice(skins[activeSkin], string.Empty, new object[]
            {
                limb.limbtype
            }), typeof(UnityEngine.Object)), base.transform.position, base.transform.rotation);
            RuntimeServices.SetProperty(limbObject, "localScale", limb.scale);
            Rigidbody parentBody = par.rigidbody;
            ConfigurableJoint configurableJoint = (ConfigurableJoint)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(limbObject, "GetComponent", new object[]
            {
                typeof(ConfigurableJoint)
            }, typeof(MonoBehaviour)), typeof(ConfigurableJoint));
            // Joint limits come straight from the genome. actuators.Update only drives the joint
            // when the low and high X limits differ, so jointmin equal to jointmax gives a limb
            // whose drive stays untouched.
            SoftJointLimit lowAngularXLimit = configurableJoint.lowAngularXLimit;
            lowAngularXLimit.limit = limb.jointmin;
            configurableJoint.lowAngularXLimit = lowAngularXLimit;
            SoftJointLimit highAngularXLimit = configurableJoint.highAngularXLimit;
            highAngularXLimit.limit = limb.jointmax;
            configurableJoint.highAngularXLimit = highAngularXLimit;
            SoftJointLimit angularYLimit = configurableJoint.angularYLimit;
            angularYLimit.limit = limb.jointy;
            configurableJoint.angularYLimit = angularYLimit;
            // Connecting to the parent's rigidbody attaches the limb to the body; the root branch
            // sets no connected body.
            configurableJoint.connectedBody = parentBody;
        }
        // Every limb body, the root included, is put to sleep right after creation.
        UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(limbObject, "rigidbody"), "Sleep", new object[0], typeof(MonoBehaviour));
        // inputscount must not exceed the length of limb.inputs, nor of the actuator's inputs
        // array, which has four entries by default.
        if (limb.inputscount > 0)
        {
            // Writes the genome's starting values into this limb's actuator inputs.
            for (int i = 0; i < limb.inputscount; i = checked(i + 1))
            {
                object[] args = new object[]
                {
                    i,
                    limb.inputs[i]
                };
                RuntimeServices.SetSlice(RuntimeServices.Invoke(limbObject, "GetComponent", new object[]
                {
                    typeof(actuators)
                }), "inputs", args);
            }
        }
        // Every limb prefab must carry sensors, since sensortype and the link wiring below use it
        // directly.
        limbSensors = (sensors)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(limbObject, "GetComponent", new object[]
        {
            typeof(sensors)
        }, typeof(MonoBehaviour)), typeof(sensors));
        // Actuators are fetched only for nonzero limb types, so output-domain-1 links apply only
        // on those limbs. Such limbs also get tparent pointing at their parent.
        if (limb.limbtype != 0)
        {
            limbActuators = (actuators)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(limbObject, "GetComponent", new object[]
            {
                typeof(actuators)
            }, typeof(MonoBehaviour)), typeof(actuators));
            limbSensors.tparent = par;
        }
        limbSensors.sensortype = limb.limbtype;
        // Each genome link becomes an rLink whose input and output are float arrays, with inputi
        // and outputi picking slots within them. Domain 0 reads a neuron's outputs and domain 1
        // this limb's sensor outputs; any other domain leaves input unset.
        for (int i = 0; i < limb.links.length; i = checked(i + 1))
        {
            object genomeLink = limb.links[i];
            rLink link = new rLink();
            link.inputi = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(genomeLink, "inputi"));
            link.outputi = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(genomeLink, "outputi"));
            link.weight = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(genomeLink, "weight"));
            object inputDomain = UnityRuntimeServices.GetProperty(genomeLink, "inputdomain");
            if (RuntimeServices.EqualityOperator(inputDomain, 0))
            {
                link.input = (float[])RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(creature.NeuralNet.neurons[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(genomeLink, "inputn"))], "outputs"), typeof(float[]));
            }
            else if (RuntimeServices.EqualityOperator(inputDomain, 1))
            {
                link.input = limbSensors.outputs;
            }
            object outputDomain = UnityRuntimeServices.GetProperty(genomeLink, "outputdomain");
            // Domain 0 writes into a neuron's inputs; domain 1 writes into this limb's actuator
            // inputs.
            if (RuntimeServices.EqualityOperator(outputDomain, 0))
            {
                link.output = (float[])RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(creature.NeuralNet.neurons[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(genomeLink, "outputn"))], "inputs"), typeof(float[]));
            }
            else if (RuntimeServices.EqualityOperator(outputDomain, 1))
            {
                // This is the actuator's own inputs field, not a copy, so values written through
                // the link are what actuators.Update reads as target velocities.
                link.output = limbActuators.inputs;
            }
            links.Add(link);
        }
        // Mass is the limb's box volume plus 0.2, e.g. scale (1,2,0.5) gives 1.2.
        float mass = limb.scale.x * limb.scale.y * limb.scale.z + 0.2f;
        object body = UnityRuntimeServices.GetProperty(limbObject, "rigidbody");
        RuntimeServices.SetProperty(body, "mass", mass);
        UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]
        {
            new UnityRuntimeServices.MemberValueTypeChange(limbObject, "rigidbody", body)
        });
        // Added before the children, so limbs is in depth-first preorder and index 0 is always the
        // root limb; addTarget and addCreature rely on that.
        creature.limbs.Add(limbObject);
        for (int i = 0; i < limb.limbs.length; i = checked(i + 1))
        {
            addLimb((Transform)RuntimeServices.Coerce(limbObject, typeof(Transform)), (GenomeLimb)RuntimeServices.Coerce(limb.limbs[i], typeof(GenomeLimb)), creature, links);
        }
        return (Transform)RuntimeServices.Coerce(limbObject, typeof(Transform));
    }

    /// <summary>
    /// Finds the lowest collider bottom across all limbs, then shifts every limb by minus that
    /// height in world space, so the lowest point rests at y 0. For example, a lowest min.y of 1.3
    /// moves each limb 1.3 down; a negative one moves them up. With no limbs nothing moves.
    /// </summary>
    public virtual void putOnGround(object creature)
    {
        // Sentinel well above expected heights, so the first limb replaces it.
        float minY = 100000f;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(UnityRuntimeServices.GetProperty(creature, "limbs"));
        while (enumerator.MoveNext())
        {
            Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(transform.rigidbody.collider, "bounds"), "min"), "y"), minY)))
            {
                minY = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(transform.rigidbody.collider, "bounds"), "min"), "y"));
                UnityRuntimeServices.Update(enumerator, transform);
            }
        }
        IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(UnityRuntimeServices.GetProperty(creature, "limbs"));
        while (enumerator2.MoveNext())
        {
            Transform transform2 = (Transform)RuntimeServices.Coerce(enumerator2.Current, typeof(Transform));
            transform2.Translate(new Vector3(0f, 0f - minY, 0f), Space.World);
            UnityRuntimeServices.Update(enumerator2, transform2);
        }
    }

    /// <summary>
    /// Spawns the target rad units along world +z from the first limb, at height 0, and cross-links
    /// it. Each limb's sensors get ttarget, the target's targettrack follows the first limb, and
    /// the creature keeps it as targetpos. With rad 15 and the limb at (3,2,4), the target lands at
    /// (3,0,19).
    /// </summary>
    public virtual void addTarget(object creature, object rad)
    {
        object firstLimb = RuntimeServices.GetSlice(creature, "limbs", new object[]
        {
            0
        });
        Vector3 vector = new Vector3(0f, 0f, 1f);
        vector = (Vector3)RuntimeServices.InvokeBinaryOperator("op_Multiply", vector, rad);
        vector.x = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", vector.x, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(firstLimb, "position"), "x")));
        vector.z = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", vector.z, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(firstLimb, "position"), "z")));
        object target = UnityEngine.Object.Instantiate(targetobject, vector, Quaternion.identity);
        object tracker = UnityRuntimeServices.Invoke(target, "GetComponent", new object[]
        {
            typeof(targettrack)
        }, typeof(MonoBehaviour));
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(UnityRuntimeServices.GetProperty(creature, "limbs"));
        while (enumerator.MoveNext())
        {
            object limb = enumerator.Current;
            object limbSensors = UnityRuntimeServices.Invoke(limb, "GetComponent", new object[]
            {
                typeof(sensors)
            }, typeof(MonoBehaviour));
            UnityRuntimeServices.Update(enumerator, limb);
            RuntimeServices.SetProperty(limbSensors, "ttarget", target);
        }
        RuntimeServices.SetProperty(tracker, "ttarget", firstLimb);
        RuntimeServices.SetProperty(creature, "targetpos", target);
    }

    /// <summary>
    /// Returns the new Creature, or the integer 0 when any limb overlapped existing colliders, so
    /// callers compare against 0. The evaltime argument is unboxed to float and stored on the
    /// creature.
    /// </summary>
    [Boo.Lang.DuckTyped]
    public virtual object addCreature(Vector3 nposition, Quaternion rot, Genome genome, object evaltime)
    {
        Transform parent = null;
        Creature creature = new Creature();
        base.transform.position = nposition;
        base.transform.rotation = rot;
        // Neurons are transcribed in genome order, so every link's inputn and outputn index into
        // this array; it must be filled before any link is built.
        UnityScript.Lang.Array neurons = new UnityScript.Lang.Array();
        UnityScript.Lang.Array links = new UnityScript.Lang.Array();
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(genome.neurons);
        while (enumerator.MoveNext())
        {
            object value = enumerator.Current;
            rNeuron neuron = new rNeuron();
            neuron.transcribe((GenomeNeuron)RuntimeServices.Coerce(value, typeof(GenomeNeuron)));
            UnityRuntimeServices.Update(enumerator, value);
            neurons.Add(neuron);
        }
        creature.NeuralNet.neurons = (object[])neurons.ToBuiltin(typeof(rNeuron));
        // Brain links go into the same list that addLimb extends with limb links. The list becomes
        // the network's link array only after the limb tree is complete.
        IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(genome.links);
        while (enumerator2.MoveNext())
        {
            object value = enumerator2.Current;
            rLink link = new rLink();
            link.inputi = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(value, "inputi"));
            link.outputi = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(value, "outputi"));
            link.input = (float[])RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(creature.NeuralNet.neurons[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(value, "inputn"))], "outputs"), typeof(float[]));
            UnityRuntimeServices.Update(enumerator2, value);
            link.output = (float[])RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(creature.NeuralNet.neurons[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(value, "outputn"))], "inputs"), typeof(float[]));
            UnityRuntimeServices.Update(enumerator2, value);
            link.weight = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(value, "weight"));
            UnityRuntimeServices.Update(enumerator2, value);
            links.Add(link);
        }
        // Builds the whole body from the first genome limb; the null parent selects addLimb's root
        // branch.
        Transform brain = addLimb(parent, (GenomeLimb)RuntimeServices.Coerce(genome.limbs[0], typeof(GenomeLimb)), creature, links);
        creature.NeuralNet.links = (object[])links.ToBuiltin(typeof(rLink));
        creature.brain = brain;
        creature.evaltime = RuntimeServices.UnboxSingle(evaltime);
        // Runs before the overlap check because killCreature destroys targetpos.
        addTarget(creature, targetdistance);
        // Every limb, the root included, gets the root limb's sensors as head.
        IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(creature.limbs);
        while (enumerator3.MoveNext())
        {
            object value = enumerator3.Current;
            object head = UnityRuntimeServices.Invoke(creature.limbs[0], "GetComponent", new object[]
            {
                typeof(sensors)
            }, typeof(MonoBehaviour));
            RuntimeServices.SetProperty(RuntimeServices.Invoke(value, "GetComponent", new object[]
            {
                typeof(sensors)
            }), "head", head);
            UnityRuntimeServices.Update(enumerator3, value);
        }
        object result;
        // Overlapping creatures are destroyed at once. killCreature also handles creatures not in
        // livingAr, since it only removes a match.
        if (creature.intersects != 0)
        {
            killCreature(creature);
            result = 0;
        }
        else
        {
            // Only accepted creatures are grounded, get their genome, and are attached to the
            // brain's selffitness as Organism.
            putOnGround(creature);
            creature.genome = genome;
            RuntimeServices.SetProperty(RuntimeServices.Invoke(brain, "GetComponent", new object[]
            {
                typeof(selffitness)
            }), "Organism", creature);
            result = creature;
        }
        return result;
    }

    /// <summary>
    /// Removes the first matching entry from livingAr if present. It then destroys the target and
    /// every limb object immediately, so they vanish within the same frame. The limbs array itself
    /// is left as is.
    /// </summary>
    public virtual void killCreature(Creature c)
    {
        for (int index = 0; index < livingAr.length; index = checked(index + 1))
        {
            if (RuntimeServices.EqualityOperator(livingAr[index], c))
            {
                livingAr.RemoveAt(index);
                break;
            }
        }
        UnityEngine.Object.DestroyImmediate(c.targetpos.gameObject);
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(c.limbs);
        while (enumerator.MoveNext())
        {
            object value = enumerator.Current;
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)RuntimeServices.Coerce(
                                                UnityRuntimeServices.GetProperty(value, "gameObject"), 
                                                typeof(UnityEngine.Object)));
            UnityRuntimeServices.Update(enumerator, value);
        }
    }

    /// <summary>
    /// Instantiated copies carry the prefab name plus "(Clone)", so this finds one object named
    /// body(Clone) and kills the creature its selffitness points to. It does nothing when none
    /// exists.
    /// </summary>
    public virtual void killOne()
    {
        GameObject body = GameObject.Find("body(Clone)");
        if (body != null)
        {
            selffitness fitnessScript = (selffitness)RuntimeServices.Coerce(body.GetComponent("selffitness"), typeof(selffitness));
            Creature c = fitnessScript.Organism;
            killCreature(c);
        }
    }

    public virtual void killAll()
    {
        GameObject body = GameObject.Find("body(Clone)");
        for (int j = 100; body != null || j > 1; j = checked(j - 1))
        {
            killOne();
        }
    }

    /// <summary>
    /// Counts only creatures recorded in livingAr, not bodies present in the scene.
    /// </summary>
    public int creaturescnt
    {
        get { return livingAr.length; }
    }

    /// <summary>
    /// Spawns one creature from a new random genome at this object's position.
    /// </summary>
    public virtual void addCreatureScreen()
    {
        object creature = addCreature(base.transform.position, base.transform.rotation, GenomeEvolver.generateGenome(0, 0), rootscript.evaltime);
        // addCreature returns 0 for a rejected creature, so only accepted ones are listed.
        if (!RuntimeServices.EqualityOperator(creature, 0))
        {
            livingAr.Add(creature);
        }
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
