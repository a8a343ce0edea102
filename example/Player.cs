// The host's part, as the engine would play the game: builds the three scenes that the scripts load
// by name (menu, trainground, libraryStage) as a scene file would hold them, with their objects,
// prefabs and blank placeholder icons; starts menu, and runs frames, reading commands from standard
// input (see README.md).
using System;
using System.Globalization;
using UnityEngine;

public static class Player
{
    /// <summary>
    /// Reads commands until the engine has quit or standard input ends. QuitNow after the loop
    /// sends OnApplicationQuit only when nothing has quit yet, which is the end-of-input case,
    /// because QuitNow returns early once Quit is set.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null) Command(line);
        Engine.QuitNow();
    }

    public static void Start()
    {
        // Scenes must be in the table before Reset, because Reset loads menu by looking its name
        // up in Engine.Scenes; an unregistered name would make that lookup throw.
        Engine.Scenes["menu"] = Menu;
        Engine.Scenes["trainground"] = Trainground;
        Engine.Scenes["libraryStage"] = LibraryStage;
        Engine.Reset("menu");
    }

    /// <summary>
    /// Applies one command line. click, slide, key, axis and mousedown break out of the switch and
    /// run exactly one frame, so their input is seen in that frame. screen, wait, quit, a blank
    /// line and unknown words return without a frame of their own.
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        // The value of slide and axis is the text after the last space of the rest. For "slide 2
        // 0.5", rest is "2 0.5" and last is 1.
        int last = rest.LastIndexOf(' ');
        switch (words[0])
        {
            case "":
                return;
            case "screen":
                // Prints the lines of the last finished OnGUI pass without running a frame, so it
                // shows what the previous frame drew.
                foreach (string drawn in GUI.Drawn) Console.WriteLine(drawn);
                return;
            case "click":
                GUI.Click(rest);
                break;
            case "slide":
                // With rest "2 0.5", slider 2 gets 0.5. A rest with no space makes last -1, so
                // Substring throws, and text that is not a number makes Parse throw; either
                // exception leaves Command and ends Main.
                GUI.Slide(int.Parse(rest.Substring(0, last)), float.Parse(rest.Substring(last + 1), CultureInfo.InvariantCulture));
                break;
            case "key":
                Input.SetKey(rest);
                break;
            case "axis":
                // The axis name is everything before the last space, so "axis Mouse X 1" sets axis
                // "Mouse X" to 1.
                Input.SetAxis(rest.Substring(0, last), float.Parse(rest.Substring(last + 1), CultureInfo.InvariantCulture));
                break;
            case "mousedown":
                GameObject target = GameObject.Find(rest);
                // An unknown name is reported, but the frame below still runs.
                if (target == null) Console.WriteLine("No object named \"" + rest + "\"");
                else Engine.MouseDown(target);
                break;
            case "wait":
                // Engine.Run turns seconds into whole frames of 0.02 s, so "wait 1" runs 50 frames
                // and stops early if the engine quits. It returns here, so no extra frame follows.
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "quit":
                Engine.QuitNow();
                return;
            default:
                Console.WriteLine("Unknown command: " + line);
                return;
        }
        // The queued click, slider value, key or axis is read in this frame. GUI.EndPass drops the
        // click and slider values after the OnGUI pass, and Input.Clear drops keys and axes at the
        // frame's end.
        Engine.Frame();
    }

    /// <summary>
    /// The texture matters only through its name, which the GUI prints for an image control and
    /// which a click command can match.
    /// </summary>
    static Texture2D Icon(string name)
    {
        return new Texture2D(32, 32) { name = name };
    }

    static void Menu()
    {
        main_menu menu = new GameObject("settings").AddComponent<main_menu>();
        menu.skin1icon = Icon("skin1icon");
        menu.skin2icon = Icon("skin2icon");
        menu.skin3icon = Icon("skin3icon");
    }

    /// <summary>
    /// Builds a part prefab. A body (jointed false) gets selffitness; a limb gets a
    /// ConfigurableJoint and actuators. Engine.Prefab takes it out of the object list before the
    /// components are added, and Awaken skips prefabs, so the part itself gets no messages.
    /// </summary>
    static Transform Part(string name, bool jointed)
    {
        GameObject part = Engine.Prefab(new GameObject(name));
        part.AddComponent<Rigidbody>();
        part.AddComponent<BoxCollider>();
        if (jointed) part.AddComponent<ConfigurableJoint>();
        part.AddComponent<sensors>();
        if (jointed) part.AddComponent<actuators>();
        else part.AddComponent<selffitness>();
        part.AddComponent<cameraretarget>();
        return part.transform;
    }

    static Transform Target(string name)
    {
        GameObject target = Engine.Prefab(new GameObject(name));
        target.AddComponent<targettrack>();
        return target.transform;
    }

    // The three skins share the two part prefabs.
    static creaturecare Creatures(GameObject root)
    {
        // Each call makes new body, limb and target prefabs, so the two scenes never share part
        // objects.
        creaturecare care = root.AddComponent<creaturecare>();
        care.skin1a = care.skin2a = care.skin3a = Part("body", false);
        care.skin1b = care.skin2b = care.skin3b = Part("limb", true);
        care.targetobject = Target("target");
        return care;
    }

    /// <summary>
    /// The camera, the camerapos marker and the 400 by 400 plane go into the scene being loaded.
    /// Only the camera's camerafollow is returned: Trainground stores it, and LibraryStage ignores
    /// it.
    /// </summary>
    static camerafollow Ground()
    {
        GameObject camera = new GameObject("aMain Camera");
        camera.transform.position = new Vector3(0f, 20f, -40f);
        GameObject camerapos = new GameObject("camerapos");
        camerapos.transform.position = new Vector3(0f, 80f, -200f);
        camerapos.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
        GameObject plane = new GameObject("Plane");
        plane.transform.localScale = new Vector3(400f, 1f, 400f);
        plane.AddComponent<cameraretarget>();
        return camera.AddComponent<camerafollow>();
    }

    /// <summary>
    /// The scripts of the training scene share one root at height 20. Setting their fields after
    /// AddComponent still happens before any Awake from LoadLevel, which awakens the scene's new
    /// objects only after this method returns.
    /// </summary>
    static void Trainground()
    {
        GameObject root = new GameObject("aroot");
        root.transform.position = new Vector3(0f, 20f, 0f);
        rootscript rs = root.AddComponent<rootscript>();
        creaturecare care = Creatures(root);
        TrainingGui gui = root.AddComponent<TrainingGui>();
        root.AddComponent<FrameCounter>();
        GenomeSaver saver = root.AddComponent<GenomeSaver>();
        videorecorder recorder = root.AddComponent<videorecorder>();
        rs.invtargetobject = Target("invtarget");
        gui.crownicon = Icon("crownicon");
        gui.hearticon = Icon("hearticon");
        gui.trashicon = Icon("trashicon");
        gui.larrowicon = Icon("larrowicon");
        gui.rarrowicon = Icon("rarrowicon");
        gui.saveicon = Icon("saveicon");
        gui.loadicon = Icon("loadicon");
        gui.recordicon = Icon("recordicon");
        gui.stopicon = Icon("stopicon");
        gui.infoicon = Icon("infoicon");
        gui.backicon = Icon("backicon");
        gui.cf = Ground();
        // cf and mycam refer to the same camera object, built by Ground.
        gui.mycam = gui.cf.gameObject;
        gui.rs = rs;
        gui.s = saver;
        gui.vr = recorder;
        gui.cc = care;
    }

    /// <summary>
    /// Uses the same root layout as Trainground, but with libraryBrowse and its own videorecorder
    /// in place of rootscript, TrainingGui, FrameCounter and GenomeSaver.
    /// </summary>
    static void LibraryStage()
    {
        GameObject root = new GameObject("aroot");
        root.transform.position = new Vector3(0f, 20f, 0f);
        libraryBrowse library = root.AddComponent<libraryBrowse>();
        library.CreatureCare = Creatures(root);
        library.VideoRecorder = root.AddComponent<videorecorder>();
        library.trashicon = Icon("trashicon");
        library.evolicon = Icon("evolicon");
        library.puticon = Icon("puticon");
        library.checkicon = Icon("checkicon");
        library.larrowicon = Icon("larrowicon");
        library.rarrowicon = Icon("rarrowicon");
        library.saveicon = Icon("saveicon");
        library.loadicon = Icon("loadicon");
        library.recordicon = Icon("recordicon");
        library.stopicon = Icon("stopicon");
        library.infoicon = Icon("infoicon");
        library.backicon = Icon("backicon");
        Ground();
    }
}
