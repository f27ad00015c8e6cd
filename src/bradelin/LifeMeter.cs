/*
 * Finds the Player-tagged object's Hero component at Start, copies its current health and maximum,
 * logs them, and builds two lookup tables mapping numbers to the inspector-assigned sprites.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[System.Serializable]
public class LifeMeter : MonoBehaviour {
    public GUISkin skin;
    /// <summary>
    /// One-time copies taken in Start; later changes to the hero's health do not update these
    /// fields.
    /// </summary>
    protected int health;
    protected int health_max;
    protected GameObject fox;
    protected Hero fox_script;
    protected Boo.Lang.Hash meter_bg;
    protected Boo.Lang.Hash meter_health;
    public Sprite bg1;
    public Sprite bg2;
    public Sprite bg3;
    public Sprite bg4;
    public Sprite bg5;
    public Sprite bg6;
    public Sprite bg7;
    public Sprite bg8;
    public Sprite bg9;
    public Sprite h0;
    public Sprite h1;
    public Sprite h2;
    public Sprite h3;
    public Sprite h4;
    public Sprite h5;
    public Sprite h6;
    public Sprite h7;
    public Sprite h8;
    public Sprite h9;

    public LifeMeter() {}


    public void Start() {
        // Throws if no object carries the Player tag, or if it lacks a Hero component when its
        // health is read.
        fox = GameObject.FindGameObjectWithTag("Player");
        fox_script = (Hero) fox.GetComponent("Hero");
        health = fox_script.health;
        health_max = fox_script.health_max;
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(health, "/"), health_max));
        // Keys run 1 to 9 for backgrounds; there is no entry for 0.
        Boo.Lang.Hash bg_table = new Boo.Lang.Hash();
        bg_table.Add(1, bg1);
        bg_table.Add(2, bg2);
        bg_table.Add(3, bg3);
        bg_table.Add(4, bg4);
        bg_table.Add(5, bg5);
        bg_table.Add(6, bg6);
        bg_table.Add(7, bg7);
        bg_table.Add(8, bg8);
        bg_table.Add(9, bg9);
        meter_bg = bg_table;
        // Health keys run 0 to 9, one more than the background table, so a value of 0 has a
        // sprite.
        Boo.Lang.Hash health_table = new Boo.Lang.Hash();
        health_table.Add(0, h0);
        health_table.Add(1, h1);
        health_table.Add(2, h2);
        health_table.Add(3, h3);
        health_table.Add(4, h4);
        health_table.Add(5, h5);
        health_table.Add(6, h6);
        health_table.Add(7, h7);
        health_table.Add(8, h8);
        health_table.Add(9, h9);
        meter_health = health_table;
    }
}
