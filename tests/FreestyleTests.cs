using System;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>
/// Freestyle, played from the main menu into the Bedroom (Levels.Bedroom) with the
/// account service signed in.
/// </summary>
public class FreestyleTests : GameTest
{
	// Centres on the 1024x768 screen: the HUD's bottom corners (freestyle / back, confirm / submit),
	// the dress-up arrows (and the room's spin buttons at the same places), the mirror menu's hair, eyes and skin buttons.
	static readonly Vector2 Back = new Vector2(76, 702), Submit = new Vector2(947, 702), Left = new Vector2(70, 384),
		Right = new Vector2(954, 384), Hair = new Vector2(403, 708), Eyes = new Vector2(512, 708), Skin = new Vector2(620, 708);

	static CarouselFacade Carousel { get { return Facades<CarouselFacade>.Instance; } }

	/// <summary>What the girl in the room wears.</summary>
	static AvatarItem Worn { get { return GameObject.Find("Girl").GetComponent<GameItem_Girl>().avatar; } }

	static string Highlighted { get { return Carousel.currentHighlightedItem().getId(); } }

	/// <summary>The dress-up colour bar's button i (0-9), the bar centred at the bottom.</summary>
	static Vector2 Colour(int i)
	{
		return new Vector2(Screen.width / 2 - 189 + 11.5f + (i % 5) * 72 + 34, Screen.height - 120 + (i < 5 ? 10 : 56) + 20);
	}

	/// <summary>Boots to the main menu with that balance and presses the freestyle button.</summary>
	void PlayFreestyle(int balance)
	{
		StartService(true, balance);
		BootWithService(Levels.Build);
		Assert.True(GameSetup.RunUntilMainScreen());
		Press(Back, 120);
		Assert.True(Showing("bedroomScreen"));
		Assert.Equal("freestyle", Scene.GameMode);
		Assert.Equal(balance, Scene.Score);
	}

	[Fact]
	public void FreestyleDressesBuysTakesThePictureAndSaves()
	{
		PlayFreestyle(150);

		// The top's carousel: the worn top01 is owned, top03 is locked, top02 costs 50.
		Press(Spot("itemTop"), 90);
		Assert.True(Showing("dressUpScreen"));
		Assert.Equal("top01", Highlighted);
		Press(Right, 60);
		Assert.Equal("top03", Highlighted);
		// An arrow key steps once a press, however long it is held.
		Engine.PressKey(KeyCode.LeftArrow, 30);
		Frames(60);
		Assert.Equal("top01", Highlighted);
		Engine.PressKey(KeyCode.RightArrow);
		Frames(60);
		Assert.Equal("top03", Highlighted);
		Press(Submit, 30);
		Assert.True(Showing("dressUpScreen"));
		Assert.Equal(150, Scene.Score);
		Press(Left, 60);
		Press(Left, 60);
		Assert.Equal("top02", Highlighted);
		Press(Colour(3), 30);
		Assert.Equal(Carousel.CurrentPalette.getColor(3), Worn.Top.Color);
		Assert.Equal(Worn.Top.Color, GameObject.Find("Girl").transform.Find("T_02").GetComponent<Renderer>().material.GetColor("_ClothingColor"));
		Press(Submit, 30);
		Assert.True(Showing("bedroomScreen"));
		Assert.Equal(100, Scene.Score);
		Assert.Equal(100, LegoAPI.Instance.currentBalance);
		Assert.Equal("T_02", Scene.SavedPlayer.Top.mesh.name);

		Press(Spot("itemBottom"), 90);
		Press(Submit, 30);

		// The hair place shows the mirror options; a piece tried on is given back, one confirmed
		// returns to them, as eyes and skin do.
		Press(Spot("itemHair"), 90);
		Assert.True(Showing("bedroomScreen"));
		Assert.True(Scene.IsMirrorMode);
		Press(Hair, 60);
		Press(Left, 60);
		Assert.Equal("H_02", Worn.Hair.mesh.name);
		Press(Back, 30);
		Assert.Equal("H_01", Worn.Hair.mesh.name);
		Press(Hair, 60);
		Press(Colour(6), 30);
		Press(Submit, 30);
		Assert.True(Showing("bedroomScreen"));
		Assert.True(Scene.IsMirrorMode);
		Press(Eyes, 30);
		Press(Colour(5), 30);
		Press(Submit, 30);
		Press(Skin, 30);
		Press(Colour(7), 30);
		Press(Submit, 30);
		Press(Back, 30);

		// The room takes clicks again.
		Press(Spot("itemShoes"), 90);
		Press(Submit, 30);
		AvatarItem saved = Scene.SavedPlayer;
		Assert.Equal(Carousel.ColorPalettes[0].getColor(6), saved.Hair.Color);
		Assert.Equal(Carousel.EyePalette.getColor(5), saved.faceColors[0]);
		Assert.Equal(Carousel.SkinPalette.getColor(7), saved.skinColor);

		// The girl: the spin view turns her by key and by its buttons; Back returns to the room,
		// whose Submit (every item was chosen) takes the picture and whose items take clicks.
		Press(Spot("Girl"), 30);
		Assert.False(Scene.IsMirrorMode);
		Transform girl = GameObject.Find("Girl").transform;
		float facing = girl.eulerAngles.y;
		Engine.PressKey(KeyCode.LeftArrow);
		Frames(1);
		Assert.True(girl.eulerAngles.y > facing);
		facing = girl.eulerAngles.y;
		Press(Right, 1);
		Assert.True(girl.eulerAngles.y < facing);
		Press(Back, 30);
		Assert.True(Showing("bedroomScreen"));
		Press(Submit, 30);
		Assert.Equal("++++++  SUCCESS AVATAR IMAGE SAVE", Scene.loggedInState);
		Assert.NotEmpty(Convert.FromBase64String(Scene.SavedPlayer.avatarImage));
		Press(Spot("itemTop"), 90);
		Assert.True(Showing("dressUpScreen"));
		Press(Back, 30);

		Press(Back, 120);
		Assert.Equal("FrontGarden", Application.loadedLevelName);
		Assert.True(Showing("mainScreen"));
		LegoAPI.Instance.LoadGame(true, null, null);
		LegoAPI.Instance.LoadGame(false, null, null);
		Frames(1);
		Assert.Contains("meshTop02", LegoAPI.Instance.xmlStringLoaded);
		Assert.Contains("<tops>top01,top02</tops>", LegoAPI.Instance.xmlStringGameLoaded);
	}

	[Fact]
	public void APieceDearerThanTheScoreIsNotBoughtAndBackPutsTheSavedOneOn()
	{
		PlayFreestyle(40);
		Press(Spot("itemTop"), 90);
		Press(Left, 60);
		Press(Colour(7), 30);
		Assert.Equal("T_02", Worn.Top.mesh.name);
		Assert.Equal(Carousel.CurrentPalette.getColor(7), Worn.Top.Color);

		Press(Submit, 30);
		Assert.True(Showing("dressUpScreen"));
		Assert.False(Carousel.currentHighlightedItem().IsOwned);
		Assert.Equal(40, Scene.Score);
		Assert.Equal(40, LegoAPI.Instance.currentBalance);

		Press(Back, 30);
		Assert.True(Showing("bedroomScreen"));
		Assert.Equal("T_01", Worn.Top.mesh.name);
		Assert.Equal(new Color(1, 1, 1), Worn.Top.Color);
	}
}
