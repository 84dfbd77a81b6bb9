/*
 * Base HUD screen that builds a shared set of sliding groups and buttons, then tweens and toggles
 * them in response to named events from its parent. init creates everything off-screen, and the
 * show/hide methods move groups between paired ON/OFFSCREEN rects. Boolean doDisplay flags decide
 * which buttons are visible, and onGUI re-applies them on every pass. update turns B, N and H key
 * releases into button presses through a hidden proxy button, and drives the score readout and
 * timer frame from the game scene facade. Subclasses set the static SCREEN_NAME before calling
 * base.init so their buttons carry their own screen name.
 */
using System;
using UnityEngine;
using TorroNor;

public class FriendsScreen : ScreenSuperclass
{
	/// <summary>
	/// Static, so every subclass shares it; addButton reads it at call time, so buttons take
	/// whichever name was assigned last.
	/// </summary>
	public static string SCREEN_NAME 	= "friendsScreen";
	public static string SKIN_PATH 		= "prototypes.additionalAssets.DressUpAreaGUISkin";

	protected const int btnWidth 	= 133;
	protected const int btnHeight 	= 111;
	protected const int btnOffset 	= 10;

	protected float tweenSpeed		= 0.4f;
	
	protected float centreX;
	protected float centerY;

	protected AnimatedComponentGroup timerGrp;
	protected AnimatedComponentGroup btnScoreEffect;

	protected ComponentGroup actionGrp;
	protected ComponentGroup swooshGrp;
	protected ComponentGroup scoreGrp;
	protected ComponentGroup timerIconGrp;

	protected ButtonSuperclass btnSubmit;
    protected ButtonSuperclass btnBack;
	protected ButtonSuperclass btnScoreBadge;
	protected ButtonSuperclass btnHint;
	protected ButtonSuperclass btnKeypress;
	protected ButtonSuperclass btnAudio;
	protected ButtonSuperclass btnTimerIcon;

	protected NumberComponent moneyGrp;

	protected bool doDisplaySubmit;
	protected bool doDisplayBack;
	protected bool doDisplayTimer;
	protected bool doDisplayHint;
	protected bool doDisplayScore;

	/// <summary>
	/// Hover edge detector kept by MainScreen.update so the rollover sound plays once each time the
	/// pointer enters a button.
	/// </summary>
	protected bool lastFrameOverHud;
	protected bool doShowScoreEffect;

	/// <summary>
	/// These rects read Screen.width and Screen.height once, when the instance is constructed. The
	/// swoosh overhangs one pixel on each side (x -1, width +2), and its 152-pixel height runs 22
	/// pixels past the bottom edge.
	/// </summary>
	protected Rect swoosh_ONSCREEN 	= new Rect( -1,					Screen.height - 130,	Screen.width + 2, 152);
	protected Rect swoosh_OFFSCREEN = new Rect( -1,					Screen.height + 10, 	Screen.width + 2, 152);

	/// <summary>
	/// Action and score are full-screen groups that slide vertically: action drops 200 pixels to
	/// hide, and score rises 200 pixels.
	/// </summary>
	protected Rect action_ONSCREEN 	= new Rect( 0,					0, 						Screen.width, Screen.height);
	protected Rect action_OFFSCREEN = new Rect( 0,						200, 					Screen.width, Screen.height);

	
	protected Rect score_ONSCREEN 	= new Rect( 0,					0, 						Screen.width, Screen.height);
	protected Rect score_OFFSCREEN 	= new Rect( 0,						-200, 					Screen.width, Screen.height);

	/// <summary>
	/// On an 800-wide screen x is 800 - 128 - 10 = 662, and hiding lifts the timer from y 10 to y
	/// -190.
	/// </summary>
	protected Rect timer_ONSCREEN 	= new Rect( Screen.width - 128 - 10, 	10,		128, 130);
	protected Rect timer_OFFSCREEN 	= new Rect( Screen.width - 128 - 10, 	-190,	128, 130);

	protected FriendsGameSceneFacade gameSceneFacade;
	protected AudioFacade audioFacade;

