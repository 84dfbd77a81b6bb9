/*
 * Boots the game against a local account service started with a chosen sign-in state and balance,
 * then drives LegoAPI and the game scene facade through balance reads, saves and loads, deposits
 * and withdrawals. BootToMenu starts the service before the boot and returns only once the main
 * screen shows and sign-in is no longer pending. Service results arrive over later frames, so the
 * tests wait on a visible effect, such as the score or a state string, through FramesUntil.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>LegoAPI's calls against the account service stand-in, through the booted game.</summary>
public class AccountServiceTests : GameTest
{
	static FriendsGameSceneFacade Game
	{
		get { return Facades<FriendsGameSceneFacade>.Instance; }
	}

	/// <summary>Runs frames until done holds; the service answers on its own thread.</summary>
	static void FramesUntil(Func<bool> done)
	{
		// The cap is 600 frames of 1/60 s, ten seconds of game time. The sleep gives the service
		// real time to answer, and the assert below fails the test if the cap is reached first.
		for (int i = 0; i < 600 && !done(); i++)
		{
			Engine.Frame(1f / 60);
			Thread.Sleep(1);
		}
		Assert.True(done());
	}

	void BootToMenu(bool signedIn, int balance)
	{
		StartService(signedIn, balance);
		BootWithService();
		Assert.True(GameSetup.RunUntilMainScreen());
		FramesUntil(() => LegoAPI.Instance.isSignedIn != ESignedIn.PENDING);
		Assert.Same(FacadeManager.Instance.getItem("facades.legoAPI"), LegoAPI.Instance);
	}

	[Theory]
	[InlineData(true, 40)]
	[InlineData(false, 0)]
	public void BootAsksTheServiceAndTheMenuReadsTheBalance(bool signedIn, int score)
	{
		BootToMenu(signedIn, 40);
		Assert.Equal(signedIn, LegoAPI.Instance.IsSignedIn);
		// The menu's load ends in the balance, which the service refuses while no one is signed in.
		Frames(60);
		FramesUntil(() => Game.Score == score);

		LegoAPI.Instance.GetLoginURL(null, null);
		FramesUntil(() => LegoAPI.Instance.loginURL.Length > 0);
		Assert.Equal("http://127.0.0.1:" + port + "/login", LegoAPI.Instance.loginURL);
	}

	[Fact]
	public void SaveThenLoadRestoresTheAvatarAndTheOwnedItems()
	{
		// A locale whose decimal separator is a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// InvariantCulture is read-only, so it is cloned before its separator is changed; the
		// finally block puts the caller's culture back.
		CultureInfo.CurrentCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ",";
		try
		{
			BootToMenu(true, 40);
			FramesUntil(() => Game.Score == 40);
			AvatarItem player = Game.SavedPlayer;
			ApparelItem hair02 = (ApparelItem)FacadeManager.Instance.getItem("facades.gameData.carouselFacade.hairs.slots.hair02");
			player.avatarName = "Mia";
			player.skinColor = new Color(0.5f, 0.25f, 0, 1);
			player.Hair.Color = new Color(0.75f, 0.5f, 0.25f, 1);
			hair02.IsOwned = true;
			Game.saveGame();
			FramesUntil(() => Game.loggedInState == "++++++  SUCCESS GAME SAVE");

			player.avatarName = "changed";
			player.skinColor = Color.white;
			player.Hair.Color = Color.white;
			hair02.IsOwned = false;
			// Clearing the score lets the wait below tell when the load has reached the balance
			// again.
			Game.Score = 0;
			Game.loadGame();
			FramesUntil(() => Game.Score == 40);
			Assert.Equal("Mia", Game.SavedPlayer.avatarName);
			Assert.Equal(new Color(0.5f, 0.25f, 0, 1).ToString(), Game.SavedPlayer.skinColor.ToString());
			Assert.Equal(new Color(0.75f, 0.5f, 0.25f, 1), Game.SavedPlayer.Hair.Color);
			Assert.True(hair02.IsOwned);

			ColorPaletteFacade skin = Facades<CarouselFacade>.Instance.SkinPalette;
			skin.setColor(0, new Color(0.5f, 0.25f, 0, 1));
			Assert.Equal(new Color(0.5f, 0.25f, 0, 1), skin.getColor(0));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		// Game data without the owned items, as a new player's may be: the load goes on to the balance.
		XmlDocument noItems = new XmlDocument();
		noItems.LoadXml("<save/>");
		LegoAPI.Instance.SaveDressUpGame(noItems, null, null);
		Game.Score = 0;
		Game.loadGame();
		FramesUntil(() => Game.Score == 40);
	}

	[Fact]
	public void AWonGameDepositsAndALargerWithdrawalIsRefused()
	{
		BootToMenu(true, 40);
		FramesUntil(() => Game.Score == 40);
		Game.addToScore(25);
		Assert.Equal(65, Game.Score);
		FramesUntil(() => LegoAPI.Instance.currentBalance == 65);

		string answer = null;
		// 100 is more than the 65 held, so the service refuses and the balance stays.
		LegoAPI.Instance.WithdrawCurrency(100, delegate { answer = "withdrawn"; }, delegate { answer = "refused"; });
		FramesUntil(() => answer != null);
		Assert.Equal("refused", answer);
		Assert.Equal(65, LegoAPI.Instance.currentBalance);
		LegoAPI.Instance.WithdrawCurrency(15, delegate { answer = "withdrawn"; }, delegate { answer = "refused"; });
		// The wait is on the balance, 65 - 15 = 50, because answer still holds "refused" from the
		// first call.
		FramesUntil(() => LegoAPI.Instance.currentBalance == 50);
		Assert.Equal("withdrawn", answer);
	}

	[Fact]
	public void ASaveWhileNotSignedInFails()
	{
		BootToMenu(false, 40);
		Game.saveGame();
		FramesUntil(() => Game.loggedInState == "+++++++++++++  FAILED SAVE");
	}
}
