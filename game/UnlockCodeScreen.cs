/*
 * Runs a pop-up where the player types an unlock code and sees the result. isDisplayingInput
 * splits the screen into two modes: reset shows the input field and prompt, and displayMessage
 * hides them and shows a response. onButtonPress reads that flag to decide what btnYes and btnNo
 * do. The typed code goes to CarouselFacade.unlockItem, whose result picks the message and which
 * button stays visible. init builds the controls and must run before reset or showScreen touch
 * them.
 */
using System;
using UnityEngine;
using TorroNor;

public class UnlockCodeScreen : FriendsScreen
{
	private ComponentGroup mainPanel;
	private ButtonSuperclass btnFrame;
	private ButtonSuperclass btnYes;
	private ButtonSuperclass btnNo;
	private ButtonSuperclass btnText;
	private ButtonSuperclass btnResponseText;
	private InputTextFieldSuperclass txtCode;
	
	/// <summary>
	/// Screen size is read once, when the screen object is created, so the panel keeps that size if
	/// the window changes later.
	/// </summary>
	private Rect backgroundRect = new Rect(0,0,Screen.width,Screen.height);
	
	private string enterCode = string.Empty;
	private string codeInvalid = string.Empty;
	private string codeAlreadyUsed = string.Empty;
	private string codeGood = string.Empty;
	
	private bool isDisplayingInput = true;
	
	public override void init ()
	{
		FriendsScreen.SCREEN_NAME = "unlockCodeScreen";	// hack that is needed for when loading from QuizGameScene
		base.init ();
		
				
		mainPanel = createGroup("mainPanel", backgroundRect, "DUG_popUpBG");
		btnFrame = addButton("btnFrame",mainPanel, new Rect(98,71,496,341), string.Empty, "DUG_codeEntryPanel");
		btnFrame.isLocked = true;
		btnYes = addButton("btnYes",mainPanel, new Rect(456,301, 143,119), string.Empty, "DUG_btnConfirm");
		btnNo = addButton("btnNo",mainPanel, new Rect(92,301,143,119), string.Empty, "DUG_btnExit");
		btnText = addButton("btnText",mainPanel, new Rect(132,125,430,80), string.Empty, "DUG_popUpText");
		btnResponseText = addButton("btnResponseText",mainPanel, new Rect(132,145,430,80), string.Empty, "DUG_popUpText");
		
		// Each prompt comes from the localisation tree when present; a missing entry falls back to
		// the English text in the line that follows.
		TreeItem enterCodeItem = FacadeManager.Instance.getItem("localisation.unlockCode.enterCode");
		
		enterCode = (enterCodeItem == null) ? "Enter your code:" : enterCodeItem.Value.String;
		
		TreeItem invalidCodeItem = FacadeManager.Instance.getItem("localisation.unlockCode.invalidCode");
		
		codeInvalid = (invalidCodeItem == null) ? "Invalid code" : invalidCodeItem.Value.String;
		
		TreeItem codeInUseItem = FacadeManager.Instance.getItem("localisation.unlockCode.codeInUse");
		
		codeAlreadyUsed = (codeInUseItem == null) ? "Code already in use" : codeInUseItem.Value.String;
				
		TreeItem codeGoodItem = FacadeManager.Instance.getItem("localisation.unlockCode.codeGood");
		
		codeGood = (codeGoodItem == null) ? "You have now unlocked &#10;secret items!" : codeGoodItem.Value.String;
		
		txtCode = addInputTextField("txtCode", mainPanel, new Rect(144,229,400,30), string.Empty, "DUG_inputText");
		
		Debug.Log("Analytics - CodeEntry/Viewed");
		Playtomic.Log.CustomMetric("Viewed","CodeEntry");
		
		// reset sets visibility and skins on the controls made above, so it has to come after
		// them.
		reset();
	}

	private bool doPlaceKeyboardCursor = true;
	
	public override void onButtonPress (ButtonSuperclass btnPressed)
	{
		switch(btnPressed.name)
		{
			case "btnYes":
				if(isDisplayingInput)
				{
					int unlockCodeResponse = Facades<CarouselFacade>.Instance.unlockItem(txtCode.currentText);
					
					// Results 0 and 2 hide btnYes, leaving only btnNo to go back and retry; 1
					// hides btnNo, so the only way out is btnYes, which then saves. Any other
					// value changes nothing and the input stays shown.
					switch(unlockCodeResponse)
					{
						case 0:
							displayMessage(codeInvalid);
							btnYes.setVisiblity(false);
							break;
						case 1:
							displayMessage(codeGood);
							btnNo.setVisiblity(false);
							break;
						case 2:
							displayMessage(codeAlreadyUsed);
							btnYes.setVisiblity(false);
							break;
					}					
				}
				else
				{
					// Reached only after a successful code, since the other results hide btnYes;
					// the unlocked state is saved before leaving.
					gameSceneFacade.IsCutSceneMode = false;
					gameSceneFacade.saveDressUpGame();
					dispatchEvent("UnlockCodeScreen.back");
				}

				break;
			case "btnNo":
				if(isDisplayingInput)
				{
					
					gameSceneFacade.IsCutSceneMode = false;
					dispatchEvent("UnlockCodeScreen.back");
				}
				else
				{
					// Returns to the input view; the field still holds the last code because reset
					// does not clear it.
					reset();
				}
				break;
		}
	}
	
	
	/// <summary>
	/// Shows the screen.
	/// </summary>
	public override void showScreen ()
	{
		base.showScreen ();
		
		// Cleared here rather than in reset, so a fresh visit starts empty while a retry keeps the
		// typed code.
		txtCode.currentText = string.Empty;
		
		reset();
	}
	
	
	public override void onGUI ()
	{
		base.onGUI ();

		if(!isVisible){ return;}
		
		// onGUI can run several times per frame; the flag takes focus once per reset so the player
		// can move focus away afterwards.
		if(doPlaceKeyboardCursor && isVisible)
		{
			GUI.FocusControl( txtCode.name );
			doPlaceKeyboardCursor = false;
		}

 
	}
	
	/// <summary>
	/// Displaies a message - used to display the result of an unlock attempt
	/// </summary>
	/// <param name="message">
	/// The message to be displayed <see cref="System.String"/>
	/// </param>
	private void displayMessage(string message)
	{
		isDisplayingInput = false;
		
		// disable the text field
		txtCode.setVisiblity(false);
		// change the frame skin
		btnFrame.setButtonSkin("DUG_LoginPanel");
		// set the text and visibility
		btnResponseText.labelText = message;
		btnResponseText.setVisiblity(true);
		// disable the text prompt
		btnText.setVisiblity(false);
		// change the back button
		btnNo.setButtonSkin("DUG_btnBack");
		
		setBackButon();
	}
	
	/// <summary>
	/// Reset to asking for a code
	/// </summary>
	private void reset()
	{	
		doPlaceKeyboardCursor = true;
		isDisplayingInput = true;
		
		txtCode.setVisiblity(true);
		btnFrame.setButtonSkin("DUG_codeEntryPanel");
		
		btnText.labelText = enterCode;
		btnText.setVisiblity(true);
		btnResponseText.setVisiblity(false);
		
		isDisplayingInput = true;		
		btnNo.setButtonSkin("DUG_btnExit");
		
		btnNo.setVisiblity(true);
		btnYes.setVisiblity(true);
	}
}
