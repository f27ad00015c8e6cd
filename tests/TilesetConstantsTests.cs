using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene for the whole process, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TilesetConstantsTests
{
	[Fact]
	public void LooksSpritesUpByTerrainAndStructureName()
	{
		TilesetConstants tsc = null;
		Engine.RegisterLevel("Constants", () => tsc = new GameObject("ConstantsHolder").AddComponent<TilesetConstants>());
		Engine.LoadLevel("Constants");
		tsc.water = new Sprite { name = "water" };
		tsc.town = new Sprite { name = "Town" };
		Engine.Frame(0.1f);
		Assert.Same(tsc.water, tsc.GetTile("water"));
		Assert.Same(tsc.town, tsc.GetStructure("town"));
		Assert.Null(tsc.GetTile("lava"));
	}
}
