using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using TorroNor;
using UnityEngine;

/// <summary>
/// Base of every test: the engine and the game's singletons start empty, since both are static.
/// A test may start the account service stand-in on a free port; Boot then points the config at it.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected AccountServer server;
	protected int port;

	protected GameTest()
	{
		Engine.Reset();
		// XMLData keeps the data path it first sees for the whole run.
		Application.dataPath = GameSetup.ConfigFolder;
		FacadeManager._instance = null;
		LegoAPI._instance = null;
	}

	public virtual void Dispose()
	{
		if (server != null) server.Stop();
	}

	/// <summary>Starts the account service stand-in on a free port of this machine.</summary>
	protected AccountServer StartService(bool signedIn, int balance = 0)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new AccountServer(port, signedIn, balance);
		server.Start();
		return server;
	}

	/// <summary>Boots through the example's setup; with a service started, the config's
	/// facades.legoAPI.serviceUrl is pointed at it by one more XML file.</summary>
	protected static FriendsKickstart Boot(Action<string> buildLevel = null)
	{
		return GameSetup.Boot(buildLevel).GetComponent<FriendsKickstart>();
	}

	protected FriendsKickstart BootWithService(Action<string> buildLevel = null)
	{
		FriendsKickstart kickStart = Boot(buildLevel);
		List<TextAsset> xmls = new List<TextAsset>(kickStart.xmls);
		TextAsset url = new TextAsset("<facades><legoAPI><serviceUrl value=\"http://127.0.0.1:" + port + "/\"/></legoAPI></facades>");
		url.name = "serviceUrl";
		xmls.Add(url);
		kickStart.xmls = xmls.ToArray();
		return kickStart;
	}

	/// <summary>Merges an XML file's root into the tree, as the config files are.</summary>
	protected static void LoadXml(string xml)
	{
		new XMLData().addXMLFromString(xml);
	}

	/// <summary>Runs frames of 1/60 s.</summary>
	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Frame(1f / 60);
		}
	}

	/// <summary>A private or protected field of a game object, read as the test checks it.</summary>
	protected static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	protected static FriendsGameSceneFacade Scene { get { return Facades<FriendsGameSceneFacade>.Instance; } }

	protected static bool Showing(string screen) { return Facades<ScreenFacade>.Instance.isShowing(screen); }

	/// <summary>The mouse goes over the point, then clicks there, as a player's does.</summary>
	protected static void Press(Vector2 point, int frames)
	{
		Engine.MoveMouse(point.x, point.y);
		Frames(1);
		Engine.Click(point.x, point.y);
		Frames(frames);
	}

	/// <summary>Where the camera the game raycasts from sees the named object (GUI coordinates).</summary>
	protected static Vector2 Spot(string name)
	{
		Camera cam = Scene.CameraManager.GetSelectedCamera();
		Vector3 p = Quaternion.Inverse(cam.transform.rotation) * (GameObject.Find(name).transform.position - cam.transform.position);
		float tan = (float)Math.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2);
		return new Vector2((p.x / p.z / tan * Screen.height / Screen.width + 1) * Screen.width / 2, (1 - p.y / p.z / tan) * Screen.height / 2);
	}
}
