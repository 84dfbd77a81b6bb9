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

	static void L(string s) { Engine.Log.Add("=== " + s); }

	static string State()
	{
		string v = "";
		foreach (string sn in new[] { "mainScreen", "bedroomScreen", "dressUpScreen", "compareScreen" }) if (Showing(sn)) v += sn + " ";
		return v + Scene.GameMode + " score " + Scene.Score + " bal " + LegoAPI.Instance.currentBalance + " top " + Worn.Top.mesh.name + " hair " + Worn.Hair.mesh.name + " saved top " + Scene.SavedPlayer.Top.mesh.name + " sel " + Scene.IsSelectingClothes + " walk " + Scene.IsWalkingToItem;
	}

	[Fact]
	public void Scratch()
	{
		try {
		PlayFreestyle(150);
		L("in room " + State());
		Press(Spot("itemTop"), 150);
		ApparelItem it = Carousel.currentHighlightedItem();
		L("dressUp " + State() + " " + it.getId() + " owned " + it.IsOwned);
		Press(Left, 60);
		it = Carousel.currentHighlightedItem();
		L("left " + State() + " " + it.getId() + " owned " + it.IsOwned + " money " + it.MoneyValue + " locked " + it.IsLocked);
		Press(Colour(3), 30);
		L("colour " + Worn.Top.Color + " pal " + Carousel.CurrentPalette.getColor(3));
		Press(Submit, 60);
		L("confirm " + State());
		foreach (string part in new[] { "itemBottom", "itemShoes" }) { Press(Spot(part), 150); L(part + State()); Press(Submit, 60); L("conf " + State()); }
		Press(Spot("itemHair"), 150);
		L("hair " + State());
		Press(Left, 60);
		L("hair left " + State());
		Press(Back, 60);
		L("hair back " + State() + " all " + Scene.HasSelectedAllClothes);
		Press(Spot("Girl"), 60);
		L("girl " + State() + " mirror " + Scene.IsMirrorMode);
		Press(Hair, 60);
		L("mirror hair " + State());
		Press(Colour(6), 30);
		L("hair colour " + Worn.Hair.Color);
		Press(Submit, 60);
		L("hair conf " + State() + " mirror " + Scene.IsMirrorMode);
		Press(Eyes, 60);
		L("eyes " + State());
		Press(Colour(5), 30);
		L("eyes colour " + Worn.faceColors[0]);
		Press(Submit, 60);
		L("eyes conf " + State());
		Press(Skin, 60);
		Press(Colour(7), 30);
		L("skin colour " + Worn.skinColor);
		Press(Submit, 60);
		L("skin conf " + State());
		Press(Back, 60);
		L("mirror back " + State());
		Press(Submit, 60);
		L("submit " + State() + " img " + Scene.SavedPlayer.avatarImage.Length + " " + Scene.loggedInState);
		Press(Back, 200);
		L("back " + State() + Application.loadedLevelName + " " + Scene.loggedInState);
		} finally {
		System.IO.File.WriteAllLines("/tmp/free/log.txt", Engine.Log);
		}
	}
}
