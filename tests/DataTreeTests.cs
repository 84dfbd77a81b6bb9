/*
 * Checks the data tree: dotted paths and creation modes, value conversions, XML loading into typed
 * items, merging and overlays, the type-keyed facade store, event dispatch, named update methods
 * and saving back to XML. Most tests load XML into the tree held by FacadeManager.Instance and
 * read it back through the item helper. Recording facades and a scene item collect what dispatch
 * delivers, so the assertions can check who got which event and in what order.
 */
using System.Collections.Generic;
using System.Linq;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>A facade that records the events it receives and counts its update calls.</summary>
public class DataTreeTestFacade : TreeItem
{
	/// <summary>
	/// Events in arrival order; several tests read the last or the single entry.
	/// </summary>
	public List<TreeItem> received = new List<TreeItem>();
	/// <summary>
	/// Counts calls of tick, the method named by the update attribute.
	/// </summary>
	public int ticks;

	public override void receiveEvent(TreeItem evt) { received.Add(evt); }

	public void tick() { ticks++; }
}

/// <summary>
/// Registered to show lookup through a base type.
/// </summary>
public class DataTreeTestSubFacade : DataTreeTestFacade
{
}

/// <summary>A scene item that records the events it receives.</summary>
public class GameItem_DataTreeTest : GameItem
{
	public List<string> received = new List<string>();

	/// <summary>
	/// Reads the "event" child of the dispatched item; scene events add their type to the same
	/// list.
	/// </summary>
	public override void receiveEvent(TreeItem eventTreeItem) { received.Add(eventTreeItem.getItem("event").Value.String); }

	void OnSceneEvent(GameSceneEvent evt) { received.Add(evt.eventType); }
}

/// <summary>The data tree: paths, XML, merge and overlay, the typed store, events, updates and saving.</summary>
public class DataTreeTests : GameTest
{

	private static TreeItem item(string path)
	{
		return FacadeManager.Instance.getItem(path);
	}

	[Fact]
	public void PathsAndCreationModes()
	{
		// getItem with no mode returns null for a missing path.
		TreeItem root = TreeItem.createTreeItem("root");
		Assert.Null(root.getItem("a.b"));

		TreeItem b = root.getItem("a.b", TreeItem.CreationMode.CreateIfNotExist);
		Assert.Same(b, root.getItem("a.b"));
		Assert.Same(b, root.getItem("a.b", TreeItem.CreationMode.LEAVE));
		// Create always adds a new item, so "a" ends up with two children called b while the root
		// keeps one.
		Assert.NotSame(b, root.getItem("a.b", TreeItem.CreationMode.Create));
		Assert.Equal(2, root.getItem("a").numItems);
		Assert.Equal(1, root.numItems);

		// false keeps "x.y" as a single id instead of splitting it into a path.
		TreeItem dotted = root.getItem("x.y", TreeItem.CreationMode.Create, false);
		Assert.Same(dotted, root.items.Single(i => i.IdEquals("x.y")));
		// The last argument names the class to create.
		Assert.IsType<DataTreeTestFacade>(root.getItem("f", TreeItem.CreationMode.Create, false, "DataTreeTestFacade"));
	}

	[Fact]
	public void ValuesParseWithInvariantCultureAndEmptyGivesDefault()
	{
		TreeItem v = TreeItem.createTreeItem("v");
		// An empty value gives type defaults: 0 and an all-zero colour.
		Assert.Equal(0, v.Value.Int);
		Assert.Equal(new Color(), v.Value.Colour);
		v.Value.String = "0.5,1,0";
		// Three components read as RGB with alpha 1.
		Assert.Equal(new Color(0.5f, 1f, 0f, 1f), v.Value.Colour);
		v.Value.Rect = new Rect(1.5f, 2f, 3f, 4.25f);
		// The rect is written with dot decimals and no trailing zeros, whatever the current
		// culture.
		Assert.Equal("1.5,2,3,4.25", v.Value.String);
	}

	[Fact]
	public void XmlMakesTypedItemsValuesAndAttributeItems()
	{
		// type picks the class, value sets the value, and other attributes such as mode become
		// children flagged as attributes; repeated elements stay separate and in order.
		LoadXml("<facades><rec type=\"DataTreeTestFacade\" value=\"7\" mode=\"fast\"><speed value=\"1.5\"/><greeting value=\"Olá, café\"/></rec>"
			+ "<list><do value=\"a\"/><do value=\"b\"/></list></facades>");

		Assert.IsType<DataTreeTestFacade>(item("facades.rec"));
		Assert.Equal(7, item("facades.rec").Value.Int);
		Assert.True(item("facades.rec.mode").isAttribute);
		Assert.Equal("fast", item("facades.rec.mode").Value.String);
		Assert.Equal(1.5f, item("facades.rec.speed").Value.Float);
		Assert.Equal("Olá, café", item("facades.rec.greeting").Value.String);
		Assert.Equal(new[] { "a", "b" }, item("facades.list").items.Select(i => i.Value.String));
	}

