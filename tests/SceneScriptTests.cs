/*
 * Builds scene scripts as level objects and drives them through events. Boot runs the given
 * builder only for FrontGarden and runs until the main screen shows. send then writes a one-off
 * events.xml node targeting the scene facade and dispatches it. Camera, girl-path, wheel, glow,
 * rotator, spinner and background checks count frames of 1/60 s and compare with positions, sounds
 * and pixels. Each of those tests ends by checking that the log holds no error line. The
 * controller test builds plain objects and calls ControllerManager directly, without booting.
 */
using System;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>The scene scripts, built in a level as the scene holds them and driven by events.</summary>
public class SceneScriptTests : GameTest
{
	/// <summary>
	/// The count of events sent so far, used to give each sent event a new name.
	/// </summary>
	int sent;

	/// <summary>Boots to the main menu; level adds its objects to FrontGarden.</summary>
	private static void boot(Action level)
	{
		// Other levels are built empty, so only objects added by level exist besides the engine's
		// own.
		Boot(name => { if (name == "FrontGarden") level(); });
		Assert.True(GameSetup.RunUntilMainScreen());
	}

	/// <summary>Sends an event to a scene item as events.xml does.</summary>
	private void send(string item, string attributes)
	{
		// A fresh name per call (e1, e2, ...) keeps each sent event's node apart from earlier ones
		// under Test.
		string name = "e" + (++sent);
		LoadXml("<events><Test><" + name + "><do target=\"facades.gameSceneFacade\" gameItem=\""
			+ item + "\" " + attributes + "/></" + name + "></Test></events>");
		FacadeManager.Instance.dispatchEvent("Test." + name);
	}

