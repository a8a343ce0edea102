/*
 * Plays whole screens the way a player would. Game.Do feeds text commands: clicks by label, keys,
 * slider moves, axis input, mouse presses, waits and quit. The tests then check scene names,
 * statics on main_menu and rootscript, player prefs and GUI.Drawn lines. Each test begins with
 * Game.Start or Game.Train, so prefs and the seed are fresh. The progressive-mode tests share a
 * helper that waits for three living creatures before acting.
 */
using System.Linq;
using UnityEngine;
using UnityScript.Lang;
using Xunit;

public class ScreenTests
{
    static bool Shown(string part)
    {
        // Any drawn line containing the text matches, so labels can be checked without their full
        // line format.
        return GUI.Drawn.Any(line => line.Contains(part));
    }

    [Fact]
    public void StartMenuButtonsKeysAndIdleStart()
    {
        Game.Start();
        // A short wait lets the settings screen draw before its box is checked.
        Game.Do("click Tweak training", "wait 0.02");
        Assert.True(Shown("box \"Training settings\""));
        // Two escapes lead from the settings back to the start menu without quitting. The selected
        // skin is read from the one grid line ending in selected.
        Game.Do("key escape", "key escape", "click skin3icon");
        Assert.False(Engine.Quit);
        Assert.Equal(("start", 2), (main_menu.menucontext, main_menu.activeSkin));
        Assert.Equal("grid [skin3icon] \"\" selected", Assert.Single(GUI.Drawn, line => line.EndsWith("selected")));
        // Escape on the start menu itself quits the game.
        Game.Do("key escape");
        Assert.True(Engine.Quit);
        Game.Start();
        Game.Do("click Exit");
        Assert.True(Engine.Quit);
        Game.Start();
        // Left idle, the menu starts training by itself between 299 and 301 seconds.
        Game.Run(299);
        Assert.Equal("menu", Application.loadedLevelName);
        Game.Run(2);
        Assert.Equal("trainground", Application.loadedLevelName);
    }

    [Fact]
    public void SettingsReachTrainingAndAreReadBack()
    {
        Game.Start();
        // The toggles start from known values, so each click flips one: topology and generations
        // end off and initial limbs end on.
        main_menu.enableTopo = main_menu.enableGenerations = true;
        main_menu.defineLegs = false;
        // Sliders 0 to 4 set, in order, pool size 40, evaluation time 7, maximum population 12, 3
        // start limbs and 2 parts per limb; Height gives fitness type 1.
        Game.Do("click Tweak training", "click Enable topological mutations",
            "click Enable evolution in generations (otherwise the evolution is progressive)", "click Define initial limbs",
            "slide 0 40", "slide 1 7", "slide 2 12", "slide 3 3", "slide 4 2", "click Height", "click Start");
        rootscript rs = Game.Root<rootscript>();
        Assert.Equal((false, false, 3, 2, 1), (rs.TOPOENABLED, rootscript.genapproach, rs.STARTLIMBS, rs.STARTLIMBPARTS, rs.fitnesstype));
        Assert.Equal((7, 12), (rootscript.evaltime, rs.maxpopulationtotal));
        Assert.Equal((40, 0, 1), (PlayerPrefs.GetInt("gsize"), PlayerPrefs.GetInt("gene"), PlayerPrefs.GetInt("dlegs")));
        // The statics are overwritten before the menu scene reloads, so the reload must restore
        // 40, generations off, legs on and type 1 from prefs.
        main_menu.genopoolsize = 150;
        main_menu.enableGenerations = true;
        Engine.Reset("menu");
        Engine.Frame();
        Assert.Equal((40, false, true, 1), (main_menu.genopoolsize, main_menu.enableGenerations, main_menu.defineLegs, main_menu.fitnessType));
        main_menu m = Game.Root<main_menu>("settings");
        // Only 1 reads as true; 2 and 0 both give false.
        Assert.Equal((true, false, false), (m.IntToBool(1), m.IntToBool(2), m.IntToBool(0)));
    }

    static (rootscript, creaturecare) Progressive()
    {
        Game.Train(generations: false);
        creaturecare cc = Game.Root<creaturecare>();
        // Allows up to 10 seconds for three creatures to be alive.
        Assert.True(Game.RunUntil(() => cc.livingAr.length >= 3, 10));
        return (Game.Root<rootscript>(), cc);
    }

    [Fact]
    public void PreviousAndNextWrapAndTheCameraFollows()
    {
        (rootscript rs, creaturecare cc) = Progressive();
        camerafollow camera = Game.Root<camerafollow>("aMain Camera");
        // From the first creature, Previous wraps to the last one and the camera follows its root
        // limb. Next from the last wraps to the first.
        Game.Do("click Previous creature");
        Creature last = (Creature)cc.livingAr[cc.livingAr.length - 1];
        Assert.Same(last, cc.activeCreature);
        Assert.Same(last.limbs[0], camera.target);
        Game.Do("click Next creature");
        Assert.Same(cc.livingAr[0], cc.activeCreature);
        Game.Do("click Previous creature");
        Assert.Same(last, cc.activeCreature);
    }