	public override void init()
	{ 
		initChildren();

		// Division is done on integers before the float assignment, so a width of 801 gives 400,
		// not 400.5.
		centreX 	= Screen.width/2;
		centerY 	= Screen.height/2;

		gameSceneFacade = Facades<FriendsGameSceneFacade>.Instance;
		audioFacade = Facades<AudioFacade>.Instance;

		int  animXOffset = 190 ;
		int  animYOffset = 200 ;
		
		// Starts off-screen and hidden; frame 1 is the reset frame, and update later picks the
		// frame from the game time percentage.
		timerGrp = addAnimation("timerGrp" , timer_OFFSCREEN, "DUG_empty", 30);
		timerGrp.addAnimation(EAnimationState.STOP, new Rect(0 , 0,1280 , 1300), "DUG_timer", 100);				
		timerGrp.goToAndStop(EAnimationState.STOP , 1);
		timerGrp.setVisiblity(false);
		
		swooshGrp 		= createGroup("swooshGrp" , swoosh_OFFSCREEN, "DUG_swoosh");		
		actionGrp 		= createGroup("actionGrp" , action_OFFSCREEN, "DUG_empty");
		scoreGrp		= createGroup("scoreGrp" , score_OFFSCREEN, "DUG_empty");		
		// Borrows the score rects, so the timer icon slides with the same 200-pixel offset as the
		// score.
		timerIconGrp	= createGroup("timerIconGrp" , score_OFFSCREEN, "DUG_empty");

		// Initialised off-screen, then its area is overwritten with btnScoreBadge's top-right box,
		// so the score value is drawn over the locked badge.
		moneyGrp = new NumberComponent();
		moneyGrp.init("moneyGrp", this, score_OFFSCREEN, SKIN_PATH, "DUG_empty");
		moneyGrp.area = new Rect (Screen.width - btnOffset - 127, 10, 127, 134 ) ;
		addComponentGroup(moneyGrp);

		// Pulse anchored over the score badge: on an 800-wide screen x is 800 - 190 + 25 = 635,
		// and y is -25.
		btnScoreEffect = addAnimation("btnScoreEffect" , new Rect ( Screen.width- animXOffset + 25 , 0 - 25 , animXOffset , animYOffset ) , "DUG_empty" , 18 );		
 		btnScoreEffect.addAnimation(EAnimationState.STOP , new Rect ( 0 , 0 , 570 , 600 ) , "DUG_BrickCountPulse" , 9 );				
		btnScoreEffect.setVisiblity(false);

		doDisplayScore = true;
		btnScoreBadge 		= this.addButton("btnScore", scoreGrp, 		new Rect(Screen.width - btnOffset - 127	, 10, 					127, 134),	string.Empty, "DUG_score");				btnScoreBadge.isLocked = true;
		btnTimerIcon 		= this.addButton("btnTimerIcon", timerIconGrp, 		timer_ONSCREEN,	string.Empty, "DUG_btnTimerIcon");
		
		btnBack 			= this.addButton("btnBack", actionGrp, 		new Rect(10, Screen.height - btnHeight - btnOffset, 					 	btnWidth, btnHeight),	string.Empty, "DUG_btnExit");
		btnSubmit 			= this.addButton("btnSubmit", actionGrp, 	new Rect(Screen.width - btnWidth - btnOffset, Screen.height - btnHeight - btnOffset, 	btnWidth, btnHeight),	string.Empty, "DUG_btnConfirm");
		
		btnHint				= this.addButton("btnHint", scoreGrp, 		new Rect(10, 10, 																		127, 134 ),	string.Empty, "DUG_btnHelp");		
		// Off-screen 1 by 1 proxy whose name doubles as a signal: "-" means no pending key, and
		// update renames it to route a shortcut through onButtonPress.
		btnKeypress			= this.addButton("-", scoreGrp,				new Rect(-1000, -1000, 1, 1 ),	string.Empty, "DUG_empty");	
	}

	/// <summary>
	/// Only subclasses that call this get an audio toggle; it sits in the score group and slides
	/// with it.
	/// </summary>
	protected void addAudioButton ()
	{
		float width		= 46;
		float height	= 46;
		
		btnAudio 			= this.addButton("btnAudio", scoreGrp, 		new Rect(Screen.width - width - 10, 	0,			width,	height),	string.Empty, "DUG_btnAudioOn");
	}

	protected ComponentGroup createGroup(string grpName, Rect pos, string skin)
	{
		ComponentGroup grp = new ComponentGroup();
		if(grp == null)
		{
			Debug.Log("666666 666666666666666666666  6666666666666666 666666666666666666 66666666666666666 6666666666666 grp == null");
		}
		
		grp.init(grpName,this, pos, string.Empty, SKIN_PATH, skin);
		addComponentGroup(grp);
		return(grp);
	}

	/// <summary>
	/// Every button is wired to the virtual onButtonPress, so a subclass override receives presses
	/// from buttons built here and in base.init.
	/// </summary>
	protected ButtonSuperclass addButton(  string btnName , ComponentGroup grp, Rect box, string text , string skinName )
	{
		ButtonSuperclass btnSuper = new ButtonSuperclass();
		btnSuper.init(btnName , grp.name, SCREEN_NAME , box, text, SKIN_PATH, skinName,  onButtonPress );
		grp.addButton( btnSuper );
		return(btnSuper);
	}

