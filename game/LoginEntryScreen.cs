/*
 * Login entry panel that adds a panel, a text-field background and yes/no buttons on top of the
 * inherited HUD. Its button handler only logs and does not call the base handler.
 */
using UnityEngine;
using TorroNor;

public class LoginEntryScreen : FriendsScreen
{
	private ComponentGroup loginPanel;
	private ComponentGroup loginTextfieldBG;
    
	private ButtonSuperclass btnYes;
    private ButtonSuperclass btnNo;
	
	private Rect loginPanelRect 		= new Rect(0, 0, Screen.width, Screen.height);
	/// <summary>
	/// At 84 pixels tall, from y 147 to 231, it covers both the username row (147 to 184) and the
	/// password row (194 to 231).
	/// </summary>
	private Rect textEntryBGRect		= new Rect(297, 147, 241, 84);

	private Rect usernameLblRect		= new Rect(131, 147, 166, 37);
	private Rect passwordLblRect		= new Rect(131, 194, 166, 37);

	private Rect usernameEntryLblRect		= new Rect(297, 147, 241, 37);
	private Rect passwordEntryLblRect		= new Rect(297, 194, 241, 37);
	
	public override void init()
	{ 
		// Set before base.init so the buttons get this screen's name.
		FriendsScreen.SCREEN_NAME			= "loginEntryScreen";
		base.init();

		loginPanel		= this.createGroup("loginPanel", 		this.loginPanelRect, 		"DUG_loginPanel");
		loginTextfieldBG= this.createGroup("loginTextfieldBG",	this.textEntryBGRect, 		"DUG_LoginTextFieldBG");
		btnYes 			= this.addButton("btnYes", 				this.loginPanel, 			new Rect(386, 271, 143, 119),	string.Empty, "DUG_btnConfirm");
		btnNo 			= this.addButton("btnNo", 				this.loginPanel, 			new Rect(172, 271, 143, 119),	string.Empty, "DUG_btnExit");
	}

	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		switch(btnPressed.name)
		{
			case "btnYes":
				Debug.Log("Do magical LUF stuff to log in");
				break;
			
			case "btnNo":
				Debug.Log("Don't do anything");
			break;
		}
	}
}
