/*
 * Each test builds the World scene with seed 7 and checks one rule that the game keeps: refused
 * moves and spells, a game over that pause cannot undo, and the clamp of a land's damage to 0
 * through 4.
 */
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests
{
	[Fact]
	public void MovesOffTheMapOrOntoMissingLandAreRefused()
	{
		TileMap map = Play.World(7);
		// The land at 0, 6 ends at damage 1 and exists, while 1, 6 clamps to 4 and counts as
		// missing, so left leaves the map and right meets missing land.
		Play.Heal(0, 6).ChangeHarmony(1);
		Play.Lands[1, 6].ChangeHarmony(4);
		map.PlaceHeroAt(Play.Fox, new[] { 0, 6 });
		Play.Keys("left");
		Assert.Equal(new[] { 0, 6 }, Play.Fox.coords);
		Play.Keys("right");
		Assert.Equal(new[] { 0, 6 }, Play.Fox.coords);
	}

	[Fact]
	public void SpellsWithoutEnoughDreamsDoNothing()
	{
		TileMap map = Play.World(7);
		Creature tengu = Play.Tengu(8, 6);
		TileData corner = Play.Heal(0, 0);
		map.PlaceHeroAt(Play.Fox, new[] { 0, 0 });
		// Each key is a frame of its own, and with its starting dreams the fox casts none of the
		// three spells.
		Play.Keys("1");
		Play.Keys("2");
		Play.Keys("3");
		Assert.Null(GameObject.Find("Fireball(Clone)"));
		Assert.True(tengu);
		Assert.Null(corner.structure);
	}

	[Fact]
	public void IronWalledWorldDoesNothingAwayFromCornersAndWinsNotWithACornerUnsealed()
	{
		TileMap map = Play.World(7);
		Play.Fox.ChangeDreams(8);
		int dreams = Play.Fox.dreams;
		Play.Keys("3");
		Assert.Null(Play.Lands[6, 6].structure);
		// The >= lets the fox gain dreams in that frame but not spend any.
		Assert.True(Play.Fox.dreams >= dreams);
		foreach (int[] corner in new[] { new[] { 0, 0 }, new[] { 0, 12 }, new[] { 12, 0 } })
			Play.Heal(corner[0], corner[1]).structure = "seal";
		map.PlaceHeroAt(Play.Fox, new[] { 7, 7 });
		Play.Keys("3");
		Assert.False(map.state_paused);
	}

	[Fact]
	public void UnpauseAfterGameOverStaysPaused()
	{
		TileMap map = Play.World(7);
		Play.LoseTheFox();
		Play.Keys("pause");
		Assert.True(map.state_paused);
		Assert.Equal("game over", map.which_pause_state);
	}

	[Fact]
	public void ChangeHarmonyClampsAtZeroAndFour()
	{
		Play.World(7);
		TileData land = Play.Lands[7, 7];
		// From 0, -1 stays at 0 and returns true; +9 stops at 4 and returns false, as does a
		// change of 0.
		Assert.True(land.ChangeHarmony(-1));
		Assert.Equal(0, land.harmony);
		Assert.False(land.ChangeHarmony(9));
		Assert.Equal(4, land.harmony);
		Assert.False(land.ChangeHarmony(0));
	}
}
