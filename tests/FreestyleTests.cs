using System;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 7, job 2: freestyle, played from the main menu into the Bedroom (Levels.Bedroom) with the
/// account service signed in.
/// </summary>
public class FreestyleTests : GameTest
{
	// Centres on the 1024x768 screen: the HUD's bottom corners (freestyle / back, confirm / submit),
	// the dress-up arrows, the mirror menu's hair, eyes and skin buttons.
	static readonly Vector2 Back = new Vector2(76, 702), Submit = new Vector2(947, 702), Left = new Vector2(70, 384),
		Right = new Vector2(954, 384), Hair = new Vector2(403, 708), Eyes = new Vector2(512, 708), Skin = new Vector2(620, 708);

	static FriendsGameSceneFacade Scene { get { return Facades<FriendsGameSceneFacade>.Instance; } }

	static CarouselFacade Carousel { get { return Facades<CarouselFacade>.Instance; } }

	static AvatarItem Worn { get { return GameObject.Find("Girl").GetComponent<GameItem_Girl>().avatar; } }

	static bool Showing(string screen) { return Facades<ScreenFacade>.Instance.isShowing(screen); }

	static void Press(Vector2 point, int frames)
	{
		Engine.MoveMouse(point.x, point.y);
		Frames(1);
		Engine.Click(point.x, point.y);
		Frames(frames);
	}

	/// <summary>Where the room's camera sees the named object (GUI coordinates).</summary>
	static Vector2 Spot(string name)
	{
		Camera cam = Scene.CameraManager.GetSelectedCamera();
		Vector3 p = Quaternion.Inverse(cam.transform.rotation) * (GameObject.Find(name).transform.position - cam.transform.position);
		float tan = (float)Math.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2);
		return new Vector2((p.x / p.z / tan * Screen.height / Screen.width + 1) * Screen.width / 2, (1 - p.y / p.z / tan) * Screen.height / 2);
	}

	/// <summary>The colour bar's button i (0-9) once the bar has slid in.</summary>
	static Vector2 Colour(int i)
	{
		return new Vector2(323 + 11.5f + (i % 5) * 72 + 34, 648 + (i < 5 ? 10 : 56) + 20);
	}

	/// <summary>Boots to the main menu with that balance and presses the freestyle button.</summary>
	void PlayFreestyle(int balance)
	{
		StartService(true, balance);
		BootWithService(Levels.Build);
		Assert.True(GameSetup.RunUntilMainScreen());
		Press(Back, 120);
	}

	[Fact]
	public void Scratch()
	{
		PlayFreestyle(150);
		Engine.Log.Add("=== in room " + Showing("bedroomScreen") + Scene.GameMode + Scene.Score);
		Press(Spot("itemTop"), 150);
		Engine.Log.Add("=== dressUp " + Showing("dressUpScreen") + Carousel.currentHighlightedItem().getId());
		System.IO.File.WriteAllLines("/tmp/free/log.txt", Engine.Log);
	}
}