    [Fact]
    public void RewardDropsOnlyFitterGenomesAndDiscardKills()
    {
        (rootscript rs, creaturecare cc) = Progressive();
        Assert.True(Game.RunUntil(() => rs.genopool.length >= 3, 20));
        float[] fitness = rs.genopool.Cast<Genome>().Select(g => g.fitness).OrderBy(f => f).ToArray();
        Creature c = (Creature)cc.livingAr[0];
        cc.activeCreature = c;
        // The creature is scored at the second-lowest pool fitness, so rewarding it keeps the two
        // lowest genomes and drops every fitter one. The reward also fills fresh with 80 mutants,
        // each one mutation past the creature's genome.
        c.fitness = fitness[1];
        Game.Do("click Reward this creature");
        Assert.Equal(3, c.genome.likeFitness);
        Assert.Equal(fitness.Take(2), rs.genopool.Cast<Genome>().Select(g => g.fitness).OrderBy(f => f).Take(2));
        Assert.DoesNotContain(rs.genopool.Cast<Genome>(), g => g.fitness > fitness[1]);
        Assert.Equal(80, rs.fresh.length);
        Assert.All(rs.fresh.Cast<Genome>(), g => Assert.Equal(c.genome.mutations + 1, g.mutations));
        // The genome is put back into the pool first, so the check that discarding removes it
        // means something.
        rs.genopool.Add(c.genome);
        Game.Do("click Discard this creature");
        Assert.Equal(-2, c.genome.likeFitness);
        Assert.DoesNotContain(c.genome, rs.genopool.Cast<Genome>());
        Assert.DoesNotContain(c, cc.livingAr.Cast<Creature>());
        // Casting to Transform makes == use the engine object's comparison, under which a
        // destroyed limb equals null.
        Assert.True(((Transform)c.limbs[0]) == null);
    }

    [Fact]
    public void SaveLoadInfoAndBack()
    {
        (rootscript rs, creaturecare cc) = Progressive();
        GameObject settings = GameObject.Find("settings");
        // On fresh prefs the first save lands in slot c_0.
        Game.Do("click Next creature", "click Save this creature");
        Assert.Equal(cc.activeCreature.genome.toString(), PlayerPrefs.GetString("c_0"));
        int fresh = rs.fresh.length;
        Game.Do("click Load saved creatures");
        // Loading appends the saved genomes to the end of fresh.
        Assert.Equal(cc.activeCreature.genome.toString(), ((Genome)rs.fresh[rs.fresh.length - 1]).toString());
        Assert.True(rs.fresh.length > fresh);
        // Half a second lets the info panel draw its frame rate, population and neuron figures.
        Game.Do("click Info", "wait 0.5");
        Assert.True(Shown("fps") && Shown("population") && Shown("neurons"));
        rs.genopool.Add(cc.activeCreature.genome);
        cc.activeCreature.genome.fitness = 2;
        // Going back loads the menu scene and destroys the settings object. It leaves ccount at 2,
        // one more than the single save above.
        Game.Do("click Back to menu", "wait 0.02");
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.True(settings == null);
        Assert.Equal(2, PlayerPrefs.GetInt("ccount"));
        Assert.True(Shown("button \"Start training\""));
    }

    [Fact]
    public void GenerationsShowTheirBuildingSaveOnQuitAndRestartAfter10000s()
    {
        Game.Train();
        rootscript rs = Game.Root<rootscript>();
        Engine.Frame();
        // On the first frame in generation mode, the screen shows the first generation being
        // built.
        Assert.True(Shown("box \"Creating generation 1\""));
        Assert.True(Game.RunUntil(() => rs.championpool.length > 0, 40));
        // Quitting saves genomes, so ccount is above 0.
        Game.Do("quit");
        int saved = PlayerPrefs.GetInt("ccount");
        Assert.True(saved > 0);
        // Jumping the clock past 10000 seconds makes the next frame restart training. This gives a
        // new rootscript, cont set, chosen genomes on the menu and more genomes saved.
        Time.time += 10001;
        Engine.Frame();
        Assert.NotSame(rs, Game.Root<rootscript>());
        Assert.True(main_menu.cont);
        Assert.True(Game.Root<main_menu>("settings").choseng.length > 0);
        Assert.True(PlayerPrefs.GetInt("ccount") > saved);
    }

    [Fact]
    public void CameraOrbitsZoomsAndRetargets()
    {
        Game.Train(cont: true);
        Creature c = Game.Spawn(Game.Walker, new Vector3(0, 20, 0));
        camerafollow camera = Game.Root<camerafollow>("aMain Camera");
        Game.Run(4);
        Transform root = (Transform)c.limbs[0];
        Assert.Same(root, camera.target);
        Vector3 at = camera.transform.position;
        // The horizontal axis moves the camera around the target at an unchanged distance, checked
        // to 2 decimals. The scroll wheel then sets that distance to 15.
        Game.Do("axis Horizontal 1");
        Assert.NotEqual(at, camera.transform.position);
        Assert.Equal((at - root.position).magnitude, (camera.transform.position - root.position).magnitude, 2);
        Game.Do("axis Mouse ScrollWheel 1");
        Assert.Equal(15, (camera.transform.position - root.position).magnitude, 2);
        // Pressing a limb clone retargets the camera to limbs[1]; pressing the ground plane
        // returns it to the camerapos object.
        Game.Do("mousedown limb(Clone)");
        Assert.Same(c.limbs[1], camera.target);
        Game.Do("mousedown Plane");
        Assert.Equal(GameObject.Find("camerapos").transform.position, camera.transform.position);
    }

