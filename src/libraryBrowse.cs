/*
 * Browses the saved genome library one creature at a time. Start loads the library into genopool,
 * and addC spawns the genome at cspect. Each arrow, delete or load click kills the shown creature
 * before another is spawned. chosen holds the marks set by the third button, indexed like
 * genopool. Evolve sends the marked genomes, or the shown one if none are marked, to the training
 * scene through the settings object.
 */
using Boo.Lang.Runtime;
using UnityEngine;
public class libraryBrowse : MonoBehaviour
{
    public Transform[] enviskins;
    public Texture2D trashicon;
    public Texture2D evolicon;
    public Texture2D puticon;
    public Texture2D checkicon;
    public Texture2D larrowicon;
    public Texture2D rarrowicon;
    public Texture2D saveicon;
    public Texture2D loadicon;
    public Texture2D recordicon;
    public Texture2D stopicon;
    public Texture2D infoicon;
    public Texture2D backicon;
    private int tool = -1;
    public object[] toolbarContent = new object[0];
    /// <summary>
    /// Library index of the shown genome. OnGUI wraps it at both ends, and addC resets it when
    /// genomes are dropped.
    /// </summary>
    public int cspect;
    public UnityScript.Lang.Array genopool = new UnityScript.Lang.Array();
    public creaturecare CreatureCare;
    public videorecorder VideoRecorder;
    public bool dinfo;
    public Creature activeCreature;
    public string infoText = string.Empty;
    public bool[] chosen;
    /// <summary>
    /// Loop counter kept as a field; cases 3 and 4 each reset it before use.
    /// </summary>
    public int Index;
    /// <summary>
    /// Spawns the genome at cspect high above the origin; a 0 response drops that genome and
    /// retries on the next. An empty pool spawns nothing and puts cspect back at 0.
    /// </summary>
    public virtual Creature addC()
    {
        object response;
        if (genopool.length == 0)
        {
            cspect = 0;
            return activeCreature;
        }
        response = CreatureCare.addCreature(new Vector3((float)0, (float)150, (float)0), Quaternion.identity, ((Genome)RuntimeServices.Coerce(genopool[cspect], typeof(Genome))), 10000);
        if (RuntimeServices.EqualityOperator(response, 0))
        {
            // After the removal, cspect already points at the following genome, or wraps to 0 past
            // the end. The recursive call retries until a spawn succeeds or the pool is empty.
            genopool.RemoveAt((cspect));
            if (cspect > checked(genopool.length - 1))
            {
                cspect = 0;
            }

            response = addC();
        }

        RuntimeServices.SetProperty(response, "show", 1);
        // The spawned creature becomes the shown one that the arrows, delete and info read.
        activeCreature = ((Creature)RuntimeServices.Coerce(response, typeof(Creature)));
        return ((Creature)RuntimeServices.Coerce(response, typeof(Creature)));
    }
    /// <summary>
    /// Loads the library and shows its first creature; chosen has a spare slot past the pool.
    /// </summary>
    public virtual void Start()
    {
        // One button a case of the switch in OnGUI, in the same order.
        toolbarContent = new object[] {
            new GUIContent(larrowicon, "Previous creature"),
            new GUIContent(rarrowicon, "Next creature"),
            new GUIContent(puticon, "Mark for evolution"),
            new GUIContent(evolicon, "Evolve the marked"),
            new GUIContent(trashicon, "Delete this creature"),
            new GUIContent(saveicon, "Save the library"),
            new GUIContent(loadicon, "Load the library"),
            new GUIContent(infoicon, "Info"),
            new GUIContent(backicon, "Back to menu")
        };
        genopool = GenomeSaver.loadGenome();
        // chosen starts with every genome unmarked.
        chosen = new bool[checked(genopool.length + 1)];
        if (genopool.length > 0)
        {
            addC();
        }
    }
    public virtual void OnGUI()
    {
        int buttonSize;
        // Width of one toolbar button, also used as the toolbar height. With nine buttons and a
        // 900 px screen, each button is 100 px.
        buttonSize = Screen.width / toolbarContent.Length;
        if (dinfo)
        {
            // Rebuilt every frame while shown, so it tracks the current creature and index.
            infoText = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(CreatureCare.getInfoText(activeCreature), "\n \n "), cspect.ToString()), " library index");
            GUI.Box(new Rect((float)(Screen.width - 140), (float)(buttonSize + 5), (float)130, (float)200), infoText);
        }
        tool = RuntimeServices.UnboxInt32((RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(GUI), "Toolbar", (new object[] {
            new Rect((float)0, (float)0, (float)Screen.width, (float)buttonSize),
            tool,
            toolbarContent
        }), typeof(MonoBehaviour)), typeof(System.Int32))));
        if (!string.IsNullOrEmpty(GUI.tooltip))
        {
            GUI.Box(new Rect((float)10, (float)(Screen.width / 10 + 5), (float)(GUI.tooltip.Length * 8), (float)25), GUI.tooltip);
        }
        // A check icon in the bottom-right corner shows that the displayed genome is marked.
        if (chosen[cspect])
        {
            GUI.DrawTexture(new Rect((float)(Screen.width - 10 - buttonSize), (float)(Screen.height - 10 - buttonSize), (float)buttonSize, (float)buttonSize), checkicon, ScaleMode.ScaleToFit, true, 1f);
        }
        switch (tool)
        {
            case -1:
                break;
            case 0:
                // Previous kills the shown creature if it still has a brain, wraps below 0 to the
                // last index, then spawns the genome there.
                cspect = checked(cspect - 1);
                if (activeCreature.brain != null)
                {
                    CreatureCare.killCreature(activeCreature);
                }

                if (cspect < 0)
                {
                    cspect = checked(genopool.length - 1);
                }

                addC();
                break;
            case 1:
                // Next wraps past the end: with 3 genomes, cspect 2 becomes 3 and then 0.
                cspect = checked(cspect + 1);
                if (activeCreature.brain != null)
                {
                    CreatureCare.killCreature(activeCreature);
                }

                if (cspect > checked(genopool.length - 1))
                {
                    cspect = 0;
                }

                addC();
                break;
            case 2:
                chosen[cspect] = !chosen[cspect];
                break;
            case 3:
                {
                    // Evolve writes the library first. It then fills choseng with the marked
                    // genomes in library order and loads the training scene.
                    GenomeSaver.saveChanges(genopool);
                    object menu = GameObject.Find("settings").GetComponent(typeof(main_menu));
                    RuntimeServices.SetProperty(menu, "cont", true);
                    RuntimeServices.SetProperty(menu, "choseng", new UnityScript.Lang.Array());
                    Index = 0;
                    for (; Index < RuntimeServices.UnboxInt32(genopool.length); Index = checked(Index + 1))
                    {
                        if (chosen[Index])
                        {
                            UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(menu, "choseng"), "Add", (new object[] {
                                genopool[Index]
                            }), typeof(MonoBehaviour));
                        }

                    }
                    // With nothing marked, the shown creature's genome is sent alone.
                    if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(menu, "choseng"), "length"), 0))
                    {
                        RuntimeServices.SetProperty(menu, "choseng", new UnityScript.Lang.Array((System.Collections.IEnumerable)new Genome[] {
                            activeCreature.genome
                        }));
                    }

                    Application.LoadLevel("trainground");
                    break;
                }
            case 4:
                // Delete steps back one and shifts the later marks down. With pool [A,B,C] and
                // cspect 1, B is removed, cspect becomes 0, chosen[1] takes chosen[2] so C keeps
                // its mark, and A is shown.
                if (activeCreature.brain != null)
                {
                    genopool.RemoveAt((cspect));
                    CreatureCare.killCreature((activeCreature));
                    cspect = checked(cspect - 1);
                    Index = checked(cspect + 1);
                    for (; Index < RuntimeServices.UnboxInt32(genopool.length); Index = checked(Index + 1))
                    {
                        chosen[Index] = chosen[checked(Index + 1)];
                    }

                    // Deleting index 0 gives -1, which wraps to the new last index.
                    if (cspect < 0)
                    {
                        cspect = checked(genopool.length - 1);
                    }

                    addC();
                }
                break;
            case 5:
                GenomeSaver.saveChanges(genopool);
                break;
            case 6:
                if (activeCreature.brain != null)
                {
                    CreatureCare.killCreature(activeCreature);
                }

                // Loading replaces the whole library, so the old marks go with it.
                genopool = GenomeSaver.loadGenome();
                chosen = new bool[checked(genopool.length + 1)];
                addC();
                break;
            default:
                // Info and Back are found by position from the end, as in the training toolbar.
                if (tool == toolbarContent.Length - 2)
                {
                    dinfo = !dinfo;
                }
                else
                {
                    if (tool == toolbarContent.Length - 1)
                    {
                        // Back writes the library, destroys the persistent settings object and
                        // returns to the menu.
                        GenomeSaver.saveChanges(genopool);
                        object settings = GameObject.Find("settings");
                        Object.Destroy(((Object)RuntimeServices.Coerce(settings, typeof(Object))));
                        Application.LoadLevel("menu");
                    }
                }
                break;
        }
        tool = -1;
    }
    public virtual void Update()
    {
    }
}
