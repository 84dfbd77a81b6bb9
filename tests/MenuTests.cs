/*
 * Plays the garden menu through mouse clicks, typed keys and 1/60 s frames against a local account
 * server. Each test starts the server first, so its port is known, then boots with Levels.Build
 * and runs until the main screen shows. It then clicks fixed HUD points or the projected Spot of a
 * garden object. Results are read from the screens, from Engine.OpenedUrls, Engine.Played and
 * Engine.Log, from owned apparel items, and from what the server's /save and /load routes hold.
 */
using System;
using System.Linq;
using System.Text;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>The menu in the garden played through clicks: the sign-in prompt,
/// the unlock code, the HUD's buttons and the garden's items (Levels.FrontGarden).</summary>
public class MenuTests : GameTest
{
	// Button centres on the 1024x768 screen: each screen's rects plus their groups' offsets.
	static readonly Vector2 play = new Vector2(947, 702), audioButton = new Vector2(991, 23), logo = new Vector2(93, 38),
		unlockCode = new Vector2(73, 77), promptYes = new Vector2(457, 330), promptNo = new Vector2(243, 330),
		codeYes = new Vector2(527, 360), codeNo = new Vector2(163, 360);
	/// <summary>
	/// The URL the tests expect for the logo link and for the sign-in fallback; the assertions
	/// compare against it exactly.
	/// </summary>
	const string logoUrl = "http://localhost/home/";

	static ScreenFacade screens { get { return Facades<ScreenFacade>.Instance; } }

	/// <summary>Boots to the menu with the account service; hostXml is one more config file of the host.</summary>
	void Menu(bool signedIn, int balance = 0, string hostXml = null)
	{
		StartService(signedIn, balance);
		FriendsKickstart kickStart = BootWithService(Levels.Build);
		// The host file is unnamed and is added only when given; Concat keeps the earlier files in
		// order.
		if (hostXml != null) kickStart.xmls = kickStart.xmls.Concat(new[] { new TextAsset(hostXml) }).ToArray();
		Assert.True(GameSetup.RunUntilMainScreen());
	}

	/// <summary>
	/// Unlike Press, this clicks without first moving the mouse there. It then runs 30 frames (half
	/// a second) before the caller checks anything.
	/// </summary>
	static void Click(Vector2 p)
	{
		Engine.Click(p.x, p.y);
		Frames(30);
	}

	/// <summary>
	/// WWW with a body sends a POST. A null error means the server accepted the save under that
	/// key.
	/// </summary>
	void Save(string key, string xml)
	{
		Assert.Null(new WWW("http://127.0.0.1:" + port + "/save?key=" + key, Encoding.UTF8.GetBytes(xml)).error);
	}

	/// <summary>
	/// For example, Item("hairs", "hair03") reads
	/// facades.gameData.carouselFacade.hairs.slots.hair03.
	/// </summary>
	static ApparelItem Item(string part, string id)
	{
		return (ApparelItem)FacadeManager.Instance.getItem("facades.gameData.carouselFacade." + part + ".slots." + id);
	}

	/// <summary>Types into the unlock code screen's field, then presses Yes.</summary>
	static void Enter(string text)
	{
		// One frame lets the typed text reach the field before Yes is pressed.
		Engine.Type(text);
		Frames(1);
		Click(codeYes);
	}

	/// <summary>The unlock code screen's answer, and the localised text it should be.</summary>
	static string Answer() { return Field<ButtonSuperclass>(screens["unlockCodeScreen"], "btnResponseText").labelText; }
	static string Text(string id) { return FacadeManager.Instance.getItem("localisation.unlockCode." + id).Value.String; }

