/*
 * Runs a small turn-based tile game on a 13 by 13 grid. Start rolls and smooths random terrain,
 * creates one tile object per cell, seeds each tile's harmony (shown as Damage in the GUI) by
 * distance from the centre, and places the hero, the gate and three towns. Each frame, Update
 * turns key presses and two timers into string messages in a shared list, and HandleMessages then
 * acts on the whole list and replaces it with an empty one. OnGUI adds spell messages to that same
 * list, and the next HandleMessages call handles them. The lands grid is the shared state that
 * moves, enemy turns, spells, healing, score and the GUI all read and change. Start must run
 * before Update and OnGUI, because both use the grid, the hero and the constants it looks up.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;
using System;

[System.Serializable]
public class TileMap:MonoBehaviour
{
	/// <summary>
	/// Pending commands as strings such as "move_n", "hero turn" or "spell2". Update and OnGUI fill
	/// this list, and HandleMessages consumes it and then replaces it.
	/// </summary>
	protected List messages;
	public Sprite grass;
	public Sprite forest;
	public Sprite dirt;
	public Sprite mountain;
	public Sprite desert;
	public Sprite water;
	public Sprite gate;
	/// <summary>
	/// The Tile prefab must carry a SpriteRenderer, TileData and a child named Structure with
	/// StructureData and its own SpriteRenderer. The Creature prefab must carry a SpriteRenderer
	/// and a Creature component.
	/// </summary>
	public GameObject Tile;
	public GameObject Structure;
	public GameObject Creature;
	/// <summary>
	/// Depth used by GetWorldCoords for creatures placed with PlaceHeroAt or PlaceAt, while tiles
	/// are created at z 1.
	/// </summary>
	protected readonly double FOX_DRAW_Z = 0.8;
	protected readonly int WORLD_SIZE = 13;
	protected readonly double TILE_SIZE = 1;
	/// <summary>
	/// Tile data indexed [x, y]. In the values this code tests, harmony 0 is fully healed and 4 is
	/// fully harmed. A tile at 4 blocks the fox, cannot receive a moving foe and adds nothing to
	/// the score.
	/// </summary>
	protected TileData[,] lands;
	protected StructureData[,] structures;
	protected int MAX_ENEMIES_AT_ONCE;
	protected int ENEMY_SPAWN_CHANCE;
	protected int TOWN_HEAL_CHANCE;
	protected int TOWN_DREAMS_CHANCE;
	protected GameObject Fox;
	protected int[] Fox_coords;
	protected Hero Fox_stats;
	protected TilesetConstants tsc;
	protected Hash TERRAIN_COSTS;
	/// <summary>
	/// Time.time after which the next hero turn is queued, one every TIMEDELAY_HERO_INPUT seconds.
	/// next_enemy_time does the same for enemy turns, one every TIMEDELAY_ENEMY seconds.
	/// </summary>
	protected float next_input_time;
	protected float next_enemy_time;
	protected double TIMEDELAY_ENEMY = 1;
	protected double TIMEDELAY_HERO_INPUT = 0.5;
	/// <summary>
	/// While this is true, Update only listens for the Pause key. which_pause_state says why the
	/// game is paused: "regular pause", "instructions", "win" or "game over".
	/// </summary>
	public bool state_paused;
	public string which_pause_state;
	protected string INSTRUCTIONS;
	public Texture ICON_SPELL1;
	public Texture ICON_SPELL2;
	public Texture ICON_SPELL3;
	/// <summary>
	/// Effect prefabs spawned 0.5 units toward -z from a tile's position. fx_evil appears when a
	/// foe fully harms a tile, fx_good when a neighbour heals from 4, and fx_seal on a corner seal.
	/// </summary>
	public GameObject fx_evil;
	public GameObject fx_good;
	public GameObject fx_heal;
	public GameObject fx_seal;
	/// <summary>
	/// Dream costs of spells 1, 2 and 3, by index. OnGUI hides each spell button until the fox has
	/// at least that many dreams.
	/// </summary>
	public System.Int32[] SPELL_COSTS = new System.Int32[] {   (10),   (25),   (4) };
	public AudioClip music_main;
	public AudioClip music_win;
	public AudioClip music_lose;
				
	public virtual void  Start()
	{
		state_paused = false;
		which_pause_state = string.Empty;
		// Needs a scene object named ConstantsHolder carrying TilesetConstants. tsc supplies the
		// structure sprites and the GUI skin.
		GameObject HolderOfConstants = ((GameObject) (GameObject.Find("ConstantsHolder")));
		tsc = ((TilesetConstants) (HolderOfConstants.GetComponent<TilesetConstants>()));
		// Maxmium enemies on screen at once.
		MAX_ENEMIES_AT_ONCE = 4;
		// Percent - Rough chance of enemy spawn on a given turn.
		ENEMY_SPAWN_CHANCE = 50;
		// Percent - Chance to heal 1 harm to a land next to a town
		TOWN_HEAL_CHANCE = 2;
		// Percent - Chance for each town to give 1 dream to the fox
		TOWN_DREAMS_CHANCE = 10;
		this.TERRAIN_COSTS =	new Hash {  
			{"grass", 1},
			{"forest", 2},
			{"dirt", 1},
			{"mountain", 3},
			{"desert", 1},
			{"water", 3}
			};
		messages = new List();
		// The hero object must carry the Player tag and a Hero component. Every later move or read
		// of the hero goes through Fox_stats.
		Fox = ((GameObject) (GameObject.FindGameObjectWithTag("Player")));
		Fox_coords = ((int[]) (Fox.GetComponent<Hero>().coords));
		Fox_stats = ((Hero) (Fox.GetComponent<Hero>()));
		lands = (TileData[,])( new TileData[WORLD_SIZE,WORLD_SIZE]) ;
		structures = (StructureData[,])( new StructureData[WORLD_SIZE,WORLD_SIZE]) ;
		string[,] terrain_matrix = (string [,])( new string[WORLD_SIZE,WORLD_SIZE]) ;
		foreach ( int j  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
		{
			foreach ( int i  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
			{
				// Random.Range with int arguments excludes the upper bound, so dice runs from 0 to
				// 98. Of those 99 values, 30 give water, 20 grass, 10 each desert, dirt and
				// mountain, and the remaining 19 forest.
				System.Int32 dice = UnityEngine.Random.Range(0, 99);
				if (dice < 30)
				{
					terrain_matrix[j,i] = "water";
				}
				else
				{
					if (dice < 50)
					{
						terrain_matrix[j,i] = "grass";
					}
					else
					{
						if (dice < 60)
						{
							terrain_matrix[j,i] = "desert";
						}
						else
						{
							if (dice < 70)
							{
								terrain_matrix[j,i] = "dirt";
							}
							else
							{
								if (dice < 80)
								{
									terrain_matrix[j,i] = "mountain";
								}
								else
								{
									terrain_matrix[j,i] = "forest";
								}
							}
						}
					}
				}
			}
		}
		Debug.Log(((string) (terrain_matrix[3,4])));
		// Terrain spongifier
		foreach ( int count  in System.Linq.Enumerable.Range(0, 4) )
		{
			// Four passes copy a neighbouring cell's terrain in place. A value copied into one
			// cell can be copied again by the next cell in the same pass, which grows clumps of
			// one terrain.
			foreach ( int j  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
			{
				foreach ( int i  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
				{
					System.Int32 dice = UnityEngine.Random.Range(0, 99);
					// For each cell, dice 0-19 keeps its terrain. Otherwise 20-39 copies from [j,
					// i - 1], 40-59 from [j, i + 1], 60-79 from [j - 1, i], and the rest from [j +
					// 1, i]. A choice blocked by the edge falls through to the next test. Example:
					// dice 25 at i = 0 fails the first test but passes dice < 60, so it copies
					// from [j, 1]. Dice of 80 or more at j = 12 leaves the cell unchanged.
					if (dice < 20)
					{
						continue;
					}
					if (dice < 40 && i > 0)
					{
						terrain_matrix[j,i] = ((string) (terrain_matrix[j,(i - 1)]));
					}
					else
					{
						if (dice < 60 && i < (WORLD_SIZE - 1))
						{
							terrain_matrix[j,i] = ((string) (terrain_matrix[j,(i + 1)]));
						}
						else
						{
							if (dice < 80 && j > 0)
							{
								terrain_matrix[j,i] = ((string) (terrain_matrix[(j - 1),i]));
							}
							else
							{
								if (j < (WORLD_SIZE - 1))
								{
									terrain_matrix[j,i] = ((string) (terrain_matrix[(j + 1),i]));
								}
							}
						}
					}
				}
			}
		}
		foreach ( int i  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
		{
			foreach ( int j  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
			{
				// Tile [i, j] sits at world position (i, j, 1) because TILE_SIZE is 1, so the
				// first index of every grid here is x and +j is up.
				GameObject newTile = (GameObject) GameObject.Instantiate(Tile, new Vector3((float) (i * this.TILE_SIZE), (float) (j * this.TILE_SIZE), 1f), Quaternion.identity);
				SpriteRenderer spriteRend = newTile.GetComponent("SpriteRenderer") as SpriteRenderer;
				System.Int32 roulette = UnityEngine.Random.Range(0, 99);
				string terrain;
				// Terrain and sprite are set in the same branch, so TileData.terrain always names
				// the sprite drawn on the tile.
				if (((string) (terrain_matrix[i,j])) == "water")
				{
					terrain = "water";
					spriteRend.sprite = ((Sprite) (water));
				}
				else
				{
					if (((string) (terrain_matrix[i,j])) == "grass")
					{
						terrain = "grass";
						spriteRend.sprite = ((Sprite) (grass));
					}
					else
					{
						if (((string) (terrain_matrix[i,j])) == "desert")
						{
							terrain = "desert";
							spriteRend.sprite = ((Sprite) (desert));
						}
						else
						{
							if (((string) (terrain_matrix[i,j])) == "dirt")
							{
								terrain = "dirt";
								spriteRend.sprite = ((Sprite) (dirt));
							}
							else
							{
								if (((string) (terrain_matrix[i,j])) == "mountain")
								{
									terrain = "mountain";
									spriteRend.sprite = ((Sprite) (mountain));
								}
								else
								{
									terrain = "forest";
									spriteRend.sprite = ((Sprite) (forest));
								}
							}
						}
					}
				}
				TileData data = ((TileData) (newTile.GetComponent<TileData>()));
				data.terrain = terrain;
				// Harmony levels based on distance from center, with randomness to make it all less pre-planned.
				System.Int32 dist_from_center = (OrthoDistance(new int[] {    7,    7}, new int[] {    (i),    (j)}) + UnityEngine.Random.Range(-1, 2));
				// Random.Range(-1, 2) adds -1, 0 or 1 to the distance. Example: tile (5, 6) is 3
				// steps from (7, 7), giving 2, 3 or 4, so its harmony rises by 0, 1 or 2. Any tile
				// 7 or more steps away always gets 4. Tiles within 1 step of the centre are never
				// changed.
				if (dist_from_center > 5)
				{
					data.ChangeHarmony(4);
				}
				else
				{
					if (dist_from_center > 4)
					{
						data.ChangeHarmony(3);
					}
					else
					{
						if (dist_from_center > 3)
						{
							data.ChangeHarmony(2);
						}
						else
						{
							if (dist_from_center > 2)
							{
								data.ChangeHarmony(1);
							}
						}
					}
				}
				lands[i,j] = ((TileData) (data));
				structures[i,j] = GameObject.Find("Structure").GetComponent<StructureData>();
			}
		}
		// The hero starts beside the gate without a CheckMove test. At 2 steps from the centre,
		// its start tile's harmony was raised by at most 1 above.
		PlaceHeroAt(Fox_stats, new int[] {    6,    6});
		PlaceStructure(new int[] {    7,    7}, "gate", "Gateless Gate");
		// Three towns go to uniform random cells from 0 to 12. A roll can hit the gate, the hero's
		// tile or an earlier town, and the later PlaceStructure call then replaces that tile's
		// structure and name.
		foreach ( int i  in System.Linq.Enumerable.Range(0, 3) )
		{
			int x = UnityEngine.Random.Range(0, WORLD_SIZE);
			int y = UnityEngine.Random.Range(0, WORLD_SIZE);
			PlaceStructure(new int[] {    x,    y}, "town", "Town");
		}
		// Both timers start at the current time, so the first hero and enemy turns are queued as
		// soon as Time.time moves past it.
		next_input_time = ((float) (Time.time));
		next_enemy_time = ((float) (Time.time));
		INSTRUCTIONS = "~ Spirit of the Fox ~\n" +
			"by Sam Ellery.\n" +
			"You are a magical fox spirit, a kitsune. You're trying to defend a tiny world from the evil crow-demons, who assault it from beyond its fringes! Your powers will heal the land and expand the world wherever you're standing. You can also battle demons directly by moving onto their spaces. Be careful, since they can hurt you! When your health gets low, retreat to the central Gateless Gate and wait there to heal.\n" +
			"Hit Pause to leave this instructions screen.\n" +
			"\n" +
			"To win: Cast the spell of 'Iron-Walled World' in each corner of the map, then at the Gate, to protect the world permanently!";
	}
	
	
	/// <summary>
	/// Marks a tile as holding a structure and draws it. Only the first two items of coords are
	/// read, as x then y. structure_type goes to TileData.structure, to the tile child's
	/// StructureData and to the sprite lookup in tsc. s_name becomes the displayed land name,
	/// falling back to structure_type when Boo treats it as false, such as null.
	/// </summary>
	public virtual void  PlaceStructure(object coords, object structure_type, object s_name)
	{
		System.Collections.IEnumerator coord_iter = Boo.Lang.Runtime.RuntimeServices.GetEnumerable(coords).GetEnumerator();
		object act_x = Boo.Lang.Runtime.RuntimeServices.MoveNext(coord_iter);
		object act_y = Boo.Lang.Runtime.RuntimeServices.MoveNext(coord_iter);
		TileData land = lands[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(act_x), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(act_y)];
		object structure_name = structure_type;
		if (!((structure_name is string)))
		{
			structure_name = Boo.Lang.Runtime.RuntimeServices.Coerce(structure_name, typeof(string));
		}
		land.structure = (string) structure_name;
		object display_name = s_name;
		if (!(Boo.Lang.Runtime.RuntimeServices.ToBool(s_name)))
		{
			display_name = structure_type;
		}
		if (!((display_name is string)))
		{
			display_name = Boo.Lang.Runtime.RuntimeServices.Coerce(display_name, typeof(string));
		}
		land.land_name = (string) display_name;
		// Reaches the structure through the tile's own child named Structure, so each tile has its
		// own StructureData, which the town loop in HandleMessages later reads.
		StructureData struc = land.transform.Find("Structure").GetComponent("StructureData") as StructureData;
		object type_name = structure_type;
		if (!((type_name is string)))
		{
			type_name = Boo.Lang.Runtime.RuntimeServices.Coerce(type_name, typeof(string));
		}
		struc.structure_type = (string) type_name;
		object set_type = structure_type;
		if (!((set_type is string)))
		{
			set_type = Boo.Lang.Runtime.RuntimeServices.Coerce(set_type, typeof(string));
		}
		struc.SetStructure((string) set_type);
		SpriteRenderer spriteRend = struc.GetComponent("SpriteRenderer") as SpriteRenderer;
		object sprite_type = structure_type;
		if (!((sprite_type is string)))
		{
			sprite_type = Boo.Lang.Runtime.RuntimeServices.Coerce(sprite_type, typeof(string));
		}
		Sprite sprite = tsc.GetStructure((string) sprite_type);
		spriteRend.sprite = sprite;
	}
	
	
	/// <summary>
	/// Manhattan distance. Example: (7, 7) to (2, 3) gives 5 + 4 = 9.
	/// </summary>
	public virtual int OrthoDistance(int[] c1, int[] c2)
	{
		return Mathf.Abs(c1[0] - c2[0]) + Mathf.Abs(c1[1] - c2[1]);
	}
	
	/// <summary>
	/// Scores the world's remaining health: each tile adds 4 minus its harmony. A fully healed 13
	/// by 13 map scores 169 * 4 = 676, and fully harmed tiles add 0.
	/// </summary>
	public virtual int CountExistingLands()
	{
		int sum = 0;
		foreach ( int y  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
		{
			foreach ( int x  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
			{
				sum = sum + (4 - lands[x, y].harmony);
			}
		}
		return sum;
	}
	
	
	/// <summary>
	/// Queues at most one key command per frame, checking keys in the order up, right, down, left,
	/// Pause, 1, 2, 3, F. Moves and spells act in this frame's HandleMessages without waiting for a
	/// hero turn. The timers pace only healing, combat, town effects and enemies.
	/// </summary>
	public virtual void  Update()
	{
		// While paused, neither timer queues anything, and the only key handled is Pause.
		if (state_paused)
		{
			if (Input.GetKeyDown(KeyCode.Pause))
			{
				messages.Add("unpause");
			}
		}
		else
		{
			if (Input.GetKeyDown("up"))
			{
				messages.Add("move_n");
			}
			else
			{
				if (Input.GetKeyDown("right"))
				{
					messages.Add("move_e");
				}
				else
				{
					if (Input.GetKeyDown("down"))
					{
						messages.Add("move_s");
					}
					else
					{
						if (Input.GetKeyDown("left"))
						{
							messages.Add("move_w");
						}
						else
						{
							if (Input.GetKeyDown(KeyCode.Pause))
							{
								messages.Add("pause");
							}
							else
							{
								if (Input.GetKeyDown("1"))
								{
									messages.Add("spell1");
								}
								else
								{
									if (Input.GetKeyDown("2"))
									{
										messages.Add("spell2");
									}
									else
									{
										if (Input.GetKeyDown("3"))
										{
											messages.Add("spell3");
										}
										else
										{
											if (Input.GetKeyDown("f"))
											{
												messages.Add("fireball");
											}
										}
									}
								}
							}
						}
					}
				}
			}
			float time_check = Time.time;
			// The test needs time strictly past the stored deadline, and the next deadline counts
			// from this frame, so a slow frame queues one turn rather than several. Example: at
			// time 3.02 with next_input_time 3.0, a hero turn is queued and the next one falls due
			// after 3.52.
			if (! (time_check <= next_input_time))
			{
				next_input_time = ((float) (time_check + TIMEDELAY_HERO_INPUT));
				messages.Add("hero turn");
			}
			if (! (time_check <= next_enemy_time))
			{
				next_enemy_time = ((float) (time_check + TIMEDELAY_ENEMY));
				messages.Add("enemy turn");
			}
		}
		// Runs every frame whether paused or not, so the unpause message queued above is acted on.
		HandleMessages();
	}
	
	
	/// <summary>
	/// Returns a new array offset by (dx, dy) with no bounds check, which CheckMove supplies. North
	/// is +y because tiles are placed at y = j.
	/// </summary>
	public virtual int[] MoveCoords(int[] coords, System.Int32 dx, System.Int32 dy)
	{
		int x = coords[0];
		int y = coords[1];
		x = x + dx;
		y = y + dy;
		return new int[] {    x,    y};
	}
	
	
	/// <summary>
	/// Only the first two entries are read, and x and y map straight to world units because
	/// TILE_SIZE is 1.
	/// </summary>
	public virtual Vector3 GetWorldCoords(int[] tile_coords)
	{
		int x = ((int) (tile_coords[0]));
		int y = ((int) (tile_coords[1]));
		return new Vector3((float) (x * this.TILE_SIZE), (float) (y * this.TILE_SIZE), (float) this.FOX_DRAW_Z);
	}
	
	
	/// <summary>
	/// Acts on each queued message in order, then replaces the list. The fox's coordinates are read
	/// once here, so moves in one batch all step from the same starting cell. Example: move_n then
	/// move_e in one batch ends at (x + 1, y), not (x + 1, y + 1).
	/// </summary>
	public virtual void  HandleMessages()
	{
		int hero_x = ((int) (Fox_stats.coords[0]));
		int hero_y = ((int) (Fox_stats.coords[1]));
		foreach ( object message in messages )
		{
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "move_n"))
			{
				int[] target = MoveCoords(new int[] {    hero_x,    hero_y}, 0, 1);
				if (CheckMove(target))
				{
					PlaceHeroAt(Fox_stats, target);
					// Animator direction codes used in this file: 0 is east (+x), 1 is north (+y),
					// 2 is west and 3 is south.
					Fox_stats.animator.SetInteger("direction", 1);
				}
			}
			else
			{
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "move_s"))
				{
					int[] target = MoveCoords(new int[] {    hero_x,    hero_y}, 0, -1);
					if (CheckMove(target))
					{
						PlaceHeroAt(Fox_stats, target);
						Fox_stats.animator.SetInteger("direction", 3);
					}
				}
				else
				{
					if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "move_e"))
					{
						int[] target = MoveCoords(new int[] {    hero_x,    hero_y}, 1, 0);
						if (CheckMove(target))
						{
							PlaceHeroAt(Fox_stats, target);
							Fox_stats.animator.SetInteger("direction", 0);
						}
					}
					else
					{
						if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "move_w"))
						{
							int[] target = MoveCoords(new int[] {    hero_x,    hero_y}, -1, 0);
							if (CheckMove(target))
							{
								PlaceHeroAt(Fox_stats, target);
								Fox_stats.animator.SetInteger("direction", 2);
							}
						}
						else
						{
							// Spell 1 spends SPELL_COSTS[0] dreams to call Shoot and does nothing
							// if the fox has fewer dreams.
							if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "spell1"))
							{
								System.Int32 cost = ((int) (SPELL_COSTS[0]));
								if (Fox_stats.dreams >= cost)
								{
									Fox_stats.dreams = ((int) (Fox_stats.dreams - cost));
									Fox_stats.Shoot();
								}
							}
							else
							{
								if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "spell2"))
								{
									System.Int32 cost = ((int) (SPELL_COSTS[1]));
									if (Fox_stats.dreams >= cost)
									{
										Fox_stats.dreams = ((int) (Fox_stats.dreams - cost));
										// Banishes every object tagged Foe with Die(false), the
										// same flag FoeAct uses. Combat with the fox uses
										// Die(true) instead.
										GameObject[] foes = ((GameObject[]) (GameObject.FindGameObjectsWithTag("Foe")));
										foreach ( var  foe_object  in    foes )
										{
											Creature foe_stats = foe_object.GetComponent("Creature") as Creature;
											foe_stats.Die(false);
										}
									}
								}
								else
								{
									if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "spell3"))
									{
										Debug.Log("Spell 3");
										// Iron-Walled World spends dreams only when cast on a
										// corner or on the gate tile. Cast anywhere else, it does
										// nothing.
										System.Int32 cost = ((int) (SPELL_COSTS[2]));
										if (Fox_stats.dreams >= cost)
										{
											TileData land_data = ((TileData) (lands[hero_x, hero_y]));
											Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(hero_x, ","), hero_y));
											// Corners are the four cells whose coordinates are
											// each 0 or 12. Each corner cast adds 3 to
											// ENEMY_SPAWN_CHANCE, so four casts raise it from 50
											// to 62.
											if (hero_x == 0 || hero_x == (WORLD_SIZE - 1))
											{
												if (hero_y == 0 || hero_y == (WORLD_SIZE - 1))
												{
													Debug.Log("IWW cast at a corner.");
													Fox_stats.dreams = ((int) (Fox_stats.dreams - cost));
													GameObject land_object = land_data.gameObject;
													UnityEngine.Object.Instantiate(fx_seal, land_object.transform.position + new Vector3(0f, 0f, -0.5f), land_object.transform.rotation);
													land_data.structure = "seal";
													ENEMY_SPAWN_CHANCE = ((int) (ENEMY_SPAWN_CHANCE + 3));
													// continue moves on to the next message, so a corner
													// cast skips the gate test below.
													continue;
												}
											}
											if (land_data.structure == "gate")
											{
												Debug.Log("IWW was cast at the gate.");
												Fox_stats.dreams = ((int) (Fox_stats.dreams - cost));
												// A cast at the gate wins only if all four corners
												// hold "seal" and none of them is at harmony 4. If a
												// foe has pushed a sealed corner back to 4, there is
												// no win, but the dreams are still spent.
												bool win_check = true;
												foreach ( System.Int32[] corner in new System.Int32[][] { new System.Int32[] { 0, 0 }, new int[] { 0, (WORLD_SIZE - 1) }, new int[] { (WORLD_SIZE - 1), 0 }, new int[] { (WORLD_SIZE - 1), (WORLD_SIZE - 1) } } )
												{
													System.Int32 x = corner[0];
													System.Int32 y = corner[1];
													if (lands[x,y].structure != "seal" || lands[x,y].harmony == 4)
													{
														win_check = false;
													}
												}
												if (win_check)
												{
													Debug.Log("You win!");
													state_paused = true;
													which_pause_state = "win";
													audio.clip = music_win;
													audio.Play();
												}
											}
										}
									}
									else
									{
										if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "testharmony"))
										{
											lands[hero_x, hero_y].ChangeHarmony(1);
										}
										else
										{
											if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "fireball"))
											{
												Fox_stats.Shoot();
											}
											else
											{
												if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "pause"))
												{
													// Game over cannot be paused or unpaused from here,
													// so only Reset in OnGUI leaves it.
													if (which_pause_state != "game over")
													{
														state_paused = true;
														which_pause_state = "regular pause";
														gameObject.audio.Stop();
													}
												}
												else
												{
													if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "unpause"))
													{
														if (which_pause_state != "game over")
														{
															state_paused = false;
															// Unpausing plays the audio source's current clip,
															// which after a win is music_win.
															which_pause_state = "regular pause";
															gameObject.audio.Play();
														}
													}
													else
													{
														if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "enemy turn"))
														{
															// Every foe acts once per enemy turn before a
															// possible spawn. The spawn test passes on 50 of the
															// 99 dice values at the starting chance of 50.
															GameObject[] foes = ((GameObject[]) (GameObject.FindGameObjectsWithTag("Foe")));
															foreach ( var  foe  in    foes )
															{
																FoeAct(foe);
															}
															if (UnityEngine.Random.Range(0, 99) < ENEMY_SPAWN_CHANCE)
															{
																SpawnEnemy();
															}
														}
														else
														{
															if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(message, "hero turn"))
															{
																// stat is ChangeHarmony's boolean result. Together
																// with the tile having reached 0, it gates the
																// neighbour healing below.
																bool stat = ((bool) (lands[hero_x, hero_y].ChangeHarmony(- 1)));
																if (stat && lands[hero_x, hero_y].harmony == 0)
																{
																	// When a tile is healed to 0, all fully harmed nearby tiles heal one harm.
																	List neigh = GetAdjacentCoords(new int[] {    hero_x,    hero_y});
																	foreach ( object n  in    neigh )
																	{
																		// Each neighbour is an int[2] stored in a Boo list,
																		// so it is enumerated to read x and then y.
																		System.Collections.IEnumerator pair = Boo.Lang.Runtime.RuntimeServices.GetEnumerable(n).GetEnumerator();
																		object act_x = Boo.Lang.Runtime.RuntimeServices.MoveNext(pair);
																		object act_y = Boo.Lang.Runtime.RuntimeServices.MoveNext(pair);
																		TileData newland = ((TileData) (lands[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(act_x), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(act_y)]));
																		if (newland.harmony == 4)
																		{
																			newland.ChangeHarmony(- 1);
																			GameObject land_object = newland.gameObject;
																			UnityEngine.Object.Instantiate(fx_good, land_object.transform.position + new Vector3(0f, 0f, -0.5f), land_object.transform.rotation);
																		}
																	}
																}
																GameObject[] foes = ((GameObject[]) (GameObject.FindGameObjectsWithTag("Foe")));
																// Any foe whose coords equal the fox's dies with
																// Die(true). With dice below 50 (50 of 99 values)
																// the fox also loses 1 health. If ChangeHealth then
																// returns false, the game pauses in the game over
																// state with music_lose.
																foreach ( var  foe_object  in    foes )
																{
																	Creature foe_stats = foe_object.GetComponent("Creature") as Creature;
																	if (!foe_stats)
																	{
																		Debug.Log("Foe_stats doesn't seem to exist.");
																	}
																	if (Boo.Lang.Runtime.RuntimeServices.op_Equality((System.Array) Fox_stats.coords, (System.Array) foe_stats.coords))
																	{
																		foe_stats.Die(true);
																		if (UnityEngine.Random.Range(0, 99) < 50)
																		{
																			if (Fox_stats.ChangeHealth(-1) == false)
																			{
																				Fox_stats.Die();
																				// Game over
																				state_paused = true;
																				which_pause_state = "game over";
																				audio.clip = music_lose;
																				audio.Play();
																			}
																		}
																	}
																}
																// Standing on a tile whose TileData.structure is
																// gate or town restores 1 health on dice below 45,
																// which is 45 of 99 values.
																if (lands[hero_x,hero_y].structure == "gate" || lands[hero_x,hero_y].structure == "town")
																{
																	if (UnityEngine.Random.Range(0, 99) < 45)
																	{
																		Fox_stats.ChangeHealth(1);
																	}
																}
																// Each town tile whose harmony is under 4 acts on
																// every hero turn. Each neighbour below 4 loses 1
																// harmony with dice under TOWN_HEAL_CHANCE (2 of 99
																// values), and the town gives 1 dream with dice
																// under TOWN_DREAMS_CHANCE (10 of 99 values). With
																// three towns that averages about 0.3 dreams per
																// hero turn.
																foreach ( int hx  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
																{
																	hero_x = hx;
																	foreach ( int hy  in System.Linq.Enumerable.Range(0, WORLD_SIZE) )
																	{
																		hero_y = hy;
																		TileData checkland = ((TileData) (lands[hero_x,hero_y]));
																		// Check nearby structures for things like healing. Just towns for now
																		if (checkland.harmony < 4)
																		{
																			// Reads the type from the tile's child
																			// StructureData, which PlaceStructure sets. Spell 3
																			// changes only TileData.structure, so a town at a
																			// sealed corner still acts here.
																			StructureData nearstru = checkland.transform.Find("Structure").GetComponent("StructureData") as StructureData;
																			string stru_type = ((string) (nearstru.structure_type));
																			if (stru_type == string.Empty)
																			{
																			}
																			else
																			{
																				if (stru_type == "town")
																				{
																					List neigh = GetAdjacentCoords(new int[] {    hero_x,    hero_y});
																					foreach ( object n  in    neigh )
																					{
																						System.Collections.IEnumerator pair = Boo.Lang.Runtime.RuntimeServices.GetEnumerable(n).GetEnumerator();
																						object act_x = Boo.Lang.Runtime.RuntimeServices.MoveNext(pair);
																						object act_y = Boo.Lang.Runtime.RuntimeServices.MoveNext(pair);
																						TileData newland = ((TileData) (lands[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(act_x), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(act_y)]));
																						if (newland.harmony < 4 && UnityEngine.Random.Range(0, 99) < TOWN_HEAL_CHANCE)
																						{
																							newland.ChangeHarmony(- 1);
																						}
																					}
																					if (UnityEngine.Random.Range(0, 99) < TOWN_DREAMS_CHANCE)
																					{
																						Fox_stats.ChangeDreams(1);
																					}
																				}
																			}
																		}
																	}
																}
																//Could be more efficient, by awarding points as the fox walks to different cells, but it'd be harder to program. Instead, walking- and town-healing will change harm, and then after those are done, iterate over all cells to see how many are healthy.
																Fox_stats.score = CountExistingLands();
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
				}
			}
		}
		// A fresh list replaces the old one. Messages added after this point, such as OnGUI button
		// clicks, wait for the next Update.
		messages = new Boo.Lang.List();
	}
	
	
	/// <summary>
	/// Returns the in-bounds neighbours as int[2] items, in the order x - 1, x + 1, y - 1, y + 1.
	/// Example: (0, 0) gives only [1, 0] and [0, 1], while an interior cell gives four. Reusing x
	/// and y inside the loop does not change the candidates, because all four were built before the
	/// loop starts.
	/// </summary>
	public virtual Boo.Lang.List GetAdjacentCoords(int[] coords)
	{
		int x = ((int) (coords[0]));
		int y = ((int) (coords[1]));
		List adjacent = new List();
		foreach ( System.Int32[] o  in new System.Int32[][] { new    int[] {    x - 1,    y}, new    int[] {    x + 1,    y}, new    int[] {    x,    y - 1}, new    int[] {    x,    y + 1}} )
		{
			x = o[0];
			y = o[1];
			if (x > - 1 && y > - 1 && x < WORLD_SIZE && y < WORLD_SIZE)
			{
				adjacent.Add(new System.Int32[] {    x,    y});
			}
		}
		return adjacent;
	}
	
	
	/// <summary>
	/// Keeps the hero's logical coords and on-screen position in step, at depth FOX_DRAW_Z. PlaceAt
	/// does the same for a Creature.
	/// </summary>
	public virtual void  PlaceHeroAt(Hero c, int[] coords)
	{
		c.SetCoords(coords);
		c.transform.position = GetWorldCoords(coords);
	}
	
	
	public virtual void  PlaceAt(Creature c, int[] coords)
	{
		c.SetCoords(coords);
		c.transform.position = GetWorldCoords(coords);
	}
	
	
	/// <summary>
	/// Does nothing while MAX_ENEMIES_AT_ONCE (4) or more objects are tagged Foe. Up to 20 random
	/// tries look for a tile at harmony 3, and Range(0, WORLD_SIZE - 1) yields 0 to 11, so row and
	/// column 12 are never chosen. If every try fails, the foe still spawns at the last cell
	/// rolled.
	/// </summary>
	public virtual void  SpawnEnemy()
	{
		if (((GameObject[]) (GameObject.FindGameObjectsWithTag("Foe"))).Length < this.MAX_ENEMIES_AT_ONCE)
		{
			System.Int32 attempts = 20;
			bool found = false;
			int x = default(int);
			int y = default(int);
			while (attempts > 0 && ! found)
			{
				x = UnityEngine.Random.Range(0, WORLD_SIZE - 1);
				y = UnityEngine.Random.Range(0, WORLD_SIZE - 1);
				if (lands[x, y].harmony == 3)
				{
					found = true;
				}
				else
				{
					attempts--;
				}
			}
			// The new foe gets its coords set directly and a world position at z 1, rather than
			// going through PlaceAt.
			GameObject teng = (GameObject) GameObject.Instantiate(this.Creature, new Vector3((float) (x * this.TILE_SIZE), (float) (y * this.TILE_SIZE), 1f), Quaternion.identity);
			SpriteRenderer spriteRend = teng.GetComponent("SpriteRenderer") as SpriteRenderer;
			spriteRend.sprite = ((Sprite) (this.gate));
			teng.name = "Tengu";
			Creature foe_stats = teng.GetComponent("Creature") as Creature;
			foe_stats.coords = new int[] {    x,    y};
			foe_stats.animator.SetInteger("direction", 3);
		}
	}
	
	
	/// <summary>
	/// One foe's turn. With dice under 50 (50 of 99 values) it raises its tile's harmony by 1. If
	/// that leaves the tile at 4, it spawns fx_evil, then with dice under 70 tries up to 8
	/// neighbours picked at random with repetition, moving to the first one below 4. If it skipped
	/// the move roll or found no open neighbour, it dies with Die(false). Otherwise it stays put.
	/// </summary>
	public virtual void  FoeAct(UnityEngine.GameObject foe)
	{
		Creature foe_stats = foe.GetComponent("Creature") as Creature;
		int x = ((int) (foe_stats.coords[0]));
		int y = ((int) (foe_stats.coords[1]));
		TileData land = ((TileData) (lands[x,y]));
		if (UnityEngine.Random.Range(0, 99) < 50)
		{
			land.ChangeHarmony(1);
			if (land.harmony == 4)
			{
				// Create many sparks
				GameObject land_object = land.gameObject;
				UnityEngine.Object.Instantiate(fx_evil, land_object.transform.position + new Vector3(0f, 0f, -0.5f), land_object.transform.rotation);
				//Move to a random open tile nearby
				if (UnityEngine.Random.Range(0, 99) < 70)
				{
					List neighborhood = GetAdjacentCoords(foe_stats.coords);
					foreach ( var  attempt  in    Boo.Lang.Builtins.range(8) )
					{
						// neighborhood has at least two entries on this grid, so the random index
						// range is never empty.
						object rando = neighborhood[UnityEngine.Random.Range(0, neighborhood.Count)];
						System.Collections.IEnumerator pair = Boo.Lang.Runtime.RuntimeServices.GetEnumerable(rando).GetEnumerator();
						x = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.MoveNext(pair));
						y = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.MoveNext(pair));
						TileData target_land = ((TileData) (lands[x,y]));
						if (target_land.harmony < 4)
						{
							PlaceAt(foe_stats, new int[] {    x,    y});
							//Only move once
							return;
						}
					}
				}
				foe_stats.Die(false);
			}
		}
	}
	
	
	/// <summary>
	/// True only for a cell inside the grid whose harmony is below 4. Example: (13, 5) fails x &lt;
	/// WORLD_SIZE, and (-1, 0) is false from the first assignment and stays false through every
	/// later if.
	/// </summary>
	public virtual bool CheckMove(int[] coords)
	{
		int x = coords[0];
		int y = coords[1];
		bool result = x > - 1;
		if (x > - 1)
		{
			result = y > - 1;
		}
		if (result)
		{
			result = x < WORLD_SIZE;
		}
		if (result)
		{
			result = y < WORLD_SIZE;
		}
		if (result)
		{
			result = lands[x,y].harmony < 4;
		}
		return result;
	}
	
	
	/// <summary>
	/// Only sets TileData.structure. Unlike PlaceStructure, it changes no sprite, land name or
	/// child StructureData.
	/// </summary>
	public virtual void  CreateStructure(string structure, int[] coords)
	{
		int c_x = ((int) (coords[0]));
		int c_y = ((int) (coords[1]));
		lands[c_x,c_y].structure = ((string) (structure));
	}
	
	
	/// <summary>
	/// Draws the HUD from the hero and the tile it stands on at each GUI event. A spell button is
	/// drawn only while dreams cover its cost, and a click queues the same message as keys 1 to 3.
	/// </summary>
	public virtual void  OnGUI()
	{
		GUI.skin = ((GUISkin) (tsc.skin));
		// Fox's last-standing tile
		int cx = ((int) (Fox_stats.coords[0]));
		int cy = ((int) (Fox_stats.coords[1]));
		TileData contact = ((TileData) (lands[cx, cy]));
		string name_ = ((string) (contact.land_name));
		System.Int32 dreams = ((int) (Fox_stats.dreams));
		GUI.Box(new Rect(0.0F, 0.0F, 250.0F, 100.0F), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Health: ", Fox_stats.health), "/"), Fox_stats.health_max));
		GUI.Box(new Rect(0.0F, 100.0F, 250.0F, 100.0F), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(name_, " ("), contact.terrain), ")\nDamage: "), ((string) (contact.harmony.ToString()))));
		GUI.Box(new Rect(0.0F, 200.0F, 250.0F, 70.0F), Boo.Lang.Runtime.RuntimeServices.op_Addition("Score: ", Fox_stats.score));
		GUI.Box(new Rect(0.0F, 270.0F, 250.0F, 70.0F), Boo.Lang.Runtime.RuntimeServices.op_Addition("Dreams: ", dreams));
		if (GUI.Button(new Rect(5.0F, 500.0F, 90.0F, 50.0F), "Reset"))
		{
			// Reloading the World scene runs Start again and builds a new random map.
			UnityEngine.Application.LoadLevel("World");
		}
		if (GUI.Button(new Rect(5.0F, 550.0F, 90.0F, 50.0F), "Instructions"))
		{
			// Opens the instructions screen, which the Pause key then leaves through the unpause
			// message.
			state_paused = true;
			which_pause_state = "instructions";
		}
		if (dreams >= this.SPELL_COSTS[0] && GUI.Button(new Rect(5.0F, 350.0F, 200.0F, 50.0F), new GUIContent(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("1: Fireball (", this.SPELL_COSTS[0]), ")"), ICON_SPELL1)))
		{
			messages.Add("spell1");
		}
		if (dreams >= this.SPELL_COSTS[1] && GUI.Button(new Rect(5.0F, 400.0F, 200.0F, 50.0F), new GUIContent(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("2: Banish All (", this.SPELL_COSTS[1]), ")"), ICON_SPELL2)))
		{
			messages.Add("spell2");
		}
		if (dreams >= this.SPELL_COSTS[2] && GUI.Button(new Rect(5.0F, 450.0F, 200.0F, 50.0F), new GUIContent(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("3: Iron-Walled World (", this.SPELL_COSTS[2]), ")"), ICON_SPELL3)))
		{
			messages.Add("spell3");
		}
		// Pause screen
		if (state_paused)
		{
			if (which_pause_state == "regular pause")
			{
				GUI.Box(new Rect(400.0F, 250.0F, 300.0F, 100.0F), "Paused");
			}
			// This chain shows the game over text, then the win text, and otherwise INSTRUCTIONS,
			// for any other paused state, including "instructions" and "regular pause".
			if (which_pause_state == "game over")
			{
				GUI.Box(new Rect(400.0F, 250.0F, 300.0F, 100.0F), "This world's fate is sealed...\n ~ Game Over ~");
			}
			else
			{
				if (which_pause_state == "win")
				{
					GUI.Box(new Rect(250.0F, 200.0F, 550.0F, 250.0F), "This world has been saved from the endless demon invasion. Its people can now live in peace! But there are still frontiers, calling to you to expand and explore once more... YOU WIN, for now!");
				}
				else
				{
					GUI.Box(new Rect(250.0F, 50.0F, 550.0F, 500.0F), INSTRUCTIONS);
				}
			}
		}
	}
}
