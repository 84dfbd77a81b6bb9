/*
 * Drives the bedroom dress-up HUD: a bottom bar of hair, eyes and skin buttons, two side spin
 * buttons with hover overlays, and the submit, back and hint controls it inherits. Incoming tree
 * events set panels and flags, then are always passed on to the base screen. Button presses become
 * named dispatched events. Each update reads hover and key input, keeps rotating while the mouse
 * is held over a spin button, and reports whether the pointer is over the HUD. The doShowSpin and
 * isHairMenu flags pick which panel input and the back button serve, and hideHud clears both.
 */
using System;
using UnityEngine;
using TorroNor;
using System.Linq;

public class BedroomScreen : FriendsScreen
{
	
	private const int colBarWidth = 378;
	private const int colBarHeight = 55;
	
	/// <summary>
	/// Each panel has an on-screen and an off-screen rect, and moving a group between them with
	/// tweenSpeed slides it in or out. The bar hides 200 pixels lower, the clockwise spin group 200
	/// pixels left and the counter-clockwise one 200 pixels right.
	/// </summary>
	private Rect bar_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
	private Rect bar_OFFSCREEN = new Rect(0, 200, Screen.width, Screen.height);
		
	private Rect spinCW_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
	private Rect spinCW_OFFSCREEN = new Rect(-200, 0, Screen.width, Screen.height);
	
	private Rect spinCCW_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
	private Rect spinCCW_OFFSCREEN = new Rect(200, 0, Screen.width, Screen.height);
		
	private Rect left_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
	private Rect left_OFFSCREEN = new Rect(-200, 0, Screen.width, Screen.height);
	
	private Rect right_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
	private Rect right_OFFSCREEN = new Rect(200, 0, Screen.width, Screen.height);

	private ComponentGroup spinCWGrp;
	private ComponentGroup spinCCWGrp;
	
	private ComponentGroup barGrp;
	
	private ButtonSuperclass btnSpinCW;
	private ButtonSuperclass btnSpinCCW;
	private ButtonSuperclass btnHair;
	private ButtonSuperclass btnEyes;
	private ButtonSuperclass btnSkin;
	private AnimatedComponentGroup btnSpinCWOver;
	private AnimatedComponentGroup btnSpinCCWOver;
		
	private bool doShowConfirm;
	
	/// <summary>
	/// Hover flags for the spin buttons; they drive the overlays in onGUI, the held-mouse rotation
	/// in update and IsOverHUD.
	/// </summary>
	private bool isCWBtnOver;
	private bool isCCWBtnOver;
	
	/// <summary>
	/// doShowSpin and isHairMenu select which input branch update runs and what btnBack does.
	/// </summary>
	private bool doShowSpin;
	
	private bool isHairMenu;
	
	public BedroomScreen()
	{
	}
	
	public override void init()
	{
		SCREEN_NAME = "bedroomScreen";
		
		base.init();
		
		// Groups start at their off-screen rects, so none is visible until showSpin or
		// showHairMenu moves it in.
		barGrp = createGroup("barGrp", bar_OFFSCREEN, "DUG_empty");
		
		spinCWGrp = createGroup("spinCWGrp", left_OFFSCREEN, "DUG_empty");
		spinCCWGrp = createGroup("spinCCWGrp", right_OFFSCREEN, "DUG_empty");
		
		int btnBarW = 99;
		int btnBarH = 99;
		
		int barPadding = 10;
		
		int BUTTON_W_BIG = (int)(100*1.4f);
		int BUTTON_H = (int)(100*1.4f);
		
		int startY = 0;
		
		// The three 99-pixel bar buttons are centred on the screen with 10 pixels between them,
		// and sit 10 pixels above the bottom edge. On a 1024-wide screen their x positions are
		// 354, 463 and 571, because 99/2 is 49 in integer division.
		btnHair = addButton("btnHair", barGrp,
			new Rect((Screen.width/2) - (btnBarW/2) - barPadding - btnBarW, Screen.height - btnBarH - 10, btnBarW, btnBarH),
			string.Empty, "DUG_btnHair");
		btnEyes = addButton("btnEyes", barGrp,
			new Rect((Screen.width/2) - (btnBarW/2), Screen.height - btnBarH - 10, btnBarW, btnBarH),
			string.Empty, "DUG_btnEyes");
		btnSkin = addButton("btnSkin", barGrp,
			new Rect((Screen.width/2) + (btnBarW/2) + barPadding, Screen.height - btnBarH - 10, btnBarW, btnBarH),
			string.Empty, "DUG_btnSkin");
			
		// Both spin buttons are centred vertically, one at the left edge and one at the right edge
		// of the screen.
		btnSpinCW = addButton("btnSpinCW", spinCWGrp,
			new Rect(0, (Screen.height-BUTTON_H)/2, BUTTON_W_BIG, BUTTON_H),
			string.Empty, "DUG_btnSpinCW");
		btnSpinCCW = addButton("btnSpinCCW", spinCCWGrp,
			new Rect(Screen.width-BUTTON_W_BIG-10+10, (Screen.height-BUTTON_H)/2, BUTTON_W_BIG, BUTTON_H),
			string.Empty, "DUG_btnSpinCCW");
	
		// Each hover overlay sits exactly over its spin button and stays hidden until onGUI turns
		// it on while that button is hovered.
		btnSpinCWOver = addAnimation("btnSpinCWOver",
			new Rect(0, (Screen.height-BUTTON_H)/2, BUTTON_W_BIG, BUTTON_H), "DUG_empty", 26);
		btnSpinCWOver.addAnimation(EAnimationState.SHOWING,
			new Rect(0, 0, 700, 840),
			"DUG_btnSpinCWOver", 26);
		btnSpinCWOver.setVisiblity(false);
		
		btnSpinCCWOver = addAnimation("btnSpinCCWOver",
			new Rect(Screen.width-BUTTON_W_BIG-10+10, (Screen.height-BUTTON_H)/2, BUTTON_W_BIG, BUTTON_H), "DUG_empty", 26);
		btnSpinCCWOver.addAnimation(EAnimationState.SHOWING,
			new Rect(0, 0, 700, 840),
			"DUG_btnSpinCCWOver", 26);
		btnSpinCCWOver.setVisiblity(false);
		
		addAudioButton();

		// reset runs after base.init, so its flag defaults are in force when the screen first
		// appears.
		reset();
	}
	
