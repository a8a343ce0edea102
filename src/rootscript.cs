/*
 * Runs a training loop for evolving creatures: Awake copies settings from main_menu statics and
 * starts timers that spawn, watch and breed genomes. Genomes waiting to be tested queue in fresh,
 * and keepPopulation hands them to addPool, which places each at a grid slot through
 * creaturecare.addCreature. genopool supplies the fitness range and the parents for mutation and
 * crossover. Depending on genapproach, either caregenerations refills fresh in separate
 * generations and keeps each generation's best in championpool, or carecontinuous tops fresh up
 * without pauses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Linq;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

[System.Serializable]
public class rootscript : MonoBehaviour {

    /// <summary>
    /// Grid of tx by ty slots spaced tsize apart; with 11, 11 and 28 there are 121 slots, with x
    /// and z running from -140 to 140.
    /// </summary>
    private int tx = 11;
    private int ty = 11;
    private int tsize = 28;
    public int maxpopulation = 60;
    public int maxpopulationtotal = 60;
    /// <summary>
    /// Awake replaces genopoolsize and generationsize with main_menu.genopoolsize; championpoolsize
    /// keeps this value.
    /// </summary>
    private int genopoolsize = 150;
    private int generationsize = 150;
    private int championpoolsize = 150;
    public static bool genapproach = true;
    public static int evaltime = 60;
    public bool TOPOENABLED ;
    public int STARTLIMBS ;
    public int STARTLIMBPARTS ;
    /// <summary>
    /// Nonzero while caregenerations refills fresh for the next generation; keepPopulation spawns
    /// nothing during that time.
    /// </summary>
    public int generationpause = 0;
    /// <summary>
    /// Current fitness range; carecontinuous refreshes it, caregenerations resets minfitness, and
    /// newOffsprings and retestChamps compare genomes against it.
    /// </summary>
    public float minfitness = 0;
    public float maxfitness = 1f;
    public int generations = 0;
    public Transform invtargetobject;
    public int fitnesstype = 0;
    public Quaternion initrot = Quaternion.identity;
    public Array fresh = new Array();
    public Array genopool = new Array();
    public Array championpool = new Array();
    /// <summary>
    /// Grid positions built on the first addPool call; tslot indexes the next one to use.
    /// </summary>
    public Array trainingslots = new Array();
    public int tslot = 0;
    public TrainingGui Gui ;
    private camerafollow cf ;
    public FrameCounter FpsCounter ;
    public creaturecare Creatures ;
    private GameObject mycam ;
    public main_menu sett ;
    public Creature champion ;
	public bool spectChampion = false ;

    /// <summary>
    /// Needs scene objects named settings and aMain Camera, and TrainingGui, FrameCounter and
    /// creaturecare on this object. Settings are copied before the timers start, so presentChampion
    /// repeats at the configured evaltime.
    /// </summary>
    public virtual void Awake() {
        GameObject settings = GameObject.Find("settings") ;
        this.sett = (main_menu)(settings.GetComponent("main_menu")) ;

        mycam = GameObject.Find("aMain Camera");
        cf = (camerafollow)(mycam.GetComponent(typeof(camerafollow)));
        Gui = ((TrainingGui)(this.transform.GetComponent(typeof(TrainingGui)))) ;
        FpsCounter = ((FrameCounter)(this.transform.GetComponent(typeof(FrameCounter)))) ;
        Creatures = ((creaturecare)(this.transform.GetComponent(typeof(creaturecare)))) ;

        genapproach = main_menu.enableGenerations;
        genopoolsize = main_menu.genopoolsize;
        generationsize = main_menu.genopoolsize;
        evaltime = main_menu.evaltime;
        maxpopulationtotal = main_menu.maxpopulationtotal;
        maxpopulation = main_menu.maxpopulationtotal;
        if (main_menu.defineLegs) {
            this.STARTLIMBS = main_menu.legs;
            this.STARTLIMBPARTS = main_menu.legParts;
        }
        this.TOPOENABLED = main_menu.enableTopo;
        this.fitnesstype = main_menu.fitnessType;
        Creatures.activeSkin = main_menu.activeSkin;
        if (fitnesstype != 3) {
            Creatures.targetobject = invtargetobject;
        }

        InvokeRepeating("spectActive", 3, 0.4f) ;
        InvokeRepeating("keepPopulation", 2, 0.25f) ;
        // Starts at 15 seconds and repeats every evaltime+5 seconds; with evaltime 60 that is
        // every 65 seconds.
        InvokeRepeating("presentChampion", 15, evaltime+5) ;
        if (genapproach) {
            InvokeRepeating("caregenerations", 0, 0.25f) ;
        }else{
            InvokeRepeating("carecontinuous", 0, 0.4f) ;
        }

    }

    /// <summary>
    /// Spawns at most one creature per call from the head of fresh. The first call lays the tx*ty
    /// slots out in trainingslots, and tslot walks them.
    /// </summary>
    public  virtual void addPool() {
        int a = 0;
        int b = 0;
        Vector3 slot;
        // The unbraced if covers the whole nested loop. Slot x is (a - tx/2) * tsize with integer
        // division, so a=0, tx=11, tsize=28 gives (0-5)*28 = -140.
        if (trainingslots.length == 0)
        for (a = 0; a < tx; a++) {
            for (b = 0; b < ty; b++) {
                slot = new Vector3((a - tx / 2) * tsize, 20, (b - ty / 2) * tsize);
                trainingslots.Add(slot);
            }
        }
        Array spawned = new Array();
        // The body runs once per success: a failed spawn steps a back, so it keeps taking genomes
        // from fresh until one spawns or fresh is empty. tslot is stepped back too, so the next
        // genome reuses the same slot.
        for (a = 0; a < 1; a++) {
            if (fresh.length > 0) {
                Genome genome = ((Genome)(RuntimeServices.Coerce(fresh.Shift(), typeof(Genome))));
                object pos = (Vector3)trainingslots[tslot];
                // Jitters a copy of the slot by up to ±5 on x and z, so the stored slot stays on
                // the grid.
                RuntimeServices.SetProperty(pos, "x", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(pos, "x"), ((Random.value - 0.5f) * 10)));
                RuntimeServices.SetProperty(pos, "z", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(pos, "z"), ((Random.value - 0.5f) * 10)));
                tslot++;
                object creature = Creatures.addCreature((Vector3)pos, initrot, genome, evaltime);
                if (RuntimeServices.EqualityOperator(creature, 0)) {
                    tslot--;
                    a--;
                }else{
                    Creatures.livingAr.Add(creature);
                    spawned.Add(creature);
                }
                // Wraps to slot 0 after the last of the tx*ty slots, so later spawns reuse slots
                // from the start.
                if (tslot > (tx*ty-1)) {
                    tslot = 0 ;
                }
            }
        }
        foreach (Creature c in (IEnumerable)(spawned)) {
            c.starttime = Time.time ;
        }
    }

    public  virtual IEnumerator newGenes() {
        yield return null;
        fresh.Add(GenomeEvolver.generateGenome(STARTLIMBS, STARTLIMBPARTS));
    }

    /// <summary>
    /// Returns [min fitness, max fitness, min genome, max genome, min index, max index]; strict
    /// comparisons keep the first genome on ties. For fitness values 3, 7, 1 the result is [1, 7,
    /// third, second, 2, 1]. Because maxfit starts at 0, a pool with no fitness above 0 yields a
    /// null max genome and max index 0.
    /// </summary>
    public  virtual Array fitnesslimits(object pool) {
        Genome mingenome = null;
        float minfit = 10000000000000000000000f;
        float maxfit = 0;
        int i = default(int);
        object maxgenome = default(object);
        int j = default(int);
        for (int g = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", g, UnityRuntimeServices.GetProperty(pool, "length"))); g++) {
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(pool, string.Empty, new object[]{g}), "fitness"), minfit))) {
                minfit = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(pool, string.Empty, new object[]{g}), "fitness"));
                mingenome = ((Genome)(RuntimeServices.Coerce(RuntimeServices.GetSlice(pool, string.Empty, new object[]{g}), typeof(Genome))));
                i = g;
            }
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(pool, string.Empty, new object[]{g}), "fitness"), maxfit))) {
                maxfit = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(pool, string.Empty, new object[]{g}), "fitness"));
                maxgenome = RuntimeServices.GetSlice(pool, string.Empty, new object[]{g});
                j = g;
            }
        }
        return new Array(new object[]{minfit, maxfit, mingenome, maxgenome, i, j});
    }

    /// <summary>
    /// Adds one mutant to targetpool with probability 0.75, otherwise one or two crossover
    /// children. A parent is accepted when fitness*random exceeds minfitness/2, so fitter genomes
    /// win more often. When no genome can pass, for example when all fitness values are 0 or below
    /// and minfitness is 0, the parents are drawn at random.
    /// </summary>
    public  virtual IEnumerator newOffsprings(object sourcepool, object targetpool) {
        yield return null;
        Genome genome1 = null;
        Genome genome2 = null;
        int go1 = 0;
        int go2 = 0;
        int i = 0;
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(sourcepool, "length"), 0))) {
            // Example: with minfitness 4 the bar is 2, so a genome of fitness 5 passes when
            // Random.value exceeds 0.4, while one of fitness 2 never passes.
            bool nonepass = RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", fitnesslimits(sourcepool)[1], minfitness / 2));
            // Both parents are drawn on every pass, so an accepted parent can be replaced by a
            // later accepted draw, and both may be the same genome.
            while (go1 == 0 || go2 == 0) {
                i = Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(sourcepool, "length")));
                if (nonepass || RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(sourcepool, string.Empty, new object[]{i}), "fitness"), Random.value), minfitness / 2))) {
                    genome1 = ((Genome)(RuntimeServices.Coerce(RuntimeServices.GetSlice(sourcepool, string.Empty, new object[]{i}), typeof(Genome))));
                    go1 = 1;
                }
                i = Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(sourcepool, "length")));
                if (nonepass || RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(sourcepool, string.Empty, new object[]{i}), "fitness"), Random.value), minfitness / 2))) {
                    genome2 = ((Genome)(RuntimeServices.Coerce(RuntimeServices.GetSlice(sourcepool, string.Empty, new object[]{i}), typeof(Genome))));
                    go2 = 1;
                }
            }
            float MUTRATIO = 0.75f;
            // Random.value below 0.75 mutates genome1; otherwise genome2 also takes part through
            // crossover.
            if (!(Random.value >= MUTRATIO)) {
                UnityRuntimeServices.Invoke(targetpool, "Add", new object[]{GenomeEvolver.mutate(genome1, TOPOENABLED)}, typeof(MonoBehaviour));
            }else{
                Array cg = GenomeEvolver.crossover(genome1, genome2, TOPOENABLED);
                UnityRuntimeServices.Invoke(targetpool, "Add", new object[]{cg[0]}, typeof(MonoBehaviour));
                if (cg.length > 1) {
                    UnityRuntimeServices.Invoke(targetpool, "Add", new object[]{cg[1]}, typeof(MonoBehaviour));
                }
            }
        }
    }

    /// <summary>
    /// Queues genopool genomes tested fewer than two times whose fitness lies above 90% of the
    /// range from minfitness to maxfitness; with 0 and 10 that means above 9.
    /// </summary>
    public  virtual IEnumerator retestChamps() {
        yield return null;
        foreach (Genome g in (IEnumerable)(genopool)) {
            if (!(g.fitness <= minfitness + (maxfitness - minfitness) * 0.9f) && g.tests < 2) {
                MonoBehaviour.print("retesting champion");
                MonoBehaviour.print(new float[]{g.tests, g.fitness});
                fresh.Add(g);
            }
        }
    }

    /// <summary>
    /// After one frame removes the genome at arr[4], the lowest fitness, the first one on ties.
    /// Coroutines started together each recompute the minimum when they run, so ten of them remove
    /// the ten lowest in turn.
    /// </summary>
    public  virtual IEnumerator cleanGenes(object pool) {
        yield return null;
        Array arr = fitnesslimits(pool);
        UnityRuntimeServices.Invoke(pool, "RemoveAt", new object[]{arr[4]}, typeof(MonoBehaviour));
    }

    public  virtual void keepPopulation() {
        if (Creatures.livingAr.length < maxpopulation && fresh.length > 0 && generationpause == 0) {
            addPool();
        }
    }

    /// <summary>
    /// Needs more than one genome; the one with the highest fitness above 0 is spawned at (0, 10,
    /// -180) and added to the living creatures, and champion is cleared when addCreature returns 0.
    /// </summary>
    public  virtual void presentChampion() {
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", genopool.length, 1))) {
            float maxfitness1 = 0;
            Genome maxfittingenome = null;
            foreach (Genome g in (IEnumerable)(genopool)) {
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", g.fitness, maxfitness1))) {
                    maxfitness1 = g.fitness;
                    maxfittingenome = g;
                }
            }
            Vector3 position = new Vector3(0, 10, -180);
            object champ = Creatures.addCreature(position, this.initrot, maxfittingenome, evaltime);

            if (!RuntimeServices.EqualityOperator(champ, 0)) {
                foreach (Transform t in (IEnumerable)(RuntimeServices.GetProperty(champ, "limbs"))) {
                    RuntimeServices.SetProperty(champ, "starttime", Time.time);
                }
                this.champion = ((Creature)(RuntimeServices.Coerce(champ, typeof(Creature))));
                Creatures.livingAr.Add(champ);
            }else{
                this.champion =  null ;
                MonoBehaviour.print("champion not added");
            }
        }
    }

    /// <summary>
    /// Chooses the creature the camera follows: the champion while spectChampion is set, otherwise
    /// the newest living creature whenever the current one has no brain. The camera then targets
    /// its first limb and the info text gains fps and population.
    /// </summary>
    public  virtual void spectActive() {
        if (!RuntimeServices.EqualityOperator(this.champion, null) && spectChampion){
            Creatures.activeCreature = this.champion ;
        }
        if (Creatures.activeCreature.brain == null && !spectChampion && Creatures.livingAr.length > 0) Creatures.activeCreature = (Creature)(RuntimeServices.Coerce(Creatures.livingAr[Creatures.livingAr.length - 1], typeof(Creature)));

        if (Creatures.activeCreature.brain != null && Creatures.activeCreature.limbs.length > 0) {
            cf.target = ((Transform)(RuntimeServices.Coerce(Creatures.activeCreature.limbs[0], typeof(Transform))));
            Gui.infoText = RuntimeServices.op_Addition(Creatures.getInfoText(Creatures.activeCreature), string.Format("\n \n {0:F02} fps \n {1} population", FpsCounter.AverageFps, Creatures.livingAr.length));
        }
    }

    /// <summary>
    /// Keeps fresh below min(80, genopoolsize), so 80 for a genopoolsize of 150. Each of two passes
    /// starts three offspring coroutines once genopool holds more than half genopoolsize, and while
    /// minfitness is below 1 or in the first 10 seconds also adds a random genome, or, with
    /// main_menu.cont set, an offspring of the chosen genomes or the whole saved list.
    /// </summary>
    public  virtual void carecontinuous() {
        int i = 0;
        if (fresh.length < Mathf.Min(80, genopoolsize)) {
            for (i = 0; i < 2; i++) {
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", genopool.length, genopoolsize / 2))) {
                    StartCoroutine(newOffsprings(genopool, fresh));
                    StartCoroutine(newOffsprings(genopool, fresh));
                    StartCoroutine(newOffsprings(genopool, fresh));
                }
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", minfitness, 1)) || RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", Time.time, 10))) {
                    if (!main_menu.cont) {
                        StartCoroutine(newGenes());
                    }else{
                        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", sett.choseng.length, 0))) {
                            StartCoroutine_Auto(newOffsprings(sett.choseng, fresh));
                        }else{
                            Array sv = GenomeSaver.loadGenome();
                            fresh = ((Array)(((Array)(fresh)).Concat(sv)));
                        }
                    }
                }
            }
        }
        // Above genopoolsize, ten cleanGenes coroutines remove the ten weakest next frame;
        // otherwise, once more than 10 genomes exist, the fitness range is refreshed.
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", genopool.length, genopoolsize))) {
            for (i = 0; i < 10; i++) {
                StartCoroutine(cleanGenes(genopool));
            }
        }else{
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", genopool.length, 10))) {
                Array limits = fitnesslimits(genopool);
                maxfitness = RuntimeServices.UnboxSingle(limits[1]);
                minfitness = RuntimeServices.UnboxSingle(limits[0]);
            }
        }
    }

    public  virtual void caregenerations() {
        // A generation ends when fresh is empty, at most one creature lives and no refill is
        // running; the pause then blocks spawning until fresh is full again.
        if (fresh.length == 0 && Creatures.livingAr.length <= 1 && generationpause == 0) {
            generationpause = 1;
            Array limits = fitnesslimits(genopool);
            Array championlimits = fitnesslimits(championpool);
            // A random champion comes back when the champion pool's best is more than twice this
            // generation's best, or at a 20% chance.
            if (championpool.length > 0 && (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", championlimits[1], RuntimeServices.InvokeBinaryOperator("op_Multiply", limits[1], 2))) || !(Random.value <= 0.8f))) {
                Debug.Log("adding from champion pool");
                genopool.Add(championpool[Random.Range(0, championpool.length)]);
            }
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", limits[1], 0))) {
                // The generation's best genome joins the champion pool only when its fitness is
                // above 0, which also keeps the null max genome of fitnesslimits out.
                championpool.Add(limits[3]);
            }
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", championpool.length, championpoolsize))) {
                StartCoroutine_Auto(cleanGenes(championpool));
            }
        }
        // Each tick starts a batch of five; the coroutines add only a frame later, so fresh.length
        // lags and the last batches may push fresh past generationsize.
        if (generationpause != 0 && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", fresh.length, generationsize))) {
            int i;
            // The first generation is seeded with random genomes, offspring of the chosen genomes,
            // or copies of the saved list.
            if (RuntimeServices.EqualityOperator(generations, 0)) {
                if (!main_menu.cont) {
                    for (i = 0; i < 5; i++) {
                        StartCoroutine_Auto(newGenes());
                    }
                }else{
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", sett.choseng.length, 0))) {
                        for (i = 0; i < 5; i++) {
                            StartCoroutine_Auto(newOffsprings(sett.choseng, fresh));
                        }
                    }else{
                        Array sv = GenomeSaver.loadGenome();
                        // Adds the saved list generationsize / sv.length times: 40 saved genomes
                        // and a size of 150 give 3 copies, 120 genomes. The length check comes
                        // first, so an empty list never reaches the division.
                        for (i = 0; sv.length > 0 && i < generationsize / sv.length; i++) {
                            fresh = ((Array)(((Array)(fresh)).Concat(sv)));
                        }
                    }
                }
            }else{
                for (i = 0; i < 5; i++) {
                    StartCoroutine_Auto(newOffsprings(genopool, fresh));
                }
            }
        }
        // Once fresh holds a full generation the pause ends, genopool is emptied and minfitness
        // returns to 0 for the next generation.
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", fresh.length, generationsize)) && generationpause != 0) {
            generationpause = 0;
            generations++;
            genopool.Clear();
            minfitness = 0;
            Debug.Log(generations);
        }
    }

    public virtual void Update() {
    }

    public virtual void Main() {
    }
}
