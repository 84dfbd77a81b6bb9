/*
 * Exercises the framework utilities inside the game test harness. UtilityTestPainter is a
 * MonoBehaviour whose OnGUI draws three lines, then a fancy label through the atextscript
 * component on the same object when text is set, then a button. The GUI test sets its text between
 * frames and reads clicked back. The other tests call SafeMemory, DTKeyedByTypeCollection,
 * PlanarTracker and LUFSettings directly and check their return values and the Engine log.
 */
using System;
using System.Reflection;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>Draws lines and a fancy label in its GUI pass, then a button under them.</summary>
public class UtilityTestPainter : MonoBehaviour
{
	/// <summary>
	/// Null skips the fancy label, so only the lines and the button are drawn.
	/// </summary>
	public string text;
	public bool clicked;

	void OnGUI()
	{
		GuiHelper.DrawLine(new Vector2(10, 10), new Vector2(110, 60), new Color(1, 0, 0, 1), 3);
		GuiHelper.DrawLine(new Vector2(110, 60), new Vector2(10, 60), new Color(0, 0, 1, 1));
		GuiHelper.DrawLine(new Vector2(10, 10), new Vector2(10, 90), new Texture2D(4, 2), 2);
		if (text != null) GetComponent<atextscript>().FancyLabel(new Rect(0, 0, 200, 100), text, null, new Font(), null, TextAlignment.Center);
		// OnGUI runs once per GUI event in a frame and GUI.Button is true in only one of them, so
		// |= keeps the click. The 20x20 rect at (50,50) covers the test's click at (60,60).
		clicked |= GUI.Button(new Rect(50, 50, 20, 20), "ok");
	}
}

/// <summary>The framework's utilities: SafeMemory, the typed store, the tracker, GUI drawing and settings.</summary>
public class UtilityTests : GameTest
{
	[Fact]
	public void SafeMemoryKeepsNumbersItHides()
	{
		// Clearing the cached instance first lets the zero reads below see no values left by
		// earlier tests.
		SafeMemory._instance = null;
		SafeMemory memory = SafeMemory.Instance;
		Assert.Equal(0, memory.GetInt("score"));
		Assert.Equal(0f, memory.GetFloat("time"));

		memory.SetInt("score", 120);
		Assert.Equal(150, memory.AddToInt("score", 30));
		// Adding to an unset key starts from 0: 0 + -5 = -5.
		Assert.Equal(-5, memory.AddToInt("lives", -5));
		memory.SetFloat("time", 1.25f);
		Assert.Equal(3.75f, memory.AddToFloat("time", 2.5f));
		Assert.Equal(0.5f, memory.AddToFloat("speed", 0.5f));

		Assert.Equal(150, memory.GetInt("score"));
		Assert.Equal(-5, memory.GetInt("lives"));
		Assert.Equal(3.75f, memory.GetFloat("time"));
		Assert.Equal(0.5f, memory.GetFloat("speed"));
		// Ints and floats are kept apart: "time" holds 3.75 as a float, yet GetInt reads 0.
		Assert.Equal(0, memory.GetInt("time"));
	}

	[Fact]
	public void TypedCollectionFindsAndRemovesByType()
	{
		GameObject go = new GameObject("go");
		Material material = new Material((Shader)null);
		DTKeyedByTypeCollection<object> store = new DTKeyedByTypeCollection<object>(new object[] { "text", go, material });

		Assert.Same(go, store[typeof(GameObject)]);
		// Find returns the first assignable item in insertion order, so go wins over material.
		Assert.Same(go, store.Find<UnityEngine.Object>());
		Assert.Equal(new object[] { go, material }, store.FindAll<UnityEngine.Object>());
		Assert.Equal(2, store.GetIndexForKey<Material>());
		Assert.Equal(-1, store.GetIndexForKey<Camera>());
		Assert.Null(store.Find<Camera>());
		// A second string is refused because an item of that type is already stored.
		Assert.Throws<ArgumentException>(() => store.Add("more"));

		// Remove takes only the first match (go); RemoveAll then takes what remains (material).
		Assert.Same(go, store.Remove<UnityEngine.Object>());
		Assert.Equal(new object[] { "text", material }, store);
		Assert.Equal(new object[] { material }, store.RemoveAll<UnityEngine.Object>());
		Assert.Equal(new object[] { "text" }, store);
		Assert.Null(store.Remove<Camera>());
	}