	public void hideSpin()
	{
		// Clearing the hover flags here stops held-mouse rotation and drops the overlays at once,
		// before the groups finish sliding out.
		doShowSpin = false;
		isCWBtnOver = false;
		isCCWBtnOver = false;
		
		spinCWGrp.move(spinCW_OFFSCREEN, tweenSpeed, null);
		spinCCWGrp.move(spinCCW_OFFSCREEN, tweenSpeed, null);
	}
	
	public void showSpin()
	{
		doShowSpin = true;
		
		spinCWGrp.move(spinCW_ONSCREEN, tweenSpeed, null);
		spinCCWGrp.move(spinCCW_ONSCREEN, tweenSpeed, null);
		
		doDisplaySubmit = false;
		doDisplayBack = true;
		
		showAction();
	}
	
	public void showHairMenu()
	{
		// Setting IsMirrorMode here makes a later back press from the spin panel dispatch
		// Bedroom.showMirrorOptions instead of Bedroom.endGirlSelect.
		gameSceneFacade.IsMirrorMode = true;
		
		isHairMenu = true;
		
		barGrp.move(bar_ONSCREEN, tweenSpeed, null);
		
		doDisplaySubmit = false;
		doDisplayBack = true;
		
		showAction();
	}
	
	public void hideHairMenu()
	{
		isHairMenu = false;
		
		barGrp.move(bar_OFFSCREEN, tweenSpeed, null);
	}
	
