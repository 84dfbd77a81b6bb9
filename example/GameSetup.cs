using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using TorroNor;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part of a start: the screen, the web player page, the boot scene (Main Camera and
/// the FriendsKickstart object with the XML files, placeholder art and blank sounds) and, on each
/// level load, the CameraManager every level has. Used by the example program and the tests.
/// </summary>
public static class GameSetup
{
	/// <summary>The sounds the code and the event wiring name.</summary>
	public static readonly string[] Sounds = { "timer_tick", "failure", "success", "rollover_bedroom", "game_start",
		"button_transition", "button_rollover", "cash", "rotate_piece", "attach_piece", "menu_music", "game_music" };

	/// <summary>game/config, found above the program's folder, or above this source file when
	/// the program was built elsewhere.</summary>
	public static string ConfigFolder
	{
		get { return Path.Combine(RepoRoot(AppContext.BaseDirectory) ?? RepoRoot(SourceFolder()), "game", "config"); }
	}

	static string RepoRoot(string from)
	{
		for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
		{
			if (Directory.Exists(Path.Combine(dir.FullName, "game", "config"))) return dir.FullName;
		}
		return null;
	}

	static string SourceFolder([CallerFilePath] string file = "")
	{
		return Path.GetDirectoryName(file);
	}

	/// <summary>
	/// Builds the boot scene and returns the kick start's object; the game starts in the next frame.
	/// buildLevel, if given, adds the objects of each level being loaded.
	/// </summary>
	public static GameObject Boot(Action<string> buildLevel = null)
	{
		string folder = ConfigFolder;
		Engine.SetScreen(1024, 768);
		Application.dataPath = folder;
		Application.isWebPlayer = true;
		Application.srcValue = "http://localhost/game/index.html";

		Engine.LevelLoading = delegate(string level)
		{
			new GameObject("CameraManager").tag = "Parsable";
			if (buildLevel != null) buildLevel(level);
		};

		new GameObject("Main Camera").AddComponent<Camera>();

		// The config names the localisation file, which is loaded through WWW.
		List<TextAsset> xmls = new List<TextAsset>();
		string[] files = Directory.GetFiles(folder, "*.xml");
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			if (name == "localisation") continue;
			TextAsset xml = new TextAsset(File.ReadAllText(file));
			xml.name = name;
			xmls.Add(xml);
		}

		List<Object> art = new List<Object>();
		foreach (XElement asset in XDocument.Load(Path.Combine(folder, "lookUp.xml")).Root.Elements())
		{
			art.Add(Placeholder(asset.Name.LocalName, asset.Attribute("value").Value));
		}

		List<AudioClip> audio = new List<AudioClip>();
		foreach (string sound in Sounds)
		{
			audio.Add(new AudioClip(sound));
		}

		GameObject boot = new GameObject("KickStart");
		FriendsKickstart kickStart = boot.AddComponent<FriendsKickstart>();
		kickStart.xmls = xmls.ToArray();
		kickStart.additionalAssetsToParse = art.ToArray();
		kickStart.allAudio = audio.ToArray();
		return boot;
	}

	/// <summary>Blank art of the kind its place in the tree holds: a material, the GUI skin, or
	/// a mesh object with a renderer (girlItemFX also emits particles).</summary>
	static Object Placeholder(string name, string path)
	{
		string place = path.Substring(path.LastIndexOf('.') + 1);
		Object asset;
		if (place.StartsWith("mat"))
		{
			asset = new Material((Shader)null);
		}
		else if (place.EndsWith("GUISkin"))
		{
			asset = new GUISkin();
		}
		else
		{
			GameObject mesh = Engine.Prefab(name);
			if (name == "girlItemFX") mesh.AddComponent<ParticleEmitter>();
			asset = mesh;
		}
		asset.name = name;
		return asset;
	}

	/// <summary>
	/// Runs frames of 1/60 s until the main screen shows, then one more second for it to start; false
	/// if it has not shown within maxFrames.
	/// </summary>
	public static bool RunUntilMainScreen(int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames && !MainScreenVisible; i++)
		{
			Engine.Frame(1f / 60);
		}
		if (!MainScreenVisible) return false;
		for (int i = 0; i < 60; i++)
		{
			Engine.Frame(1f / 60);
		}
		return MainScreenVisible;
	}

	public static bool MainScreenVisible
	{
		get
		{
			ScreenFacade screens = Facades<ScreenFacade>.Instance;
			return screens != null && screens.isShowing("mainScreen");
		}
	}
}
