/*
 * Boots the game to its main menu, adds a screen built from XML with nested groups, buttons, an
 * animated group and an input field, then drives it with clicks, mouse moves, keys and frames to
 * check what reaches the screen. Each test calls boot first, which fills the shared screen and
 * panel fields that button and click rely on. Clicks use screen coordinates, so a child's rect
 * adds to every parent's offset: panel at 100,100 puts btnA's 10,10 at 110,110. The recording
 * screen collects pressed button names and special actions in arrival order for the assertions.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>A screen built from the tree that keeps the names of the presses reaching it.</summary>
public class ComponentTestScreen : ScreenSuperclass
{
	/// <summary>
	/// Names in arrival order; assertions compare the whole list, so an extra or reordered press
	/// fails them.
	/// </summary>
	public List<string> pressed = new List<string>();
	/// <summary>
	/// Only actions sent to this screen's name land here.
	/// </summary>
	public List<string> actions = new List<string>();

	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		pressed.Add(btnPressed.name);
	}

	public override void specialAction(string specialAction)
	{
		actions.Add(specialAction);
	}
}

/// <summary>Screens' components in the booted game: groups, buttons, input fields, animated groups.</summary>
public class ComponentTests : GameTest
{
	/// <summary>
	/// Null until boot runs; every test calls boot first.
	/// </summary>
	private ComponentTestScreen screen;
	private ComponentGroup panel;

	/// <summary>Boots to the main menu, then adds a screen built from XML as the config builds
	/// screens and shows it alone: panel at 100,100 holds btnA, inner (btnB), anim (btnC and
	/// row (btnD)), txtCode.</summary>
	private void boot()
	{
		// The screen is added only after the main menu is up, so the screen facade it is read from
		// exists.
		Boot();
		Assert.True(GameSetup.RunUntilMainScreen());
		// Rects are x,y,width,height inside the parent: btnB sits at panel 100,100 plus inner
		// 100,0 plus its own 20,20, covering 220-270 by 120-170 on screen.
		new XMLData().addXMLFromString("<facades><screenFacade><compScreen type=\"ComponentTestScreen\">"
			+ "<panel type=\"TorroNor.ComponentGroup\" rect=\"100,100,400,300\">"
			+ "<btnA type=\"TorroNor.ButtonSuperclass\" rect=\"10,10,80,40\"/>"
			+ "<inner type=\"TorroNor.ComponentGroup\" rect=\"100,0,200,100\"><btnB type=\"TorroNor.ButtonSuperclass\" rect=\"20,20,50,50\"/></inner>"
			+ "<anim type=\"TorroNor.AnimatedComponentGroup\" frameSize=\"0,150,100,100\"><btnC type=\"TorroNor.ButtonSuperclass\" rect=\"0,0,50,50\"/>"
			+ "<row type=\"TorroNor.ComponentGroup\" rect=\"50,0,50,50\"><btnD type=\"TorroNor.ButtonSuperclass\" rect=\"0,0,50,50\"/></row></anim>"
			+ "<txtCode type=\"TorroNor.InputTextFieldSuperclass\" rect=\"200,250,150,30\" labelText=\"code\"/>"
			+ "</panel></compScreen></screenFacade></facades>");
		// Groups localise their children only under a screen that has a localisation branch.
		new XMLData().addXMLFromString("<localisation><compScreen/></localisation>");
		ScreenFacade screens = Facades<ScreenFacade>.Instance;
		screen = (ComponentTestScreen)screens["compScreen"];
		// init must come before initLocalisation and getItem, since the panel is looked up from
		// the built screen.
		screen.init();
		screen.initLocalisation("localisation.");
		panel = (ComponentGroup)screen.getItem("panel");
		// Hiding the rest first means clicks are taken by this screen only.
		screens.hideAll();
		screens.showScreen("compScreen");
	}

	/// <summary>
	/// The path is dotted and relative to panel, as in "inner.btnB".
	/// </summary>
	private ButtonSuperclass button(string path)
	{
		return (ButtonSuperclass)panel.getItem(path);
	}

	/// <summary>
	/// One frame runs after each click, so the press has been handled when the next assertion reads
	/// the lists.
	/// </summary>
	private void click(float x, float y)
	{
		Engine.Click(x, y);
		Frames(1);
	}

	[Fact]
	public void ClicksOnButtonsReachTheScreenThroughTheirGroups()
	{
		boot();
		button("btnA").ButtonPressAudioClip = "button_transition";

		// 150,130 is inside btnA (110-190, 110-150); 240,140 inside btnB; 120,270 inside btnC,
		// which the animated group's frame at 0,150 places at 100-150 by 250-300.
		click(150, 130);
		click(240, 140);
		click(120, 270);
		Assert.Equal(new[] { "btnA", "btnB", "btnC" }, screen.pressed);
		Assert.Contains("button_transition", Engine.Played);
	}

	[Fact]
	public void SpecialActionReachesOnlyTheNamedScreen()
	{
		boot();
		// The action sent to the main menu must not appear here.
		Facades<ScreenFacade>.Instance.specialAction("mainScreen", "spin");
		Facades<ScreenFacade>.Instance.specialAction("compScreen", "wave");
		Assert.Equal(new[] { "wave" }, screen.actions);
	}

	[Fact]
	public void GroupMadeInCodeKeepsTheLabelItIsGiven()
	{
		boot();
		ComponentGroup grp = new ComponentGroup();
		// The label given to init is "Hello"; initLocalisation without a prefix must leave it in
		// place.
		grp.init("caption", screen, new Rect(0, 0, 100, 30), "Hello", FriendsScreen.SKIN_PATH, "");
		grp.initLocalisation();
		Assert.Equal("Hello", grp.LabelText);
	}

	[Fact]
	public void GroupSlidesWithItsButtonsAndCallsBackOnArrival()
	{
		boot();
		int arrived = 0;
		// The callback counts arrivals, so a slide that fires twice or never is caught.
		panel.move(new Rect(0, 0, 400, 300), 0.5f, delegate { arrived++; });
		Frames(31);
		Assert.Equal(new Rect(0, 0, 400, 300), panel.containingBox);
		Assert.Equal(1, arrived);
		// After the slide btnA covers 10-90 by 10-50, so 50,30 hits it at its new place.
		click(50, 30);
		Assert.Equal(new[] { "btnA" }, screen.pressed);

		// With time paused a slide still ends, at the expected step of 0.036 s a frame.
		Time.timeScale = 0;
		panel.move(new Rect(100, 100, 400, 300), 0.5f, delegate { arrived++; });
		// Fourteen frames of 0.036 s make 0.504 s, just past the 0.5 s slide; thirteen would give
		// only 0.468 s.
		Frames(14);
		Assert.Equal(2, arrived);
		Assert.Equal(new Rect(100, 100, 400, 300), panel.containingBox);
	}

	[Fact]
	public void EmphasisPathsAndHoverReachNestedButtons()
	{
		boot();
		// A Stack built from an array pops its last element first, so the path is read outermost
		// group first: inner, then btnB.
		panel.addRemoveEmphasisOn(new Stack<string>(new[] { "btnB", "inner" }), true);
		panel.addRemoveEmphasisOn(new Stack<string>(new[] { "btnD", "row", "anim" }), true);
		Assert.True(button("inner.btnB").hasEmphasis);
		Assert.True(button("anim.row.btnD").hasEmphasis);

		Engine.MoveMouse(240, 140);
		// getButtonOver is given Vector2.zero here and still finds the button under the mouse;
		// 170,270 lands on btnD at 150-200 by 250-300 and 95,95 is just outside the panel.
		Assert.Same(button("inner.btnB"), panel.getButtonOver(Vector2.zero));
		Engine.MoveMouse(170, 270);
		Assert.Same(button("anim.row.btnD"), panel.getButtonOver(Vector2.zero));
		Engine.MoveMouse(95, 95);
		Assert.Null(panel.getButtonOver(Vector2.zero));

		// Hiding the screen clears emphasis and stops hover from finding buttons.
		screen.hideScreen();
		Assert.False(button("inner.btnB").hasEmphasis);
		Engine.MoveMouse(240, 140);
		Assert.Null(panel.getButtonOver(Vector2.zero));
	}

	[Fact]
	public void TweeningOrLockedButtonTakesNoPress()
	{
		boot();
		ButtonSuperclass btnA = button("btnA");
		btnA.tween(70, 40, 6);
		Frames(5);
		// After five frames btnA sits midway between its start 10,10 and its target 70,40; a click
		// at 150,135 is inside that moved box yet is not taken.
		Assert.Equal(new Rect(40, 25, 80, 40), btnA.containingBox);
		click(150, 135);
		Assert.Empty(screen.pressed);
		Frames(4);
		Assert.False(btnA.isMoving);
		Assert.Equal(new Rect(70, 40, 80, 40), btnA.containingBox);

		btnA.setLock(true);
		// 200,160 is inside btnA at its final place, 170-250 by 140-180.
		click(200, 160);
		Assert.Empty(screen.pressed);
		Assert.Contains("Button [btnA] was locked.", Engine.Log);
		btnA.setLock(false);
		click(200, 160);
		Assert.Equal(new[] { "btnA" }, screen.pressed);
	}

	[Fact]
	public void InputFieldKeepsOnlyTextItsRulesAllow()
	{
		boot();
		InputTextFieldSuperclass txt = (InputTextFieldSuperclass)panel.getItem("txtCode");
		Assert.Equal("code", txt.currentText);
		// 350,360 falls in the field at 300-450 by 350-380; clicking it replaces the label text
		// with an empty entry.
		click(350, 360);
		Frames(1);
		Assert.Equal("", txt.currentText);
		Engine.Type("a");
		Frames(1);
		Assert.Equal("a", txt.currentText);

		// With true the current text is cleared when the rule is set; "a" then fails ^[0-9]*$ and
		// is dropped while 1 and 2 are kept.
		txt.setTextFieldInputRules(new Regex("^[0-9]*$"), true);
		Assert.Equal("", txt.getCurrentContents());
		foreach (string key in new[] { "1", "a", "2" })
		{
			Engine.Type(key);
			Frames(1);
		}
		Assert.Equal("12", txt.currentText);
		Engine.PressKey(KeyCode.Backspace);
		Frames(1);
		Assert.Equal("1", txt.currentText);
		Assert.True(txt.isTextFieldValid());

		// With false the old "1" stays and a breaking key is still kept, but isTextFieldValid
		// reports false.
		txt.setTextFieldInputRules(new Regex("^[0-9]{4}$"), false);
		Engine.Type("x");
		Frames(1);
		Assert.Equal("1x", txt.currentText);
		Assert.False(txt.isTextFieldValid());
	}

	[Fact]
	public void AnimatedGroupPlaysIntroLoopAndOutroWithCallbacksAndClones()
	{
		boot();
		List<string> done = new List<string>();
		AnimatedComponentGroup grp = new AnimatedComponentGroup();
		// The last argument is the frame rate, 30 fps.
		grp.init("badge", screen, new Rect(0, 0, 100, 100), "", FriendsScreen.SKIN_PATH, "DUG_empty", 30);
		// Strip size over frame size gives the frame count: intro 300x100 over 100x100 is three
		// frames, outro 200x200 is a 2x2 strip of four.
		grp.addAnimation(EAnimationState.INTRO, new Rect(0, 0, 300, 100), "intro", 3, delegate { done.Add("intro"); });
		grp.addAnimation(EAnimationState.MAIN_LOOP, new Rect(0, 0, 200, 100), "loop", 2, delegate { done.Add("loop"); });
		grp.addAnimation(EAnimationState.OUTRO, new Rect(0, 0, 200, 200), "outro", 4, delegate { done.Add("outro"); });
		ButtonSuperclass btn = new ButtonSuperclass();
		btn.init("btnBadge", "badge", "compScreen", new Rect(0, 0, 50, 50), "", FriendsScreen.SKIN_PATH, "", screen.onButtonPress);
		grp.addButton(btn);
		// The copy is made before either is added and plays on its own: it stays visible after the
		// original's outro.
		AnimatedComponentGroup copy = grp.clone();
		screen.addAnimatedComponentGroup(grp);
		screen.addAnimatedComponentGroup(copy);
		screen.showScreen();
		// Buttons stay hidden while the intro plays.
		Assert.False(btn.isVisible);

		// Two frames of delay, then a strip frame every two frames at 30 fps.
		Frames(10);
		Assert.Equal(new[] { "intro" }, done);
		click(25, 25);
		Assert.Equal(new[] { "btnBadge" }, screen.pressed);
		Assert.Equal(EAnimationState.MAIN_LOOP, copy.currentState);
		Assert.Equal(grp.stripBox, copy.stripBox);
		// Each loop is two strip frames of two game frames, so eight frames give two loop
		// callbacks.
		Frames(8);
		Assert.Equal(new[] { "intro", "loop", "loop" }, done);

		// Turning visibility off hides the button at once and starts the outro instead of hiding
		// the group straight away.
		grp.setVisiblity(false);
		Assert.False(btn.isVisible);
		Frames(2);
		// A slow frame of 2.5 strip frames moves on two: frame 2 of a 2x2 strip.
		Engine.Frame(2.5f / 30);
		Assert.Equal(new Rect(-100, 0, 200, 200), grp.stripBox);
		Frames(6);
		Assert.Equal(new[] { "intro", "loop", "loop", "outro" }, done);
		Assert.False(grp.isVisible);
		Assert.True(copy.isVisible);
	}

	[Fact]
	public void AnimatedGroupFromTheTreePlaysItsIntro()
	{
		boot();
		// The new group is merged into the existing panel after boot, with its intro given as
		// child items instead of addAnimation.
		new XMLData().addXMLFromString("<facades><screenFacade><compScreen><panel>"
			+ "<spin type=\"TorroNor.AnimatedComponentGroup\" frameSize=\"0,0,100,100\" fPS=\"30\">"
			+ "<Intro><stripRect value=\"0,0,200,100\"/><stripGuiStyleName value=\"intro\"/><numFrames value=\"2\"/></Intro>"
			+ "<btnE type=\"TorroNor.ButtonSuperclass\" rect=\"0,0,50,50\"/></spin></panel></compScreen></screenFacade></facades>");
		AnimatedComponentGroup spin = (AnimatedComponentGroup)panel.getItem("spin");
		// Added after the screen was built, the group needs its own init and update calls.
		spin.init();
		spin.setVisiblity(true);
		ButtonSuperclass btnE = button("spin.btnE");
		Assert.False(btnE.isVisible);

		for (int i = 0; i < 10; i++)
		{
			Frames(1);
			spin.update();
		}
		Assert.True(btnE.isVisible);
	}

	[Fact]
	public void AnimatedGroupStoppedOnAFramePlaysAgain()
	{
		boot();
		int loops = 0;
		AnimatedComponentGroup grp = new AnimatedComponentGroup();
		grp.init("spinner", screen, new Rect(0, 0, 100, 100), "", FriendsScreen.SKIN_PATH, "DUG_empty", 30);
		grp.addAnimation(EAnimationState.MAIN_LOOP, new Rect(0, 0, 200, 100), "loop", 2, delegate { loops++; });
		screen.addAnimatedComponentGroup(grp);
		screen.showScreen();

		// Frame 2 of a two-frame strip shifts it left by one 100 wide frame, and stopped it fires
		// no loop callback.
		grp.goToAndStop(EAnimationState.MAIN_LOOP, 2);
		Frames(10);
		Assert.Equal(0, loops);
		Assert.Equal(new Rect(-100, 0, 200, 100), grp.stripBox);

		grp.goToAndPlay(EAnimationState.MAIN_LOOP, 1);
		Frames(10);
		Assert.NotEqual(0, loops);
	}
}