	protected AnimatedComponentGroup addAnimation( string grpName , Rect box , string skinName , int fps)
	{
		AnimatedComponentGroup grp = new AnimatedComponentGroup();
		grp.init( grpName , this , box , string.Empty, SKIN_PATH, skinName, fps);
		this.addAnimatedComponentGroup(grp);
		return(grp);
	}

	protected InputTextFieldSuperclass addInputTextField(string txtName, ComponentGroup grp, Rect box, string text, string skinName)
	{
		InputTextFieldSuperclass txtField = new InputTextFieldSuperclass();
		txtField.init(txtName, grp.name, SCREEN_NAME, box, text, SKIN_PATH, skinName);
		grp.addInputTextfield(txtField);
		
		return(txtField);
	}

	// event received from the owner / parent container
	public override void receiveEvent( TreeItem eventTreeItem ) 
	{		
		string eventType = eventTreeItem.getItem("event").Value.String;
		switch(eventType)
		{
			case "showScreen":
					this.showScreen();
				break;

			case "showAction":
					this.showAction();
				break;

			case "showHud":
					this.showHud();
				break;

			case "hideHud":
					this.hideHud();
				break;

			// Submit has no group of its own, so showing or hiding it slides the whole action
			// group, back button included.
			case "showSubmit":
					this.showAction();
				break;
			
			case "hideSubmit":
					this.hideAction();
				break;
			
			case "showScore":
					showScore();
				break;
			
			case "hideScore":
					hideScore();
				break;
			
			// Sets visibility only; the timer groups are not moved here, that is done by
			// showTimer.
			case "showTimer":
				doDisplayTimer = true;
				timerGrp.setVisiblity(true);
				timerIconGrp.setVisiblity(true);
				break;

			case "showHint":
				doDisplayHint = true;
				btnHint.setVisiblity(doDisplayHint);
				break;

			// Restarts the pulse from frame 1; its visibility then follows doShowScoreEffect in
			// onGUI.
			case "showScoreEffect":
				doShowScoreEffect = true;
				
				if(btnScoreEffect != null)
				{
					btnScoreEffect.goToAndPlay(EAnimationState.STOP, 1);
				}
				break;

			case "hideScoreEffect":
				doShowScoreEffect = false;
				break;
				
			// Leaves only the submit button, reskinned as Skip: score, back, timer and hint are
			// switched off, the facade enters cut-scene mode, and the swoosh slides away.
			case "showCutScene":			
				hideScore();
               	doDisplayBack		= false;	
				doDisplayTimer 		= false;
				doDisplayHint		= false;	
				doDisplayScore		= false;
				
				gameSceneFacade.IsCutSceneMode = true;
			    doDisplayBack  = false;
			    doDisplaySubmit = true;
			    setSkipButon();	
				showAction();
				
				hideSwoosh();
				break;

			case "reset" :
				reset();
				break;

		}

		base.receiveEvent(eventTreeItem);
	}

	public override void update(int elapsedTime)
	{
		base.update(elapsedTime);

		if (!this.isVisible) return;

		// The else-if chain takes at most one key per frame, checking B, then N, then H.
		if(Input.GetKeyUp(KeyCode.B))
		{		
			btnKeypress.name = "btnBack";
		}
		else if(Input.GetKeyUp(KeyCode.N))
		{
			btnKeypress.name = "btnSubmit";
			
		}
		else if(Input.GetKeyUp(KeyCode.H))
		{
			btnKeypress.name = "btnHint";
		}

		// Subclass handlers react as if the named button had been clicked; resetting the name to
		// "-" makes each key press fire once.
		if(btnKeypress.name != "-")
		{
			this.onButtonPress(btnKeypress);
			btnKeypress.name = "-";
		}
		
		moneyGrp.NumberValue = gameSceneFacade.Score;

		int gameTimePercent = gameSceneFacade.getGameTimePercentage();
		
		if(timerGrp != null)
		{
			timerGrp.goToAndStop(EAnimationState.STOP , gameTimePercent);
		}
	}

	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		base.onButtonPress(btnPressed);

