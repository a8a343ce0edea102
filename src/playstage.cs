using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class playstage : MonoBehaviour {
	
	public Texture2D trashicon;
	public Texture2D evolicon;
	public Texture2D larrowicon;
	public Texture2D rarrowicon;
	public Texture2D saveicon;
	public Texture2D loadicon;
	public Texture2D recordicon;
	public Texture2D stopicon;
	public Texture2D infoicon;
	public Texture2D backicon;
	
	private GameObject[] actors;
	private int tool = -1;
	public object[] toolbarContent = new object[]{};
	public int cspect ;
	public Array genopool = new Array() ;
	public creaturecare Creatures ;
	public videorecorder Recorder ;
	
	public bool dinfo = false ;
	public Creature activeCreature ;
    public string infoText = string.Empty ;
	
	

    /// <summary>
    /// Spawns the genome at genopool[cspect] 150 units above the position of stage, then turns
    /// every limb around that position by the y euler angle of stage. If addCreature returns 0, the
    /// genome is removed from the pool and the call recurses, so an empty pool or a pool where every
    /// spawn fails never returns.
    /// </summary>
    public virtual Creature addC(object stage) {
        Debug.Log(UnityRuntimeServices.GetProperty(stage, "eulerAngles").ToString());
        object creature = Creatures.addCreature(new Vector3(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(stage, "position"), "x")), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(stage, "position"), "y"), 150)), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(stage, "position"), "z"))), Quaternion.identity, ((Genome)(RuntimeServices.Coerce(genopool[cspect], typeof(Genome)))), 1000) ;
        Debug.Log(creature);
        if (RuntimeServices.EqualityOperator(creature, 0)) {
            // After the removal cspect may already point one past the end; the check below resets
            // it to 0 then.
            genopool.RemoveAt(cspect) ;
            if (cspect > (genopool.length - 1)) {
                cspect = 0 ;
            }
            return addC(stage) ;
        }
        // The spawned creature is marked as shown and becomes the active one before its limbs are
        // turned.
        RuntimeServices.SetProperty(creature, "show", 1) ;
        this.activeCreature = (Creature)(RuntimeServices.Coerce(creature, typeof(Creature))) ;
        Debug.Log(cspect);
        // Limbs are turned one by one around the same pivot and axis, so the creature keeps its
        // shape while taking the heading of stage.
        foreach (object limb in (IEnumerable)(UnityRuntimeServices.GetProperty(creature, "limbs"))) {
            UnityRuntimeServices.Invoke(limb, "RotateAround", new object[]{UnityRuntimeServices.GetProperty(stage, "position"), Vector3.up, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(stage, "eulerAngles"), "y")}, typeof(MonoBehaviour)) ;
        }
        
        return (Creature)(RuntimeServices.Coerce(creature, typeof(Creature)));
    }

    /// <summary>
    /// With no living creatures, only the add button is drawn. While dinfo is set, the info box
    /// replaces every other control and nothing here clears dinfo again.
    /// </summary>
    public virtual void DrawGui() {
        if (RuntimeServices.ToBool(Creatures.creaturescnt)) {
            if (dinfo) {
                GUI.Box(new Rect(80,10,100,350), infoText) ;
                return;
            }
            if (GUI.Button(new Rect(10, 70, 50, 50), infoicon)) {
                dinfo = true ;
                activeCreature.show = 1 ;
            }
            if (GUI.Button(new Rect(10, 190, 50, 50), saveicon)) {
                // Steps to the next genome and wraps to 0 past the last index. With 3 genomes,
                // cspect goes 0, 1, 2, 0.
                cspect += 1;
				if(cspect > genopool.length-1) cspect = 0 ;
				addC(transform);
            }

        }else{
			if (GUI.Button(new Rect(Screen.width/2-175+200+75, Screen.height/2-50, 200, 100),"Add Creature ")) Creatures.addCreatureScreen();
		}
    }

    public virtual void Update() {
        if (Input.GetMouseButtonDown(0)) {
        }
    }

    public virtual void Main() {
    }
}
