// The scene "World", built in code as the Unity editor's scene would hold it, with blank placeholder art whose
// names draw as distinct letters: terrain in lower case (desert as 's', sand), Gate 'G', Village (town) 'V',
// Fox 'F', Tengu 'T', fireball '*'.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class World
{
	static readonly Dictionary<string, UnityEngine.Object> art = new Dictionary<string, UnityEngine.Object>();

	public static void Build()
	{
		GameObject holder = new GameObject("ConstantsHolder");
		Placeholders(holder.AddComponent<TilesetConstants>());

		GameObject fox = new GameObject("Fox") { tag = "Player" };
		fox.AddComponent<SpriteRenderer>().sprite = Art<Sprite>("Fox");
		fox.AddComponent<Animator>();
		fox.AddComponent<AudioSource>().clip = Art<AudioClip>("sound_heal");
		Hero hero = fox.AddComponent<Hero>();
		Placeholders(hero);

		Placeholders(new GameObject("LifeMeter").AddComponent<LifeMeter>());

		GameObject map = new GameObject("TileMap");
		AudioSource music = map.AddComponent<AudioSource>();
		TileMap tileMap = map.AddComponent<TileMap>();
		Placeholders(tileMap);
		tileMap.gate = Art<Sprite>("Tengu");
		music.clip = tileMap.music_main;
		music.Play();

		tileMap.Tile = Prefab("Tile");
		tileMap.Tile.AddComponent<SpriteRenderer>();
		tileMap.Tile.AddComponent<TileData>();
		GameObject structure = new GameObject("Structure");
		structure.transform.parent = tileMap.Tile.transform;
		structure.transform.position = new Vector3(0f, 0f, -0.1f);
		structure.AddComponent<SpriteRenderer>();
		structure.AddComponent<StructureData>();

		tileMap.Creature = Prefab("Creature");
		tileMap.Creature.tag = "Foe";
		tileMap.Creature.AddComponent<SpriteRenderer>();
		tileMap.Creature.AddComponent<Animator>();
		tileMap.Creature.AddComponent<Collider2D>();
		Creature creature = tileMap.Creature.AddComponent<Creature>();
		creature.fx_die = Effect("fx_die");
		creature.fx_silent_vanish = Effect("fx_silent_vanish");

		hero.fx_fireball = Prefab("Fireball");
		hero.fx_fireball.AddComponent<SpriteRenderer>().sprite = Art<Sprite>("*fireball");
		hero.fx_fireball.AddComponent<Rigidbody2D>();
		hero.fx_fireball.AddComponent<Collider2D>();
		hero.fx_fireball.AddComponent<SpellHit>();
		hero.fx_fireball.AddComponent<Die>();
		hero.fx_heal = tileMap.fx_heal = Effect("fx_heal");
		tileMap.fx_evil = Effect("fx_evil");
		tileMap.fx_good = Effect("fx_good");
		tileMap.fx_seal = Effect("fx_seal");
	}

	// Every unset Sprite, Texture, AudioClip and GUISkin field gets the placeholder named after it.
	static void Placeholders(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields())
			if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(GameObject) && f.GetValue(c) == null)
				f.SetValue(c, Art(f.FieldType, f.Name.StartsWith("desert") ? "sand" + f.Name.Substring(6)
					: f.Name == "gate" ? "Gate" : f.Name == "town" ? "Village" : f.Name));
	}

	static T Art<T>(string name) where T : UnityEngine.Object => (T) Art(typeof(T), name);

	static UnityEngine.Object Art(Type type, string name)
	{
		if (!art.TryGetValue(name, out UnityEngine.Object asset))
		{
			asset = art[name] = (UnityEngine.Object) Activator.CreateInstance(type);
			asset.name = name;
		}
		return asset;
	}

	// A prefab: made inactive before its components are added, so it stays out of the scene.
	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	static GameObject Effect(string name)
	{
		GameObject effect = Prefab(name);
		effect.AddComponent<Die>();
		return effect;
	}
}