		switch(btnPressed.name)
		{
			case "btnAudio":
				// Flips mute first, then picks the skin from the new state, so the Off icon shows
				// while muted.
				audioFacade.setMute(!audioFacade.isMute);
				btnAudio.setButtonSkin(audioFacade.isMute ? "DUG_btnAudioOff" : "DUG_btnAudioOn");
				break;
		}
	}

	public override void onGUI()
	{
		base.onGUI();
		
		// Flags win on every GUI pass, so making a button visible without setting its flag is
		// undone on the next onGUI.
		btnSubmit.setVisiblity(doDisplaySubmit);
		btnBack.setVisiblity(doDisplayBack);
		timerGrp.setVisiblity(doDisplayTimer);
		timerIconGrp.setVisiblity(doDisplayTimer);
		btnHint.setVisiblity(doDisplayHint);
		btnScoreBadge.setVisiblity(doDisplayScore);
		moneyGrp.setVisiblity(doDisplayScore);
		btnScoreEffect.setVisiblity(doShowScoreEffect);
	}
	
	/// <summary>
	/// Clears the hover flag on the facade so no stale over-HUD state carries into the newly shown
	/// screen.
	/// </summary>
	public override void showScreen()
	{
		base.showScreen();
		
		this.reset();

		gameSceneFacade.IsOverHUD 	= false;
	}

	public virtual void showHud()
	{
		swooshGrp.move(swoosh_ONSCREEN, tweenSpeed);
		actionGrp.move(action_ONSCREEN, tweenSpeed);
		scoreGrp.move(score_ONSCREEN, tweenSpeed);
		moneyGrp.move(score_ONSCREEN, tweenSpeed);

		btnAudio.setVisiblity(Application.isWebPlayer || Application.isEditor);
	}

	public virtual void hideHud()
	{		
		swooshGrp.move(swoosh_OFFSCREEN, tweenSpeed);
		actionGrp.move(action_OFFSCREEN, tweenSpeed);
		scoreGrp.move(score_OFFSCREEN, tweenSpeed);
		moneyGrp.move(score_OFFSCREEN, tweenSpeed);
	}

	public virtual void showAction()
	{
		actionGrp.move(action_ONSCREEN, tweenSpeed);
	}

	public virtual void hideAction()
	{
		actionGrp.move(action_OFFSCREEN, tweenSpeed);
	}

	public virtual void showScore()
	{
		scoreGrp.move(score_ONSCREEN, tweenSpeed);
		moneyGrp.move(score_ONSCREEN, tweenSpeed);
	}

	public virtual void hideScore()
	{
		scoreGrp.move(score_OFFSCREEN, tweenSpeed);
		moneyGrp.move(score_OFFSCREEN, tweenSpeed);
	}

	public void showTimer()
	{		
		timerGrp.move(timer_ONSCREEN, tweenSpeed);
		timerIconGrp.move(score_ONSCREEN, tweenSpeed);
	}
	
	public void hideTimer()
	{
		timerGrp.move(timer_OFFSCREEN, tweenSpeed);
		timerIconGrp.move(score_OFFSCREEN, tweenSpeed);
	}

	public void showSwoosh()
	{
		swooshGrp.move(swoosh_ONSCREEN, tweenSpeed);
	}
	
	public void hideSwoosh()
	{
		swooshGrp.move(swoosh_OFFSCREEN, tweenSpeed);
	}

	public void setBackButon()
	{
		btnBack.setButtonSkin("DUG_btnBack");
	}

	public void setExitButon()
	{
		btnBack.setButtonSkin("DUG_btnExit");
	}

	public void setSubmitButon()
	{
		btnSubmit.setButtonSkin("DUG_btnConfirm");
	}

	public void setSkipButon()
	{
		btnSubmit.setButtonSkin("DUG_btnSkip");
	}

	public void setSubmitButonDisabled()
	{
		btnSubmit.setButtonSkin("DUG_btnConfirmDisabled");
	}

	public void setPurchase()
	{
		btnSubmit.setButtonSkin("DUG_btnPurchase");
	}

	public void setPurchaseLocked()
	{
		btnSubmit.setButtonSkin("DUG_btnPurchaseLocked");
	}

	public void setItemLocked()
	{
		btnSubmit.setButtonSkin("DUG_greenBtnLocked");
	}

	public void setHelpButton()
	{
		btnBack.setButtonSkin("DUG_btnHelp");
	}

	public void setPlayButton()
	{
		btnSubmit.setButtonSkin("DUG_btnPlay");
	}

	public void setFreestyleButton()
	{
		btnBack.setButtonSkin("DUG_btnFreestyle");
	}
	
	public void setUnlockCodeButton ()
	{
		btnHint.setButtonSkin("DUG_btnUnlockCode");
	}

	/// <summary>
	/// Returns the timer to frame 1 and switches the score pulse off; showScreen calls this on each
	/// show.
	/// </summary>
	protected virtual void reset()
	{
		if(timerGrp != null)
		{
			timerGrp.goToAndStop(EAnimationState.STOP , 1);
		}

		this.doShowScoreEffect 	= false;
	}

	protected void playGameStartSound()
	{
		audioFacade.PlaySFX("game_start");
	}

	protected void playTransitionSound()
	{
		audioFacade.PlaySFX("button_transition");
	}

	protected void playRolloverSound()
	{
		audioFacade.PlaySFX("button_rollover");
	}

	protected void playCashSound()
	{
		audioFacade.PlaySFX("cash");		
	}
}
