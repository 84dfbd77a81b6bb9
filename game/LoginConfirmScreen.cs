/*
 * Sign-in prompt shown as a full-screen popup with a locked frame, localised text and yes/no
 * buttons. Yes asks the login API for a URL and opens it. No dispatches LoginConfirmScreen.back
 * and resumes the game mode that MainScreen stored in SignInGameOption.
 */
using UnityEngine;
using TorroNor;

public class LoginConfirmScreen : FriendsScreen
{
	private ComponentGroup mainPanel;
    private ButtonSuperclass btnFrame;
    private ButtonSuperclass btnYes;
    private ButtonSuperclass btnNo;
    private ButtonSuperclass btnText;
	
	private Rect backgroundRect 	= new Rect(0, 0, Screen.width, Screen.height);
	
	public override void init()
	{ 
		// Set before base.init so both the inherited buttons and the ones below carry this
		// screen's name.
		FriendsScreen.SCREEN_NAME			= "loginConfirmScreen";
		base.init();

		this.mainPanel	= this.createGroup("mainPanel", 	this.backgroundRect, 	"DUG_popUpBG");

		// The frame spans x 98 to 594 and y 71 to 412, which gives 496 by 341.
		btnFrame 		= this.addButton("btnFrame", 	this.mainPanel, 	new Rect(98, 71, (594 - 98), 412 - 71),	string.Empty, "DUG_LoginPanel");
		this.btnFrame.isLocked = true;
		btnYes 			= this.addButton("btnYes", 		this.mainPanel, 	new Rect(386, 271, 143, 119),	string.Empty, "DUG_btnConfirm");
		btnNo 			= this.addButton("btnNo", 		this.mainPanel, 	new Rect(172, 271, 143, 119),	string.Empty, "DUG_btnExit");
		btnText 		= this.addButton("btnText", 	this.mainPanel, 	new Rect(132, 125, 430, 130),	string.Empty, "DUG_popUpText");

		TreeItem notSignedInText = FacadeManager.Instance.getItem("localisation.signIn.notSignedIn");

		this.btnText.labelText = notSignedInText == null ? "Please log in to save\nyour game progress" :  notSignedInText.Value.String; 
	}
	
	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		// Set on any press, which stops MainScreen from routing here again; base.onButtonPress is
		// not called.
		gameSceneFacade.HasAskedToSignIn = true;

		switch(btnPressed.name)
		{
			case "btnYes":
				Debug.Log("Yes I want to log in");
				Debug.Log("Analytics - LoggedIn/Yes");
                Playtomic.Log.CustomMetric("Yes", "LoggedIn");
				LegoAPI.Instance.GetLoginURL(new LegoAPI.ReturnFunction(this.onLoginUrlSuccess), new LegoAPI.ReturnFunction(this.onLoginUrlFail));
				break;
			
			case "btnNo":
				
				Debug.Log("No I dont want to log in");
				Debug.Log("Analytics - LoggedIn/No");
                Playtomic.Log.CustomMetric("No", "LoggedIn");

				dispatchEvent("LoginConfirmScreen.back");

				// "bedroom" is stored by MainScreen's submit button and leads to the timed intro;
				// any other value plays freestyle.
				if(gameSceneFacade.SignInGameOption == "bedroom")
				{
					gameSceneFacade.playTimedGameIntro();
				}
				else
				{
					gameSceneFacade.playFreeStyleGame();
				}
				this.playGameStartSound();
			break;
		}
	}

	private void onLoginUrlSuccess()
	{
		// An empty URL is handled like a failed request and falls back to the configured logo URL.
		if(LegoAPI.Instance.loginURL.Length > 0)
		{				
			Application.OpenURL(LegoAPI.Instance.loginURL);	
		}
		else
		{
			this.onLoginUrlFail();
		}

	}

	private void onLoginUrlFail()
	{
		string url = FacadeManager.Instance.getItem("config.logoUrl").Value.String; 

		Debug.Log(url);

		Application.OpenURL(url);	
	}
}