	/// <summary>
	/// Tagged Parsable like Levels' objects, so the scene facade turns it into a game item named
	/// after the object.
	/// </summary>
	private static T item<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.tag = "Parsable";
		return go.AddComponent<T>();
	}

	private static Camera camera(string name, Vector3 position)
	{
		Camera cam = new GameObject(name).AddComponent<Camera>();
		cam.transform.position = position;
		return cam;
	}

	[Fact]
	public void CameraManagerSelectsAndTransitionsCameras()
	{
		Camera move = null, girl = null;
		boot(() =>
		{
			move = camera("MoveCam", Vector3.zero);
			girl = camera("GirlCam", new Vector3(0, 2, 4));
			girl.fieldOfView = 30;
			girl.transform.eulerAngles = new Vector3(0, 90, 0);
		});
		// Before any event, the Main Camera is the selected and enabled one.
		Camera main = GameObject.Find("Main Camera").camera;
		Assert.True(main.enabled);

		send("CameraManager", "event=\"select\" camera=\"MoveCam\"");
		Assert.True(move.enabled);
		Assert.False(main.enabled);

		// This is a 1 s move from MoveCam to GirlCam at (0, 2, 4), with rotation. After 30 frames,
		// halfway, z is allowed between 0.5 and 3.5 around the even-pace value of 2, so eased
		// motion also passes.
		send("CameraManager", "event=\"transition to camera\" camera=\"MoveCam\" toCamera=\"GirlCam\" time=\"1\" doRotate=\"true\" select=\"GirlCam\"");
		Frames(30);
		Assert.InRange(move.transform.position.z, 0.5f, 3.5f);
		Assert.True(move.enabled);
		// At 62 frames the 1 s move is over. MoveCam holds GirlCam's position, its yaw of 90
		// (forward = +x) and its field of view of 30, and GirlCam is then selected.
		Frames(32);
		Assert.Equal(girl.transform.position, move.transform.position);
		Assert.Equal(Vector3.right, move.transform.forward);
		Assert.Equal(30f, move.fieldOfView);
		Assert.True(girl.enabled);
		Assert.False(move.enabled);

		send("CameraManager", "event=\"transition back\" camera=\"MoveCam\" time=\"0.5\"");
		// 32 frames cover the 0.5 s return. The camera must be back at the origin, facing +z, with
		// the default field of view of 60.
		Frames(32);
		Assert.Equal(Vector3.zero, move.transform.position);
		Assert.Equal(Vector3.forward, move.transform.forward);
		Assert.Equal(60f, move.fieldOfView);

		// Back from a moving camera, which moved on since: from where the camera is to the start.
		send("CameraManager", "event=\"transition to camera\" camera=\"MoveCam\" toCamera=\"GirlCam\" time=\"0.5\" isMoving=\"true\"");
		Frames(32);
		// GirlCam moves on to z = 8 after the moving transition ended at z = 4. Halfway through
		// the 1 s return, going from the camera's z of 4 gives about 2, inside the range; going
		// from the new z of 8 would give about 4, which is outside it.
		girl.transform.position = new Vector3(0, 0, 8);
		send("CameraManager", "event=\"transition back\" camera=\"MoveCam\" time=\"1\"");
		Frames(30);
		Assert.InRange(move.transform.position.z, 0.5f, 3.5f);
		Frames(50);
		Assert.Equal(Vector3.zero, move.transform.position);
		noErrors();
	}

	[Fact]
	public void CameraManagerMovesToAPositionStopsOrbitsTeleportsAndSetsFieldOfView()
	{
		Camera move = null;
		OrbitCamera orbit = null;
		GameItem_Locator pad = null;
		boot(() =>
		{
			move = camera("MoveCam", Vector3.zero);
			orbit = move.gameObject.AddComponent<OrbitCamera>();
			orbit.orbiting = false;
			orbit.target = new GameObject("Target").transform;
			orbit.target.position = new Vector3(5, 0, 0);
			pad = item<GameItem_Locator>("Locator_pad");
			pad.transform.position = new Vector3(1, 1, 1);
			pad.transform.eulerAngles = new Vector3(0, 180, 0);
		});

		send("CameraManager", "event=\"transition to pos\" camera=\"MoveCam\" position=\"0,0,10\" lookat=\"0,0,0\" time=\"1\"");
		// 61 frames just exceed the 1 s move. Looking from (0, 0, 10) at the origin gives a
		// forward of -z.
		Frames(61);
		Assert.Equal(new Vector3(0, 0, 10), move.transform.position);
		Assert.Equal(-Vector3.forward, move.transform.forward);

		send("CameraManager", "event=\"transition to pos\" camera=\"MoveCam\" position=\"0,0,0\" time=\"1\"");
		Frames(30);
		// Stopped about halfway through a move from z = 10 to 0. The position must then stay put,
		// and with no lookat the facing must stay -z.
		send("CameraManager", "event=\"stop transition\" camera=\"MoveCam\"");
		Vector3 stopped = move.transform.position;
		Frames(40);
		Assert.Equal(stopped, move.transform.position);
		Assert.InRange(stopped.z, 1f, 9f);
		Assert.Equal(-Vector3.forward, move.transform.forward);

		// The pad's yaw of 180 also faces -z, so the facing check holds whether the camera takes
		// the pad's rotation or keeps its own.
		send("CameraManager", "event=\"teleport\" camera=\"MoveCam\" pad=\"Locator_pad\"");
		Assert.Equal(new Vector3(1, 1, 1), move.transform.position);
		Assert.Equal(-Vector3.forward, move.transform.forward);

		send("CameraManager", "event=\"enable orbiting\" camera=\"MoveCam\"");
		Frames(1);
		// Orbiting from (1, 1, 1) towards the target at (5, 0, 0) faces along (4, -1, -1),
		// normalised.
		Assert.Equal(new Vector3(4, -1, -1).normalized, move.transform.forward);
		send("CameraManager", "event=\"disable orbiting\" camera=\"MoveCam\"");
		// After disabling, moving the target must not turn the camera.
		orbit.target.position = new Vector3(0, 0, 9);
		Frames(1);
		Assert.Equal(new Vector3(4, -1, -1).normalized, move.transform.forward);

		// The field of view goes to the selected camera.
		send("CameraManager", "event=\"setFoV\" fov=\"25\"");
		// No camera was selected in this test, so the Main Camera is the selected one that
		// receives the field of view.
		Assert.Equal(25f, GameObject.Find("Main Camera").camera.fieldOfView);
		noErrors();
	}

	[Fact]
	public void GirlWalksAPathWithFirstCustomAndLastNodeEvents()
	{
		GameItem_Girl girl = null;
		boot(() =>
		{
			GameObject g = new GameObject("Girl");
			g.tag = "Parsable";
			Animation a = g.AddComponent<Animation>();
			foreach (string clip in new[] { "happy_idle", "walking_8", "joyful_jump", "dance" }) a.AddClip(new AnimationClip(), clip);
			foreach (string part in new[] { "H_1", "T_1", "L_1", "S_1", "F_1" })
			{
				GameObject p = new GameObject(part);
				p.AddComponent<Renderer>().material = new Material((Shader)null);
				p.transform.parent = g.transform;
			}
			girl = g.AddComponent<GameItem_Girl>();
			GameItem_PathHolder path = item<GameItem_PathHolder>("PathHolder");
			path.firstNodeEvent = "Path.first";
			path.lastNodeEvent = "Path.last";
			path.nodes = new GameItem_PathLocator[4];
			for (int i = 0; i < 4; i++)
			{
				path.nodes[i] = item<GameItem_PathLocator>("PathLocator_" + i);
				path.nodes[i].transform.position = new Vector3(0, 0, i);
			}
			path.nodes[2].customEvent = "Path.custom";
		});
		// The path's three event names are mapped to three distinct sounds, so Engine.Played shows
		// which node events fired and in what order.
		LoadXml("<events><Path>"
			+ "<first><do target=\"facades.audioFacade\" event=\"PlaySFX\" SFXName=\"game_start\"/></first>"
			+ "<custom><do target=\"facades.audioFacade\" event=\"PlaySFX\" SFXName=\"cash\"/></custom>"
			+ "<last><do target=\"facades.audioFacade\" event=\"PlaySFX\" SFXName=\"success\"/></last>"
			+ "</Path></events>");
		// Clears the sounds of booting, so only the walk's sounds are compared.
		Engine.Played.Clear();

		girl.transform.position = new Vector3(5, 0, 5);
		send("Girl", "event=\"startNodeWalking\"");
		// The walk starts by placing the girl on node 0 (z = 0), whatever her position, and fires
		// the first-node event.
		Assert.Equal(Vector3.zero, girl.transform.position);
		Assert.Equal(new[] { "game_start" }, Engine.Played);
		Assert.True(girl.isWalking);

		// The custom node stops the walk and sends its event; nextWalkNode goes on to the end.
		Frames(60);
		Assert.Equal(new[] { "game_start", "cash" }, Engine.Played);
		Assert.False(girl.isWalking);
		// She stops on or around node 2 at z = 2. The range of 0.5 to 2.5 allows her to be short
		// of it.
		Assert.InRange(girl.transform.position.z, 0.5f, 2.5f);

		// A new walk starts over at the first node and stops at the custom node again.
		send("Girl", "event=\"startNodeWalking\"");
		Frames(60);
		Assert.Equal(new[] { "game_start", "cash", "game_start", "cash" }, Engine.Played);
		Assert.InRange(girl.transform.position.z, 0.5f, 2.5f);
		send("Girl", "event=\"nextWalkNode\"");
		Frames(90);
		Assert.Equal(new[] { "game_start", "cash", "game_start", "cash", "success" }, Engine.Played);
		Assert.False(girl.isWalking);
		// nextWalkNode takes her on to the last node at z = 3, where the last-node event plays
		// success and the walk ends.
		Assert.InRange(girl.transform.position.z, 2.9f, 3.1f);
		noErrors();
	}

	[Fact]
	public void WheelSpinnerDocksOnASegmentAndSaysSo()
	{
		GameItem_WheelSpinner wheel = null;
		boot(() => { wheel = item<GameItem_WheelSpinner>("WheelSpinner"); wheel.categories = new[] { "a", "b", "c", "d" }; });
		Engine.Played.Clear();

		// Dispatches the wheel's click event directly instead of clicking.
		FacadeManager.Instance.dispatchEvent("FrontGarden.click_itemWheel");
		Frames(100);
		// After 100 frames the wheel is still turning silently; success must come by frame 160.
		Assert.Empty(Engine.Played);
		Frames(60);
		Assert.Equal(new[] { "success" }, Engine.Played);
		Quaternion docked = wheel.transform.rotation;
		Frames(10);
		Assert.Equal(docked.eulerAngles, wheel.transform.eulerAngles);
		// It rests in the middle of a segment, still turning about its own x axis only.
		Vector3 f = wheel.transform.forward;
		Assert.Equal(0f, f.x, 4);
		// The pitch from Atan2 is shifted by 360 so that negative angles wrap into 0 to 360. For
		// example, -22.5 becomes 337.5, and 337.5 % 45 = 22.5. The result must sit halfway between
		// multiples of 45.
		Assert.Equal(22.5f, ((float)Math.Atan2(-f.y, f.z) * Mathf.Rad2Deg + 360) % 45, 2);
		noErrors();
	}

	[Fact]
	public void GlowRotatorSpinnerAndStaticBackgroundDoTheirPart()
	{
		ParticleEmitter glow = null;
		GameItem_Rotator rotator = null;
		Spinner spinner = null;
		StaticBackground background = null;
		boot(() =>
		{
			glow = item<GameItem_Glow>("Glow_bonus").gameObject.AddComponent<ParticleEmitter>();
			glow.emit = false;
			rotator = item<GameItem_Rotator>("Rotator_fan");
			rotator.angleSpeed = new Vector3(0, 2, 0);
			spinner = new GameObject("Spinner").AddComponent<Spinner>();
			spinner.transform.eulerAngles = new Vector3(30, 0, 0);
			background = GameObject.Find("Main Camera").AddComponent<StaticBackground>();
			background.background = new Texture2D(1, 1);
			background.background.SetPixel(0, 0, new Color(1, 0, 0, 1));
		});

		// The bonus shows the glow; its cut scene hides it a second later.
		FacadeManager.Instance.dispatchEvent("CommonGame.bonus");
		Assert.True(glow.emit);
		// 55 frames (0.92 s) must still show the glow and 65 frames (1.08 s) must not, bracketing
		// one second.
		Frames(55);
		Assert.True(glow.emit);
		Frames(10);
		Assert.False(glow.emit);

		float rotatorYaw = rotator.transform.eulerAngles.y, spinnerYaw = spinner.transform.eulerAngles.y;
		Frames(10);
		// The rotator's angleSpeed y of 2 is expected to add 2 degrees a frame: 10 frames add 20.
		Assert.Equal((rotatorYaw + 20) % 360, rotator.transform.eulerAngles.y, 3);
		// The spinner must add 1.5 degrees a frame (15 over 10 frames). Its tilt of 30 about x
		// must have been reset to 0.
		Assert.Equal((spinnerYaw + 15) % 360, spinner.transform.eulerAngles.y, 3);
		Assert.Equal(0f, spinner.transform.eulerAngles.x);

		// Drawn behind the scene only while the game scene says so.
		RenderTexture.active = new RenderTexture(2, 2, 24);
		Texture2D drawn = new Texture2D(2, 2);
		Facades<FriendsGameSceneFacade>.Instance.IsBackgroundOn = false;
		Frames(1);
		// RequireReceiver makes a missing OnPreRender on the camera be reported instead of
		// ignored.
		background.SendMessage("OnPreRender", null, SendMessageOptions.RequireReceiver);
		drawn.ReadPixels(new Rect(0, 0, 2, 2), 0, 0);
		Assert.Equal(new Color(0, 0, 0, 0), drawn.GetPixels()[3]);
		Facades<FriendsGameSceneFacade>.Instance.IsBackgroundOn = true;
		Frames(1);
		background.SendMessage("OnPreRender", null, SendMessageOptions.RequireReceiver);
		drawn.ReadPixels(new Rect(0, 0, 2, 2), 0, 0);
		// With the background on, the pixel takes the 1x1 texture's red.
		Assert.Equal(new Color(1, 0, 0, 1), drawn.GetPixels()[3]);
		noErrors();
	}

	/// <summary>A controller that keeps what it was told.</summary>
	private class Controller : IController
	{
		public string state = "";
		public void EnableController() { state += "on "; }
		public void DisableController() { state += "off "; }
		/// <summary>
		/// Records the parameter, so the calls of both overloads can be told apart in state.
		/// </summary>
		public void DisableController(string param) { state += param + " "; }
	}

	[Fact]
	public void ControllerManagerSwitchesTheProvidedControllers()
	{
		Controller player = new Controller(), other = new Controller();
		GameObject go = new GameObject("Player");
		go.AddComponent<ControllerProvider>().Controller = player;
		go.AddComponent<Spinner>();
		new GameObject("Other").AddComponent<ControllerProvider>().Controller = other;
		// This object has a Spinner but no ControllerProvider, so the by-type calls below must
		// pass over it without recording anything.
		new GameObject("Empty").AddComponent<Spinner>();

		ControllerManager.DisableAll();
		ControllerManager.EnableAll();
		ControllerManager.DisableAll("frozen");
		// Calls without a type reach every provider, Player and Other alike.
		Assert.Equal("off on frozen ", player.state);
		Assert.Equal("off on frozen ", other.state);

		// By type: only objects holding such a component.
		ControllerManager.EnableAll(typeof(Spinner));
		ControllerManager.DisableAll(typeof(Spinner));
		ControllerManager.DisableAll(typeof(Spinner), "paused");
		// Only Player holds a Spinner, so only its state grows.
		Assert.Equal("off on frozen on off paused ", player.state);
		Assert.Equal("off on frozen ", other.state);
		// No object holds a Light, so there is nothing to switch; the call only has to not throw.
		ControllerManager.EnableAll(typeof(Light));
	}

	private static void noErrors()
	{
		// Any log line starting with "Error" fails the test.
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Error"));
	}
}
