/*
 * Checks the framework's boot-time and shutdown work: zipped init bundles read in order, external
 * and inline config from the page URL, overlays and bracket substitution, writing a tree branch
 * back to its file, saving on quit between events, music volume and scripts built from tree items.
 * Each test boots through Boot or BootWith and then runs frames so the kick-start can finish,
 * reading the result from FacadeManager.Instance and the engine log. Zipped bundles and config
 * files are written to a temporary directory removed on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>A facade that records the events it receives and whether the save was written by then.</summary>
public class FrameworkTestFacade : TreeItem
{
	/// <summary>
	/// The " saved" suffix shows whether save data existed when the event arrived, which tells the
	/// pre-save and post-save events apart.
	/// </summary>
	public List<string> received = new List<string>();

	public override void receiveEvent(TreeItem evt)
	{
		received.Add(evt.getId() + (PlayerPrefs.GetString("saveData").Length > 0 ? " saved" : ""));
	}
}

/// <summary>
/// One public field of each kind the tree sets, plus a property, Size; skin starts as a new
/// material so replacing it can be seen.
/// </summary>
public class FrameworkTestBehaviour : MonoBehaviour
{
	public int count;
	public float speed;
	public string label = "";
	public bool on;
	public Material skin = new Material((Shader)null);
	public Texture2D mark;
	public int Size { get; set; }
}

/// <summary>The framework's jobs: init bundles, external config and overlays, saving on quit, scripts from the tree.</summary>
public class FrameworkTests : GameTest
{
	/// <summary>
	/// A new temporary directory for each test instance, deleted in Dispose.
	/// </summary>
	readonly string dir = Directory.CreateTempSubdirectory("fw").FullName;

	public override void Dispose()
	{
		base.Dispose();
		// Runs after the base cleanup, deleting the directory with everything written into it.
		Directory.Delete(dir, true);
	}

	/// <summary>Writes dir/name.zip from entry name, content pairs.</summary>
	string Zip(string name, params string[] entries)
	{
		// entries[0] is an entry name, entries[1] its content, and so on in pairs; empty content
		// gives an empty entry.
		string path = Path.Combine(dir, name + ".zip");
		using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
		{
			for (int i = 0; i < entries.Length; i += 2)
			{
				using (StreamWriter w = new StreamWriter(zip.CreateEntry(entries[i]).Open())) w.Write(entries[i + 1]);
			}
		}
		return path;
	}

	/// <summary>Boots with these XML files added after the built-in ones.</summary>
	static KickStart BootWith(params string[] extraXmls)
	{
		KickStart kick = Boot();
		// Extra files are named by index, extra0 onward, and come after the built-in files, so
		// they are read last.
		kick.xmls = kick.xmls.Concat(extraXmls.Select((x, i) => { TextAsset t = new TextAsset(x); t.name = "extra" + i; return t; })).ToArray();
		return kick;
	}

	static TreeItem Item(string path)
	{
		return FacadeManager.Instance.getItem(path);
	}

	[Fact]
	public void InitBundlesLoadInOrderAndFileTheirAssets()
	{
		string hero = Zip("hero", "metadata.xml", "<metadata><xml value=\"extra\"/><animation value=\"run\"/><texture value=\"logo\"/></metadata>",
			"extra.xml", "<config><fromBundle value=\"hero\"/></config>", "run.animationclip", "", "logo.png", "");
		// Both bundles hold something called logo: a texture in hero, an animation in props.
		string props = Zip("props", "metadata.xml", "<metadata><animation value=\"logo\"/></metadata>", "logo.animationclip", "");
		KickStart kick = BootWith("<config><initBundles><b value=\"" + hero + "\"/><b value=\"" + props + "\"/></initBundles></config>");

		List<float> progress = new List<float>();
		for (int i = 0; i < 30; i++)
		{
			Frames(1);
			// Progress is sampled every frame to check it never falls, passes 0.5 between the two
			// bundles and ends at 1.
			progress.Add(kick.getProgress());
		}

		Assert.Contains("KickStart: Done", Engine.Log);
		Assert.True(Engine.Log.IndexOf("Bundle Load Complete: " + hero) < Engine.Log.IndexOf("Bundle Load Complete: " + props));
		Assert.Equal(progress.OrderBy(p => p), progress);
		Assert.Contains(0.5f, progress);
		Assert.Equal(1f, progress.Last());

		Assert.Equal("hero", Item("config.fromBundle").Value.String);
		Assert.Equal("http://localhost/home/", Item("config.logoUrl").Value.String);
		// A named animation is filed under animation, then the bundle name, then the clip name.
		Assert.NotNull(Item("prototypes.additionalAssets.animation.hero.run").Value.GetValue<AnimationClip>());
		// the second "logo", an animation, goes where lookUp filed the first
		TreeItem logo = Item("prototypes.additionalAssets.logo");
		Assert.NotNull(logo.Value.GetValue<Texture2D>());
		Assert.NotNull(logo.Value.GetValue<AnimationClip>());
		// The props bundle's only animation went to the looked-up logo place, so it made no
		// animation.props branch.
		Assert.Null(Item("prototypes.additionalAssets.animation.props"));
		Assert.Equal("prototypes.additionalAssets.logo", Item("lookUp.logo").Value.String);
	}

	[Fact]
	public void MissingAssetStopsItsBundle()
	{
		// The second of three textures has no file: the first is filed, the load stops there and
		// the third is never reached.
		string bad = Zip("bad", "metadata.xml", "<metadata><texture value=\"first\"/><texture value=\"missing\"/><texture value=\"after\"/></metadata>",
			"first.png", "", "after.png", "");
		BootWith("<config><initBundles><b value=\"" + bad + "\"/></initBundles></config>");
		Frames(10);

		Assert.Contains("Warning: Aborted bundle load due to missing asset: missing", Engine.Log);
		Assert.NotNull(Item("prototypes.additionalAssets.first").Value.GetValue<Texture2D>());
		Assert.Null(Item("prototypes.additionalAssets.after"));
	}

	[Fact]
	public void ExternalConfigOverlaysSubstitutionAndSaveToFile()
	{
		string ext = Path.Combine(dir, "ext.xml");
		string links = Path.Combine(dir, "links.xml");
		// fileLocation maps extra3 to the links file; BootWith's fourth argument is named extra3,
		// so the links branch saves there.
		File.WriteAllText(ext, "<config><logoUrl value=\"http://ext/\"/><fileLocation><extra3 value=\"" + links + "\"/></fileLocation>"
			+ "<sizes><small value=\"1\"><old/></small></sizes><app value=\"[APPPATH]/a\"/><root value=\"[ROOTPATH]/a\"/></config>");
		// Override replaces sizes' children, dropping small 1 and its old child; add appends small
		// 3; merge adds large, giving small:2, small:3, large:9.
		BootWith("<o1><overlay overlayType=\"override\" path=\"config.sizes\"/><small value=\"2\"/></o1>",
			"<o2><overlay overlayType=\"add\" path=\"config.sizes\"/><small value=\"3\"/></o2>",
			"<o3><overlay overlayType=\"merge\" path=\"config\"/><sizes><large value=\"9\"/></sizes></o3>",
			"<links><logo value=\"[config.logoUrl]home\"/></links>");
		Application.srcValue += "?config=" + ext;
		Frames(10);

		Assert.Equal("http://ext/", Item("config.logoUrl").Value.String);
		Assert.DoesNotContain("Loading: config", Engine.Log);
		Assert.Equal(new[] { "small:2", "small:3", "large:9" }, Item("config.sizes").items.Select(i => i.getId() + ":" + i.Value.String));
		// The bracketed path is filled from the external value, so the external config is in place
		// before substitution runs.
		Assert.Equal("http://ext/home", Item("links.logo").Value.String);
		Assert.EndsWith("/a", Item("config.app").Value.String);
		Assert.DoesNotContain("[", Item("config.app").Value.String);
		// Both path markers resolve to the same path and leave no brackets.
		Assert.Equal(Item("config.app").Value.String, Item("config.root").Value.String);

		FacadeManager.Instance.XMLData.saveTreeItemAsXML(Item("links"), XmlOverlayType.Override, "extra3", "");
		Assert.Equal("http://ext/home", XDocument.Load(links).Root.Element("logo").Attribute("value").Value);
		FacadeManager.Instance.XMLData.saveTreeItemAsXML(Item("links"), XmlOverlayType.Override, "nowhere", "");
		Assert.Contains("Warning: Xml 'nowhere' not found in Kickstart xmls, so not written TreeItem 'links'", Engine.Log);
	}

	[Fact]
	public void ConfigInlineOrFailingOrAbsentInThePageUrl()
	{
		// inline XML (its attributes hold '='); another parameter only; a config URL that fails
		string[] queries = { "?config=<config><logoUrl value=\"inline\"/></config>", "?v=2", "?config=" + Path.Combine(dir, "none.xml") };
		// Only the inline config changes the logo URL; the other queries keep the built-in
		// default.
		string[] logos = { "inline", "http://localhost/home/", "http://localhost/home/" };
		for (int i = 0; i < queries.Length; i++)
		{
			// The engine and both singletons are reset so each round boots from nothing.
			Engine.Reset();
			FacadeManager._instance = null;
			LegoAPI._instance = null;
			Boot();
			Application.srcValue += queries[i];
			Frames(10);
			Assert.Equal(logos[i], Item("config.logoUrl").Value.String);
			Assert.Contains("KickStart: Done", Engine.Log);
		}
	}

	[Fact]
	public void QuitSavesBetweenPreAndPostSaveEventsOnlyWhenBothAreSet()
	{
		Boot();
		Assert.True(GameSetup.RunUntilMainScreen());
		FrameworkTestFacade facade = new FrameworkTestFacade();
		Facades<FrameworkTestFacade>.Register(facade);

		// Without pre-save and post-save events, quitting sends nothing and writes no save.
		Engine.Quit();
		Assert.Empty(facade.received);
		Assert.Equal("", PlayerPrefs.GetString("saveData"));

		// events as the framework builds them, with an "event" item every receiver reads
		XMLData xml = new XMLData();
		FacadeManager.Instance.PreSaveEvent = xml.getItemFromXML("<preSave event=\"preSave\" location=\"" + XMLData.PLAYER_PREFS + "\" root=\"save\"/>");
		FacadeManager.Instance.PostSaveEvent = xml.getItemFromXML("<postSave event=\"postSave\"/>");
		Engine.Quit();

		// Only the post-save event sees saved data, so the save happens between the two events.
		Assert.Equal(new[] { "preSave", "postSave saved" }, facade.received);
		TreeItem saved = xml.getItemFromXML(PlayerPrefs.GetString("saveData"));
		Assert.Equal("http://localhost/home/", saved.getItem("config.logoUrl").Value.String);
		Assert.NotNull(saved.getItem("facades.screenFacade.mainScreen"));
	}

	[Fact]
	public void MusicVolumeReachesBothSourcesSetBeforeOrAfterTheyBind()
	{
		AudioFacade audio = (AudioFacade)TreeItem.createTreeItem("audio", typeof(AudioFacade));
		audio.init();
		audio.musicVolume = 0.8f;
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		// Binding the camera gives it an AudioSource that takes the volume set earlier.
		audio.setMainCamera(cam);
		AudioSource effects = cam.GetComponent<AudioSource>();
		Assert.Equal(0.8f, effects.volume);

		// PlaySFX divides the music volume out of each effect, so the effects source must follow it.
		audio.musicVolume = 0.4f;
		Assert.Equal(0.4f, effects.volume);
	}

	[Fact]
	public void ScriptAddedByNameTakesFieldsAndPropertiesFromTheTree()
	{
		GameObject go = new GameObject("holder");
		// The root id names the behaviour and each child a field or property; nothing matches no
		// member of FrameworkTestBehaviour.
		TreeItem info = new XMLData().getItemFromXML("<FrameworkTestBehaviour><mark/><count value=\"3\"/><speed value=\"1.5\"/>"
			+ "<label value=\"hi\"/><on value=\"true\"/><skin/><Size value=\"7\"/><nothing value=\"1\"/></FrameworkTestBehaviour>");
		Material mat = new Material((Shader)null);
		// Object values such as a material and a texture are placed on the items in code, as XML
		// cannot carry them.
		info.getItem("skin").Value.SetValue(mat);
		Texture2D tex = new Texture2D(1, 1);
		info.getItem("mark").Value.SetValue(tex);

		TreeItemToMono.createMonoBehaviorOnObjectFromTreeItem(go, info);
		// A second call with the same item leaves one component on the object.
		TreeItemToMono.createMonoBehaviorOnObjectFromTreeItem(go, info);
		// An unknown behaviour name only logs a warning.
		TreeItemToMono.createMonoBehaviorOnObjectFromTreeItem(go, TreeItem.createTreeItem("NoSuchBehaviour"));

		FrameworkTestBehaviour b = go.GetComponent<FrameworkTestBehaviour>();
		Assert.Single(go.GetComponentsInChildren<FrameworkTestBehaviour>());
		Assert.Equal(3, b.count);
		Assert.Equal(1.5f, b.speed);
		Assert.Equal("hi", b.label);
		Assert.True(b.on);
		Assert.Same(mat, b.skin);
		Assert.Same(tex, b.mark);
		Assert.Equal(7, b.Size);
		Assert.Contains("Warning: MonoBehavior script [NoSuchBehaviour] does not exist in namespace.", Engine.Log);
	}
}
