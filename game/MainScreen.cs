/*
 * Title screen that shows a large centred logo until it is hidden, then a HUD with Play on submit,
 * Freestyle on back and a small logo. update tracks pointer hover over those two buttons for the
 * rollover sound. Once the camera manager game item exists, update loads the game and dispatches
 * MainScreen.started a single time. When not standalone and not signed in, Play and Freestyle go
 * through the sign-in prompt until HasAskedToSignIn is set.
 */
using UnityEngine;
using System;
using TorroNor;

public class MainScreen : FriendsScreen
{	
	private bool startedMenu;

	private bool doDisplayLogo			= true;

	private ComponentGroup logoGrp;
	private ButtonSuperclass btnLogo;

	private float blurValue				= 0.6f;

	private Rect logo_ONSCREEN 	= new Rect(0, 0, Screen.width, Screen.height);
	private Rect logo_OFFSCREEN	= new Rect(0, -200, Screen.width, Screen.height);

	public override void init()
	{ 
		FriendsScreen.SCREEN_NAME			= "mainScreen";
		base.init();
		
		setPlayButton();
		setFreestyleButton();	
        doDisplayBack               = false;	
        doDisplaySubmit             = true;	
		doDisplayLogo 				= true;
		
		logoGrp			= this.createGroup("logoGrp",			this.logo_OFFSCREEN,			"DUG_empty");
		btnLogo			= this.addButton("btnLogo",				this.logoGrp,			new Rect(5, 5, 176, 62),	string.Empty, "DUG_FriendsLogo");

		addAudioButton();
	}
	
	public override void receiveEvent( TreeItem eventTreeItem ) 
	{		
		string eventType 			= eventTreeItem.getItem("event").Value.String;
		
		switch(eventType)
		{
			case "displayFreestyle":
				this.doDisplaySubmit = true;
				break;
			
			case "hideLogo":
				this.doDisplayLogo = false;
				break;
			
			case "showLogo":
				this.doDisplayLogo = true;
				break;
			// Handled here, then again by the base class, which runs showHud.
			case "showHud":
				showSmallLogo();
				break;
		}
		
		base.receiveEvent(eventTreeItem);
	}
	
	public override void showScreen()
	{	
		base.showScreen();

		this.reset();

		// base.showScreen has already run reset; Freestyle appears only when the facade allows it.
		doDisplayBack 				= gameSceneFacade.DoDisplayFreestyle;
		doDisplayScore  			= true;
		doDisplaySubmit 			= true;
		setFreestyleButton();

		blurValue 					= 0.6f;

		// If the large logo was already hidden, the HUD returns straight away instead of waiting
		// for a showHud event.
		if(!doDisplayLogo)
		{
			this.showHud();
			this.showSmallLogo();
		}
	}

	public override void hideHud()
	{
		base.hideHud();

		this.hideSmallLogo();
	}

	public virtual void showSmallLogo()
	{
		btnLogo.setVisiblity(FriendsGameSceneFacade.IS_STANDALONE);
		// The hint, reskinned as unlock-code, appears only when not standalone and signed in; the
		// small logo button appears only in standalone.
		this.doDisplayHint = !FriendsGameSceneFacade.IS_STANDALONE && LegoAPI.Instance.IsSignedIn;
		setUnlockCodeButton();
		setPlayButton();
		logoGrp.move(this.logo_ONSCREEN, tweenSpeed);
	}
	
	public virtual void hideSmallLogo()
	{
		logoGrp.move(this.logo_OFFSCREEN, tweenSpeed);
	}
	
	public override void update(int elapsedTime)
	{
		base.update(elapsedTime);

		if (!this.isVisible || this.gameSceneFacade.getGameItemReference("CameraManager") == null) return;
		
		// Input.mousePosition counts y from the bottom, while GUI rects count from the top; on a
		// 600-high screen a mouse y of 100 becomes 500.
		Vector2 mousePt = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

		// && binds tighter than ||, so a button counts only if its flag is set and it is under the
		// pointer.
		gameSceneFacade.IsOverHUD = (this.doDisplayBack && btnBack.containingBox.Contains(mousePt) || this.doDisplaySubmit && btnSubmit.containingBox.Contains(mousePt));

		if(!lastFrameOverHud && gameSceneFacade.IsOverHUD)
		{
			lastFrameOverHud = true;
			playRolloverSound();
		}
		else if(lastFrameOverHud && !gameSceneFacade.IsOverHUD)
		{
			lastFrameOverHud = false;
		}

		/*** start menu ***/
		TreeItem cItem 					= gameSceneFacade.getGameItemReference("CameraManager");
		GameItem_CameraManager camMan 	= cItem.Value.GameItem as GameItem_CameraManager; 
		
		if(! startedMenu && camMan != null)
		{
			startedMenu = true;			
			Facades<FriendsGameSceneFacade>.Instance.loadGame();						
			dispatchEvent("MainScreen.started");
		}		
	}
	
	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		
		base.onButtonPress(btnPressed);

		switch(btnPressed.name)
		{
			case "btnBack":
				this.hideHud();

				// The first Freestyle press in a signed-out, non-standalone session stores
				// "freestyle" for LoginConfirmScreen and opens the prompt instead of starting the
				// game.
				if(!FriendsGameSceneFacade.IS_STANDALONE && !gameSceneFacade.HasAskedToSignIn && !LegoAPI.Instance.IsSignedIn)
				{
					gameSceneFacade.SignInGameOption	= "freestyle";
					gameSceneFacade.IsCutSceneMode 		= true;
					dispatchEvent("MainScreen.signIn");
				}
				else
				{
					gameSceneFacade.playFreeStyleGame();
					this.playGameStartSound();
				}
				break;
			
			case "btnSubmit":
				this.hideHud();		
				
				if(!FriendsGameSceneFacade.IS_STANDALONE && !gameSceneFacade.HasAskedToSignIn && !LegoAPI.Instance.IsSignedIn)
				{
					gameSceneFacade.SignInGameOption = "bedroom";	
					gameSceneFacade.IsCutSceneMode 		= true;
					dispatchEvent("MainScreen.signIn");
				}
				else if(gameSceneFacade.IsCutSceneMode )
				{
					gameSceneFacade.playTimedGame();
				}
				else
				{
					gameSceneFacade.playTimedGameIntro();
					this.playGameStartSound();
				}
			break;
			
			case "btnScore":
				gameSceneFacade.loadGame();
			break;

			case "btnLogo":
				Debug.Log("Analytics - Misc/Clicked LEGO Link");
                Playtomic.Log.CustomMetric("Clicked LEGO Link", "Misc");
				string url = FacadeManager.Instance.getItem("config.logoUrl").Value.String; 
			
				Debug.Log(url);
	
				Application.OpenURL(url);
			break;
			
			case "btnHint":
				gameSceneFacade.IsCutSceneMode = true;
				dispatchEvent("MainScreen.unlockCode");
			break;
		}
	}
	
	public override void onGUI()
	{
		base.onGUI();

		if(isVisible && doDisplayLogo)
		{				
			Vector2 sz = new Vector2(497, 158);
			// Centred: on an 800 by 600 screen the 497 by 158 logo lands at x 151.5, y 221.
			Rect logoRect = new Rect(Screen.width/2 - sz.x/2, Screen.height/2 - sz.y/2, sz.x, sz.y);		
			GUI.Label(logoRect, string.Empty, "DUG_logo");

			GUI.Label(new Rect(10,Screen.height - 61,110, 51), string.Empty, "DUG_4t2Logo");
		}
	}	
}
