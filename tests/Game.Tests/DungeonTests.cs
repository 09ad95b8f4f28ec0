using UnityEngine;
using Xunit;

public class DungeonTests : GameTest
{
	[Fact]
	public void DoorRunesShowTheRunesWhoseFilesExist()
	{
		Touch("Rune_1");
		Touch("Rune_3");
		DoorRunes runes = Add<DoorRunes>("Door");
		runes.rune_1_SpriteRendere = Add<SpriteRenderer>("Rune1");
		runes.rune_2_SpriteRendere = Add<SpriteRenderer>("Rune2");
		runes.rune_3_SpriteRendere = Add<SpriteRenderer>("Rune3");
		runes.rune_1_activated_Sprite = new Sprite("rune1_on");
		runes.rune_2_activated_Sprite = new Sprite("rune2_on");
		runes.rune_3_activated_Sprite = new Sprite("rune3_on");

		EngineHost.RunSeconds(0.2f);

		Assert.Equal("rune1_on", runes.rune_1_SpriteRendere.sprite.name);
		Assert.Null(runes.rune_2_SpriteRendere.sprite);
		Assert.Equal("rune3_on", runes.rune_3_SpriteRendere.sprite.name);
		Assert.False(runes.allRunesActiveted);

		runes.rune_2_activated = true;
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("rune2_on", runes.rune_2_SpriteRendere.sprite.name);
		Assert.True(runes.allRunesActiveted);
	}
}
