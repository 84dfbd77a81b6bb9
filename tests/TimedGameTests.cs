using System;
using System.Linq;
using TorroNor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TimedGameTests : GameTest
{
	readonly ITestOutputHelper output;
	public TimedGameTests(ITestOutputHelper output) { this.output = output; }

	static Vector2 Spot(string name)
	{
		Camera cam = Facades<FriendsGameSceneFacade>.Instance.CameraManager.GetSelectedCamera();
		Vector3 p = Quaternion.Inverse(cam.transform.rotation) * (GameObject.Find(name).transform.position - cam.transform.position);
		float tan = (float)Math.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2);
		return new Vector2((p.x / p.z / tan * Screen.height / Screen.width + 1) * Screen.width / 2, (1 - p.y / p.z / tan) * Screen.height / 2);
	}

	void Mark(string s) { Engine.Log.Add("=========== " + s); }

	static void Press(float x, float y)
	{
		Engine.MoveMouse(x, y);
		Frames(1);
		Engine.Click(x, y);
		Frames(1);
	}

	static GameItem_Girl Girl(string name) { return GameObject.Find(name).GetComponent<GameItem_Girl>(); }

	[Fact]
	public void Scratch2()
	{
		StartService(true, 100);
		BootWithService(Levels.Build);
		try {
		Assert.True(GameSetup.RunUntilMainScreen());
		Press(947, 702);
		Frames(400);
		Press(947, 702);
		Frames(60);
		Mark("hint " + Facades<FriendsGameSceneFacade>.Instance.GameTime);
		Press(73, 77);
		Frames(60 * 27);
		Mark("27s " + Facades<FriendsGameSceneFacade>.Instance.GameTime);
		Frames(60 * 4);
		Mark("31s " + Facades<FriendsGameSceneFacade>.Instance.GameTime + " " + string.Join(",", Engine.Played));
		} finally {
		foreach (string l in Engine.Log) if (!l.StartsWith("+++") && !l.StartsWith("---") && !l.StartsWith("Event received at") && !l.StartsWith(" ___") && !l.StartsWith("ABOUT") && !l.StartsWith("new type")) output.WriteLine(l);
		}
	}

	[Fact]
	public void Scratch()
	{
		StartService(true, 100);
		BootWithService(Levels.Build);
		try {
		Assert.True(GameSetup.RunUntilMainScreen());
		Mark("play");
		Press(947, 702);
		Frames(400);
		Mark("begin " + Application.loadedLevelName + " " + Facades<FriendsGameSceneFacade>.Instance.FriendName);
		Press(947, 702);
		Frames(60);
		string[] parts = { "Hair", "Top", "Bottom", "Shoes" };
		for (int i = 0; i < 4; i++)
		{
			Vector2 s = Spot("item" + parts[i]);
			Mark(parts[i] + " at " + s.x + "," + s.y);
			Press(s.x, s.y);
			Frames(120);
			for (int n = 0; n < 6 && !Girl("Girl").avatar.apparelItems[i].IsEqual(Girl("Girl_Compare").avatar.apparelItems[i]); n++)
			{
				Mark("right");
				Press(954, 384);
				Frames(60);
			}
			Mark("confirm");
			Press(947, 702);
			Frames(60);
		}
		Mark("submit");
		Press(947, 702);
		Frames(120);
		Mark("back");
		Press(76, 702);
		Frames(60);
		Mark("back2");
		Press(76, 702);
		Frames(200);
		Mark("end " + Application.loadedLevelName + " " + Facades<FriendsGameSceneFacade>.Instance.Score + " " + server);
		} finally {
		foreach (string l in Engine.Log) if (!l.StartsWith("+++") && !l.StartsWith("---") && !l.StartsWith("Event received at") && !l.StartsWith(" ___") && !l.StartsWith("ABOUT") && !l.StartsWith("new type")) output.WriteLine(l);
		}
	}
}
