using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, on a fresh PlayerPrefs file and a fixed random seed, and
// runs it on simulated time, each run bounded so that a hang fails rather than stalls.
static class Game
{
    public static string Prefs;

    public static void Start(int seed = 1)
    {
        Prefs = Path.Combine(Path.GetTempPath(), "creatures-" + Guid.NewGuid() + ".txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        UnityEngine.Random.InitState(seed);
        main_menu.menucontext = "start";
        Player.Start();
    }

    // Training as the menu's Start button begins it, with small settings.
    public static void Train(bool generations = true, int fitness = 0, bool cont = false, int seed = 1)
    {
        Start(seed);
        main_menu.cont = cont;
        main_menu.enableGenerations = generations;
        main_menu.enableTopo = true;
        main_menu.defineLegs = false;
        main_menu.genopoolsize = 10;
        main_menu.evaltime = 5;
        main_menu.maxpopulationtotal = 5;
        main_menu.fitnessType = fitness;
        Root<main_menu>("settings").startTraining();
        Engine.Frame();
    }

    public static T Root<T>(string name = "aroot") where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static void Run(float seconds)
    {
        Bounded(() => Engine.Run(seconds));
    }

    // Runs frames until the condition holds; false when simulated time runs out first.
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        bool met = false;
        Bounded(() =>
        {
            for (float t = 0; t < seconds && !(met = condition()); t += Engine.FrameTime) Engine.Frame();
        });
        return met;
    }

    static void Bounded(Action run)
    {
        Assert.True(Task.Run(run).Wait(TimeSpan.FromMinutes(2)), "the game hung");
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Player.Command(command);
    }

    public static string Output(Action run)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { run(); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    // A known creature: a root box standing on one limb at its lower edge, whose joint an oscillating
    // neuron drives.
    public const string Walker = "[0,0,0,0,0,0,[[0,[[1,[],[[0,0,0,1,0,0,5]],7,2,[0,0,0,0],[1,0,0,0],[0.5,-0.5,0],0,[0.4,1.5,0.4],-45,45,10]],[],7,0,[5,5,5,5.00001],[0,0,0,0],[0,-0.5,0],0,[1.2,1.2,1.2],0,0,0]],[[16,1,1,[2,0,0],[0,0,0]]],[]]";

    // Spawns a genome as rootscript.addPool does.
    public static Creature Spawn(string genome, Vector3 at)
    {
        creaturecare care = Root<creaturecare>();
        Creature c = (Creature)care.addCreature(at, Quaternion.identity, GenomeEvolver.fromSGenome(genome), rootscript.evaltime);
        care.livingAr.Add(c);
        c.starttime = Time.time;
        return c;
    }
}