	public override void receiveEvent(TreeItem eventTreeItem)
	{
		// The switch only sets local state; every event, known or not, still reaches
		// base.receiveEvent afterwards.
		string eventType = eventTreeItem.getItem("event").Value.String;
		
		switch (eventType) {
			case "setUpGame":
				doShowConfirm = false;
				// In "bedroom" mode the game clock runs and the timer and hint are shown. In any
				// other mode the clock is frozen and the score is shown.
				if (gameSceneFacade.GameMode == "bedroom") {
	            	doDisplayBack = true;
	            	doDisplayTimer = true;
	            	doDisplayHint = true;
	            	doDisplayScore = false;
	            	
	            	doDisplaySubmit = false; //should become true only when all attributes are edited
				
					gameSceneFacade.DoUpdateGameTime = true;
				} else {
					doDisplayBack = true;
	            	doDisplayTimer = false;
	            	doDisplayHint = false;
	            	doDisplayScore = true;
	            	
	            	doDisplaySubmit = false; //should become true only when all attributes are edited
					
					gameSceneFacade.DoUpdateGameTime = false;
				}
				break;
				
			case "showSubmit":
				doShowConfirm = true;
				doDisplaySubmit = true;
				break;
			case "hideSubmit":
				doShowConfirm = false;
				doDisplaySubmit = false;
				btnSubmit.setVisiblity(false);
				break;
				
			case "showHelp":
				Debug.Log("Analytics - Bedroom/Help");
				Playtomic.Log.CustomMetric("Help", "Bedroom");
				
				showAction();
				break;
			case "hideHelp":
				hideAction();
				break;
	
			case "timeUp":
				Debug.Log("Analytics - Bedroom/TimeUp");
				Playtomic.Log.CustomMetric("TimeUp", "Bedroom");
				
				break;
				
			case "showSpin":
				showSpin();
				break;
			case "hideSpin":
				hideSpin();
				break;
				
			case "showHairMenu":
				showHairMenu();
				break;
			case "hideHairMenu":
				// Routed through hideHud, which closes the hair menu and also hides the timer and
				// the spin panel.
				hideHud();
				break;
				
			case "hideCutScene":
				gameSceneFacade.IsCutSceneMode = false;
				// Clearing IsCutSceneMode means a later submit press submits instead of
				// dispatching Bedroom.skip.
				setSubmitButon();
				hideHud();
				break;
				
			case "checkSubmit":
				// Submit is enabled only once every clothing item is selected; otherwise this
				// event changes nothing here.
				if (gameSceneFacade.HasSelectedAllClothes) {
					Debug.Log("Analytics - Bedroom/ClothesMatch");
					Playtomic.Log.CustomMetric("ClothesMatch", "Bedroom");
					
					doShowConfirm = true;
					doDisplaySubmit = true;
				}
				break;
			
			case "showFinalScore":
			    Debug.Log("Analytics - Bedroom/Score");
				Playtomic.Log.CustomMetric("Score", "Bedroom");
				
	            doDisplayHint = false;
	            doDisplayScore = true;
	            doDisplayTimer = false;
			    showScore();
				break;
		}
		
		base.receiveEvent(eventTreeItem);
	}
	
	public override void update(int elapsedTime)
	{
		base.update(elapsedTime);
		
		// base.update still runs for a hidden screen, but all the input handling below is skipped.
		if (!isVisible) return;
		gameSceneFacade.IsBackgroundOn = false;
		
		// Submit stays hidden while the hair menu is open, even after confirmation has been
		// enabled.
		btnSubmit.setVisiblity(!isHairMenu && doShowConfirm);
		
		// Input.mousePosition counts y from the bottom and GUI rects count from the top, so y is
		// flipped before it is compared with containingBox.
		Vector2 mPos = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
	
		if (doShowSpin) {
			// A spin button counts as hovered only after its group has stopped sliding, so a panel
			// that is still moving in or out cannot be triggered.
			isCWBtnOver = spinCWGrp.currentMovementState != ECompState.MOVING && btnSpinCW.containingBox.Contains(mPos);
			isCCWBtnOver = spinCCWGrp.currentMovementState != ECompState.MOVING && btnSpinCCW.containingBox.Contains(mPos);

			setBackButon();

			// Arrow keys fake a button press by naming btnKeypress. The name is then reset to the
			// idle marker "-", so each key press is handled once.
			if (Input.GetKeyDown(KeyCode.LeftArrow)) btnKeypress.name = "btnSpinCW";
			else if (Input.GetKeyDown(KeyCode.RightArrow)) btnKeypress.name = "btnSpinCCW";
			if (btnKeypress.name != "-") {
				onButtonPress(btnKeypress);
				btnKeypress.name = "-";
			}
		} else if (isHairMenu) {
			setBackButon();

			if (Input.GetKeyUp(KeyCode.Keypad1)) btnKeypress.name = "btnHair";
			else if (Input.GetKeyUp(KeyCode.Keypad2)) btnKeypress.name = "btnEyes";
			else if (Input.GetKeyUp(KeyCode.Keypad3)) btnKeypress.name = "btnSkin";
			if (btnKeypress.name != "-") {
				onButtonPress(btnKeypress);
				btnKeypress.name = "-";
			}
		} else {
			setExitButon();
		}
		
		// While the left button is held over a spin button, a rotate event is dispatched every
		// frame, which gives continuous rotation.
		if (Input.GetMouseButton(0)) {
			if (isCWBtnOver) {
				dispatchEvent("Bedroom.rotateLeft");
			}
			if (isCCWBtnOver) {
				dispatchEvent("Bedroom.rotateRight");
			}
		}
		
		// IsOverHUD is true when the pointer is over any HUD control that is currently shown; the
		// trailing false only ends the chain.
		gameSceneFacade.IsOverHUD = isCWBtnOver || isCCWBtnOver || 
		(doDisplayBack && btnBack.containingBox.Contains(mPos)) ||
		(doDisplaySubmit && btnSubmit.containingBox.Contains(mPos)) || 
		(doDisplayHint && btnHint.containingBox.Contains(mPos)) || 
		(isHairMenu && btnHair.containingBox.Contains(mPos)) ||
		(isHairMenu && btnEyes.containingBox.Contains(mPos)) ||
		(isHairMenu && btnSkin.containingBox.Contains(mPos)) ||
		false;
		
		// The rollover sound plays once, on the frame the pointer enters the HUD, not on every
		// frame it stays there.
		if (!lastFrameOverHud && gameSceneFacade.IsOverHUD) {
            lastFrameOverHud = true;
			playRolloverSound();
        } else if (lastFrameOverHud && !gameSceneFacade.IsOverHUD) {
            lastFrameOverHud = false;
        }
	}
	
	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		base.onButtonPress(btnPressed);
		
