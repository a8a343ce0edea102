/*
 * Persists genomes through PlayerPrefs as strings under keys c_0, c_1 and so on, with their count
 * under ccount. saveSingle writes at index ccount and then raises the count, saveGenome does that
 * for each genome of a pool, and saveChanges deletes every stored entry before saving the pool
 * again. loadGenome walks indices 0 to ccount-1 and parses each string with
 * GenomeEvolver.fromSGenome.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class GenomeSaver : MonoBehaviour {
    public Hashtable genomeData = new Hashtable();
    private Rect _Save;
    private Rect _SaveActive;
    private Rect _Load;
    private Rect _SaveMSG;
    private Rect _LoadMSG;
    private string _FileLocation;
    private string _FileName = "Champions.plist";

    public static Array loadGenome() {
        string gs = null;
        Array arr = new Array();
        if (PlayerPrefs.HasKey("ccount")) {
            for (int i = 0; i < PlayerPrefs.GetInt("ccount"); i++) {
                gs = PlayerPrefs.GetString(string.Format("c_{0}", i));
                // Entries of 10 characters or fewer are skipped, so the returned array can be
                // shorter than ccount.
                if (gs != null && Extensions.get_length(gs) > 10) {
                    arr.Add(GenomeEvolver.fromSGenome(gs));
                }
            }
        }

        return arr;
    }

    public static void saveSingle(object genome) {
        string gs = (string)(RuntimeServices.Coerce(UnityRuntimeServices.Invoke(genome, "toString", new object[0], typeof(MonoBehaviour)), typeof(string)));
        if (PlayerPrefs.HasKey("ccount") == false) {
            PlayerPrefs.SetInt("ccount", 0);
        }
        int whichc = PlayerPrefs.GetInt("ccount");
        PlayerPrefs.SetString(string.Format("c_{0}", whichc), gs);
        PlayerPrefs.SetInt("ccount", whichc + 1);
    }

    public static void saveGenome(object pool) {
        foreach (Genome g in (IEnumerable)(pool)) {
            saveSingle(g);
        }
    }

    public static void saveChanges(object pool) {
        // Without a ccount key nothing is deleted or written, so the first save has to go through
        // saveSingle or saveGenome.
        if (PlayerPrefs.HasKey("ccount")) {
            for (int i = 0; i < PlayerPrefs.GetInt("ccount"); i++) {
                PlayerPrefs.DeleteKey(string.Format("c_{0}", i));
            }
            PlayerPrefs.SetInt("ccount", 0);
            saveGenome(pool);
        }
    }

    public virtual void Main() {
    }
}
