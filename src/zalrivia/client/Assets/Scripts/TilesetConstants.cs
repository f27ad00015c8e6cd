/*
 * Keeps sprites assigned in the Unity inspector and, once Start has run, serves them by string
 * key. Start builds two tables: one maps six terrain names to their base sprites, the other maps
 * two structure names. GetTile and GetStructure read from those tables, so they work only after
 * Start.
 */
using UnityEngine;

[System.Serializable]
public class TilesetConstants : MonoBehaviour {

    public Sprite grass;
    public Sprite grass1;
    public Sprite grass2;
    public Sprite grass3;
    public Sprite forest;
    public Sprite forest1;
    public Sprite forest2;
    public Sprite forest3;
    public Sprite dirt;
    public Sprite dirt1;
    public Sprite dirt2;
    public Sprite dirt3;
    public Sprite mountain;
    public Sprite mountain1;
    public Sprite mountain2;
    public Sprite mountain3;
    public Sprite desert;
    public Sprite desert1;
    public Sprite desert2;
    public Sprite desert3;
    public Sprite water;
    public Sprite water1;
    public Sprite water2;
    public Sprite water3;

    public Sprite gate;
    public Sprite town;

    public GUISkin skin;

    protected Boo.Lang.Hash terrain_sprites;
    protected Boo.Lang.Hash structure_sprites;

    /// <summary>
    /// Before Start runs, the table is still null and this lookup throws. A name with no entry
    /// gives null instead of a sprite.
    /// </summary>
    public Sprite GetTile(string name) => terrain_sprites[name] as Sprite;
    public Sprite GetStructure(string name) => structure_sprites[name] as Sprite;

    // Use this for initialization
    public void Start () {
        // Only the base sprite of each terrain gets a key here. The numbered variants are never
        // entered.
        terrain_sprites = new Boo.Lang.Hash {
            {"grass", grass},
            {"forest", forest},
            {"dirt", dirt},
            {"mountain", mountain},
            {"desert", desert},
            {"water", water}
        };
        structure_sprites = new Boo.Lang.Hash {
            {"gate", gate},
            {"town", town}
        };
    }
    
    // Update is called once per frame
    public void Update () {
    }
}