		switch (btnPressed.name) {
			case "btnSubmit":
				// In "bedroom" mode submit either skips the running cut scene or submits, and both
				// paths hide the HUD. In other modes it finishes free style and breaks out before
				// hideHud.
				if (gameSceneFacade.GameMode == "bedroom") {
					if (gameSceneFacade.IsCutSceneMode) {
						dispatchEvent("Bedroom.skip");
					} else {
						playTransitionSound();
						dispatchEvent("BedroomScreen.submit");
					}
				} else {
					playTransitionSound();
					dispatchEvent("Bedroom.freeStyleFinish");
					break;
				}
				hideHud();
				break;
			case "btnHint":
				dispatchEvent("BedroomScreen.help");
				playTransitionSound();
				hideHud();
				break;
			case "btnBack":
				if (gameSceneFacade.GameMode == "bedroom") {
					playTransitionSound();
					dispatchEvent("BedroomScreen.close");
				} else {
					// Outside "bedroom" mode, back first leaves whichever panel is open. From spin
					// it returns to mirror options or girl select. From the hair menu it clears
					// mirror and clothes-selection state. Only when no panel is open does it save
					// the dress-up game and close.
					if (doShowSpin) {
						hideHud();
						if (gameSceneFacade.IsMirrorMode) dispatchEvent("Bedroom.showMirrorOptions");
						else dispatchEvent("Bedroom.endGirlSelect");
						break;
					} else if (isHairMenu) {
						gameSceneFacade.IsMirrorMode = false;
						isHairMenu = false;
						gameSceneFacade.IsSelectingClothes = false;
						
						hideHud();
						dispatchEvent("Bedroom.endGirlSelect");
						break;
					} else {
						playTransitionSound();
						
						gameSceneFacade.saveDressUpGame();
						
						dispatchEvent("BedroomScreen.closeFreeStyle");
					}
				}
				hideHud();
				break;
				
			//bedroom girl spin
			case "btnSpinCW":
				dispatchEvent("Bedroom.rotateLeft");
				break;
			case "btnSpinCCW":
				dispatchEvent("Bedroom.rotateRight");
				break;
				
			case "btnHair":
				playTransitionSound();
				dispatchEvent("Bedroom.btnHair");
				break;
			case "btnEyes":
				playTransitionSound();
				dispatchEvent("Bedroom.btnEyes");
				break;
			case "btnSkin":
				playTransitionSound();
				dispatchEvent("Bedroom.btnSkin");
				break;
				
		}
	}
	
	public override void onGUI () {
		base.onGUI ();
		
		btnSpinCWOver.setVisiblity(doShowSpin && isCWBtnOver);
		btnSpinCCWOver.setVisiblity(doShowSpin && isCCWBtnOver);
	}
	
	/// <summary>
	/// Reopening the screen restores the hair menu if it was left open; otherwise the normal HUD
	/// and timer come back.
	/// </summary>
	public override void showScreen()
	{
		base.showScreen ();
		if (isHairMenu) showHairMenu();
		else {
			showHud();
			showTimer();
		}
	}
	
	/// <summary>
	/// Every hideHud call also slides out the spin panel and the hair bar, so callers need not
	/// close them separately.
	/// </summary>
	public override void hideHud()
	{
		base.hideHud();
		hideTimer();
		hideSpin();
		hideHairMenu();
	}
	
	/// <summary>
	/// new hides base.reset instead of overriding it, so a call made through the base type runs
	/// only the base version.
	/// </summary>
	private new void reset ()
	{
		base.reset ();
		
		Debug.Log("BEDROOM SCREEN - RESET");
		
		doDisplayBack = true;
		doDisplayTimer = true;
		doDisplayHint = true;
		doDisplayScore = false;
		
		isCWBtnOver = false;
		isCCWBtnOver = false;
		doShowSpin = false;
		
		gameSceneFacade.IsBackgroundOn = false;
		
		doShowConfirm = false;
		
		isHairMenu = false;
	}
}
