/*
 * Exercises single game components one at a time. Each test first resets the game through
 * Game.Start or Game.Train, so player prefs and the random seed start fresh, then builds
 * GameObjects by hand. It steps the engine with Engine.Frame or Game.Run and checks transforms,
 * audio, GUI lines, prefs or console text. Game.Output both reads what a step prints and keeps
 * that text out of the test log. Tests that look up the aroot object through Game.Root need
 * Game.Train to have run first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Routes each frame's OnGUI call to playstage.DrawGui, so the playstage test can read
    /// GUI.Drawn and use GUI.Click after every Engine.Frame.
    /// </summary>
    public class StageGui : MonoBehaviour
    {
        public playstage Stage;

        public void OnGUI() { Stage.DrawGui(); }
    }

    /// <summary>
    /// Compares the length of the difference, so small rounding from normalizing or scaling still
    /// passes.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// Builds a bone with the body and hinge that test connects, and a y scale of 2, which is the
    /// spacing checked later between the two bones.
    /// </summary>
    static Transform Bone(string name)
    {
        GameObject bone = new GameObject(name);
        bone.AddComponent<Rigidbody>();
        bone.AddComponent<HingeJoint>();
        bone.transform.localScale = new Vector3(0.2f, 2f, 0.2f);
        return bone.transform;
    }

    [Fact]
    public void TargetTrackFacesItsTargetOnTheFlatAndStretchesToHalfTheDistance()
    {
        Game.Start();
        Transform target = new GameObject("goal").transform;
        target.position = new Vector3(6f, 5f, 8f);
        targettrack track = new GameObject("tracker").AddComponent<targettrack>();
        track.ttarget = target;
        Engine.Frame();
        // The target is at (6,5,8) from a tracker at the origin. Dropping the height leaves
        // (6,0,8), of length 10, so forward is (0.6,0,0.8) and the z scale is 5. The full 3D
        // distance, about 11.18, would give 5.59 instead.
        Near(new Vector3(0.6f, 0f, 0.8f), track.transform.forward);
        Assert.Equal(5f, track.transform.localScale.z, 4);
    }

    [Fact]
    public void SoundPlaysAHardHitByTheBodysScaleAndIgnoresASoftOne()
    {
        Game.Start();
        GameObject limb = new GameObject("limb");
        AudioSource audio = limb.AddComponent<AudioSource>();
        sound s = limb.AddComponent<sound>();
        Rigidbody body = new GameObject("body").AddComponent<Rigidbody>();
        body.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        s.OnCollisionEnter(new Collision { relativeVelocity = new Vector3(0f, 1f, 0f), rigidbody = body });
        Assert.False(audio.isPlaying);
        // The speed (0,3,4) has magnitude 5, which becomes the volume. A speed of 1 played
        // nothing. The pitch 0.25 equals the product of the body's scale components 0.5, 0.5 and
        // 1.
        Game.Output(() => s.OnCollisionEnter(new Collision { relativeVelocity = new Vector3(0f, 3f, 4f), rigidbody = body }));
        Assert.True(audio.isPlaying);
        Assert.Equal((5f, 0.25f), (audio.volume, audio.pitch));
    }

    [Fact]
    public void InvertScaleCancelsItsParentsScaleAxisByAxis()
    {
        Game.Start();
        Transform parent = new GameObject("parent").transform;
        parent.localScale = new Vector3(4f, 2f, 0.5f);
        invertScale child = new GameObject("child").AddComponent<invertScale>();
        child.transform.parent = parent;
        Engine.Frame();
        // Each axis becomes the reciprocal of the parent's (1/4, 1/2 and 1/0.5), so the child's
        // world scale comes out as 1 on every axis.
        Near(new Vector3(0.25f, 0.5f, 2f), child.transform.localScale);
    }

    [Fact]
    public void ChampionShowSleepsTheCreatureAndRunsItsBrainAfterThreeSeconds()
    {
        Game.Train(cont: true);
        Creature c = Game.Spawn(Game.Walker, new Vector3(0f, 20f, 0f));
        Engine.Frame();
        // The limbs are woken first, so the sleep check below shows that championshow itself puts
        // them to sleep.
        foreach (Transform limb in c.limbs) limb.rigidbody.WakeUp();
        championshow show = new GameObject("show").AddComponent<championshow>();
        show.CurrentCreature = c;
        Engine.Frame();
        Assert.Same(Game.Root<rootscript>(), show.RootController);
        Assert.All(c.limbs.Cast<Transform>(), limb => Assert.True(limb.rigidbody.IsSleeping()));
        rNeuron oscillator = (rNeuron)c.NeuralNet.neurons[0];
        // The oscillator's output must turn non-zero within 4 seconds, and the next line pins that
        // to between 3 and 3.1 seconds after spawning.
        Assert.True(Game.RunUntil(() => oscillator.outputs[0] != 0f, 4f));
        Assert.InRange(Time.time, c.starttime + 3f, c.starttime + 3.1f);
    }

    [Fact]
    public void TestPutsTwoBonesOnHingesInALineOutFromTheBody()
    {
        Game.Start();
        GameObject body = new GameObject("body");
        body.AddComponent<Rigidbody>();
        body.transform.position = new Vector3(0f, 10f, 0f);
        test t = body.AddComponent<test>();
        Transform first = t.firstBone = Bone("first");
        Transform second = t.secondBone = Bone("second");
        Engine.Frame();
        // The hinges form a chain: the first bone is tied to the body and the second to the first.
        Assert.Same(body.rigidbody, first.GetComponent<HingeJoint>().connectedBody);
        Assert.Same(first.rigidbody, second.GetComponent<HingeJoint>().connectedBody);
        Vector3 outward = first.position - body.transform.position;
        // The first bone sits about 1.5 to 1.87 units from the body's centre, and the second sits
        // 2 units further along the same direction.
        Assert.InRange(outward.magnitude, 1.5f, 1.87f);
        Near(outward.normalized * 2f, second.position - first.position);
    }

    [Fact]
    public void GenomeLoaderLogsTheFileAndPrintsTheUploadError()
    {
        // WWW_ROOT points to a fresh temporary folder that holds the genome file at the path named
        // by the loader's file URL. The finally block restores the old value and deletes the
        // folder even when an assertion fails.
        string root = Path.Combine(Path.GetTempPath(), "www-" + Guid.NewGuid());
        string assets = Path.Combine(root, "Users", "ixletro", "genecreatures", "Assets");
        Directory.CreateDirectory(assets);
        File.WriteAllText(Path.Combine(assets, "default.txt"), "a saved genome");
        string old = Environment.GetEnvironmentVariable("WWW_ROOT");
        Environment.SetEnvironmentVariable("WWW_ROOT", root);
        try
        {
            Game.Start();
            new GameObject("loader").AddComponent<GenomeLoader>();
            string output = Game.Output(() => Game.Run(0.1f));
            Assert.Contains("a saved genome", output);
            // The loader posts to a .pl address next to the genome file. A form cannot be posted
            // to a file URL, so the error is printed and the success message never appears.
            Assert.Contains("Cannot post a form to a file URL: file://localhost/Users/ixletro/genecreatures/Assets/default.pl", output);
            Assert.DoesNotContain("Finished Uploading Genome", output);
        }
        finally
        {
            Environment.SetEnvironmentVariable("WWW_ROOT", old);
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void PlayStageAddsACreatureAndThenShowsItsInfo()
    {
        Game.Train(cont: true);
        playstage stage = new GameObject("stage").AddComponent<playstage>();
        stage.Creatures = Game.Root<creaturecare>();
        // The textures are named so GUI lines show them as [infoicon] and [saveicon] and GUI.Click
        // can find them by that name.
        stage.infoicon = new Texture2D(1, 1) { name = "infoicon" };
        stage.infoText = "creature info";
        new GameObject("stage gui").AddComponent<StageGui>().Stage = stage;
        Engine.Frame();
        Assert.Contains("button \"Add Creature \"", GUI.Drawn);
        Assert.DoesNotContain("button [infoicon]", GUI.Drawn);
        GUI.Click("Add Creature");
        Game.Output(() => Engine.Frame());
        Assert.Equal(1, stage.Creatures.creaturescnt);
        stage.activeCreature = (Creature)stage.Creatures.livingAr[0];
        stage.saveicon = new Texture2D(1, 1) { name = "saveicon" };
        // After the save icon is clicked, the active creature's genome must be the very object at
        // index 1 of this pool.
        stage.genopool = new UnityScript.Lang.Array(new[] { GenomeEvolver.fromSGenome(Game.Walker), GenomeEvolver.fromSGenome(Game.Walker) });
        Engine.Frame();
        GUI.Click("saveicon");
        Game.Output(() => Engine.Frame());
        Assert.Same(stage.genopool[1], stage.activeCreature.genome);
        Assert.Contains("button [infoicon]", GUI.Drawn);
        GUI.Click("infoicon");
        // The click sets dinfo and show; only on the following frame does the info box replace the
        // info button.
        Engine.Frame();
        Assert.True(stage.dinfo);
        Assert.Equal(1, stage.activeCreature.show);
        Engine.Frame();
        Assert.Contains("box \"creature info\"", GUI.Drawn);
        Assert.DoesNotContain("button [infoicon]", GUI.Drawn);
    }

    [Fact]
    public void KillOneKillsTheFirstCreatureAndKillAllTheRest()
    {
        Game.Train(cont: true);
        creaturecare care = Game.Root<creaturecare>();
        Creature first = Game.Spawn(Game.Walker, new Vector3(0f, 20f, 0f));
        Creature second = Game.Spawn(Game.Walker, new Vector3(50f, 20f, 0f));
        Game.Spawn(Game.Walker, new Vector3(-50f, 20f, 0f));
        // killOne removes the creature spawned first, clearing its brain and target position,
        // while the second keeps its brain.
        care.killOne();
        Assert.Equal(2, care.creaturescnt);
        Assert.True(first.brain == null && first.targetpos == null);
        Assert.True(second.brain != null);
        care.killAll();
        Assert.Equal(0, care.creaturescnt);
        // No clone objects remain, so the killed creatures' objects are destroyed as well.
        Assert.DoesNotContain(Engine.Objects, o => o.name.EndsWith("(Clone)"));
    }

    [Fact]
    public void RetestChampsRequeuesTopGenomesTestedLessThanTwice()
    {
        Game.Train(cont: true);
        rootscript rs = Game.Root<rootscript>();
        rs.minfitness = 0f;
        rs.maxfitness = 10f;
        // With fitness spread from 0 to 10, only the 9.5 genome tested once goes back into fresh.
        // The other 9.5 genome already has two tests, and the one at 8 is not requeued.
        Genome top = new Genome { fitness = 9.5f, tests = 1 };
        rs.genopool.Add(top);
        rs.genopool.Add(new Genome { fitness = 9.5f, tests = 2 });
        rs.genopool.Add(new Genome { fitness = 8f, tests = 0 });
        rs.StartCoroutine(rs.retestChamps());
        string output = Game.Output(() => Game.Run(0.04f));
        Assert.Same(top, Assert.Single(rs.fresh));
        Assert.Contains("retesting champion", output);
    }

    [Fact]
    public void SaveAndRestartWaitsTwentySecondsThenSavesAndQuits()
    {
        Game.Train(cont: true);
        TrainingGui gui = Game.Root<TrainingGui>();
        Genome champion = new Genome { fitness = 2f };
        Game.Root<rootscript>().championpool.Add(champion);
        // The first call only starts a 20-second wait, so one frame later nothing is saved and the
        // game has not quit.
        gui.saveAndRestart();
        Engine.Frame();
        Assert.False(Engine.Quit);
        Assert.False(PlayerPrefs.HasKey("ccount"));
        Game.Run(20.5f);
        // After 20.5 seconds a second call saves the champion pool to prefs and quits within the
        // same frame.
        Game.Output(() => { gui.saveAndRestart(); Engine.Frame(); });
        Assert.True(Engine.Quit);
        Assert.True(PlayerPrefs.HasKey("ccount"));
        Assert.Equal(champion.toString(), PlayerPrefs.GetString("c_0"));
    }
}
