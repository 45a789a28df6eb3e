/*
 * Closes the generic igloo bases over int resolution keys and gives them a settable Atlas, so the
 * tests can check how atlas images and buttons take sprites from an atlas. NewAtlas resets
 * StandInEngine and builds an atlas with a single resolution. The sprites themselves arrive
 * asynchronously, so the tests run frames before checking them.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TestAtlasIgloo : AbstractAtlasIgloo<int>
{
}

public class TestImageIgloo : AbstractImageIgloo<TestAtlasIgloo>
{
	public TestAtlasIgloo m_Atlas;

	public override TestAtlasIgloo Atlas { get { return m_Atlas; } set { m_Atlas = value; } }
}

public class TestButtonIgloo : AbstractButtonIgloo<TestAtlasIgloo>
{
	public TestAtlasIgloo m_Atlas;

	public override TestAtlasIgloo Atlas { get { return m_Atlas; } set { m_Atlas = value; } }

	/// <summary>
	/// A new empty list on every read, so the button never has child images to update.
	/// </summary>
	public override List<IImageOverride> ChildrenImages { get { return new List<IImageOverride>(); } }
}

public class IglooTests
{
	// Resolution 0 of the atlas is Resources/Igloo/TestAtlas.json; the resolution config is
	// Resources/Configs/iGloo/Atlas/AtlasIglooConfig.json.
	private static TestAtlasIgloo NewAtlas()
	{
		StandInEngine.Reset();
		TestAtlasIgloo atlas = ScriptableObject.CreateInstance<TestAtlasIgloo>();
		// The resolution and its atlas data go in at index 0 together, which GetAtlasData(0) reads
		// back below.
		atlas.m_Resolutions.Add(0);
		atlas.m_AtlasDatas.Add(new RData("Igloo", "TestAtlas", typeof(AtlasData)));
		return atlas;
	}

	[Fact]
	public void AtlasImageShowsTheSpriteItsAtlasDataNames()
	{
		TestAtlasIgloo atlas = NewAtlas();
		TestImageIgloo image = new GameObject("Image", typeof(RectTransform)).AddComponent<TestImageIgloo>();

		image.ChangeAtlasAndSprite(atlas, "star");
		// The sprite is made asynchronously; up to 5 frames are allowed before it must exist.
		Assert.True(StandInEngine.RunUntil(() => image.Sprite != null, 5));

		Sprite sprite = image.Sprite;
		Assert.Equal("star", sprite.name);
		// Rect, border and texture all come from the atlas data file, so the sprite must share
		// that texture and not carry a copy.
		Assert.Equal(new Rect(10f, 20f, 30f, 40f), sprite.rect);
		Assert.Equal(new Vector4(4f, 0f, 0f, 6f), sprite.border);
		Assert.Same(atlas.GetAtlasData(0).m_Texture, sprite.texture);

		// After switching to "moon" the image has no sprite, and the old Sprite tests false
		// through Unity's bool conversion, which shows it was destroyed.
		image.ChangeSprite("moon");
		Assert.Null(image.sprite);
		Assert.False(sprite);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ButtonTakesItsSwapSpritesFromTheAtlasOnlyWhenSwappingSprites()
	{
		TestAtlasIgloo atlas = NewAtlas();
		TestButtonIgloo tinted = new GameObject("Tinted").AddComponent<TestButtonIgloo>();
		TestButtonIgloo swapped = new GameObject("Swapped").AddComponent<TestButtonIgloo>();
		// Only this button uses SpriteSwap; the other keeps the default transition and must get no
		// sprites at all.
		swapped.transition = Selectable.Transition.SpriteSwap;
		foreach (TestButtonIgloo button in new[] { tinted, swapped })
		{
			button.PressedSpriteName = "star_pressed";
			button.HighlightSpriteName = "star";
			button.SetAtlas(atlas);
		}
		StandInEngine.RunFrames(2);

		Assert.Null(tinted.spriteState.pressedSprite);
		Assert.Equal("star_pressed", swapped.spriteState.pressedSprite.name);
		Assert.Equal("star", swapped.spriteState.highlightedSprite.name);
		// No disabled sprite name was set, so that slot stays empty even on the swapping button.
		Assert.Null(swapped.spriteState.disabledSprite);
		Assert.Empty(StandInEngine.Errors);
	}
}
