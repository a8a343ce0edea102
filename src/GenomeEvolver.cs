/*
 * Creates, copies, mutates and recombines creature genomes: a tree of limbs, plus a network of
 * neurons wired together by links. A genome string is parsed by evaluating it with the UnityScript
 * evaluator into nested arrays, which fromSGenome, fromSLimb, fromSNeuron and fromSLink read by
 * fixed index positions. copyGenome round-trips through toString and that parser, so mutate and
 * crossover always edit a fresh copy and leave their arguments alone. A link end is a (domain,
 * index, slot) triple: domain 0 is a neuron in the genome's neuron list and domain 1 is a limb.
 * Each owner's inputsocc array marks its taken input slots, and any neuron removal must renumber
 * the neuron indices stored in links.
 */
using Boo.Lang;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public partial class GenomeEvolver : MonoBehaviour, UnityScript.Scripting.IEvaluationDomainProvider
{
    /// <summary>
    /// Created on first use by GetEvaluationDomain and kept for the life of this component.
    /// </summary>
    private UnityScript.Scripting.EvaluationDomain evaluationDomain;
    public static int BRAINCYCLES = 1;
    /// <summary>
    /// topologicalMutate doubles its limb-removal probability above MAXLIMBS / 1.5 limbs (10) and
    /// quadruples it above MAXLIMBS (15).
    /// </summary>
    public static int MAXLIMBS = 15;
    /// <summary>
    /// When the brain holds more than this many neurons, neuralMutate multiplies the chance of its
    /// two cleanup passes by 5.
    /// </summary>
    public static int MAXNEURONSBRAIN = 50;
    /// <summary>
    /// RandomLimb draws its link-round count from [0, MAXLINKSLIMB / 1.5), which is [0, 5.33) with
    /// the value 8.
    /// </summary>
    public static int MAXLINKSLIMB = 8;
    /// <summary>
    /// GetRandomBrain draws neuron and link counts as Random.value * this + 3 and loops while i is
    /// below that float. A count of 18.2 therefore runs 19 times, so the result is 3 to 33.
    /// </summary>
    public static int MAXINITNEURONSBRAIN = 30;
    public static int MAXINITLINKSBRAIN = 30;
    /// <summary>
    /// neuralMutate scales its per-link deletion chance by 5 above this many brain links and by 150
    /// above twice this many.
    /// </summary>
    public static int MAXLINKSBRAIN = 50;
    /// <summary>
    /// mutate divides this by countGenome to get the per-item mutation probability. A genome of
    /// size 200 gives 0.01.
    /// </summary>
    public static float MPROB = 2.0f;
    /// <summary>
    /// Joint limits are drawn and clamped within ±MAXLIMBANGLE. jointy is drawn within
    /// ±MAXLIMBANGLEY and then clamped to [0, MAXLIMBANGLEY].
    /// </summary>
    public static float MAXLIMBANGLE = 60.0f;
    public static float MAXLIMBANGLEY = 30.0f;
    /// <summary>
    /// Each entry pairs a name with an input count. A neuron's ntype is an index into this table,
    /// and that index is what genome strings store, so reordering or inserting entries changes what
    /// saved genomes mean.
    /// </summary>
    public static object[][] neurontypes = new object[][]{new object[]{"sum", 2},new object[]{"product", 2},new object[]{"divide", 2},new object[]{"sum-threshold", 3},new object[]{"greater-than", 2},new object[]{"sign-of", 1},new object[]{"min", 2},new object[]{"max", 2},new object[]{"abs", 1},new object[]{"interpolate", 3},new object[]{"sin", 1},new object[]{"cos", 1},new object[]{"atan", 1},new object[]{"sigmoid", 2},new object[]{"smooth", 2},new object[]{"memory", 2},new object[]{"oscillate-wave", 1},new object[]{"oscillate-saw", 1}};
    /** Arrays */
    public static UnityEngine.Vector3 artov(float[] a){
        // Reads only elements 0 to 2, so the array needs at least three entries.
        return new UnityEngine.Vector3(a[0], a[1], a[2]);
    }
    /// <summary>
    /// Joins any indexable object with a length into a bracketed, comma-separated string. For
    /// example, {1, 2, 3} gives "[1,2,3]", and an empty array gives "[]".
    /// </summary>
    public static string artos(object ar){
        string a = "[";
        {for (int i = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityScript.Lang.UnityRuntimeServices.GetProperty(ar, "length"))); ++i) {
            a = Boo.Lang.Runtime.RuntimeServices.op_Addition(a, ((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {i})).ToString());
            // A comma is added only when i < length - 1, so no comma trails the last element.
            if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", i, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(ar, "length"), 1)))) a = Boo.Lang.Runtime.RuntimeServices.op_Addition(a, ",");
        }}
        a = Boo.Lang.Runtime.RuntimeServices.op_Addition(a, "]");
        return a;
    }
    /// <summary>
    /// Builds a limb from its array form. Index 0 is limbtype, 1 holds child limb arrays, 2 holds
    /// link arrays, 5 inputs, 6 inputsocc, 7 parentpos, 8 rot, 9 scale, 10 jointmin, 11 jointmax
    /// and 12 jointy. Indices 3 and 4 are not read. par is set from the argument, so callers decide
    /// where the copy hangs.
    /// </summary>
    public static GenomeLimb fromSLimb(object ar, object par){
        GenomeLimb gl = new GenomeLimb();
        gl.limbtype = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {0}));
        gl.par = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(par, typeof(GenomeLimb))));
        {Array childlimb; System.Collections.IEnumerator childlimb_enumerator = UnityRuntimeServices.GetEnumerator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {1})));
        for (; childlimb_enumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(childlimb_enumerator, (object)childlimb)) 
        {
            childlimb = ((Array)(Boo.Lang.Runtime.RuntimeServices.Coerce(childlimb_enumerator.Current, typeof(Array))));
            // Each child is built with this limb as its par, so the whole parent chain is rebuilt
            // top-down. Recursion depth equals the depth of the limb tree.
            gl.limbs.Add((object)fromSLimb(childlimb, gl));
        }}
        {Array linkdata; System.Collections.IEnumerator linkdata_enumerator = UnityRuntimeServices.GetEnumerator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {2})));
        for (; linkdata_enumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(linkdata_enumerator, (object)linkdata)) 
        {
            linkdata = ((Array)(Boo.Lang.Runtime.RuntimeServices.Coerce(linkdata_enumerator.Current, typeof(Array))));
            gl.links.Add((object)fromSLink(linkdata));
        }}
        // Slot counts are not taken from the array but follow from limbtype. Type 0 (the root
        // kind) gets 0 inputs, and any other type gets 2 inputs; both get 7 outputs.
        if (gl.limbtype == 0) {
            gl.outputscount = 7;
            gl.inputscount = 0;
        }
        else {
            gl.outputscount = 7;
            gl.inputscount = 2;
        }
        // The stored arrays are taken as they are, so inputs and inputsocc keep whatever length
        // the source had. Type-1 limbs from RandomLimb carry four entries, although inputscount is
        // 2.
        gl.inputs = ((float[])(Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {5}), typeof(float[]))));
        gl.inputsocc = ((int[])(Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {6}), typeof(int[]))));
        // Positions and scales are stored as three-number arrays and turned back into Vector3
        // through artov.
        gl.parentpos = artov(((float[])(Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {7}), typeof(float[])))));
        gl.rot = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {8}));
        gl.scale = artov(((float[])(Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {9}), typeof(float[])))));
        gl.jointmin = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {10}));
        gl.jointmax = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {11}));
        gl.jointy = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {12}));
        return gl;
    }
    /// <summary>
    /// Neuron array layout: 0 ntype, 1 inputscount, 2 outputscount, 3 input constants, 4 inputsocc.
    /// Unlike limbs, the counts come straight from the data.
    /// </summary>
    public static GenomeNeuron fromSNeuron(object ar){
        GenomeNeuron gn = new GenomeNeuron();
        gn.ntype = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {0}));
        gn.inputscount = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {1}));
        gn.outputscount = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {2}));
        gn.inputs = ((float[])(Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {3}), typeof(float[]))));
        gn.inputsocc = ((int[])(Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {4}), typeof(int[]))));
        return gn;
    }
    /// <summary>
    /// Link array layout: 0 to 2 are the source domain, owner index and output slot; 3 to 5 are the
    /// target domain, owner index and input slot; 6 is the weight.
    /// </summary>
    public static GenomeLink fromSLink(object ar){
        GenomeLink gl = new GenomeLink();
        gl.inputdomain = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {0}));
        gl.inputn = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {1}));
        gl.inputi = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {2}));
        gl.outputdomain = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {3}));
        gl.outputn = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {4}));
        gl.outputi = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {5}));
        gl.weight = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.GetSlice(ar, string.Empty, new object[] {6}));
        return gl;
    }
    /// <summary>
    /// Parses a whole genome string. Top-level indices 0 to 5 are fitness, likeFitness, tests,
    /// mutations, crossovers and generations; 6 holds limbs, 7 neurons and 8 brain links. Parsing
    /// stops with an exception if any entry does not unbox or coerce to the expected type.
    /// </summary>
    public static Genome fromSGenome(object sgenome){
        // Locals live as fields of an evaluation context bound to the shared static provider,
        // because the static method has no component instance of its own. That provider supplies
        // the UnityEngine and System.Collections imports for Eval.
        GenomeEvolver.GenomeParseContext context = new GenomeEvolver.GenomeParseContext(GenomeEvolver.StaticEvaluationDomainProvider.Instance);
        context.sgenome = sgenome;
        // The string is run as UnityScript source, and the resulting value, expected to be nested
        // arrays, is then indexed positionally.
        context.parsedData = UnityScript.Scripting.Evaluator.Eval(context, (string)(Boo.Lang.Runtime.RuntimeServices.Coerce(context.sgenome, typeof(string))));
        context.genome = new Genome();
        context.genome.fitness = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {0}));
        context.genome.likeFitness = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {1}));
        context.genome.tests = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {2}));
        context.genome.mutations = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {3}));
        context.genome.crossovers = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {4}));
        context.genome.generations = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {5}));
        {Array limb; context.limbEnumerator = UnityRuntimeServices.GetEnumerator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {6})));
        for (; context.limbEnumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(context.limbEnumerator, (object)limb)) 
        {
            limb = ((Array)(Boo.Lang.Runtime.RuntimeServices.Coerce(context.limbEnumerator.Current, typeof(Array))));
            // Top-level limbs get a null parent; only nested limbs get a par.
            context.genome.limbs.Add((object)fromSLimb(limb, null));
        }}
        {Array neuron; context.neuronEnumerator = UnityRuntimeServices.GetEnumerator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {7})));
        for (; context.neuronEnumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(context.neuronEnumerator, (object)neuron)) 
        {
            neuron = ((Array)(Boo.Lang.Runtime.RuntimeServices.Coerce(context.neuronEnumerator.Current, typeof(Array))));
            context.genome.neurons.Add((object)fromSNeuron(neuron));
        }}
        {Array link; context.linkEnumerator = UnityRuntimeServices.GetEnumerator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(context.parsedData, string.Empty, new object[] {8})));
        for (; context.linkEnumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(context.linkEnumerator, (object)link)) 
        {
            link = ((Array)(Boo.Lang.Runtime.RuntimeServices.Coerce(context.linkEnumerator.Current, typeof(Array))));
            context.genome.links.Add((object)fromSLink(link));
        }}
        return context.genome;
    }
    /** Genome */
    public static GenomeNeuron RandomGenomeNeuron(){
        // Makes an unlinked neuron of a random type. Its inputscount comes from the table, and
        // each constant input is uniform in [-10, 10); for example, Random.value 0.25 gives -5.
        GenomeNeuron neuron = new GenomeNeuron();
        // The integer overload of Random.Range excludes its upper bound, so ntype runs from 0 to
        // neurontypes.Length - 1.
        neuron.ntype = UnityEngine.Random.Range(0, neurontypes.Length);
        neuron.inputscount = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(neurontypes[neuron.ntype][1]);
        {for (int i = 0; i < neuron.inputscount; ++i) {
            neuron.inputs[i] = UnityEngine.Random.value * 20 - 10;
        }}
        return neuron;
    }
    //inputs: domain(0neuron1limb), domain index, input index, genomepart.
    public static Array GetFreeInputs(object neurons, object limb){
        Array inputs = new Array();
        int i = 0;
        int j = 0;
        var newinput = new object[0];
        for(i = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityScript.Lang.UnityRuntimeServices.GetProperty(neurons, "length"))); ++i) {
            for(j = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", j, UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(neurons, string.Empty, new object[] {i})), "inputscount"))); ++j) {
                // Occupied slots (inputsocc 1) are skipped, so a slot already fed by a link is
                // never offered again until its flag is cleared.
                if((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(neurons, string.Empty, new object[] {i})), "inputsocc", new object[] {j})), 0))){
                    newinput = new object[]{0, i, j, Boo.Lang.Runtime.RuntimeServices.GetSlice(neurons, string.Empty, new object[] {i})};
                    inputs.Add((object)newinput);
                }
            }
        }
        // Callers pass the integer 0 to mean no limb, so this comparison is what skips the limb
        // section.
        if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(limb, 0)){
            for(j = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", j, UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "inputscount"))); ++j) {
                if((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(limb, "inputsocc", new object[] {j})), 0))){
                    newinput = new object[]{1, 0, j, limb};
                    inputs.Add((object)newinput);
                }
            }
        }
        return inputs;
    }
    /// <summary>
    /// Same entry format as GetFreeInputs, but lists every output slot with no occupancy check,
    /// since one output may feed any number of links.
    /// </summary>
    public static Array GetOutputs(object neurons, object limb){
        Array outputs = new Array();
        int i = 0;
        int j = 0;
        var newoutput = new object[0];
        for(i = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityScript.Lang.UnityRuntimeServices.GetProperty(neurons, "length"))); ++i) {
            for(j = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", j, UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(neurons, string.Empty, new object[] {i})), "outputscount"))); ++j) {
                newoutput = new object[]{0, i, j, Boo.Lang.Runtime.RuntimeServices.GetSlice(neurons, string.Empty, new object[] {i})};
                outputs.Add((object)newoutput);
            }
        }
        if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(limb, 0)) {
            for(j = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", j, UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "outputscount"))); ++j) {
                newoutput = new object[]{1, 0, j, limb};
                outputs.Add((object)newoutput);
            }
        }
        return outputs;
    }
    /// <summary>
    /// Adds one brain link from a random neuron's output slot 0 to a randomly chosen free neuron
    /// input. The source may be the target neuron itself. Entry [1] indexes genome.neurons
    /// directly, so freeinputs must hold neuron-domain entries only, as GetFreeInputs with limb 0
    /// gives. An empty list makes this a no-op.
    /// </summary>
    public static void NewRandomLinkBrain(object genome, object freeinputs){
        if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(freeinputs, "length"), 0))){
            int index = UnityEngine.Random.Range(0, Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(freeinputs, "length")));
            object s_input = Boo.Lang.Runtime.RuntimeServices.GetSlice(freeinputs, string.Empty, new object[] {index});
            // Rechecks the slot against the genome, because the list may be stale if something
            // else filled the slot after the list was built.
            if((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(genome, "neurons", new object[] {Boo.Lang.Runtime.RuntimeServices.GetSlice(s_input, string.Empty, new object[] {1})})), "inputsocc", new object[] {Boo.Lang.Runtime.RuntimeServices.GetSlice(s_input, string.Empty, new object[] {2})})), 0))){
                GenomeLink link = new GenomeLink();
                int neuron0index = UnityEngine.Random.Range(0, Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), "length")));
                // New brain weights are uniform in [0, 2), so they start non-negative.
                link.weight = UnityEngine.Random.value * 2;
                link.inputdomain = 0;
                link.outputdomain = 0;
                link.inputn = neuron0index;
                // Brain links created here always read output slot 0 of their source neuron.
                link.inputi = 0;
                link.outputn = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(s_input, string.Empty, new object[] {1}));
                link.outputi = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(s_input, string.Empty, new object[] {2}));
                // The slot is flagged and its entry removed from the shared list, so later calls
                // with the same list cannot pick it again.
                Boo.Lang.Runtime.RuntimeServices.SetSlice(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(genome, "neurons", new object[] {Boo.Lang.Runtime.RuntimeServices.GetSlice(s_input, string.Empty, new object[] {1})})), "inputsocc", new object[] {Boo.Lang.Runtime.RuntimeServices.GetSlice(s_input, string.Empty, new object[] {2}), 1});
                UnityScript.Lang.UnityRuntimeServices.Invoke(freeinputs, "RemoveAt", new object[]{index}, typeof(UnityEngine.MonoBehaviour));
                UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"), "Add", new object[]{link}, typeof(UnityEngine.MonoBehaviour));
            }
            else {
                print("wrong input passed");
            }
        }
    }
    /// <summary>
    /// Fills an empty genome's neuron list with random neurons, then makes that many link attempts.
    /// Each attempt consumes one free input, so with more attempts than free inputs the extra
    /// attempts do nothing.
    /// </summary>
    public static void GetRandomBrain(object genome){
        int i = 0;
        Array inputslist = null;
        float neuroncount = UnityEngine.Random.value * MAXINITNEURONSBRAIN + 3;
        float linkcount = UnityEngine.Random.value * MAXINITLINKSBRAIN + 3;
        for(i = 0; i < neuroncount; ++i) {
            GenomeNeuron neuron = RandomGenomeNeuron();
            UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), "Add", new object[]{neuron}, typeof(UnityEngine.MonoBehaviour));
        }
        // Free inputs are gathered once, after all neurons exist, so links can target any of them.
        inputslist = GetFreeInputs(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), 0);
        for(i = 0; i < linkcount; ++i) NewRandomLinkBrain(genome, inputslist);
    }
    /// <summary>
    /// Tries one link from a random entry of outputs to a random entry of inputs and stores it in
    /// limb.links. The link is made only if the chosen input slot is still free and at least one
    /// end is in domain 1 (a limb), so pure neuron-to-neuron links never come from here. When a
    /// check fails, nothing changes and the lists stay as they are.
    /// </summary>
    public static void NewRandomLinkLimb(object genome, object inputs, object outputs, object limb){
        if((Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(inputs, "length"), 0))) && (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(outputs, "length"), 0)))){
            int inputindex = UnityEngine.Random.Range(0, Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(inputs, "length")));
            int outputindex = UnityEngine.Random.Range(0, Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(outputs, "length")));
            object sinput = Boo.Lang.Runtime.RuntimeServices.GetSlice(inputs, string.Empty, new object[] {inputindex});
            object soutput = Boo.Lang.Runtime.RuntimeServices.GetSlice(outputs, string.Empty, new object[] {outputindex});
            // Entry [3] is the owner object, either a neuron or a limb, so the occupancy check
            // works for both domains without a lookup.
            if((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(sinput, string.Empty, new object[] {3})), "inputsocc", new object[] {Boo.Lang.Runtime.RuntimeServices.GetSlice(sinput, string.Empty, new object[] {2})})), 0))) {
                if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(sinput, string.Empty, new object[] {0})), 1) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(soutput, string.Empty, new object[] {0})), 1)){
                    GenomeLink link = new GenomeLink();
                    // The output entry becomes the link's source and the input entry its target,
                    // copying domain, owner index and slot from each.
                    link.inputdomain = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(soutput, string.Empty, new object[] {0}));
                    link.inputn = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(soutput, string.Empty, new object[] {1}));
                    link.inputi = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(soutput, string.Empty, new object[] {2}));
                    link.outputdomain = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(sinput, string.Empty, new object[] {0}));
                    link.outputn = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(sinput, string.Empty, new object[] {1}));
                    link.outputi = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(sinput, string.Empty, new object[] {2}));
                    link.weight = UnityEngine.Random.value * 2;
                    // Only the input entry is consumed; the output entry stays available for
                    // further links.
                    Boo.Lang.Runtime.RuntimeServices.SetSlice(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(sinput, string.Empty, new object[] {3})), "inputsocc", new object[] {Boo.Lang.Runtime.RuntimeServices.GetSlice(sinput, string.Empty, new object[] {2}), 1});
                    UnityScript.Lang.UnityRuntimeServices.Invoke(inputs, "RemoveAt", new object[]{inputindex}, typeof(UnityEngine.MonoBehaviour));
                    UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "links"), "Add", new object[]{link}, typeof(UnityEngine.MonoBehaviour));
                }
            }
        }
    }
    // Random non-repeated links
    public static void newRandomLinksLimb(object genome, object limb, object linkcount){
        // Wires a limb to the brain with up to two links per round. One attempt feeds a limb input
        // from any output (neuron or limb); the other feeds any free input from a limb output.
        // Lists ending in "com" cover neurons plus the limb; those ending in "lam" cover the limb
        // alone.
        Array cominputs = GetFreeInputs(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), limb);
        Array comoutputs = GetOutputs(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), limb);
        // An empty Array stands in for the neuron list, so these two lists hold only the limb's
        // own slots.
        Array laminputs = GetFreeInputs(new Array(), limb);
        Array lamoutputs = GetOutputs(new Array(), limb);
        {for(int i = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", i, linkcount)); ++i) {
            // laminputs and cominputs both list the limb's inputs. A slot used through one list
            // can remain in the other, and then the inputsocc check in NewRandomLinkLimb turns
            // that attempt away.
            if(laminputs.length > 0 && comoutputs.length > 0) NewRandomLinkLimb(genome, laminputs, comoutputs, limb);
            if(cominputs.length > 0 && lamoutputs.length > 0) NewRandomLinkLimb(genome, cominputs, lamoutputs, limb);
        }}
    }
    /// <summary>
    /// Builds a random limb of the given type and links it to the current brain. The genome's
    /// neurons must already exist, because links are drawn from them.
    /// </summary>
    public static GenomeLimb RandomLimb(object genome, object par, object limbtype){
        GenomeLimb limb = new GenomeLimb();
        limb.limbtype = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(limbtype);
        // Each axis scale is in [0.15, 1.15), so no side starts near zero.
        limb.scale.x = UnityEngine.Random.value + 0.15f;
        limb.scale.y = UnityEngine.Random.value + 0.15f;
        limb.scale.z = UnityEngine.Random.value + 0.15f;
        // rot is uniform in [-180, 180).
        limb.rot = (UnityEngine.Random.value - 0.5f) * 360;
        limb.jointmin = UnityEngine.Random.value * 2 * MAXLIMBANGLE - MAXLIMBANGLE;
        limb.jointmax = UnityEngine.Random.value * 2 * MAXLIMBANGLE - MAXLIMBANGLE;
        limb.jointy = UnityEngine.Random.value * 2 * MAXLIMBANGLEY - MAXLIMBANGLEY;
        // After this swap, jointmin <= jointmax. Draws of 40 and -10 become jointmin -10 and
        // jointmax 40.
        if(limb.jointmin > limb.jointmax){
            float tempmax = limb.jointmax;
            limb.jointmax = limb.jointmin;
            limb.jointmin = tempmax;
        }
        // jointy is drawn in [-30, 30) and clamped at 0, so about half of new limbs start with
        // jointy 0.
        if(limb.jointy < 0) limb.jointy = 0;
        float linkcount = UnityEngine.Random.value * MAXLINKSLIMB / 1.5f;
        // Type 0 gets no inputs and no parent. Type 1 gets four input values in [-0.5, 0.5),
        // although only 2 are counted, a four-slot inputsocc, and the given parent. Other type
        // values leave the counts as GenomeLimb's defaults.
        switch (limb.limbtype) {
        case 0 :
            limb.inputscount = 0;
            limb.outputscount = 7;
            break;
        case 1 :
            limb.inputs = new float[]{UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f};
            limb.inputscount = 2;
            limb.inputsocc = new int[4];
            limb.outputscount = 7;
            limb.par = (GenomeLimb)Boo.Lang.Runtime.RuntimeServices.Coerce(par, typeof(GenomeLimb));
            break;
        }
        // Links are made only after the slot counts are set, because GetFreeInputs and GetOutputs
        // read them. A type-0 limb has no inputs, so it can only feed neurons.
        newRandomLinksLimb(genome, limb, linkcount);
        return limb;
    }
    /// <summary>
    /// Places a limb on one face of its parent's unit box. One axis is set to ±0.5, and the other
    /// two are uniform in [-0.5, 0.5). For example, rp 0.5 picks (f1, f3, f2), so the y coordinate
    /// is ±0.5.
    /// </summary>
    public static void RandomizeParentPos(object limb){
        float f1 = UnityEngine.Random.value - 0.5f;
        float f2 = UnityEngine.Random.value - 0.5f;
        // Mathf.Sign returns 1 for an argument of 0, so the face coordinate is always +0.5 or
        // -0.5.
        float f3 = Mathf.Sign(UnityEngine.Random.value - 0.5f) * 0.5f;
        float rp = UnityEngine.Random.value;
        // The three cutoffs split the choice of face axis into thirds: z below 0.333, y below
        // 0.666, x otherwise.
        if(rp < 0.333f) Boo.Lang.Runtime.RuntimeServices.SetProperty(limb, "parentpos", new Vector3(f2, f1, f3));
        else if(rp < 0.666f) Boo.Lang.Runtime.RuntimeServices.SetProperty(limb, "parentpos", new Vector3(f1, f3, f2));
        else Boo.Lang.Runtime.RuntimeServices.SetProperty(limb, "parentpos", new Vector3(f3, f1, f2));
    }
    public static float MaybeMutateFloatBounded(float f, float prob, float minimum, float maximum, float variability){
        // With probability prob, the value goes through mfloatr; otherwise it is returned
        // unchanged.
        return (UnityEngine.Random.value < prob)?mfloatr(f, minimum, maximum, variability):f;
    }
    /// <summary>
    /// Random-walk mutation with clamping. In 80% of cases the step is within ±variability;
    /// otherwise it is within ±3 × variability. For example, f 10, variability 120 and second draw
    /// 0.75 give 10 + 0.25 × 2 × 120 = 70, then clamp to [min, max].
    /// </summary>
    public static float mfloatr(float f, float minimum, float maximum, float variability){
        float r1 = UnityEngine.Random.value;
        if(r1 < 0.8f) f += (UnityEngine.Random.value - 0.5f) * 2.0f * variability;
        else f += (UnityEngine.Random.value - 0.5f) * 6.0f * variability;
        f = Mathf.Clamp(f, minimum, maximum);
        return f;
    }
    public static float MaybeMutateFloat(float f, float prob){
        return (UnityEngine.Random.value < prob)?mfloat(f):f;
    }
    /// <summary>
    /// Unbounded mutation. In 80% of cases the value is scaled by a factor in [0.75, 1.25), for
    /// example 4 with draw 0.9 gives 4.8. Otherwise it is shifted by up to ±2.5. The scaling branch
    /// keeps 0 at 0, so only the shift branch can move a zero value.
    /// </summary>
    public static float mfloat(float f){
        float r1 = UnityEngine.Random.value;
        if(r1 < 0.8f) f = f * (1.0f + (UnityEngine.Random.value - 0.5f) * 0.5f);
        else f += (UnityEngine.Random.value - 0.5f) * (UnityEngine.Random.value * 5.0f);
        return f;
    }
    /// <summary>
    /// A single probability test covers the whole vector; when it passes, all three components
    /// change.
    /// </summary>
    public static Vector3 MaybeMutateVector(Vector3 v, float prob){
        return (UnityEngine.Random.value < prob)?mVec(v):v;
    }
    /// <summary>
    /// Each component goes through mfloat on its own.
    /// </summary>
    public static Vector3 mVec(Vector3 v){
        Vector3 n = new Vector3();
        n.x = mfloat(v.x);
        n.y = mfloat(v.y);
        n.z = mfloat(v.z);
        return n;
    }
    /// <summary>
    /// Removes every neuron that no link touches in the neuron domain, as source or target. Brain
    /// links and limb links both count, because getLinksAll supplies [link, owner] pairs for both.
    /// Indices run from high to low, so a removal never shifts a neuron not yet visited.
    /// </summary>
    public static void removeUnconnectedNeurons(object genome){
        // The pairs reference the live link objects, so the index edits below change the genome's
        // links directly.
        Array links = getLinksAll(genome);
        int i = 0;
        int j = 0;
        for(i = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), "length"), 1)); i > -1; --i) {
            // hasoutputs stays true only when no link references neuron i; true is what triggers
            // removal.
            bool hasoutputs = true;
            for(j = 0; j < links.length; ++j) {
                if(((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputdomain"), 0)) && (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputn"), i)))
                    || ((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputdomain"), 0)) && (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputn"), i)))) hasoutputs = false;
            }
            if(hasoutputs) {
                // After the neuron is removed, every stored neuron index above i is lowered by
                // one, so links still point at the same neurons. For example, with neuron 3
                // removed, a link with inputn 5 gets inputn 4.
                UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), "RemoveAt", new object[]{i}, typeof(UnityEngine.MonoBehaviour));
                for(j = 0; j < links.length; ++j) {
                    if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputdomain"), 0) && (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputn"), i)))) Boo.Lang.Runtime.RuntimeServices.SetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputn", ((object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputn"), 1)));
                    if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputdomain"), 0) && (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputn"), i)))) Boo.Lang.Runtime.RuntimeServices.SetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputn", ((object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputn"), 1)));
                }
            }
        }
    }
    /// <summary>
    /// Removes every neuron whose output feeds no link, together with the links that fed its
    /// inputs. Neuron indices above i in all links are shifted down first; then each feeding link
    /// is deleted from the list that owns it. Indices run from high to low for the same reason as
    /// in removeUnconnectedNeurons.
    /// </summary>
    public static void removeNeuronsWithoutOutput(object genome){
        Array links = getLinksAll(genome);
        int i = 0;
        int j = 0;
        int t = 0;
        for(i = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), "length"), 1)); i > -1; --i) {
            bool nooutputs = true;
            // checklinks collects the [link, owner] pairs whose target is neuron i; they are
            // deleted only if the neuron turns out to have no outgoing link.
            Array checklinks = new Array();
            for(j = (links.length - 1); j > -1; --j) {
                // A link whose source is neuron i means the neuron does have an output, so it is
                // kept.
                if((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputdomain"), 0)) && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputn"), i)) nooutputs = false;
                if((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputdomain"), 0)) && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputn"), i)) checklinks.Add(links[j]);
            }
            if(nooutputs) {
                for(j = 0; j < links.length; ++j) {
                    if((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputdomain"), 0)) && (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputn"), i)))) Boo.Lang.Runtime.RuntimeServices.SetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputn", ((object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "inputn"), 1)));
                    if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputdomain"), 0) && (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputn"), i)))) Boo.Lang.Runtime.RuntimeServices.SetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputn", ((object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(links[j], string.Empty, new object[] {0})), "outputn"), 1)));
                }
                for(j = (checklinks.length - 1); j > -1; --j) {
                    object link = checklinks[j];
                    // A null owner marks a brain link stored in genome.links; any other owner is
                    // the limb whose links list holds it.
                    if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(link, string.Empty, new object[] {1})), null)){
                        for(t = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", t, UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"), "length"))); ++t) {
                            // Matching is by link identity, because the pair holds the same object
                            // that is stored in the list.
                            if((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(genome, "links", new object[] {((int)(t))})), ((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(link, string.Empty, new object[] {0}))))) UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"), "RemoveAt", new object[]{t}, typeof(UnityEngine.MonoBehaviour));
                        }
                    }
                    else {
                        object dlimb = Boo.Lang.Runtime.RuntimeServices.GetSlice(link, string.Empty, new object[] {1});
                        for(t = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", t, UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(dlimb, "links"), "length"))); ++t) {
                            if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(dlimb, "links", new object[] {((int)(t))})), ((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(link, string.Empty, new object[] {0})))){
                                UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(dlimb, "links"), "RemoveAt", new object[]{t}, typeof(UnityEngine.MonoBehaviour));
                                break;
                            }
                        }
                    }
                }
                // The neuron is removed last, after all index shifts, so links never point past
                // the end of the shortened list.
                UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), "RemoveAt", new object[]{i}, typeof(UnityEngine.MonoBehaviour));
            }
        }
    }
    /// <summary>
    /// Lists limbs in breadth-first order: the genome's top-level limbs first, then their children,
    /// and so on. list0 is the work queue and list2 the result. At most 50 limbs are dequeued, so
    /// children of limbs past the 50th are not listed. Given a limb instead of a genome, it reads
    /// that limb's children, so the result is the limb's descendants without the limb itself.
    /// </summary>
    public static Array getLimbsAll(object genome){
        Array list0 = new Array();
        Array list2 = new Array();
        // Concat returns a new array, so the queue and the result are separate from genome.limbs,
        // and Shift on the queue leaves the genome untouched.
        list0 = list0.Concat(((System.Collections.ICollection)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "limbs"), typeof(System.Collections.ICollection))), new object[]{});
        list2 = list2.Concat(((System.Collections.ICollection)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "limbs"), typeof(System.Collections.ICollection))), new object[]{});
        int i = 0;
        int j = 0;
        for(; (list0.length > 0) && (j < 50); ++i) {
            ++j;
            object nlimb;
            nlimb = list0.Shift();
            list0 = list0.Concat(((System.Collections.ICollection)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.GetProperty(nlimb, "limbs"), typeof(System.Collections.ICollection))), new object[]{});
            list2 = list2.Concat(((System.Collections.ICollection)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.GetProperty(nlimb, "limbs"), typeof(System.Collections.ICollection))), new object[]{});
        }
        return list2;
    }
    /// <summary>
    /// Gathers every link as a [link, owner] pair: brain links come first with a null owner, then
    /// each limb's links with that limb as owner. Limbs come from getLimbsAll, so the same 50-limb
    /// limit applies.
    /// </summary>
    public static Array getLinksAll(object genome){
        Array limbs = getLimbsAll(genome);
        Array links = new Array();
        {object link; System.Collections.IEnumerator link_enumerator = UnityRuntimeServices.GetEnumerator(((object)UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links")));
        for (; link_enumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(link_enumerator, (object)link)) 
        {
            link = link_enumerator.Current;
            links.Add((object)new object[]{link, null});
        }}
        {GenomeLimb limb; System.Collections.IEnumerator limb_enumerator = UnityRuntimeServices.GetEnumerator((object)limbs);
        while (limb_enumerator.MoveNext()) 
        {
            limb = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(limb_enumerator.Current, typeof(GenomeLimb))));
            {object link; System.Collections.IEnumerator link_enumerator = UnityRuntimeServices.GetEnumerator((object)limb.links);
            UnityScript.Lang.UnityRuntimeServices.Update(limb_enumerator, (object)limb);
            for (; link_enumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(limb_enumerator, (object)limb), UnityScript.Lang.UnityRuntimeServices.Update(link_enumerator, (object)link)) 
            {
                link = link_enumerator.Current;
                links.Add((object)new object[]{link, limb});
            }}
        }}
        return links;
    }
    /// <summary>
    /// Size measure that sets the mutation probability. Each neuron adds 1 + inputscount, each
    /// brain link adds 4, and each limb adds 4 + inputscount + its link count. Example: 10
    /// two-input neurons give 30, 20 links give 80, and a root with 3 links gives 7, for a total of
    /// 117.
    /// </summary>
    public static int countGenome(object genome){
        int count = 0;
        {GenomeNeuron neuron; System.Collections.IEnumerator neuron_enumerator = UnityRuntimeServices.GetEnumerator((object)UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"));
        for (; neuron_enumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(neuron_enumerator, (object)neuron)) 
        {
            neuron = ((GenomeNeuron)(Boo.Lang.Runtime.RuntimeServices.Coerce(neuron_enumerator.Current, typeof(GenomeNeuron))));
            count += 1 + neuron.inputscount;
        }}
        {GenomeLink link; System.Collections.IEnumerator link_enumerator = UnityRuntimeServices.GetEnumerator((object)UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"));
        for (; link_enumerator.MoveNext(); ) 
        {
            link = ((GenomeLink)(Boo.Lang.Runtime.RuntimeServices.Coerce(link_enumerator.Current, typeof(GenomeLink))));
            count += 4;
        }}
        Array list0 = new Array();
        list0 = list0.Concat(((System.Collections.ICollection)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "limbs"), typeof(System.Collections.ICollection))), new object[]{});
        object limb;
        // The third for-clause runs after each body, so the limb just dequeued is the one counted.
        // This walk has no 50-limb limit, unlike getLimbsAll.
        for(; list0.length > 0; count = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", count, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", 4, UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "inputscount")), UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "links"), "length"))))) {
            limb = list0.Shift();
            list0 = list0.Concat(((System.Collections.ICollection)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "limbs"), typeof(System.Collections.ICollection))), new object[]{});
        }
        return count;
    }
    /// <summary>
    /// Splices a non-root limb out of the tree: its children move up to its parent and keep their
    /// subtrees. The limb's own links are dropped with it. Any neuron inputs those links fed are
    /// marked free first, so GetFreeInputs can offer them again. A type-0 limb is left in place.
    /// </summary>
    public static void removeLimb(object genome, object limb){
        int i = 0;
        if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "limbtype"), 0)){
            for(i = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "par"), "limbs"), "length"))); ++i) {
                // The limb is found by identity among its parent's children; if it is not there,
                // nothing happens.
                if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "par"), "limbs", new object[] {((int)(i))})), limb)){
                    {GenomeLink link; System.Collections.IEnumerator link_enumerator = UnityRuntimeServices.GetEnumerator((object)UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "links"));
                    while (link_enumerator.MoveNext()) 
                    {
                        link = ((GenomeLink)(Boo.Lang.Runtime.RuntimeServices.Coerce(link_enumerator.Current, typeof(GenomeLink))));
                        if(link.outputdomain == 0){
                            Boo.Lang.Runtime.RuntimeServices.SetSlice(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(genome, "neurons", new object[] {((int)(link.outputn))})), "inputsocc", new object[] {((int)(link.outputi)), ((int)(0))});
                            UnityScript.Lang.UnityRuntimeServices.Update(link_enumerator, (object)link);
                        }
                    }}
                    UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "par"), "limbs"), "RemoveAt", new object[]{((int)(i))}, typeof(UnityEngine.MonoBehaviour));
                    // Concat builds a new array, so the orphaned children are appended after the
                    // parent's remaining children and the result replaces the parent's list.
                    object joinedlimbs = UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "par"), "limbs"), "Concat", new object[]{UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "limbs")}, typeof(UnityEngine.MonoBehaviour));
                    object parent = UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "par");
                    // Each moved child points at its new parent, so later removeLimb calls and
                    // parent lookups stay consistent.
                    foreach (GenomeLimb child in (Array)UnityScript.Lang.UnityRuntimeServices.GetProperty(limb, "limbs")) child.par = (GenomeLimb)parent;
                    Boo.Lang.Runtime.RuntimeServices.SetProperty(parent, "limbs", joinedlimbs);
                    UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]{new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(limb, "par", parent)});
                }
            }
        }
    }
    /** Mutations */
    public static void morphologicalMutate(object genome, object prob){
        // Tweaks the body of every limb with three times the given probability. It can re-place
        // the limb on its parent, mutate rot within ±360, and mutate scale within [0.08, 3]
        // ([0.15, 3] for the root). It may copy scale from a random limb, and for non-root limbs
        // it mutates joint limits within ±MAXLIMBANGLE and jointy within [0, MAXLIMBANGLEY].
        GenomeLimb limb = null;
        Array limbs = getLimbsAll(genome);
        // Body traits mutate more often than the base rate: 0.01 becomes 0.03.
        prob = ((Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", prob, 3)));
        {for(int i = (limbs.length - 1); i > -1; --i) {
            limb = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(limbs, string.Empty, new object[] {i})), typeof(GenomeLimb))));
            if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, prob))) RandomizeParentPos(limb);
            limb.rot = MaybeMutateFloatBounded(limb.rot, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob), -360, 360, 120);
            float minsize = 0.08f;
            float maxsize = 3.0f;
            if(limb.limbtype == 0) minsize = 0.15f;
            limb.scale.x = MaybeMutateFloatBounded(limb.scale.x, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob), minsize, maxsize, 0.2f);
            limb.scale.y = MaybeMutateFloatBounded(limb.scale.y, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob), minsize, maxsize, 0.2f);
            limb.scale.z = MaybeMutateFloatBounded(limb.scale.z, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob), minsize, maxsize, 0.2f);
            if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, prob))){ 
                // The source limb is drawn from all limbs, so it can be the limb itself; in that
                // case the scale stays the same.
                GenomeLimb rl = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(limbs[UnityEngine.Random.Range(0, limbs.length)], typeof(GenomeLimb))));
                limb.scale.x = rl.scale.x;
                limb.scale.y = rl.scale.y;
                limb.scale.z = rl.scale.z;
            }
            if(limb.limbtype != 0) {
                limb.jointmin = MaybeMutateFloatBounded(limb.jointmin, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob), -MAXLIMBANGLE, MAXLIMBANGLE, 30);
                limb.jointmax = MaybeMutateFloatBounded(limb.jointmax, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob), -MAXLIMBANGLE, MAXLIMBANGLE, 30);
                // If mutation crossed the limits, both collapse to their midpoint. jointmin 20 and
                // jointmax 10 both become 15.
                if(!(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", limb.jointmin, limb.jointmax)))){
                    limb.jointmin = (limb.jointmin + limb.jointmax) / 2.0f;
                    limb.jointmax = limb.jointmin;
                }
                limb.jointy = MaybeMutateFloatBounded(limb.jointy, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob), 0, MAXLIMBANGLEY, 15);
            }
        }}
    }
    /// <summary>
    /// Changes the limb tree. Any limb may gain a new random child. A non-root limb may be removed,
    /// may have all its children replaced by one copy of itself, or may have a copy attached under
    /// a random limb. Copies are made by evaluating the limb's toString output and rebuilding it
    /// with fromSLimb, so they share no objects with the source.
    /// </summary>
    public static void topologicalMutate(object genome, object prob){
        // Locals are kept on an evaluation context, because that same object is passed to Eval
        // when limbs are copied.
        GenomeEvolver.TopologyMutationContext context = new GenomeEvolver.TopologyMutationContext(GenomeEvolver.StaticEvaluationDomainProvider.Instance);
        context.genome = genome;
        context.prob = prob;
        context.mprob = context.prob;
        context.limb = null;
        context.limbIndex = 0;
        context.limbSource = null;
        context.limbData = new object[0];
        context.limbcopy = null;
        context.limbs = getLimbsAll(context.genome);
        // Walking from the last index down lets context.limbs.RemoveAt(limbIndex) drop the current
        // entry without shifting limbs not yet visited.
        for(context.limbIndex = (context.limbs.length - 1); context.limbIndex > -1; --context.limbIndex) {
            context.limb = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(context.limbs[context.limbIndex], typeof(GenomeLimb))));
            if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, context.prob))){
                // The new child is type 1, hangs under the current limb and is linked to the
                // current brain by RandomLimb.
                context.newLimb = RandomLimb(context.genome, context.limb, 1);
                RandomizeParentPos(context.newLimb);
                context.limb.limbs.push((object)context.newLimb);
            }
            if(context.limb.limbtype != 0) {
                context.mprob = context.prob;
                // Crowded bodies lose limbs faster. With prob 0.01 and 16 limbs, mprob becomes
                // 0.04, and the removal chance is 0.04 / 16 = 0.0025.
                if(context.limbs.length > MAXLIMBS / 1.5f) context.mprob = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", context.prob, 2);
                if(context.limbs.length > MAXLIMBS) context.mprob = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", context.prob, 4);
                // After removal, continue skips the copy steps, because the limb is no longer in
                // the tree.
                if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", context.mprob, context.limbs.length)))) { removeLimb(context.genome, context.limb); context.limbs.RemoveAt(context.limbIndex); continue; }
                // The limb's serialized form, subtree included, is parsed into one copy that
                // replaces all of the limb's current children.
                if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", context.prob, 3), context.limbs.length)))) {
                    context.limbSource = context.limb.toString();
                    context.limbData = ((object[])(Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Scripting.Evaluator.Eval(context, context.limbSource), typeof(object[]))));
                    context.limbcopy = fromSLimb(context.limbData, context.limb);
                    context.limb.limbs = new Array((System.Collections.IEnumerable)new GenomeLimb[]{context.limbcopy});
                }
                // A second copy is made with a new random face position and then re-parented under
                // a random limb from the list, which may be the source limb itself.
                if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", context.prob, 5), context.limbs.length)))) {
                    context.limbSource = context.limb.toString();
                    context.limbData = ((object[])(Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Scripting.Evaluator.Eval(context, context.limbSource), typeof(object[]))));
                    context.limbcopy = fromSLimb(context.limbData, context.limb);
                    RandomizeParentPos(context.limbcopy);
                    context.plimb = context.limbs[UnityEngine.Random.Range(0, context.limbs.length)];
                    // fromSLimb set par to the source limb, so it is overwritten here to match the
                    // limb the copy is actually added to.
                    context.limbcopy.par = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(context.plimb, typeof(GenomeLimb))));
                    UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(context.plimb, "limbs"), "Add", new object[]{context.limbcopy}, typeof(UnityEngine.MonoBehaviour));
                }
            }
        }
    }
    /// <summary>
    /// Mutates the brain and the limb wiring in a fixed order. It mutates neuron types and
    /// constants, may run the cleanup passes, may add a neuron, mutates brain link weights and may
    /// delete links, and may add one brain link. Then for each limb it mutates inputs and link
    /// weights, may delete links and may add a round of links.
    /// </summary>
    public static void neuralMutate(object genome, object prob){
        int i = 0;
        int j = 0;
        Array freeinputs = null;
        GenomeLink link = null;
        object mprob = prob;
        // Limbs are gathered once, before any change, and that list drives the limb loop at the
        // end.
        Array limbs = getLimbsAll(genome);
        {GenomeNeuron neuron; System.Collections.IEnumerator neuron_enumerator = UnityRuntimeServices.GetEnumerator((object)UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"));
        while (neuron_enumerator.MoveNext()) 
        {
            neuron = ((GenomeNeuron)(Boo.Lang.Runtime.RuntimeServices.Coerce(neuron_enumerator.Current, typeof(GenomeNeuron))));
            if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, prob))){ 
                // Only the type index changes here; inputscount and inputs stay as they were.
                neuron.ntype = UnityEngine.Random.Range(0, neurontypes.Length);
                UnityScript.Lang.UnityRuntimeServices.Update(neuron_enumerator, (object)neuron);
            }
            for(i = 0; i < neuron.inputscount; ++i) {
                neuron.inputs[i] = MaybeMutateFloat(neuron.inputs[i], Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob));
                UnityScript.Lang.UnityRuntimeServices.Update(neuron_enumerator, (object)neuron);
            }
        }}
        // Above MAXNEURONSBRAIN neurons, the cleanup chance rises from prob / 2 to prob × 2.5.
        if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), "length"), MAXNEURONSBRAIN))) mprob = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", prob, 5.0f);
        if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", mprob, 2.0f)))) removeUnconnectedNeurons(genome);
        if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", mprob, 2.0f)))) removeNeuronsWithoutOutput(genome);
        GenomeNeuron newneuron = null;
        // The added neuron has no links; later link steps or a cleanup pass decide whether it is
        // kept.
        if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", prob, 5.0f)))){
            newneuron = RandomGenomeNeuron();
            UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), "Add", new object[]{newneuron}, typeof(UnityEngine.MonoBehaviour));
        }
        // Walking from the last index down keeps RemoveAt from shifting links not yet visited.
        for(i = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"), "length"), 1)); i > -1; --i) {
            link = ((GenomeLink)(Boo.Lang.Runtime.RuntimeServices.Coerce(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(genome, "links", new object[] {((int)(i))})), typeof(GenomeLink))));
            link.weight = MaybeMutateFloat(link.weight, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob));
            mprob = prob;
            // mprob is reset for every link and then scaled by how crowded the brain is. With prob
            // 0.01 and 120 links (more than twice MAXLINKSBRAIN), the deletion chance is 1.5 / 120
            // = 0.0125 per link.
            if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"), "length"), MAXLINKSBRAIN))) mprob = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", prob, 5);
            if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"), "length"), MAXLINKSBRAIN * 2))) mprob = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", prob, 150);
            if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", mprob, UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"), "length"))))){
                // The link's target neuron slot is marked free before the link goes, so it can be
                // reused. The link's target must be a neuron for this lookup, as brain links from
                // NewRandomLinkBrain are.
                Boo.Lang.Runtime.RuntimeServices.SetSlice(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(genome, "neurons", new object[] {((int)(link.outputn))})), "inputsocc", new object[] {((int)(link.outputi)), ((int)(0))});
                UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "links"), "RemoveAt", new object[]{((int)(i))}, typeof(UnityEngine.MonoBehaviour));
            }
        }
        if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", prob, 5.0f)))) { 
            // A fresh free-input list is built, because the deletions above may have freed slots.
            freeinputs = GetFreeInputs(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "neurons"), 0);
            NewRandomLinkBrain(genome, freeinputs);
        }
        {GenomeLimb limb; System.Collections.IEnumerator limb_enumerator = UnityRuntimeServices.GetEnumerator(((object)limbs));
        while (limb_enumerator.MoveNext()) 
        {
            limb = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(limb_enumerator.Current, typeof(GenomeLimb))));
            for(i = 0; i < limb.inputscount; ++i) {
                limb.inputs[i] = MaybeMutateFloat(limb.inputs[i], Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob));
                UnityScript.Lang.UnityRuntimeServices.Update(limb_enumerator, (object)limb);
            }
            j = (limb.links.length - 1);
            UnityScript.Lang.UnityRuntimeServices.Update(limb_enumerator, (object)limb);
            for(; j > -1; --j) {
                link = ((GenomeLink)(Boo.Lang.Runtime.RuntimeServices.Coerce(limb.links[j], typeof(GenomeLink))));
                UnityScript.Lang.UnityRuntimeServices.Update(limb_enumerator, (object)limb);
                link.weight = MaybeMutateFloat(link.weight, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(prob));
                // Each limb link is deleted with probability prob divided by that limb's link
                // count.
                if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", prob, limb.links.length)))) {
                    // A neuron target frees that neuron's slot. Otherwise the target is taken to
                    // be this limb's own input slot, which is what the limb lists in
                    // newRandomLinksLimb produce.
                    if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(link, "outputdomain"), 0))
                        Boo.Lang.Runtime.RuntimeServices.SetSlice(((object)Boo.Lang.Runtime.RuntimeServices.GetSlice(genome, "neurons", new object[] {((int)(link.outputn))})), "inputsocc", new object[] {((int)(link.outputi)), ((int)(0))});
                    else { limb.inputsocc[link.outputi] = 0;
                        UnityScript.Lang.UnityRuntimeServices.Update(limb_enumerator, (object)limb);
                    }
                    ((System.Collections.CollectionBase)limb.links).RemoveAt(j);
                    UnityScript.Lang.UnityRuntimeServices.Update(limb_enumerator, (object)limb);
                }
            }
            //create new links
            if(Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", prob, 2)))){ 
                newRandomLinksLimb(genome, limb, 1);
                UnityScript.Lang.UnityRuntimeServices.Update(limb_enumerator, (object)limb);
            }
        }}
    }
    /// <summary>
    /// Grafts a random non-first limb of genome2, with its subtree, under a random limb of genome1.
    /// All of genome2's neurons and brain links are merged in. Half the time, rl1's descendants are
    /// first spliced out. Needs at least two limbs in genome2.
    /// </summary>
    public static void limbCrossover(object genome1, object genome2){
        Array limbs1 = getLimbsAll(genome1);
        Array limbs2 = getLimbsAll(genome2);
        // The integer Random.Range overload already returns a whole number, so Round leaves it
        // unchanged.
        float ri = Mathf.Round(((float)(UnityEngine.Random.Range(0, limbs1.length))));
        // Starting at 1 skips index 0, the first top-level limb in breadth-first order.
        float ri2 = Mathf.Round(((float)(UnityEngine.Random.Range(1, limbs2.length))));
        object rl1 = limbs1[(int)Boo.Lang.Runtime.RuntimeServices.UnboxSingle(ri)];
        object rl2 = limbs2[(int)Boo.Lang.Runtime.RuntimeServices.UnboxSingle(ri2)];
        if(UnityEngine.Random.value < 0.5f) {
            Array removelimbs = getLimbsAll(rl1);
            // Descendants come back in breadth-first order, so the loop removes the deepest first
            // and each removeLimb finds its parent still in place.
            for(int i = (removelimbs.length - 1); i > -1; --i) removeLimb(genome1, removelimbs[i]);
        }
        else RandomizeParentPos(rl2);
        RandomizeParentPos(rl2);
        // genome2's neurons are appended after genome1's, so their indices grow by genome1's old
        // count. With 12 neurons in genome1, genome2's neuron 3 becomes 15.
        object offset = UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome1, "neurons"), "length");
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome1, "neurons", UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome1, "neurons"), "Concat", new object[]{UnityScript.Lang.UnityRuntimeServices.GetProperty(genome2, "neurons")}, typeof(UnityEngine.MonoBehaviour)));
        {object linkpair; System.Collections.IEnumerator link_enumerator = UnityRuntimeServices.GetEnumerator(((object)getLinksAll(genome2)));
        while (link_enumerator.MoveNext()) 
        {
            linkpair = link_enumerator.Current;
            object link2 = Boo.Lang.Runtime.RuntimeServices.GetSlice(linkpair, string.Empty, new object[] {0});
            if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(link2, "inputdomain"), 0)) {
                Boo.Lang.Runtime.RuntimeServices.SetProperty(link2, "inputn", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", UnityScript.Lang.UnityRuntimeServices.GetProperty(link2, "inputn"), offset));
                UnityScript.Lang.UnityRuntimeServices.Update(link_enumerator, (object)linkpair);
            }
            if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(link2, "outputdomain"), 0)) {
                Boo.Lang.Runtime.RuntimeServices.SetProperty(link2, "outputn", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", UnityScript.Lang.UnityRuntimeServices.GetProperty(link2, "outputn"), offset));
                UnityScript.Lang.UnityRuntimeServices.Update(link_enumerator, (object)linkpair);
            }
        }}
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome1, "links", UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(genome1, "links"), "Concat", new object[]{UnityScript.Lang.UnityRuntimeServices.GetProperty(genome2, "links")}, typeof(UnityEngine.MonoBehaviour)));
        // The grafted subtree keeps its limb links, whose neuron indices now match the merged
        // list.
        UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(rl1, "limbs"), "Add", new object[]{rl2}, typeof(UnityEngine.MonoBehaviour));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(rl2, "par", rl1);
        // Random cleanup passes may follow and remove neurons that the merge left unlinked.
        if(UnityEngine.Random.value < 0.3f) removeUnconnectedNeurons(genome1);
        if(UnityEngine.Random.value < 0.15f) removeNeuronsWithoutOutput(genome1);
    }
    /// <summary>
    /// Trims the genome with more limbs down to the other's limb count by splicing out its last
    /// limbs in breadth-first order. It then swaps the neuron, link and top-level limb lists of the
    /// two genomes. Each genome keeps its own counters, such as fitness and generations, while
    /// taking the other's brain and body.
    /// </summary>
    public static void neuralCrossover(object genome1, object genome2){
        int i = 0;
        Array limbs1 = getLimbsAll(genome1);
        Array limbs2 = getLimbsAll(genome2);
        if(limbs2.length > limbs1.length) {
            // removeLimb leaves roots in place, so the counts may still differ after this loop.
            for(i = (limbs2.length - 1); i > (limbs1.length - 1); --i) removeLimb(genome2, limbs2[i]);
        }
        else if(limbs1.length > limbs2.length) {
            for(i = (limbs1.length - 1); i > (limbs2.length - 1); --i) removeLimb(genome1, limbs1[i]);
        }
        object tempnn = UnityScript.Lang.UnityRuntimeServices.GetProperty(genome1, "neurons");
        object templinks = UnityScript.Lang.UnityRuntimeServices.GetProperty(genome1, "links");
        object templimbs = UnityScript.Lang.UnityRuntimeServices.GetProperty(genome1, "limbs");
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome1, "neurons", UnityScript.Lang.UnityRuntimeServices.GetProperty(genome2, "neurons"));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome1, "links", UnityScript.Lang.UnityRuntimeServices.GetProperty(genome2, "links"));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome1, "limbs", UnityScript.Lang.UnityRuntimeServices.GetProperty(genome2, "limbs"));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome2, "neurons", tempnn);
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome2, "links", templinks);
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome2, "limbs", templimbs);
    }
    /// <summary>
    /// Copies both parents, clears fitness and tests, and raises crossovers and generations on
    /// each. The copies go through a limb crossover with 50% chance, returning only genome1, or
    /// through a neural crossover, returning both. The limb crossover is allowed only when
    /// topoenabled is true and genome2 has at least two limbs.
    /// </summary>
    public static Array crossover(object genomea, object genomeb, object topoenabled){
        Genome genome1 = ((Genome)(Boo.Lang.Runtime.RuntimeServices.Coerce(copyGenome(genomea), typeof(Genome))));
        Genome genome2 = ((Genome)(Boo.Lang.Runtime.RuntimeServices.Coerce(copyGenome(genomeb), typeof(Genome))));
        genome1.fitness = 0;
        genome1.tests = 0;
        genome2.fitness = 0;
        genome2.tests = 0;
        genome1.crossovers = genome1.crossovers + 1;
        genome2.crossovers = genome2.crossovers + 1;
        genome1.generations = genome1.generations + 1;
        genome2.generations = genome2.generations + 1;
        float typecr = 0.5f;
        // With typecr 0, the test below can never pass, because Random.value is never below 0, so
        // neural crossover is used.
        if(!Boo.Lang.Runtime.RuntimeServices.ToBool(topoenabled) || getLimbsAll(genome2).length < 2) typecr = 0;
        Array offsprings = null;
        if(UnityEngine.Random.value < typecr){ 
            limbCrossover(genome1, genome2);
            offsprings = new Array((System.Collections.IEnumerable)new Genome[]{genome1});
        }
        else{ 
            neuralCrossover(genome1, genome2);
            offsprings = new Array((System.Collections.IEnumerable)new Genome[]{genome1, genome2});
        }
        return offsprings;
    }
    /** Final mutation func */
    [Boo.Lang.DuckTypedAttribute]
    public static object mutate(object genome, object topoenabled){
        // Works on a copy, so the caller's genome is not changed. It clears fitness and tests and
        // adds one to generations and mutations before any edits.
        genome = ((Genome)(Boo.Lang.Runtime.RuntimeServices.Coerce(copyGenome(genome), typeof(Genome))));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome, "fitness", ((float)(0)));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome, "tests", ((int)(0)));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome, "generations", ((object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "generations"), 1)));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(genome, "mutations", ((object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", UnityScript.Lang.UnityRuntimeServices.GetProperty(genome, "mutations"), 1)));
        int genomecount = countGenome(genome);
        // Per-item probability is MPROB divided by genome size: a size of 125 gives 0.016, so
        // larger genomes change less per element. A size of 0 makes this float division infinite,
        // so every probability test passes.
        float mprob = ((float)((MPROB * 1.0f / genomecount)));
        // Order matters. Neural changes run first, the morphological pass then sees the current
        // limbs, and the topological pass, allowed only when topoenabled is true, runs last.
        neuralMutate(genome, mprob);
        morphologicalMutate(genome, mprob);
        if(Boo.Lang.Runtime.RuntimeServices.ToBool(topoenabled)) topologicalMutate(genome, mprob);
        return genome;
    }
    public static UnityEngine.Vector3 randV(){
        // Each component is uniform in [0, 1].
        return new UnityEngine.Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
    }
    public static Genome copyGenome(object genome) {
        // Deep copy by serialization. The result matches the source only as far as toString writes
        // the layout that fromSGenome reads, and limb parents are rebuilt by the parser.
        string sg = ((string)(Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(genome, "toString", new object[]{}, typeof(UnityEngine.MonoBehaviour)), typeof(string))));
        return fromSGenome(sg);
    }
    /**
        Random generation
     */
    //generates default genome
    public static Genome generateGenome(object limbs_count, object limb_parts){
        // Builds a new random genome: a brain first, then a type-0 root limb scaled by 1.2, then
        // limbs_count chains of type-1 limbs under the root. limbs_count 0 becomes a random value
        // in [0, 4), giving 0 to 4 chains. Each chain is 1 + j limbs long, where j is 0 or 1 when
        // limb_parts is 0 and limb_parts - 1 otherwise.
        if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(limbs_count, 0)) limbs_count = ((Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityEngine.Random.value, 4)));
        GenomeLimb nl = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(new GenomeLimb(), typeof(GenomeLimb))));
        int j = 0;
        Genome currentgenome = ((Genome)(Boo.Lang.Runtime.RuntimeServices.Coerce(new Genome(), typeof(Genome))));
        // The brain must exist first, because RandomLimb links each new limb to existing neurons.
        GetRandomBrain(currentgenome);
        // The root is created with par 0 and type 0; RandomLimb does not set par for type 0, so
        // the root has no parent.
        GenomeLimb plimb = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(RandomLimb(currentgenome, 0, 0), typeof(GenomeLimb))));
        plimb.scale = ((plimb.scale * 1.2f));
        UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(currentgenome, "limbs"), "push", new object[]{plimb}, typeof(UnityEngine.MonoBehaviour));
        for(int i = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", i, limbs_count)); ++i) {
            nl = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(RandomLimb(currentgenome, plimb, 1), typeof(GenomeLimb))));
            // Only the first limb of each chain gets a random face position here; the limbs
            // chained below it keep the parentpos that GenomeLimb starts with.
            RandomizeParentPos(nl);
            if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(limb_parts, 0)) j = ((int)((UnityEngine.Random.value * 2)));
            else j = ((int)(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", limb_parts, 1))));
            UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(plimb, "limbs"), "push", new object[]{nl}, typeof(UnityEngine.MonoBehaviour));
            for(int l = 0; l < j; ++l) {
                GenomeLimb ncomp = ((GenomeLimb)(Boo.Lang.Runtime.RuntimeServices.Coerce(RandomLimb(currentgenome, nl, 1), typeof(GenomeLimb))));
                UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(nl, "limbs"), "push", new object[]{ncomp}, typeof(UnityEngine.MonoBehaviour));
                // The new limb becomes the parent of the next one, so the chain grows downward
                // instead of fanning out.
                nl = ncomp;
            }
            Vector3 r = randV();
        }
        return currentgenome;
    }

    public UnityScript.Scripting.EvaluationDomain GetEvaluationDomain () {
        // The domain is created on the first call and reused on later ones.
        return evaluationDomain ?? (evaluationDomain = new UnityScript.Scripting.EvaluationDomain());
    }

    public string[] GetImports () {
        // Names this component makes available to evaluated code; the static provider below lists
        // the same two.
        return new string[] {"UnityEngine", "System.Collections"};
    }

    public System.Reflection.Assembly[] GetAssemblyReferences() {
        return EvalAssemblyReferences.Value;
    }

    /// <summary>
    /// Evaluation context for fromSGenome. The parsed data, the genome being built, the three list
    /// enumerators and the source string are kept as fields, so the context both drives Eval and
    /// holds the parse state.
    /// </summary>
    [System.Serializable]
    public class GenomeParseContext : UnityScript.Scripting.EvaluationContext {
        public GenomeParseContext(UnityScript.Scripting.IEvaluationDomainProvider container) : base(container) {
        }

        public GenomeParseContext () {}
        public object parsedData;
        public Genome genome;
        public System.Collections.IEnumerator limbEnumerator;
        public System.Collections.IEnumerator neuronEnumerator;
        public System.Collections.IEnumerator linkEnumerator;
        public object sgenome;
    }

    /// <summary>
    /// One shared provider instance, with the same imports, lets static code such as fromSGenome
    /// and topologicalMutate build evaluation contexts without a component instance.
    /// </summary>
    [System.Serializable]
    internal class StaticEvaluationDomainProvider : UnityScript.Scripting.SimpleEvaluationDomainProvider {
        public StaticEvaluationDomainProvider () : base(new string[] {"UnityEngine", "System.Collections"}) {}
        public static readonly GenomeEvolver.StaticEvaluationDomainProvider Instance = new GenomeEvolver.StaticEvaluationDomainProvider();
        public override System.Reflection.Assembly[] GetAssemblyReferences () {
            return EvalAssemblyReferences.Value;
        }
    }

    /// <summary>
    /// Evaluation context for topologicalMutate. It keeps the walk's limb list and index, the
    /// current limb, the probabilities and the serialized copy data as fields, and the same object
    /// is passed to Eval when limbs are duplicated.
    /// </summary>
    [System.Serializable]
    public class TopologyMutationContext : UnityScript.Scripting.EvaluationContext {
        public TopologyMutationContext(UnityScript.Scripting.IEvaluationDomainProvider container) : base(container) {
        }

        public TopologyMutationContext () {}
        public object mprob;
        public GenomeLimb limb;
        public int limbIndex;
        public string limbSource;
        public object[] limbData;
        public GenomeLimb limbcopy;
        public Array limbs;
        public GenomeLimb newLimb;
        public object plimb;
        public object genome;
        public object prob;
    }
}
