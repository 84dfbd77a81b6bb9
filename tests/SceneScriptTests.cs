using System;
using TorroNor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class SceneScriptTests : GameTest
{
	ITestOutputHelper output;
	public SceneScriptTests(ITestOutputHelper o) { output = o; }
	int sent;

	void send(string item, string attributes)
	{
		string name = "e" + (++sent);
		new XMLData().addXMLFromString("<events><Test><" + name + "><do target=\"facades.gameSceneFacade\" gameItem=\"" + item + "\" " + attributes + "/></" + name + "></Test></events>");
		FacadeManager.Instance.dispatchEvent("Test." + name);
	}

	static Camera camera(string name, Vector3 position)
	{
		Camera cam = new GameObject(name).AddComponent<Camera>();
		cam.transform.position = position;
		return cam;
	}

	[Fact]
	public void ExploreWheel()
	{
		GameItem_WheelSpinner wheel = null;
		GameSetup.Boot(level => {
			GameObject w = new GameObject("WheelSpinner"); w.tag = "Parsable";
			wheel = w.AddComponent<GameItem_WheelSpinner>();
			wheel.categories = new[] { "a", "b", "c", "d" };
		});
		Assert.True(GameSetup.RunUntilMainScreen());
		var f = typeof(GameItem_WheelSpinner).GetField("targetAngle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		var d = typeof(GameItem_WheelSpinner).GetField("doSpin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		for (int k = 0; k < 40; k++)
		{
			int played = Engine.Played.Count;
			FacadeManager.Instance.dispatchEvent("FrontGarden.click_itemWheel");
			int n = 0;
			while ((bool)d.GetValue(wheel) && n < 6000) { Frames(1); n++; }
			Vector3 fw = wheel.transform.forward;
			float shown = (float)Math.Atan2(-fw.y, fw.z) * Mathf.Rad2Deg; if (shown < 0) shown += 360;
			output.WriteLine(f.GetValue(wheel) + " frames " + n + " shown " + shown + " euler " + wheel.transform.eulerAngles + " played " + (Engine.Played.Count - played));
		}
	}

	[Fact]
	public void Explore()
	{
		Camera move = null, girl = null;
		GameSetup.Boot(level => {
			move = camera("MoveCam", Vector3.zero);
			girl = camera("GirlCam", new Vector3(0, 2, 4));
			girl.fieldOfView = 30;
			girl.transform.eulerAngles = new Vector3(0, 90, 0);
		});
		Assert.True(GameSetup.RunUntilMainScreen());
		GameItem_CameraManager cm = (GameItem_CameraManager)GameItem.RetrieveInstance("CameraManager");
		Camera main = GameObject.Find("Main Camera").camera;

		send("CameraManager", "event=\"select\" camera=\"MoveCam\"");
		Assert.True(move.enabled);
		Assert.False(main.enabled);
		send("CameraManager", "event=\"transition to camera\" camera=\"MoveCam\" toCamera=\"GirlCam\" time=\"1\" doRotate=\"true\" select=\"GirlCam\"");
		Frames(30);
		output.WriteLine(move.transform.position + " " + move.fieldOfView);
		Frames(32);
		output.WriteLine(move.transform.position + " " + move.fieldOfView + " " + move.transform.forward);
		output.WriteLine(move.enabled + " " + girl.enabled);
		send("CameraManager", "event=\"transition back\" camera=\"MoveCam\" time=\"0.5\"");
		Frames(32);
		output.WriteLine(move.transform.position + " " + move.fieldOfView + " " + move.transform.forward);
		foreach (string l in Engine.Log) if (l.StartsWith("Error") || l.Contains("CAMERA")) output.WriteLine(l);
	}
}