	[Fact]
	public void SignInPromptYesOpensTheLoginUrlAndNoResumesTheChosenGame()
	{
		// Signed out, Play must stop at the sign-in prompt instead of starting the game.
		Menu(false);
		Click(play);
		Assert.True(screens.isShowing("loginConfirmScreen"));
		Click(promptYes);
		// Exactly one URL is opened: the server's /login.
		Assert.Equal(new[] { "http://127.0.0.1:" + port + "/login" }, Engine.OpenedUrls);

		Click(promptNo);
		Assert.True(screens.isShowing("mainScreen"));
		Assert.Contains("game_start", Engine.Played);
		// 150 frames are 2.5 s, long enough for the chosen game to reach its bedroom mode.
		Frames(150);
		Assert.Equal("bedroom", Scene.GameMode);
	}

	[Fact]
	public void SignInPromptOpensTheLogoUrlWhenTheServiceGivesNoLoginUrl()
	{
		Menu(false);
		Click(play);
		// The server is stopped after the prompt shows, so no login URL can be fetched and the
		// logo URL is expected instead.
		server.Stop();
		Click(promptYes);
		Assert.Equal(new[] { logoUrl }, Engine.OpenedUrls);
	}

	[Fact]
	public void UnlockCodeOwnsAndSavesItsItemsThenReturnsToTheMenu()
	{
		Menu(true);
		Click(unlockCode);
		Assert.True(screens.isShowing("unlockCodeScreen"));
		Enter("sparkle");
		Assert.Equal(Text("codeGood"), Answer());
		// The code "sparkle" is expected to own both hair03 and shoes03.
		Assert.True(Item("hairs", "hair03").IsOwned && Item("shoes", "shoes03").IsOwned);

		Click(codeYes);
		Assert.True(screens.isShowing("mainScreen"));
		// A /load of dressUpSave proves the ownership was saved to the server, not only set in
		// memory.
		Assert.Contains("hair03", new WWW("http://127.0.0.1:" + port + "/load?key=dressUpSave").text);
	}

	[Fact]
	public void UnlockCodeTellsEmptyAndWrongCodesFromAUsedOne()
	{
		StartService(true);
		// hair03 is saved as owned before boot, so the game starts with that code's item already
		// owned.
		Save("dressUpSave", "<save><carouselItemsOwned><hairs>hair03</hairs><tops></tops><bottoms></bottoms><shoes></shoes></carouselItemsOwned></save>");
		BootWithService(Levels.Build);
		Assert.True(GameSetup.RunUntilMainScreen());
		Click(unlockCode);
		// Yes with nothing typed counts as an invalid code.
		Click(codeYes);
		Assert.Equal(Text("invalidCode"), Answer());
		Click(codeNo);
		Enter("wrong");
		Assert.Equal(Text("invalidCode"), Answer());
		Click(codeNo);
		// The five backspaces erase "wrong", which the field still holds after No. The capital S
		// still matches, and the answer is expected to be "in use" because hair03 is already
		// owned.
		Enter("\b\b\b\b\bSparkle");
		Assert.Equal(Text("codeInUse"), Answer());

		Click(codeNo);
		// The first No closes the answer and the second leaves the code screen.
		Click(codeNo);
		Assert.True(screens.isShowing("mainScreen"));
	}