    [Fact]
    public void LibraryBrowsesMarksDeletesSavesAndEvolves()
    {
        Game.Start();
        // Replacing the leading 0 of the Walker text with i gives three genomes whose fitness
        // reads back as 1, 2 and 3.
        for (int i = 1; i <= 3; i++) GenomeSaver.saveSingle(GenomeEvolver.fromSGenome("[" + i + Game.Walker.Substring(2)));
        main_menu.enableGenerations = true;
        Game.Do("click Browse library", "wait 0.02");
        libraryBrowse library = Game.Root<libraryBrowse>();
        Creature first = library.activeCreature;
        Assert.Equal((3, 1f), (library.genopool.length, first.genome.fitness));
        Game.Do("click Previous creature");
        // Previous from index 0 wraps to index 2, and the creature shown before is destroyed.
        Assert.Equal((2, 3f), (library.cspect, library.activeCreature.genome.fitness));
        Assert.True((Transform)first.limbs[0] == null);
        // These steps mark index 0, then delete index 1 (fitness 2). That leaves fitness 1 and 3,
        // with the view back at index 0 and only the first genome marked.
        Game.Do("click Next creature", "click Mark for evolution", "click Next creature", "click Delete this creature");
        Assert.Equal(new[] { 1f, 3f }, library.genopool.Cast<Genome>().Select(g => g.fitness));
        Assert.Equal((0, true, false), (library.cspect, library.chosen[0], library.chosen[1]));
        Game.Do("wait 0.02");
        Assert.True(Shown("texture [checkicon]"));
        Game.Do("click Save the library");
        Assert.Equal(new[] { 1f, 3f }, GenomeSaver.loadGenome().Cast<Genome>().Select(g => g.fitness));
        Game.Do("click Info", "wait 0.02");
        Assert.True(Shown("library index"));
        Game.Do("click Evolve the marked");
        // Only the marked genome, fitness 1, is handed to the menu. The first generation bred from
        // it changes every fresh genome but keeps the Walker's single limb.
        Assert.Equal(new[] { 1f }, Game.Root<main_menu>("settings").choseng.Cast<Genome>().Select(g => g.fitness));
        rootscript rs = Game.Root<rootscript>();
        Assert.True(Game.RunUntil(() => rs.generations > 0, 10));
        Assert.All(rs.fresh.Cast<Genome>(), g => Assert.True(g.mutations + g.crossovers > 0 && g.limbs.length == 1));
    }

    [Fact]
    public void UnscoredLibraryCreatureIsBred()
    {
        Game.Start();
        GenomeSaver.saveSingle(GenomeEvolver.fromSGenome(Game.Walker));
        main_menu.enableGenerations = true;
        Game.Do("click Browse library", "wait 0.02", "click Evolve the marked");
        rootscript rs = Game.Root<rootscript>();
        // A library genome with fitness 0 is still bred within one second.
        Assert.True(Game.RunUntil(() => rs.fresh.Cast<Genome>().Any(g => g.mutations + g.crossovers > 0), 1));
    }

    [Fact]
    public void ReloadedLibraryDropsOldMarksAndEmptiedLibraryGoesBack()
    {
        Game.Start();
        for (int i = 1; i <= 2; i++) GenomeSaver.saveSingle(GenomeEvolver.fromSGenome("[" + i + Game.Walker.Substring(2)));
        // The delete removes the fitness 1 genome but is never saved, so loading reads both back
        // from prefs and drops the mark made before.
        Game.Do("click Browse library", "wait 0.02", "click Next creature", "click Mark for evolution", "click Previous creature",
            "click Delete this creature", "click Load the library", "wait 0.02");
        libraryBrowse library = Game.Root<libraryBrowse>();
        Assert.Equal((2, 1f), (library.genopool.length, library.activeCreature.genome.fitness));
        Assert.False(Shown("texture [checkicon]"));
        // Deleting twice empties the library; Previous on the empty library and Back still return
        // to the menu.
        Game.Do("click Delete this creature", "click Delete this creature", "click Previous creature", "click Back to menu", "wait 0.02");
        Assert.Equal("menu", Application.loadedLevelName);
    }

    [Fact]
    public void EmptyLibraryOpensAndGoesBack()
    {
        Game.Start();
        // An empty library still draws the back toolbar, and Load and Back must work with nothing
        // loaded.
        Game.Do("click Browse library", "wait 0.04");
        Assert.Equal(0, Game.Root<libraryBrowse>().genopool.length);
        Assert.True(Shown("toolbar [backicon] \"Back to menu\""));
        Game.Do("click Load the library", "click Back to menu", "wait 0.02");
        Assert.Equal("menu", Application.loadedLevelName);
    }
}