	[Fact]
	public void PlanarTrackerReadsTheSwipe()
	{
		PlanarTracker tracker = new PlanarTracker("finger", new Vector2(100, 100), 3);
		foreach (float x in new float[] { 104, 110, 120, 130 }) tracker.update(new Vector2(x, 101));

		// The last three samples: 110, 120, 130.
		Assert.Equal(new Vector2(10, 0), tracker.getAverageVelocity());
		// Measured from the start, not the window: (130-100, 101-100) = (30,1).
		Assert.Equal(new Vector2(30, 1), tracker.getDistanceFromStart());
		Assert.Equal(new Vector2(1, 0), tracker.getMostProminantVelocityDirection());
		Assert.Equal(new Vector2(1, 0), tracker.getMostProminantPositionDirection());
		Assert.Equal(new Vector2(1, 0), tracker.getDecimalVelocityDirection());
		// Each component is divided by the sum of their sizes: 30 + 1 = 31.
		Assert.Equal(new Vector2(30, 1) / 31, tracker.getDecimalPositionDirection());

		// Small moves have no prominent direction.
		PlanarTracker still = new PlanarTracker("still", new Vector2(100, 100), 2);
		still.update(new Vector2(102, 97));
		// An offset of (2,-3) from the start is too small to count as a direction.
		Assert.Equal(Vector2.zero, still.getMostProminantPositionDirection());
		still.update(new Vector2(101, 101));
		Assert.Equal(Vector2.zero, still.getDecimalPositionDirection());
		still.update(new Vector2(95, 140));
		// The offset (-5,40) is dominated by y, giving (0,1).
		Assert.Equal(new Vector2(0, 1), still.getMostProminantPositionDirection());
	}

	[Fact]
	public void LinesAndFancyLabelDrawAndLeaveTheGuiAsItWas()
	{
		GameObject go = new GameObject("Painter");
		go.AddComponent<atextscript>();
		UtilityTestPainter painter = go.AddComponent<UtilityTestPainter>();
		painter.text = "Hi #FF000080red #xbold\\nnext \\#1 #!#n back";
		Engine.Click(60, 60);
		Frames(1);
		Assert.True(painter.clicked);
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Error"));

		// The line texture of the colour left behind goes at the end of the frame.
		Texture2D blue = (Texture2D)typeof(GuiHelper).GetField("_coloredLineTexture", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Frames(1);
		// The == operator also treats a destroyed Unity object as null, which Assert.Null would
		// not.
		Assert.True(blue == null);

		// Bad or cut-short codes draw what comes before them and leave the layout balanced.
		foreach (string text in new[] { "bad #GG000000colour", "short #FF00", "end\\", "end#", "lone # sign" })
		{
			painter.text = text;
			Frames(1);
			Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Error"));
		}
		// At least one of the bad codes above wrote this warning.
		Assert.Contains("Invalid color sequence", Engine.Log);
	}

	[Fact]
	public void LufSettingsApplyOnlyWithConfig()
	{
		new LUFSettings(TreeItem.createTreeItem("commonGame"), "commonSave").apply();
		Assert.Equal(new[] { "LUF APPLY" }, Engine.Log);
		new LUFSettings(null, "commonSave").apply();
		// The null config adds a second log entry instead of applying.
		Assert.Equal(" LUF SETTINGS - configParams == null", Engine.Log[1]);
	}
}
