/*
 * Checks the genome text form and the evolution, saving and neuron code built on it. Genomes come
 * from a seeded generator, so every run sees the same ones. Most checks compare toString text: a
 * genome whose text reads back to the same text counts as preserved. Only the saver test needs
 * Game.Start, for fresh player prefs.
 */
using UnityEngine;
using UnityScript.Lang;
using Xunit;

public class GenomeTests
{
    static Genome Random(int seed)
    {
        // Seeding Unity's generator first makes each seed yield the same genome on every run.
        UnityEngine.Random.InitState(seed);
        return GenomeEvolver.generateGenome(2, 2);
    }

    [Fact]
    public void GenomeTextReadsBackToTheSameText()
    {
        Genome g = Random(1);
        string text = g.toString();
        Assert.StartsWith("[0,0,0,0,0,0,[[0,", text);
        // Reading the text back and copying the genome must both reproduce the exact text.
        Assert.Equal(text, GenomeEvolver.fromSGenome(text).toString());
        Assert.Equal(text, GenomeEvolver.copyGenome(g).toString());
        Assert.Equal(5, GenomeEvolver.getLimbsAll(g).length);
    }

    [Fact]
    public void MutationAndCrossoverGiveGenomesThatReadBack()
    {
        Genome a = Random(2), b = Random(3);
        Genome rootOnly = GenomeEvolver.fromSGenome("[0,0,0,0,0,0,[[0,[],[],7,0,[5,5,5,5.00001],[0,0,0,0],[0,-0.5,0],0,[1.2,1.2,1.2],0,0,0]],[],[]]");
        a.fitness = b.fitness = 4;
        b.tests = 2;
        for (int i = 0; i < 10; i++)
        {
            Genome m = (Genome)GenomeEvolver.mutate(a, true);
            // Each mutant is a new genome with one mutation, one generation and fitness reset to
            // 0, while the check after the loop shows a itself stays unchanged.
            Assert.Equal((1, 1, 0f), (m.mutations, m.generations, m.fitness));
            Assert.Equal(m.toString(), GenomeEvolver.fromSGenome(m.toString()).toString());
            Array children = GenomeEvolver.crossover(a, b, true);
            foreach (Genome c in children)
            {
                // Children start unscored and untested even though b has 2 tests.
                Assert.Equal((1, 1, 0f, 0), (c.crossovers, c.generations, c.fitness, c.tests));
                Assert.Equal(c.toString(), GenomeEvolver.fromSGenome(c.toString()).toString());
            }
            // Crossing with a genome that has only a root limb still yields children.
            Assert.NotEmpty(GenomeEvolver.crossover(a, rootOnly, true));
        }
        Assert.Equal(0, a.mutations + a.crossovers);
    }

    [Fact]
    public void SaverKeepsTheLibraryInPlayerPrefs()
    {
        Game.Start();
        GenomeSaver.saveChanges(new Array(new[] { Random(4) }));
        // On fresh prefs this call writes no count key.
        Assert.False(PlayerPrefs.HasKey("ccount"));
        Genome a = Random(5), b = Random(6);
        GenomeSaver.saveSingle(a);
        GenomeSaver.saveSingle(b);
        Assert.Equal(2, PlayerPrefs.GetInt("ccount"));
        Assert.Equal(b.toString(), PlayerPrefs.GetString("c_1"));
        // A list that is not a genome sits in slot 0, and loadGenome skips it, leaving only b.
        PlayerPrefs.SetString("c_0", "[1,2,3]");
        Array library = GenomeSaver.loadGenome();
        Assert.Equal(b.toString(), ((Genome)Assert.Single(library)).toString());
        GenomeSaver.saveChanges(new Array(new[] { a }));
        Assert.Equal(1, PlayerPrefs.GetInt("ccount"));
        // saveChanges rewrites the library to match its argument, so the count drops to 1 and the
        // old c_1 key is removed.
        Assert.False(PlayerPrefs.HasKey("c_1"));
        Assert.Equal(a.toString(), ((Genome)GenomeSaver.loadGenome()[0]).toString());
    }

    [Theory]
    [InlineData(0, 1, 2, 0, 3)]
    [InlineData(1, 2, 3, 0, 6)]
    [InlineData(2, 6, 3, 0, 2)]
    [InlineData(2, 6, 0, 0, 0)]
    [InlineData(3, 1, 1, 1, 1)]
    [InlineData(3, 3, 1, 1, 0)]
    [InlineData(4, 2, 1, 0, 1)]
    [InlineData(5, -3, 0, 0, -1)]
    [InlineData(6, 2, 5, 0, 5)]
    [InlineData(7, 2, 5, 0, 2)]
    [InlineData(8, -4, 0, 0, 4)]
    [InlineData(9, 3, 6, 9, 6)]
    [InlineData(10, 0.5f, 0, 0, 0.47942554f)]
    [InlineData(11, 0.5f, 0, 0, 0.87758256f)]
    [InlineData(12, 0.5f, 0, 0, 0.4636476f)]
    [InlineData(13, 0, 0, 0, 0.5f)]
    [InlineData(14, 8, 4, 0, 3.5f)]
    [InlineData(15, 7, 1, 0, 7)]
    [InlineData(16, 2, 0, 0, 4.7942554f)]
    [InlineData(17, 2, 0, 0, 5)]
    public void EachNeuronTypeComputesItsOwnCase(int type, float a, float b, float c, float expected)
    {
        rNeuron n = new rNeuron();
        n.transcribe(new GenomeNeuron { ntype = type, inputs = new[] { a, b, c } });
        // Time.time is fixed for the types that read the clock. Only the second evaluate result is
        // checked, to 4 decimals. Rows such as type 2 with 6 and 0 expect 0 where the second input
        // is zero.
        Time.time = 0.25f;
        n.evaluate();
        Assert.Equal(expected, n.evaluate(), 4);
    }

    [Fact]
    public void BrainCarriesASignalOneHopACycle()
    {
        rNeuron[] n = { new rNeuron { ntype = 0 }, new rNeuron { ntype = 0 }, new rNeuron { ntype = 0 } };
        n[0].inputs = new float[] { 1, 2, 0 };
        NeuralNetwork brain = new NeuralNetwork
        {
            neurons = n,
            links = new object[]
            {
                new rLink { input = n[0].outputs, output = n[1].inputs, outputi = 1 },
                new rLink { input = n[1].outputs, output = n[2].inputs, weight = 2 }
            }
        };
        float[] seen = new float[3];
        // n1's input 1 ends as 3, carried from n0 by the first link. n2 sees 3 times the weight 2,
        // giving 6, only on the third cycle, so each evaluate moves a value across one link.
        for (int cycle = 0; cycle < 3; cycle++)
        {
            brain.evaluate();
            seen[cycle] = n[2].outputs[0];
        }
        Assert.Equal(new float[] { 0, 0, 6 }, seen);
        Assert.Equal(3, n[1].inputs[1]);
    }
}