	[Fact]
	public void FilesWithTheSameRootMergeAndOverlayReplaces()
	{
		// A second file with the same root merges: b takes the new value, keeps c, gains d, and e
		// is added after the existing children.
		LoadXml("<config><a value=\"1\"/><b value=\"2\"><c value=\"3\"/></b></config>");
		LoadXml("<config><b value=\"20\"><d value=\"4\"/></b><e value=\"5\"/></config>");

		Assert.Equal(new[] { "a", "b", "e" }, item("config").items.Select(i => i.getId()));
		Assert.Equal(20, item("config.b").Value.Int);
		Assert.Equal(3, item("config.b.c").Value.Int);
		Assert.Equal(4, item("config.b.d").Value.Int);

		// An override overlay replaces the matching child b outright, so c is gone while a, e and
		// the order remain.
		LoadXml("<patch><overlay overlayType=\"override\" path=\"config\"/><b value=\"9\"/></patch>");
		Assert.Equal(new[] { "a", "b", "e" }, item("config").items.Select(i => i.getId()));
		Assert.Equal(9, item("config.b").Value.Int);
		Assert.Null(item("config.b.c"));
	}

	[Fact]
	public void FacadesAreStoredByTypeAndFoundByBaseType()
	{
		DataTreeTestSubFacade facade = new DataTreeTestSubFacade();
		// Registering a subclass under its base type lets the base lookup return it, and the
		// manager then holds one item.
		Facades<DataTreeTestFacade>.Register(facade);
		Assert.Same(facade, Facades<DataTreeTestFacade>.Instance);
		Assert.Same(facade, FacadeManager.Instance.Value.Items.Single());

		DataTreeTestSubFacade other = new DataTreeTestSubFacade();
		Facades<DataTreeTestSubFacade>.Register(other);
		Assert.Same(other, Facades<DataTreeTestFacade>.Instance);

		// Registering null under the base clears the subclass lookup too and empties the store.
		Facades<DataTreeTestFacade>.Register(null);
		Assert.Null(Facades<DataTreeTestSubFacade>.Instance);
		Assert.Empty(FacadeManager.Instance.Value.Items);
	}

	[Fact]
	public void EventsReachFacadesSceneItemsAndEverythingBelowAnItem()
	{
		LoadXml("<facades><rec type=\"DataTreeTestFacade\"/><scene type=\"TorroNor.GameSceneFacade\"/></facades>");
		// Each do item names a target and an event; who and gameItem name a scene object resolved
		// to its GameItem.
		LoadXml("<events><Test><go><do target=\"facades.rec\" event=\"first\" who=\"Test_item\"/>"
			+ "<do target=\"facades.scene\" event=\"second\" gameItem=\"Test_item\"/></go></Test></events>");
		GameSceneFacade scene = (GameSceneFacade)item("facades.scene");
		Facades<GameSceneFacade>.Register(scene);
		GameObject go = new GameObject("Test_item");
		GameItem_DataTreeTest sceneItem = (GameItem_DataTreeTest)go.AddComponent(typeof(GameItem_DataTreeTest));
		// parseObject files the object with the scene so gameItem targets can reach it.
		scene.parseObject(go, "DataTreeTest");

		FacadeManager.Instance.dispatchEvent("Test.go");
		// An unknown event reaches nobody: rec still holds exactly one event.
		FacadeManager.Instance.dispatchEvent("Test.unknown");

		DataTreeTestFacade rec = (DataTreeTestFacade)item("facades.rec");
		Assert.Equal("first", rec.received.Single().getItem("event").Value.String);
		Assert.Same(sceneItem, rec.received.Single().getItem("who").Value.GameItem);
		Assert.Equal(new[] { "second" }, sceneItem.received);
		scene.triggerEvent(go, "wave", typeof(GameItem));
		Assert.Equal(new[] { "second", "wave" }, sceneItem.received);

		TreeItem nested = item("facades.rec").getItem("inner", TreeItem.CreationMode.Create, false, "DataTreeTestFacade");
		TreeItem evt = TreeItem.createTreeItem("evt");
		evt.getItem("event", TreeItem.CreationMode.Create).Value.String = "ping";
		// Dispatching on an item reaches every facade below it, including the nested one.
		item("facades").dispatchEvent(evt);
		Assert.Same(evt, rec.received.Last());
		Assert.Same(evt, ((DataTreeTestFacade)nested).received.Single());
	}

	[Fact]
	public void UpdateMethodNamedInXmlRunsOncePerUpdate()
	{
		LoadXml("<facades><rec type=\"DataTreeTestFacade\" update=\"tick\"/></facades>");
		// init must run before Update calls the named method.
		FacadeManager.Instance.init();

		FacadeManager.Instance.Update();
		FacadeManager.Instance.Update();

		Assert.Equal(2, ((DataTreeTestFacade)item("facades.rec")).ticks);
	}

	[Fact]
	public void SaveXmlLeavesOutHiddenItemsAndLoadsBack()
	{
		LoadXml("<config><rec type=\"DataTreeTestFacade\" value=\"1\" mode=\"fast\"/><secret value=\"x\"/></config>");
		// Save rule 'H' keeps the item out of the saved XML.
		item("config.secret").saveRule = 'H';

		string xml = XMLData.stringFromXML(item("config").createSaveXML("config"));
		// Clearing the manager makes the reload start from an empty tree.
		FacadeManager._instance = null;
		LoadXml(xml);

		Assert.Null(item("config.secret"));
		Assert.IsType<DataTreeTestFacade>(item("config.rec"));
		Assert.Equal(1, item("config.rec").Value.Int);
		Assert.True(item("config.rec.mode").isAttribute);
	}
}
