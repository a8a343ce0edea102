/*
 * Runs the training scene's toolbar and the saving of the best genomes. Each OnGUI pass draws a
 * row of icon buttons and reads the clicked index into tool. It then acts through rs (the genome
 * pools), cc (the living creatures) and cf (the camera), and resets tool to -1 so a click acts
 * only once. While rs.generationpause is nonzero, only a progress box is drawn. saveGenome saves
 * the top genomes of whichever pool rootscript.genapproach selects; it runs on quit, on the back
 * button, in saveAndRestart and before Update's periodic reload of the scene.
 */
using Boo.Lang.Runtime;
using UnityEngine;
public class TrainingGui : MonoBehaviour
{
    public Texture2D crownicon;
    public Texture2D hearticon;
    public Texture2D trashicon;
    public Texture2D larrowicon;
    public Texture2D rarrowicon;
    public Texture2D saveicon;
    public Texture2D loadicon;
    public Texture2D recordicon;
    public Texture2D stopicon;
    public Texture2D infoicon;
    public Texture2D backicon;
    public int c;
    /// <summary>
    /// Index into cc.livingAr of the creature being watched. It starts at -1, so the first Next
    /// click gives 0.
    /// </summary>
    public int cspect = -1;
    public rootscript rs;
    public UnityEngine.GameObject mycam;
    public camerafollow cf;
    public GenomeSaver s;
    public videorecorder vr;
    public creaturecare cc;
    /// <summary>
    /// Button index for this pass. GUI.Toolbar returns the value passed in (-1) unless a button is
    /// clicked, and OnGUI sets it back to -1 at its end.
    /// </summary>
    private int tool = -1;
    /// <summary>
    /// Filled in Start; its length decides which indices the default branch of OnGUI treats as Info
    /// and Back.
    /// </summary>
    public object[] toolbarContent = new object[0];
    public string infoText = string.Empty;
    public bool dinfo;
    /// <summary>
    /// Picks the pool by rootscript.genapproach: the champion pool, with its best taken as element
    /// 1 of rs.fitnesslimits, or genopool, with rs.maxfitness. An empty pool saves nothing, and
    /// several near-equal genomes can all be saved in one call.
    /// </summary>
    public virtual void saveGenome()
    {
        if (rootscript.genapproach)
        {
            UnityScript.Lang.Array fitnesslims = rs.fitnesslimits(rs.championpool);
            object bestfitness = fitnesslims[1];
            foreach (Genome champion in rs.championpool)
            {
                // The 0.9999 factor keeps genomes whose fitness equals the pool's best despite
                // float rounding; this branch compares boxed values at runtime because fitness
                // limits are untyped.
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", champion.fitness, RuntimeServices.InvokeBinaryOperator("op_Multiply", bestfitness, 0.9999f))))
                {
                    Debug.Log("saving from champion pool");
                    GenomeSaver.saveSingle(champion);
                }
            }
        }
        else
        {
            foreach (Genome genome in rs.genopool)
            {
                // With maxfitness 50 the cutoff is 49.995, so every genome scoring above that is
                // written.
                if (genome.fitness > rs.maxfitness * 0.9999f)
                {
                    GenomeSaver.saveSingle(genome);
                }
            }
        }
    }
    public virtual void Start()
    {
        // One button a case of the switch in OnGUI, in the same order.
        toolbarContent = new object[] {
            new GUIContent(larrowicon, "Previous creature"),
            new GUIContent(rarrowicon, "Next creature"),
            new GUIContent(crownicon, "Watch the champion"),
            new GUIContent(hearticon, "Reward this creature"),
            new GUIContent(trashicon, "Discard this creature"),
            new GUIContent(saveicon, "Save this creature"),
            new GUIContent(loadicon, "Load saved creatures"),
            new GUIContent(infoicon, "Info"),
            new GUIContent(backicon, "Back to menu")
        };
    }
    public virtual void OnApplicationQuit()
    {
        saveGenome();
    }
    public virtual void saveAndRestart()
    {
        // Does nothing during the first 20 seconds of play time; after that it saves the best
        // genomes before asking the application to quit.
        if (!(Time.time <= 20))
        {
            saveGenome();
            Application.Quit();
            Debug.Log("savedrestarted");
        }
    }
    public virtual void newActive(Creature activeCreature)
    {
        // When given rs.champion it changes neither cc.activeCreature nor the camera target, so
        // this method never makes the champion the active creature.
        if (!object.ReferenceEquals(rs.champion, activeCreature))
        {
            cc.activeCreature = activeCreature;
            // The camera follows the creature's first limb, coerced to a Transform.
            cf.target = ((Transform)RuntimeServices.Coerce(cc.activeCreature.limbs[0], typeof(Transform)));
        }
    }
    public virtual void OnGUI()
    {
        int index;
        // While a generation is being built, only a 200x25 box centered on screen is shown, naming
        // generations + 1. The toolbar is hidden, but tool is still reset at the end.
        if (rs.generationpause != 0)
        {
            GUI.Box(new Rect((float)(Screen.width / 2 - 100), (float)(Screen.height / 2 - 15), (float)200, (float)25), RuntimeServices.op_Addition("Creating generation ", checked(rs.generations + 1).ToString()));
        }
        else
        {
            if (dinfo)
            {
                // The info box sits just below the toolbar, whose height is Screen.width / 11.
                // With a width of 1100 the toolbar is 100 px tall and the box starts at y = 115.
                GUI.Box(new Rect((float)(Screen.width - 140), (float)(Screen.width / 10 + 5), (float)130, (float)210), infoText);
            }
            // GUI.Toolbar is called by name through the runtime. It spans the full screen width
            // and returns the clicked index or the passed -1.
            tool = RuntimeServices.UnboxInt32((RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(GUI), "Toolbar", (new object[] {
                new Rect((float)0, (float)0, (float)Screen.width, (float)(Screen.width / 11)),
                tool,
                toolbarContent
            }), typeof(MonoBehaviour)), typeof( System.Int32))));
            if (!string.IsNullOrEmpty(GUI.tooltip))
            {
                // The tooltip box is sized at 8 px per character of the tooltip text.
                GUI.Box(new Rect((float)10, (float)(Screen.width / 10 + 5), (float)(GUI.tooltip.Length * 8), (float)25), GUI.tooltip);
            }
            switch (tool)
            {
                case -1:
                    break;
                case 0:
                    // Previous steps back and wraps below 0 to the last living creature. From the
                    // initial -1 this gives -2, then length - 1. The second check pulls cspect
                    // back inside the list if the list has shrunk since the last click.
                    cspect = checked(cspect - 1);
                    if (cspect < 0)
                    {
                        cspect = checked(cc.livingAr.length - 1);
                    }
                    if (cspect >= RuntimeServices.UnboxInt32(cc.livingAr.length))
                    {
                        cspect = checked(cc.livingAr.length - 1);
                    }

                    // Choosing a creature with the arrows clears the flag that the champion button
                    // sets.
                    rs.spectChampion = false;
                    newActive(((Creature)RuntimeServices.Coerce(cc.livingAr[cspect], typeof(Creature))));
                    break;
                case 1:
                    // Next wraps past the end to 0: with 5 living creatures, cspect 4 becomes 5
                    // and then 0.
                    cspect = checked(cspect + 1);
                    if (cspect > checked(cc.livingAr.length - 1))
                    {
                        cspect = 0;
                    }
                    if (cspect >= RuntimeServices.UnboxInt32(cc.livingAr.length))
                    {
                        cspect = checked(cc.livingAr.length - 1);
                    }

                    rs.spectChampion = false;
                    newActive(((Creature)RuntimeServices.Coerce(cc.livingAr[cspect], typeof(Creature))));
                    break;
                case 2:
                    if (object.ReferenceEquals(rs.champion, null))
                    {
                        // With no champion yet, the creature at index 1 of cc.livingAr is taken,
                        // which requires at least two living creatures.
                        rs.champion = ((Creature)RuntimeServices.Coerce(cc.livingAr[1], typeof(Creature)));
                    }
                    rs.spectChampion = true;
                    newActive(rs.champion);
                    break;
                case 3:
                    if (!object.ReferenceEquals(cc.activeCreature, null))
                    {
                        // Reward raises likeFitness by 3. It then removes every genopool entry
                        // fitter than this creature and replaces rs.fresh with 80 mutations of its
                        // genome. The scan runs backwards so RemoveAt does not shift entries that
                        // are still to be checked.
                        cc.activeCreature.genome.likeFitness = cc.activeCreature.genome.likeFitness + 3;
                        index = checked(rs.genopool.length - 1);
                        for (; index > -1; index = checked(index - 1))
                        {
                            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(rs.genopool[index], "fitness"), cc.activeCreature.fitness)))
                            {
                                rs.genopool.RemoveAt((index));
                            }

                        }
                        rs.fresh.Clear();
                        index = 0;
                        for (; index < 80; index = checked(index + 1))
                        {
                            rs.fresh.Add(GenomeEvolver.mutate(cc.activeCreature.genome, (rs.TOPOENABLED)));
                        }

                    }
                    break;
                case 4:
                    if (!object.ReferenceEquals(cc.activeCreature, null))
                    {
                        // Discard lowers likeFitness by 5 and removes every genopool entry that is
                        // this same genome object, compared by reference, before killing the
                        // creature.
                        cc.activeCreature.genome.likeFitness = cc.activeCreature.genome.likeFitness - 5;
                        index = checked(rs.genopool.length - 1);
                        for (; index > -1; index = checked(index - 1))
                        {
                            if (object.ReferenceEquals(rs.genopool[index], cc.activeCreature.genome))
                            {
                                rs.genopool.RemoveAt((index));
                            }

                        }
                        cc.killCreature(cc.activeCreature);
                    }
                    break;
                case 5:
                    // cc.activeCreature must be non-null here; cases 3 and 4 check for null first.
                    GenomeSaver.saveSingle(cc.activeCreature.genome);
                    break;
                case 6:
                    // Loaded genomes are appended to rs.fresh rather than replacing it.
                    rs.fresh = rs.fresh.Concat(GenomeSaver.loadGenome());
                    break;
                default:
                    // The last two buttons are matched by their position from the end. With nine
                    // buttons, Info is index 7 and Back is index 8.
                    if (tool == toolbarContent.Length - 2)
                    {
                        dinfo = !dinfo;
                    }
                    else
                    {
                        if (tool == toolbarContent.Length - 1)
                        {
                            saveGenome();
                            UnityEngine.GameObject settings;
                            // Back saves the best genomes, then destroys the persistent settings
                            // object before loading the menu scene.
                            settings = UnityEngine.GameObject.Find("settings");
                            Object.Destroy((settings));
                            Application.LoadLevel("menu");
                        }
                    }
                    break;
            }
        }
        tool = -1;
    }
    public virtual void Update()
    {
        // After 10000 seconds in the training scene, this saves, passes the pools to the settings
        // object and reloads the scene. timeSinceLevelLoad restarts with the load, so this repeats
        // every 10000 seconds.
        if (!(Time.timeSinceLevelLoad <= 10000))
        {
            if (Application.loadedLevelName == "trainground")
            {
                saveGenome();
                UnityEngine.GameObject settings;
                settings = UnityEngine.GameObject.Find("settings");
                object mset;
                mset = settings.GetComponent("main_menu");
                RuntimeServices.SetProperty(mset, "cont", true);
                // choseng receives genopool followed by rs.fresh, joined into one array.
                RuntimeServices.SetProperty(mset, "choseng", rs.genopool.Concat(rs.fresh));
                Application.LoadLevel("trainground");
            }
        }
    }
}
