/*
 * Drives ScreenFacade, CutSceneFacade and a FriendsScreen's timer group directly, with no booted
 * game. Each test loads its facade and events as XML trees and calls init, update and onGUI by
 * hand. ScreenTestGroup counts the calls its screen passes on. ScreenTestRecorder is added to the
 * tree so that events targeting "recorder" reach it and are listed in order. ScreenTestTimerScreen
 * exposes the timer group for inspection.
 */
using System.Collections.Generic;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>A screen group that counts the update and GUI calls its screen hands it.</summary>
public class ScreenTestGroup : ComponentGroup
{
	public int updates;
	public int guis;

	public override void update()
	{
		updates++;
		base.update();
	}

	public override void onGUI()
	{
		guis++;
		base.onGUI();
	}
}

/// <summary>Receives test events and keeps their names in order.</summary>
public class ScreenTestRecorder : TreeItem
{
	public List<string> received = new List<string>();

	public override void receiveEvent(TreeItem eventTreeItem)
	{
		// Keeps the event attribute of the <do> node that reached it.
		received.Add(eventTreeItem.getItem("event").Value.String);
	}
}

/// <summary>A FriendsScreen that shows its timer group.</summary>
public class ScreenTestTimerScreen : FriendsScreen
{
	public AnimatedComponentGroup Timer { get { return timerGrp; } }
}

/// <summary>Screens through ScreenFacade, cut scenes, and the HUD timer strip.</summary>
public class ScreenTests : GameTest
{

	[Fact]
	public void ScreenReachesItsGroupsOnlyWhileVisible()
	{
		LoadXml("<facades><screenFacade type=\"TorroNor.ScreenFacade\">"
			+ "<testScreen type=\"TorroNor.ScreenSuperclass\"><grp type=\"ScreenTestGroup\"/></testScreen>"
			+ "</screenFacade></facades>");
		LoadXml("<events><T>"
			+ "<show><do target=\"facades.screenFacade\" event=\"showScreen\" screen=\"testScreen\"/></show>"
			+ "<hide><do target=\"facades.screenFacade\" event=\"hideScreen\" screen=\"testScreen\"/></hide>"
			+ "</T></events>");
		ScreenFacade screens = (ScreenFacade)FacadeManager.Instance.getItem("facades.screenFacade");
		// Nothing was booted, so the facade built from the tree is registered and initialised here
		// by hand.
		FacadeManager.Instance.SetScreenFacade(screens);
		screens.init();
		ScreenSuperclass screen = screens["testScreen"];
		ScreenTestGroup grp = (ScreenTestGroup)screen.getItem("grp");

		FacadeManager.Instance.dispatchEvent("T.show");
		Assert.True(screen.isVisible);
		Assert.True(grp.isVisible);
		screens.update();
		screens.onGUI();
		Assert.Equal(1, grp.updates);
		Assert.Equal(1, grp.guis);

		FacadeManager.Instance.dispatchEvent("T.hide");
		Assert.False(screens.isShowing("testScreen"));
		Assert.False(grp.isVisible);
		screens.update();
		screens.onGUI();
		// Once hidden, the screen's update and onGUI must no longer reach the group, so both
		// counts stay at 1.
		Assert.Equal(1, grp.updates);
		Assert.Equal(1, grp.guis);
	}

	private CutSceneFacade loadCutScene(ScreenTestRecorder recorder)
	{
		LoadXml("<facades><cutSceneFacade type=\"CutSceneFacade\" update=\"update\"><intro>"
			+ "<clip type=\"Clip\" time=\"0\" event=\"T.first\"/>"
			+ "<clip type=\"Clip\" time=\"1\" event=\"T.second\"/>"
			+ "<clip type=\"Clip\" time=\"2\" event=\"T.third\" mandatory=\"true\"/>"
			+ "</intro></cutSceneFacade></facades>");
		LoadXml("<events><T>"
			+ "<first><do target=\"recorder\" event=\"first\"/></first>"
			+ "<second><do target=\"recorder\" event=\"second\"/></second>"
			+ "<third><do target=\"recorder\" event=\"third\"/></third>"
			+ "</T></events>");
		// Added under the name "recorder", which the <do> targets above name.
		FacadeManager.Instance.addItem(recorder);
		CutSceneFacade cut = (CutSceneFacade)FacadeManager.Instance.getItem("facades.cutSceneFacade");
		cut.init();
		return cut;
	}

	[Fact]
	public void CutSceneActivatesClipsByTime()
	{
		ScreenTestRecorder recorder = (ScreenTestRecorder)TreeItem.createTreeItem("recorder", typeof(ScreenTestRecorder));
		CutSceneFacade cut = loadCutScene(recorder);
		cut.Play("intro");
		// The assertions expect each update to add the 0.6 s frame delta. At 0.6 the 0 s clip
		// fires, at 1.2 the 1 s clip, at 1.8 nothing, and at 2.4 the 2 s clip.
		Engine.Frame(0.6f);

		cut.update();
		Assert.Equal(new[] { "first" }, recorder.received);
		cut.update();
		Assert.Equal(new[] { "first", "second" }, recorder.received);
		cut.update();
		cut.update();
		Assert.Equal(new[] { "first", "second", "third" }, recorder.received);
	}

	[Fact]
	public void CutSceneSkipFiresOnlyMandatoryClips()
	{
		ScreenTestRecorder recorder = (ScreenTestRecorder)TreeItem.createTreeItem("recorder", typeof(ScreenTestRecorder));
		CutSceneFacade cut = loadCutScene(recorder);
		LoadXml("<events><T><skip><do target=\"facades.cutSceneFacade\" event=\"skip\"/></skip></T></events>");
		cut.Play("intro");

		// After the skip, one update of 1 s fires only the mandatory third clip; the first two are
		// dropped.
		FacadeManager.Instance.dispatchEvent("T.skip");
		Engine.Frame(1f);
		cut.update();
		Assert.Equal(new[] { "third" }, recorder.received);
	}

	[Fact]
	public void TimerGroupStepsFramesAsMainLoop()
	{
		FriendsGameSceneFacade scene = new FriendsGameSceneFacade();
		// Registered before the screen is made, as the timer reads GameTime from it.
		Facades<FriendsGameSceneFacade>.Register(scene);
		ScreenTestTimerScreen screen = (ScreenTestTimerScreen)TreeItem.createTreeItem("timerScreen", typeof(ScreenTestTimerScreen));
		screen.init();
		screen.showScreen();

		// 2.5 of 10 seconds is 25%, frame 25 of a 10-across strip of 128x130 frames.
		scene.GameTime = 2.5f;
		screen.update(17);
		Assert.Equal(EAnimationState.MAIN_LOOP, screen.Timer.currentState);
		// 2.5 s gives the 25th frame, index 24: column 24 % 10 = 4 and row 24 / 10 = 2. The offset
		// is then (-4 × 128, -2 × 130) = (-512, -260), and the whole strip is 10 × 128 by 10 × 130
		// = 1280 × 1300.
		Assert.Equal(new Rect(-512, -260, 1280, 1300), screen.Timer.stripBox);
	}
}