	[Fact]
	public void MenuStartsOnTheCameraManagerWithTheHudAndTheSavedGameAndPlaysWithoutPromptWhenSignedIn()
	{
		StartService(true, 250);
		BootWithService(Levels.Build);
		// Waits at most 60 frames for the avatar facade, whose Stephanie avatar supplies the save
		// string.
		for (int i = 0; i < 60 && Facades<AvatarFacade>.Instance == null; i++) Frames(1);
		Assert.False(GameSetup.MainScreenVisible);
		Assert.True(Field<bool>(screens["mainScreen"], "doDisplayLogo"));
		// These saves are written after boot but before the run to the main screen, so the game
		// must read them while starting.
		Save("commonSave", "<save>" + Facades<AvatarFacade>.Instance["Stephanie"].saveString() + "</save>");
		Save("dressUpSave", "<save><carouselItemsOwned><hairs>hair02</hairs><tops></tops><bottoms></bottoms><shoes></shoes></carouselItemsOwned></save>");
		Assert.True(GameSetup.RunUntilMainScreen());
		// The index of MainScreen.started must be at least that of the CameraManager line, so the
		// main screen starts after the camera manager.
		Assert.InRange(Engine.Log.IndexOf("Event: MainScreen.started"), Engine.Log.IndexOf("PREFIX CameraManager"), int.MaxValue);
		Assert.False(Field<bool>(screens["mainScreen"], "doDisplayLogo"));
		// The score comes from the balance of 250 given to the server.
		Assert.Equal(250, Scene.Score);
		Assert.Equal("H_02", Scene.SavedPlayer.Hair.mesh.name);
		Assert.True(Item("hairs", "hair02").IsOwned);

		Click(play);
		Assert.False(screens.isShowing("loginConfirmScreen"));
		Assert.Contains("Event: MainScreen.play", Engine.Log);
	}

	[Fact]
	public void StandaloneMenuHasNoSignInPromptAndItsLogoOpensTheLogoUrl()
	{
		// This host file sets isStandAlone, which must remove the sign-in prompt even while signed
		// out.
		Menu(false, 0, "<facades><gameSceneFacade><isStandAlone value=\"true\"/></gameSceneFacade></facades>");
		Click(logo);
		Assert.Equal(new[] { logoUrl }, Engine.OpenedUrls);
		Click(play);
		Assert.False(screens.isShowing("loginConfirmScreen"));
		Assert.Contains("Event: MainScreen.play", Engine.Log);
	}

