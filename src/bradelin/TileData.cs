/*
 * Represents a map tile whose terrain and harmony level (0 to 4) choose its sprite. Awake caches
 * the tile's own SpriteRenderer, the one on its child named "Structure", and the TilesetConstants
 * component on the "ConstantsHolder" object, so Awake must run before ChangeHarmony. ChangeHarmony
 * clamps the new level, toggles both renderers, and picks the sprite matching the terrain string
 * and level from those constants.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[System.Serializable]
public class TileData : MonoBehaviour {
    public string land_name;
    /// <summary>
    /// Expected to be one of desert, dirt, forest, grass, mountain or water; the comparisons below
    /// are exact and case-sensitive.
    /// </summary>
    public string terrain;
    /// <summary>
    /// Kept within 0 to 4 by ChangeHarmony; Awake resets it to 0.
    /// </summary>
    public int harmony;
    protected SpriteRenderer sprite_renderer;
    protected SpriteRenderer structure_sprite_renderer;
    public string structure;
    /// <summary>
    /// Filled in Awake with the "ConstantsHolder" object, replacing any inspector value.
    /// </summary>
    public GameObject TilesetConstants;
    public TilesetConstants tsc;
	
	public void Awake() {
        land_name = "Wildlands";
        harmony = 0;
        // Both renderers are fetched once here; ChangeHarmony only toggles and reassigns them.
        sprite_renderer = (SpriteRenderer) GetComponent("SpriteRenderer");
        // Throws if the tile has no child named "Structure", since transform.Find then returns
        // null.
        structure_sprite_renderer = (SpriteRenderer) transform.Find("Structure").GetComponent("SpriteRenderer");
        // GameObject.Find returns null when no object has this name, which makes the next line
        // throw.
        TilesetConstants = GameObject.Find("ConstantsHolder");
        // The generic lookup returns null if ConstantsHolder lacks a TilesetConstants component,
        // and ChangeHarmony would then throw when reading a sprite.
        tsc = TilesetConstants.GetComponent<TilesetConstants>();
	}

    /// <summary>
    /// A zero change returns false at once and leaves renderers and sprite untouched.
    /// </summary>
    public bool ChangeHarmony(int n) {
        int harm_before = harmony;
        // Starts as null and stays null unless a terrain and level branch assigns it.
        Sprite future_sprite = default(Sprite);
        if (n != 0) {
            // Clamped to 0..4 and checked for overflow; e.g. harmony 3 with n = +2 gives 4, and
            // harmony 1 with n = -5 gives 0.
            harmony = Mathf.Min(4, Mathf.Max(0, checked(harmony + n)));
            // The structure overlay shows at every level below 4 and hides at 4.
            structure_sprite_renderer.enabled = !(harmony == 4);
            if (harmony == 4) {
                // At level 4 no sprite is chosen, so the sprite is set to null below while the
                // renderer is off.
                sprite_renderer.enabled = false;
            }
            else {
                sprite_renderer.enabled = true;
                // Each terrain has a base sprite for level 0 and sprites with suffixes 1 to 3 for
                // the higher levels.
                if (terrain == "desert") {
                    if (harmony == 0) {
                        future_sprite = tsc.desert;
                    }
                    else {
                        if (harmony == 1) {
                            future_sprite = tsc.desert1;
                        }
                        else {
                            if (harmony == 2) {
                                future_sprite = tsc.desert2;
                            }
                            else {
                                if (harmony == 3) {
                                    future_sprite = tsc.desert3;
                                }
                            }
                        }
                    }
                }
                else {
                    if (terrain == "dirt") {
                        if (harmony == 0) {
                            future_sprite = tsc.dirt;
                        }
                        else {
                            if (harmony == 1) {
                                future_sprite = tsc.dirt1;
                            }
                            else {
                                if (harmony == 2) {
                                    future_sprite = tsc.dirt2;
                                }
                                else {
                                    if (harmony == 3) {
                                        future_sprite = tsc.dirt3;
                                    }
                                }
                            }
                        }
                    }
                    else {
                        if (terrain == "forest") {
                            if (harmony == 0) {
                                future_sprite = tsc.forest;
                            }
                            else {
                                if (harmony == 1) {
                                    future_sprite = tsc.forest1;
                                }
                                else {
                                    if (harmony == 2) {
                                        future_sprite = tsc.forest2;
                                    }
                                    else {
                                        if (harmony == 3) {
                                            future_sprite = tsc.forest3;
                                        }
                                    }
                                }
                            }
                        }
                        else {
                            if (terrain == "grass") {
                                if (harmony == 0) {
                                    future_sprite = tsc.grass;
                                }
                                else {
                                    if (harmony == 1) {
                                        future_sprite = tsc.grass1;
                                    }
                                    else {
                                        if (harmony == 2) {
                                            future_sprite = tsc.grass2;
                                        }
                                        else {
                                            if (harmony == 3) {
                                                future_sprite = tsc.grass3;
                                            }
                                        }
                                    }
                                }
                            }
                            else {
                                if (terrain == "mountain") {
                                    if (harmony == 0) {
                                        future_sprite = tsc.mountain;
                                    }
                                    else {
                                        if (harmony == 1) {
                                            future_sprite = tsc.mountain1;
                                        }
                                        else {
                                            if (harmony == 2) {
                                                future_sprite = tsc.mountain2;
                                            }
                                            else {
                                                if (harmony == 3) {
                                                    future_sprite = tsc.mountain3;
                                                }
                                            }
                                        }
                                    }
                                }
                                else {
                                    // An unrecognised terrain only logs an error; the sprite is
                                    // then set to null with the renderer enabled.
                                    if (terrain != "water") {
                                        Debug.LogError("Invalid terrain!");
                                    }
                                    else {
                                        // Water follows the same level-to-sprite scheme; the
                                        // terrain test above is inverted so the error case comes
                                        // first.
                                        if (harmony == 0) {
                                            future_sprite = tsc.water;
                                        }
                                        else {
                                            if (harmony == 1) {
                                                future_sprite = tsc.water1;
                                            }
                                            else {
                                                if (harmony == 2) {
                                                    future_sprite = tsc.water2;
                                                }
                                                else {
                                                    if (harmony == 3) {
                                                        future_sprite = tsc.water3;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs for every non-zero change, even when clamping left harmony where it was.
            sprite_renderer.sprite = future_sprite;
            // True when clamping absorbed the change, e.g. harmony 4 with n = +1 stays 4; false
            // whenever the level moved.
            return harmony == harm_before;
        }
        else {
            return false;
        }
    }

	public void Update() {}
}
