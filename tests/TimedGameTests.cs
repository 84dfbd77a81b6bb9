using System;
using System.Linq;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>
/// The timed game, played from the main menu into the Bedroom (Levels.Bedroom)
/// with the account service signed in and 100 in the account.
/// </summary>
public class TimedGameTests : GameTest
{
	// Centres of the HUD buttons on the 1024x768 screen: bottom right (Play, Begin, confirm,
	// submit), bottom left (back), top left (hint), and the dress-up screen's right arrow.
	static readonly Vector2 Submit = new Vector2(947, 702), Back = new Vector2(76, 702), Hint = new Vector2(73, 77), Right = new Vector2(954, 384);
	static readonly string[] Parts = { "Hair", "Top", "Bottom", "Shoes" };

	static GameItem_Girl Girl(string name) { return GameObject.Find(name).GetComponent<GameItem_Girl>(); }

	/// <summary>The text a button of the compare screen shows.</summary>
	static string Label(string button)
	{
		return Field<ButtonSuperclass>(Facades<ScreenFacade>.Instance["compareScreen"], button).labelText;
	}

	/// <summary>A display flag of the room's screen.</summary>
	static bool Room(string flag)
	{
		return Field<bool>(Facades<ScreenFacade>.Instance["bedroomScreen"], flag);
	}

	/// <summary>Boots to the main menu, presses Play and lets the intro run into the Bedroom.</summary>
	void PlayToCompareScreen()
	{
		StartService(true, 100);
		BootWithService(Levels.Build);
		Assert.True(GameSetup.RunUntilMainScreen());
		Press(Submit, 400);
	}

	/// <summary>Turns the carousel right until the girl wears the friend's piece.</summary>
	static void TurnToFriend(int part)
	{
		for (int turns = 0; turns < 8 && !Girl("Girl").avatar.apparelItems[part].IsEqual(Girl("Girl_Compare").avatar.apparelItems[part]); turns++)
		{
			Press(Right, 60);
		}
	}

	/// <summary>Clicks the part's item in the room, dresses (or not) like the friend, confirms.</summary>
	static void Dress(int part, bool likeFriend)
	{
		Press(Spot("item" + Parts[part]), 120);
		if (likeFriend) TurnToFriend(part);
		Press(Submit, 60);
	}

	[Fact]
	public void DressingLikeTheFriendScoresGoodAndDepositsTheWin()
	{
		PlayToCompareScreen();
		Assert.Equal("Bedroom", Application.loadedLevelName);
		Assert.True(Showing("compareScreen"));
		Assert.Equal("Stephanie", Label("btnStar"));

		Press(Submit, 60);
		Assert.True(Showing("bedroomScreen"));
		Assert.True(Scene.GameTime > 0.9f);

		Press(Spot("itemHair"), 10);
		Assert.True(Girl("Girl").isWalking);
		Frames(110);
		Assert.True(Showing("dressUpScreen"));
		Assert.True(Facades<CarouselFacade>.Instance.isInUse);
		string hair = Girl("Girl").avatar.Hair.saveString();
		Press(Right, 60);
		Assert.NotEqual(hair, Girl("Girl").avatar.Hair.saveString());
		TurnToFriend(0);
		Press(Submit, 60);
		Assert.True(Showing("bedroomScreen"));
		for (int part = 1; part < 4; part++) Dress(part, true);

		Press(Submit, 60);
		Assert.True(Showing("compareScreen"));
		Assert.Equal("Well Done!", Label("btnHeader"));
		Assert.Equal(200, Scene.Score);
		Assert.Equal(200, LegoAPI.Instance.currentBalance);

		// Back in the room the result stays: the score, no timer, hint or Submit; nothing scores again.
		Press(Back, 60);
		Assert.True(Showing("bedroomScreen"));
		Assert.Equal(new[] { true, false, false, false }, new[] { "doDisplayScore", "doDisplayTimer", "doDisplayHint", "doDisplaySubmit" }.Select(Room));
		Press(Submit, 60);
		Assert.True(Showing("bedroomScreen"));
		Assert.Equal(200, LegoAPI.Instance.currentBalance);
	}

	[Fact]
	public void WrongOutfitFailsAndBackSavesAndReturnsToTheMenu()
	{
		PlayToCompareScreen();
		Press(Submit, 60);
		for (int part = 0; part < 4; part++) Dress(part, false);
		Press(Submit, 60);
		Assert.Equal("Bad Luck", Label("btnHeader"));
		Assert.Equal(100, Scene.Score);
		Assert.Contains("failure", Engine.Played);

		Press(Back, 60);
		Assert.True(Showing("bedroomScreen"));
		Press(Back, 200);
		Assert.Equal("FrontGarden", Application.loadedLevelName);
		Assert.True(Showing("mainScreen"));
		string service = "http://127.0.0.1:" + port + "/load?key=";
		Assert.Contains("<avatarName>Default</avatarName>", new WWW(service + "commonSave").text);
		Assert.Contains("<carouselItemsOwned>", new WWW(service + "dressUpSave").text);

		// The next game, with the next friend, offers no submit before the clothes are chosen.
		Press(Submit, 400);
		Assert.Equal("Andrea", Label("btnStar"));
		Press(Submit, 60);
		Press(Submit, 60);
		Assert.True(Showing("bedroomScreen"));

		// Leaving mid-game ends it: no time up comes later on the menu.
		Press(Back, 200);
		Frames(60 * 65);
		Assert.True(Showing("mainScreen"));
		Assert.DoesNotContain("Event: Bedroom.timeUp", Engine.Log);
	}

	[Fact]
	public void HintShowsTheCompareScreenInDoubleTimeAndTimeUpEndsInFail()
	{
		PlayToCompareScreen();
		Press(Submit, 60);
		Press(Spot("itemHair"), 120);
		float begun = Scene.GameTime;
		Press(Hint, 60 * 25);
		Assert.True(Showing("compareScreen"));
		Assert.InRange(Scene.GameTime - begun, 49.5f, 50.5f);

		Press(Back, 60);
		Assert.True(Showing("dressUpScreen"));
		Assert.InRange(Scene.GameTime - begun, 50.5f, 51.5f);
		Press(Submit, 60);
		Assert.True(Showing("bedroomScreen"));
		Assert.DoesNotContain("failure", Engine.Played);

		Frames(60 * 8);
		Assert.Equal("Bad Luck", Label("btnHeader"));
		Assert.Contains("timer_tick", Engine.Played);
		Assert.Contains("failure", Engine.Played);
		Assert.Equal(100, Scene.Score);
	}
}