	[Fact]
	public void AudioButtonFadesTheListenerOutAndBackIn()
	{
		Menu(false);
		// Clicks directly and runs only 2 frames, to catch the volume mid-fade.
		Engine.Click(audioButton.x, audioButton.y);
		Frames(2);
		Assert.InRange(AudioListener.volume, 0.5f, 0.99f);
		Frames(30);
		Assert.Equal(0f, AudioListener.volume);
		// The second click is expected to restore full volume within Click's 30 frames.
		Click(audioButton);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void BonusItemClickMayPayTheBonusWithTheScorePulse()
	{
		// Starts from a balance of 100; a paid bonus adds 10, giving 110.
		Menu(true, 100);
		GameItem glow = Scene.getGameItemReference("Glow_bonus").Value.GameItem;
		// One click in 20 pays; the engine's random numbers start from the same seed in every test.
		for (int i = 0; i < 40 && !Engine.Log.Contains("Event: CommonGame.bonus"); i++)
		{
			// Each try first runs 2.5 s (10 frames of 0.25 s). Spot is then read again because it
			// uses the currently selected camera. At most 40 tries are made, stopping once the
			// bonus is logged.
			for (int k = 0; k < 10; k++) Engine.Frame(0.25f);
			Vector2 p = Spot("Flowers");
			Engine.Click(p.x, p.y);
			Frames(1);
		}
		Assert.Equal(110, Scene.Score);
		Assert.True(Field<bool>(screens["mainScreen"], "doShowScoreEffect"));
		Assert.True(glow.particleEmitter.emit);
		Assert.Contains("cash", Engine.Played);

		// 90 frames (1.5 s) later the account balance must match the score, and the pulse and glow
		// must be over.
		Frames(90);
		Assert.Equal(110, LegoAPI.Instance.currentBalance);
		Assert.False(Field<bool>(screens["mainScreen"], "doShowScoreEffect"));
		Assert.False(glow.particleEmitter.emit);
	}

	[Fact]
	public void WheelClickSpinsTheWheelAndNeverPaysTheBonus()
	{
		Menu(false);
		Vector2 p = Spot("Wheel");
		Engine.Click(p.x, p.y);
		// 5 frames are enough for the wheel to have turned about its x axis.
		Frames(5);
		Assert.NotEqual(0f, GameObject.Find("WheelSpinner").transform.eulerAngles.x);
		// 600 frames are 10 s, by which the spin must have stopped with the success sound.
		Frames(600);
		Assert.Contains("Event: WheelSpinner.spinStopped", Engine.Log);
		Assert.Contains("success", Engine.Played);
		for (int i = 0; i < 30; i++)
		{
			p = Spot("Wheel");
			Engine.Click(p.x, p.y);
			// Each of the 30 clicks is followed by 5 s (20 frames of 0.25 s), and none may pay the
			// bonus.
			for (int k = 0; k < 20; k++) Engine.Frame(0.25f);
		}
		Assert.DoesNotContain("Event: CommonGame.bonus", Engine.Log);
	}

	[Fact]
	public void AVisitedItemEmitsAndTheViewComesBackToTheGardenAfterVisitsAndTheGirlSelect()
	{
		Menu(false);
		ParticleEmitter flowers = GameObject.Find("Flowers").GetComponent<ParticleEmitter>();
		// The emitter count before any visit. Each visit must end with the same count, so no
		// particle copies are left behind.
		int emitters = UnityEngine.Object.FindObjectsOfType(typeof(ParticleEmitter)).Length;
		foreach (string item in new[] { "Flowers", "Girl", "Wheel" })
		{
			Vector2 p = Spot(item);
			Engine.Click(p.x, p.y);
			// Within 60 frames the visit must have switched to MoveCam, and only the flowers' own
			// emitter may be on.
			Frames(60);
			Assert.Equal("MoveCam", Scene.CameraManager.GetSelectedCamera().name);
			Assert.Equal(item == "Flowers", flowers.emit);
			// After 360 frames in all (6 s), the view must be back on the Main Camera.
			Frames(300);
			Assert.Equal("Main Camera", Scene.CameraManager.GetSelectedCamera().name);
			Assert.False(flowers.emit);
			// The girl's glow is over too: its particle copies are gone.
			Assert.Equal(emitters, UnityEngine.Object.FindObjectsOfType(typeof(ParticleEmitter)).Length);
		}
	}

	[Fact]
	public void RolloversOfTheGardenAndTheHudPlayTheirSound()
	{
		Menu(false);
		foreach (string item in new[] { "Flowers", "Wheel", "Girl" })
		{
			Vector2 p = Spot(item);
			Engine.MoveMouse(p.x, p.y);
			Frames(1);
			// (512, 50) lies away from the three objects, so the next rollover starts afresh.
			Engine.MoveMouse(512, 50);
			Frames(1);
		}
		Engine.MoveMouse(play.x, play.y);
		Frames(1);
		Assert.Contains("Event: FrontGarden.rollover_itemBonus", Engine.Log);
		Assert.Contains("Event: FrontGarden.rollover_itemWheel", Engine.Log);
		Assert.Contains("Event: FrontGarden.rollover_girl", Engine.Log);
		// Four rollover sounds: one for each of the three garden objects, plus the Play button.
		Assert.Equal(4, Engine.Played.Count(clip => clip == "button_rollover"));
	}

	[Fact]
	public void LoginEntryScreenButtonsOnlyLog()
	{
		Menu(false);
		screens.hideAll();
		// The login entry screen is shown alone; its buttons sit where the prompt's Yes and No do.
		screens.showScreen("loginEntryScreen");
		// Counts the events so far, so the clicks can be shown to add none, only their two log
		// lines.
		int events = Engine.Log.Count(line => line.StartsWith("Event: "));
		Click(promptYes);
		Click(promptNo);
		Assert.Contains("Do magical LUF stuff to log in", Engine.Log);
		Assert.Contains("Don't do anything", Engine.Log);
		Assert.True(screens.isShowing("loginEntryScreen"));
		Assert.Empty(Engine.OpenedUrls);
		Assert.Equal(events, Engine.Log.Count(line => line.StartsWith("Event: ")));
	}
}
