/*
 * Each test builds the World scene with seed 7 through Play, drives it by frames of keys, clicks
 * or waits, and then checks the game's fields, the text screen from Engine.Draw, the boxes and
 * buttons OnGUI drew in the last frame, or the console text that Play.Output gathers. The fixed
 * seed lets the tests name exact places, such as the fox at 6, 6 and the Gate at 7, 7. Play.World
 * reloads the one shared scene at the start of each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each job of the game, through the World scene.
public class JobTests
{
	[Fact]
	public void WorldStartsWithTheFoxTheGateTownsAndHud()
	{
		Play.World(7);
		TileData[,] lands = Play.Lands;
		Assert.Equal(new[] { 6, 6 }, Play.Fox.coords);
		Assert.Equal("Gateless Gate", lands[7, 7].land_name);
		Assert.Equal("gate", lands[7, 7].transform.Find("Structure").GetComponent<StructureData>().structure_type);
		Assert.Equal(3, lands.Cast<TileData>().Count(l => l.structure == "town"));
		// Harmony counts damage from 0 to 4: the Gate starts undamaged and the corner fully
		// damaged.
		Assert.Equal(0, lands[7, 7].harmony);
		Assert.Equal(4, lands[0, 0].harmony);
		Assert.True(lands.Cast<TileData>().Select(l => l.terrain).Distinct().Count() > 1);
		// Draw lists rows from y = 12 down, so world row y is text row 12 - y: the fox at y = 6 is
		// row 6, column 6, and the Gate at 7, 7 is row 5, column 7.
		string[] rows = Engine.Draw(0, 0, 12, 12).Split('\n');
		Assert.Equal('F', rows[12 - 6][6]);
		Assert.Equal('G', rows[12 - 7][7]);
		Assert.Equal("Health: 3/4", Engine.Boxes[0]);
	}

	[Fact]
	public void ArrowKeysMoveTheFoxAndTurnIt()
	{
		Play.World(7);
		// The two tiles on the fox's path, 6, 7 and then 7, 7, are healed first so that they exist
		// to step onto.
		Play.Heal(6, 7);
		Play.Heal(7, 7);
		Play.Keys("up");
		Play.Keys("right");
		Assert.Equal(new[] { 7, 7 }, Play.Fox.coords);
		Assert.Equal(7f, Play.Fox.transform.position.x);
		Assert.Equal(0, Play.Fox.animator.GetInteger("direction"));
		Play.Keys("down");
		Assert.Equal(3, Play.Fox.animator.GetInteger("direction"));
	}

	[Fact]
	public void HeroTurnHealsTheLandThenItsNeighboursAndKillsTengu()
	{
		Play.World(7);
		TileData under = Play.Lands[6, 6];
		under.ChangeHarmony(1);
		TileData neighbour = Play.Lands[5, 6];
		// Any start plus 4 clamps to 4, so the neighbour is fully damaged whatever the map gave
		// it.
		neighbour.ChangeHarmony(4);
		Creature tengu = Play.Tengu(6, 6);
		// Six frames, 0.6 s, must heal only the fox's own land and kill the Tengu there; the
		// neighbour drops from 4 to 3 only in the next six.
		Play.Wait(6);
		Assert.Equal(0, under.harmony);
		Assert.Equal(4, neighbour.harmony);
		// Assert.False on a Unity object passes once it is destroyed, since its bool conversion is
		// then false.
		Assert.False(tengu);
		Play.Wait(6);
		Assert.Equal(3, neighbour.harmony);
	}

	[Fact]
	public void FoxAtNoHealthEndsTheGame()
	{
		TileMap map = Play.World(7);
		// The captured text covers the whole loss, where sounds and music appear as lines such as
		// "plays music_lose".
		string output = Play.Output(Play.LoseTheFox);
		Assert.True(map.state_paused);
		Assert.Equal("game over", map.which_pause_state);
		Assert.Null(GameObject.Find("Fox"));
		Assert.Contains("plays music_lose", output);
		Assert.Contains("This world's fate is sealed...\n ~ Game Over ~", Engine.Boxes);
	}

	[Fact]
	public void EnemyTurnHarmsLandAndTenguLeaveWhenItIsGone()
	{
		Play.World(7);
		TileData land = Play.Heal(3, 6);
		// Healed to 0, then set to 3, one short of the 4 that the loop waits for over at most 200
		// frames, 20 s.
		land.ChangeHarmony(3);
		Creature tengu = Play.Tengu(3, 6);
		for (int i = 0; i < 200 && land.harmony < 4; i++)
			Play.Wait(1);
		Assert.Equal(4, land.harmony);
		// By then the Tengu must be destroyed or standing on some other land.
		Assert.True(!tengu || !tengu.coords.SequenceEqual(new[] { 3, 6 }));
		Play.Wait(100);
		GameObject[] foes = GameObject.FindGameObjectsWithTag("Foe");
		Assert.InRange(foes.Length, 1, 4);
	}

	[Fact]
	public void FireballKillsTheTenguItReaches()
	{
		Play.World(7);
		// The Tengu's land at 8, 6, two steps right of the fox, is healed first.
		Play.Heal(8, 6);
		Creature tengu = Play.Tengu(8, 6);
		int dreams = Play.Fox.dreams;
		string output = Play.Output(() =>
		{
			Play.Keys("f");
			// One frame with f and three more, 0.4 s in all, must carry the fireball to 8, 6.
			Play.Wait(3);
		});
		Assert.Contains("Hit!", output);
		Assert.False(tengu);
		Assert.True(Play.Fox.dreams > dreams);
		// The death effect's copy is found under its prefab name followed by (Clone).
		Assert.NotNull(GameObject.Find("fx_die(Clone)"));
	}

	[Fact]
	public void BanishAllMakesEveryTenguVanish()
	{
		Play.World(7);
		Creature[] tengu = { Play.Tengu(2, 6), Play.Tengu(9, 6) };
		Play.Fox.ChangeDreams(30);
		Play.Click("2");
		Play.Wait(1);
		// Both Tengu, at 2, 6 and 9, 6, must be gone one frame after the click.
		Assert.All(tengu, t => Assert.False(t));
		Assert.InRange(Play.Fox.dreams, 5, 8);
		Assert.NotNull(GameObject.Find("fx_silent_vanish(Clone)"));
	}

	[Fact]
	public void IronWalledWorldInTheFourCornersThenAtTheGateWins()
	{
		TileMap map = Play.World(7);
		// Read by reflection before the four seals; together the seals must raise it by exactly
		// 12.
		int spawnChance = Play.Field<int>(map, "ENEMY_SPAWN_CHANCE");
		foreach (int[] corner in new[] { new[] { 0, 0 }, new[] { 0, 12 }, new[] { 12, 0 }, new[] { 12, 12 } })
		{
			// Each corner is healed so it exists, and the fox is put on it with 4 more dreams, the
			// cost shown on the spell's button.
			TileData land = Play.Heal(corner[0], corner[1]);
			map.PlaceHeroAt(Play.Fox, corner);
			Play.Fox.ChangeDreams(4);
			int dreams = Play.Fox.dreams;
			Play.Keys("3");
			Assert.Equal("seal", land.structure);
			Assert.True(Play.Fox.dreams < dreams);
		}
		Assert.Equal(spawnChance + 12, Play.Field<int>(map, "ENEMY_SPAWN_CHANCE"));
		// With all four corners sealed, the same spell at the Gate ends the game with a win.
		map.PlaceHeroAt(Play.Fox, new[] { 7, 7 });
		Play.Fox.ChangeDreams(4);
		string output = Play.Output(() => Play.Keys("3"));
		Assert.Equal("win", map.which_pause_state);
		Assert.Contains("plays music_win", output);
		Assert.Contains(Engine.Boxes, b => b.Contains("YOU WIN"));
	}

	[Fact]
	public void PauseKeyPausesAndUnpausesAndInstructionsShow()
	{
		TileMap map = Play.World(7);
		string output = Play.Output(() => Play.Keys("pause"));
		Assert.True(map.state_paused);
		Assert.Contains("Paused", Engine.Boxes);
		Assert.Contains("stops music_main", output);
		// A second pause frame unpauses; clicking Instructions then pauses again with the
		// instructions as the last box.
		Play.Keys("pause");
		Assert.False(map.state_paused);
		Play.Click("Instructions");
		Assert.True(map.state_paused);
		Assert.StartsWith("~ Spirit of the Fox ~", Engine.Boxes.Last());
	}

	[Fact]
	public void HudShowsTheFoxAndItsLandAndOnlyAffordableSpells()
	{
		Play.World(7);
		Play.Wait(6);
		Hero fox = Play.Fox;
		// Each land adds 4 minus its damage: a land at 0 adds 4, one at 4 adds nothing.
		int score = Play.Lands.Cast<TileData>().Sum(l => 4 - l.harmony);
		Assert.Equal(new[] { "Health: 3/4", "Wildlands (forest)\nDamage: 0", "Score: " + score, "Dreams: " + fox.dreams }, Engine.Boxes);
		// Dreams clamp at 0, so no spell button shows; at 10 dreams Fireball (10) and Iron-Walled
		// World (4) show, but spell 2 does not.
		fox.ChangeDreams(-99);
		Play.Wait(1);
		Assert.Equal(new[] { "Reset", "Instructions" }, Engine.Buttons);
		fox.ChangeDreams(10);
		Play.Wait(1);
		Assert.Equal(new[] { "Reset", "Instructions", "1: Fireball (10)", "3: Iron-Walled World (4)" }, Engine.Buttons);
	}

	[Fact]
	public void ResetLoadsTheWorldAnew()
	{
		TileMap map = Play.World(7);
		Play.Keys("up");
		// The level loads at the end of the click's own frame, so the old map is already
		// destroyed; Start of the new objects runs only in the next frame.
		Play.Click("Reset");
		Assert.False(map);
		Play.Wait(1);
		Assert.True(Play.Map);
		Assert.Equal(new[] { 6, 6 }, Play.Fox.coords);
	}

	[Fact]
	public void ChangeHarmonyShowsTheSpriteForTerrainAndDamage()
	{
		Play.World(7);
		TileData land = Play.Lands[7, 7];
		SpriteRenderer tile = land.GetComponent<SpriteRenderer>();
		SpriteRenderer structure = land.transform.Find("Structure").GetComponent<SpriteRenderer>();
		// From damage 0: +2 shows forest2, +2 more reaches 4 and hides tile and structure, -1
		// gives 3 with forest3 and both renderers shown again.
		land.ChangeHarmony(2);
		Assert.Same(Play.Constants.forest2, tile.sprite);
		land.ChangeHarmony(2);
		Assert.False(tile.enabled);
		Assert.False(structure.enabled);
		land.ChangeHarmony(-1);
		Assert.Same(Play.Constants.forest3, tile.sprite);
		Assert.True(tile.enabled && structure.enabled);
	}

	[Fact]
	public void HeroAndCreatureStatsStayInBounds()
	{
		Play.World(7);
		Hero fox = Play.Fox;
		// Health clamps to 0 through 4: from 3, +5 gives 4 and true with the heal sound and
		// effect; -9 gives 0 and false with the low-health sound.
		string healed = Play.Output(() => Assert.True(fox.ChangeHealth(5)));
		Assert.Equal(4, fox.health);
		Assert.Contains("plays sound_heal", healed);
		Assert.NotNull(GameObject.Find("fx_heal(Clone)"));
		string hurt = Play.Output(() => Assert.False(fox.ChangeHealth(-9)));
		Assert.Equal(0, fox.health);
		Assert.Contains("plays sound_lowhealth", hurt);
		fox.ChangeDreams(-5);
		Assert.Equal(0, fox.dreams);
		Creature tengu = Play.Tengu(6, 7);
		// A new Tengu drops from 3 to 2 on -1 and returns false; a killing -9 with false must
		// leave the fox's dreams at 0.
		Assert.True(tengu.ChangeHealth(-1, true) == false && tengu.health == 2);
		Assert.False(tengu.ChangeHealth(-9, false));
		Assert.Equal(0, fox.dreams);
	}

	[Fact]
	public void EffectsVanishAfterThreeSeconds()
	{
		Play.World(7);
		Play.Fox.ChangeHealth(1);
		// Thirty frames are 3.0 s of game time and the effect must still be there; two more, 3.2
		// s, must have removed it.
		Play.Wait(30);
		Assert.NotNull(GameObject.Find("fx_heal(Clone)"));
		Play.Wait(2);
		Assert.Null(GameObject.Find("fx_heal(Clone)"));
	}

	[Fact]
	public void TilesetConstantsLooksSpritesUpByName()
	{
		Play.World(7);
		TilesetConstants tsc = Play.Constants;
		Assert.Same(tsc.water, tsc.GetTile("water"));
		Assert.Same(tsc.town, tsc.GetStructure("town"));
		// A name with no matching sprite gives null.
		Assert.Null(tsc.GetTile("lava"));
	}

	[Fact]
	public void LifeMeterLogsTheFoxsHealthAtStart()
	{
		string output = Play.Output(() => Play.World(7));
		Assert.Contains("3/4", output.Split('\n'));
		LifeMeter meter = GameObject.Find("LifeMeter").GetComponent<LifeMeter>();
		// The meter's table must map health 3 to its sprite field h3.
		Assert.Same(meter.h3, Play.Field<Boo.Lang.Hash>(meter, "meter_health")[3]);
	}
}
