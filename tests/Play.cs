using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene for the whole process, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the World scene as a player would: frames of 0.1 s with keys or a click.
static class Play
{
	public static TileMap World(int seed)
	{
		// Seeding before the load gives the same world in every test.
		UnityEngine.Random.InitState(seed);
		Engine.RegisterLevel("World", global::World.Build);
		Engine.LoadLevel("World");
		// One frame lets the scene's objects start.
		Engine.Frame(0.1f);
		return Map;
	}

	public static TileMap Map => GameObject.Find("TileMap").GetComponent<TileMap>();
	public static Hero Fox => GameObject.Find("Fox").GetComponent<Hero>();
	public static TilesetConstants Constants => GameObject.Find("ConstantsHolder").GetComponent<TilesetConstants>();

	public static void Keys(params string[] keys) => Engine.Frame(0.1f, keys);
	public static void Click(string label) => Engine.Frame(0.1f, null, label);

	public static void Wait(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Frame(0.1f);
	}

	// A protected field of the game's, such as TileMap.lands.
	public static T Field<T>(object owner, string name) =>
		(T) owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

	public static TileData[,] Lands => Field<TileData[,]>(Map, "lands");

	// Makes the land at x, y exist with no damage.
	public static TileData Heal(int x, int y)
	{
		TileData land = Lands[x, y];
		// Damage is clamped at 0, so -4 heals any land fully.
		land.ChangeHarmony(-4);
		return land;
	}

	// A new Tengu, put at x, y.
	public static Creature Tengu(int x, int y)
	{
		// The foes from before are kept so that the one SpawnEnemy adds can be picked out.
		GameObject[] before = GameObject.FindGameObjectsWithTag("Foe");
		Map.SpawnEnemy();
		Creature tengu = Array.Find(GameObject.FindGameObjectsWithTag("Foe"), f => Array.IndexOf(before, f) < 0).GetComponent<Creature>();
		Map.PlaceAt(tengu, new[] { x, y });
		return tengu;
	}

	// Tengu come onto the fox's tile, one each hero turn, until one wounds it at 1 health.
	public static void LoseTheFox()
	{
		Fox.health = 1;
		// At most 20 tengu are sent, so a fox that never loses cannot hang the test.
		for (int i = 0; i < 20 && Map.which_pause_state != "game over"; i++)
		{
			Tengu(6, 6);
			Wait(6);
		}
	}

	// What the game prints (Debug lines, sounds) while the action runs.
	public static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// The console is put back even when the action throws, so later tests still print to it.
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
