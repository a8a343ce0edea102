/*
 * Runs the menu scene and carries training settings across scene loads. Awake keeps this object
 * alive, Start restores the static settings from PlayerPrefs, and saveSettings writes them back
 * before training, the library or exit. OnGUI draws only in the menu scene, showing the start
 * screen or the training settings according to menucontext. Update starts training by itself after
 * 300 seconds in the menu and handles Escape. choseng is the instance field that the training and
 * library scenes fill before loading training.
 */
using Boo.Lang.Runtime;
using UnityEngine;
public class main_menu : MonoBehaviour
{
    public Rect Background;
    public Texture2D skin1icon;
    public Texture2D skin2icon;
    public Texture2D skin3icon;
    public static bool enableTopo = true;
    public static bool enableGenerations = true;
    public static bool defineLegs;
    public static int legs = 2;
    public static int legParts = 2;
    public static int genopoolsize = 150;
    public static int evaltime = 20;
    public static int maxpopulationtotal = 60;
    /// <summary>
    /// Either "start" or "train"; OnGUI uses it to choose which screen to draw.
    /// </summary>
    public static string menucontext = "start";
    /// <summary>
    /// Saved with the other settings; the training and library scenes also set it by name on this
    /// object.
    /// </summary>
    public static bool cont = true;
    /// <summary>
    /// Genomes handed on to training, filled by the library's evolve button and by the training
    /// scene's periodic reload.
    /// </summary>
    public UnityScript.Lang.Array choseng = new UnityScript.Lang.Array();
    public float iTime;
    /// <summary>
    /// Index 0 to 3 into fitnessTypes, chosen by the grid in trainingMenu.
    /// </summary>
    public static int fitnessType;
    private string[] fitnessTypes = (new string[] {
        "Speed",
        "Height",
        "Walking",
        "Searching"
    });
    public static int activeSkin;
    private object[] skins = new object[0];
    [Boo.Lang.DuckTyped()]
    public virtual object mySlider(object x, object y, object w, object prop, object low, object high, object str)
    {
        prop = GUI.HorizontalSlider(new Rect(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", x, 150)), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", y, 5)), RuntimeServices.UnboxSingle(w), 30f), RuntimeServices.UnboxSingle(prop), RuntimeServices.UnboxSingle(low), RuntimeServices.UnboxSingle(high));
        GUI.Label(new Rect(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", x, w), 160)), RuntimeServices.UnboxSingle(y), RuntimeServices.UnboxSingle(w), 30f), string.Format("{0}", prop));
        UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(GUI), "Label", (new object[] {
            new Rect(RuntimeServices.UnboxSingle(x), RuntimeServices.UnboxSingle(y), RuntimeServices.UnboxSingle(w), 30f),
            str
        }), typeof(MonoBehaviour));
        return prop;
    }
    /// <summary>
    /// Keeps the settings object alive into the training and library scenes.
    /// </summary>
    public virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
        skins = new object[] { skin1icon, skin2icon, skin3icon };
    }
    /// <summary>
    /// Reads back what saveSettings stored.
    /// </summary>
    public virtual void Start()
    {
        // The gsize key marks that settings were saved before; without it the static defaults
        // stay.
        if (PlayerPrefs.HasKey("gsize"))
        {
            enableTopo = IntToBool(PlayerPrefs.GetInt("topo"));
            enableGenerations = IntToBool(PlayerPrefs.GetInt("gene"));
            genopoolsize = PlayerPrefs.GetInt("gsize");
            evaltime = PlayerPrefs.GetInt("evaltime");
            maxpopulationtotal = PlayerPrefs.GetInt("maxpop");
            defineLegs = IntToBool(PlayerPrefs.GetInt("dlegs"));
            legs = PlayerPrefs.GetInt("legs");
            legParts = PlayerPrefs.GetInt("legParts");
            fitnessType = PlayerPrefs.GetInt("fitnessType");
            cont = IntToBool(PlayerPrefs.GetInt("cont"));
            activeSkin = PlayerPrefs.GetInt("skin");
        }
    }
    public virtual void saveSettings()
    {
        // Bools are stored as 1 or 0 under the same keys Start reads.
        PlayerPrefs.SetInt("topo", BoolToInt(enableTopo));
        PlayerPrefs.SetInt("gene", BoolToInt(enableGenerations));
        PlayerPrefs.SetInt("gsize", genopoolsize);
        PlayerPrefs.SetInt("evaltime", evaltime);
        PlayerPrefs.SetInt("maxpop", maxpopulationtotal);
        PlayerPrefs.SetInt("dlegs", BoolToInt(defineLegs));
        PlayerPrefs.SetInt("legs", legs);
        PlayerPrefs.SetInt("legParts", legParts);
        PlayerPrefs.SetInt("fitnessType", fitnessType);
        PlayerPrefs.SetInt("cont", BoolToInt(cont));
        PlayerPrefs.SetInt("skin", activeSkin);
    }
    public virtual void startTraining()
    {
        saveSettings();
        Application.LoadLevel("trainground");
    }
    public virtual int BoolToInt(object @bool)
    {
        return RuntimeServices.ToBool(@bool) ? 1 : 0;
    }
    public virtual bool IntToBool(object i)
    {
        // Only a stored 1 reads as true; any other value reads as false.
        return RuntimeServices.EqualityOperator(i, 1);
    }
    public virtual void trainingMenu()
    {
        // Row height is (height - 50) / 15, clamped to 10..30, and top centers about 14 rows. At
        // height 500, rows are 30 px and top = 250 - 210 = 40.
        int rowheight = Mathf.Clamp(checked(Screen.height - 50) / 15, 10, 30);
        int top = checked(Screen.height / 2 - 7 * rowheight);
        int left = checked(Screen.width / 2 - 200);
        int row = 0;
        GUI.Box(new Rect(10, 10, (Screen.width - 20), (Screen.height - 20)), "Training settings");
        cont = GUI.Toggle(new Rect(left, checked(top + rowheight * row), 200, 30), cont, "Continue in previous training");
        row = checked(row + 1);
        enableTopo = GUI.Toggle(new Rect(left, checked(top + rowheight * row), 200, 30), enableTopo, "Enable topological mutations");
        row = checked(row + 1);
        enableGenerations = GUI.Toggle(new Rect(left, checked(top + rowheight * row), 500, 30), enableGenerations, "Enable evolution in generations (otherwise the evolution is progressive)");
        row = checked(row + 1);
        // Slider ranges: pool size 10..300, evaluation time and population 5..120, limbs and limb
        // parts 1..6.
        genopoolsize = RuntimeServices.UnboxInt32(mySlider(left, checked(top + rowheight * row), (float)200, genopoolsize, 10, 300, "genofond size"));
        row = checked(row + 1);
        evaltime = RuntimeServices.UnboxInt32(mySlider(left, checked(top + rowheight * row), (float)200, evaltime, 5, 120, "evaluation time"));
        row = checked(row + 1);
        maxpopulationtotal = RuntimeServices.UnboxInt32(mySlider(left, checked(top + rowheight * row), (float)200, maxpopulationtotal, 5, 120, "maximum population"));
        row = checked(row + 1);
        defineLegs = GUI.Toggle(new Rect(left, checked(top + rowheight * row), 200, 30), defineLegs, "Define initial limbs");
        // The limb sliders take two extra rows only when defineLegs is set, and the fitness rows
        // below move down with them.
        if (defineLegs)
        {
            row = checked(row + 1);
            legs = RuntimeServices.UnboxInt32(mySlider(left, checked(top + rowheight * row), (float)100, legs, 1, 6, "Limbs"));
            row = checked(row + 1);
            legParts = RuntimeServices.UnboxInt32(mySlider(left, checked(top + rowheight * row), (float)100, legParts, 1, 6, "Limb parts"));
        }
        if (GUI.Button(new Rect(checked(Screen.width / 2 + 30), checked(Screen.height - 60), (float)140, (float)40), "Start"))
        {
            startTraining();
        }
        if (GUI.Button(new Rect(checked(Screen.width / 2 - 170), checked(Screen.height - 60), (float)140, (float)40), "Back to main menu"))
        {
            menucontext = "start";
        }
        row = checked(row + 1);
        GUI.Label(new Rect(left, checked(top + rowheight * row), 300, 30), "type of training function (fitness function):");
        row = checked(row + 1);
        // Four columns, so the four fitness types sit in a single row.
        fitnessType = GUI.SelectionGrid(new Rect(left, checked(top + rowheight * row), 400, 20), fitnessType, fitnessTypes, 4);
    }
    public virtual void startMenu()
    {
        GUI.Box(new Rect(checked(Screen.width / 2 - 80), checked(Screen.height / 2 - 120), (float)160, (float)180), string.Empty);
        if (GUI.Button(new Rect(checked(Screen.width / 2 - 70), checked(Screen.height / 2 - 110), (float)140, (float)40), "Start training"))
        {
            startTraining();
        }
        if (GUI.Button(new Rect(checked(Screen.width / 2 - 70), checked(Screen.height / 2 - 70), (float)140, (float)40), "Tweak training"))
        {
            menucontext = "train";
        }
        if (GUI.Button(new Rect(checked(Screen.width / 2 - 70), checked(Screen.height / 2 - 30), (float)140, (float)40), "Browse library"))
        {
            // Settings are saved before leaving the menu, because the other scenes read them.
            saveSettings();
            Application.LoadLevel("libraryStage");
        }
        if (GUI.Button(new Rect(checked(Screen.width / 2 - 70), checked(Screen.height / 2 + 10), (float)140, (float)40), "Exit"))
        {
            saveSettings();
            Application.Quit();
        }
        GUI.Box(new Rect(checked(Screen.width / 2 - 80), checked(Screen.height / 2 + 70), (float)160, (float)80), "creature skin");
        // Called by name through the runtime as a 3-column grid; activeSkin is the chosen index
        // 0..2 into skins.
        activeSkin = RuntimeServices.UnboxInt32((RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(GUI), "SelectionGrid", (new object[] {
            new Rect(checked(Screen.width / 2 - 70), checked(Screen.height / 2 + 90), (float)140, (float)50),
            activeSkin,
            skins,
            3
        }), typeof(MonoBehaviour)), typeof(System.Int32))));
    }
    public virtual void OnGUI()
    {
        // The object survives into other scenes through Awake, so this check keeps the menu from
        // drawing over them.
        if (Application.loadedLevelName == "menu")
        {
            if (menucontext == "start")
            {
                startMenu();
            }
            if (menucontext == "train")
            {
                trainingMenu();
            }
            if (!string.IsNullOrEmpty(GUI.tooltip))
            {
                GUI.Box(new Rect((float)10, (float)(Screen.width / 10 + 5), (float)(GUI.tooltip.Length * 8), (float)25), GUI.tooltip);
            }
        }
    }
    public virtual void Update()
    {
        // After 300 seconds in the menu scene, training starts with the current settings without
        // any input.
        if (!(Time.timeSinceLevelLoad <= 300))
        {
            if (Application.loadedLevelName == "menu")
            {
                startTraining();
            }
        }
        // Escape quits from the start screen and otherwise returns to it, once a press.
        if ((Input.GetKeyDown("escape") && Application.loadedLevelName == "menu"))
        {
            if (menucontext == "start")
            {
                Application.Quit();
            }
            else
            {
                menucontext = "start";
            }
        }
    }
}
