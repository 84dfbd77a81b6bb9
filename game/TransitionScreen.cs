using System;
using UnityEngine;
using TorroNor;

/// <summary>
/// Fades the screen from and to a solid colour and reports the midway and completion points of a
/// scene transition.
/// </summary>
public class TransitionScreen : ScreenSuperclass
{
	private Texture2D fadeTexture;
	
	/// <summary>
	/// Seconds for a full fade between alpha 0 and 1.
	/// </summary>
	private float fadeTime = 1.0f;
	/// <summary>
	/// fadeAlpha 1 draws nothing and 0 is fully covering; the overlay alpha is 1 - fadeAlpha.
	/// </summary>
	private float fadeAlpha = 1;
	private float targetAlpha = 1;
	private string myText = "asdasdasd";
	
	private Color fadeColour = new Color(0,0,0);
	private bool isEarlyFade = false;
	
	/// <summary>
	/// Initialises this instance.
	/// </summary>
	public override void init ()
	{
		base.init ();
		
		// A 1x1 texture stretched over the whole screen, recoloured each step of the fade.
		fadeTexture = new Texture2D(1,1);
		fadeTexture.SetPixel(1,1,Color.white);
		fadeTexture.Apply();
	}
	
	/// <summary>
	/// Shows the screen.
	/// </summary>
	public override void showScreen ()
	{
		base.showScreen ();
		
		targetAlpha = 0;
		isEarlyFade = false;
	}
	
	/// <summary>
	/// Hides the screen.
	/// </summary>
	public override void hideScreen ()
	{
		base.hideScreen ();
		
		targetAlpha = 1;
		isEarlyFade = false;
	}
	
	/// <summary>
	/// Receives the event.
	/// </summary>
	/// <param name='eventTreeItem'>
	/// Event tree item.
	/// </param>
	public override void receiveEvent ( TreeItem eventTreeItem)
	{
		string eventName = eventTreeItem.getItem("event").Value.String;
		
		switch(eventName)
		{
			// An early fade runs the same fade to cover but skips the transition events when it
			// finishes.
			case "earlyFade":
				showScreen();
				isEarlyFade = true;
				break;
			case "fadeToBlack":
				fadeColour = new Color(0,0,0);
				showScreen();
				break;
			case "fadeToWhite":
				fadeColour = new Color(1,1,1);
				showScreen();
				break;
			// Only the target changes, so the colour and early-fade flag of the previous fade stay
			// in effect.
			case "fadeIn":
				targetAlpha = 1;
				break;
		}
		
		
		base.receiveEvent (eventTreeItem);
	}
	
	/// <summary>
	/// Update the specified elapsedTime.
	/// </summary>
	/// <param name='elapsedTime'>
	/// Elapsed time.
	/// </param>
	public override void update (int elapsedTime)
	{
		base.update (elapsedTime);
		
		// Exact equality holds because targetAlphaReached snaps fadeAlpha onto the target.
		if(fadeAlpha == targetAlpha){ return;}
		
		
		float direction = (fadeAlpha > targetAlpha) ? -1 :1;
		// Uses frame time rather than elapsedTime; with fadeTime 1 and 60 frames a second, each
		// frame moves alpha by about 0.017.
		fadeAlpha += direction*Time.deltaTime/fadeTime;
		
		// The fade only ends after overshooting past 0 or 1, and the snap then pulls the value
		// back inside the range.
		if((fadeAlpha < 0 && direction == -1) || (fadeAlpha > 1 && direction == 1))
		{
			targetAlphaReached();
		}

		fadeColour.a = 1-fadeAlpha;
		fadeTexture.SetPixel(1,1, fadeColour);
		fadeTexture.Apply();
	}
	
	/// <summary>
	/// Function called when a fade is complete.
	/// </summary>
	private void targetAlphaReached()
	{
		// Snapping is needed so the equality check in update stops further steps.
		fadeAlpha = targetAlpha;
		
		if(isEarlyFade){return;}

		// Reaching 0 means the screen is fully covered, the point where the scene beneath can be
		// swapped.
		if(fadeAlpha == 0)
		{
			dispatchEvent("Global.sceneTransitionMidway");
		}
		else
		{
			dispatchEvent("Global.sceneTransitionComplete");	
		}
	}
	
	/// <summary>
	/// unity on gui function
	/// </summary>
	public override void onGUI ()
	{
		base.onGUI ();
		
		GUIStyle grStyle = new GUIStyle();
		grStyle.alignment = TextAnchor.UpperLeft;
		grStyle.wordWrap=true;
		
		// At alpha 1 the overlay would be invisible, so drawing is skipped.
		if(fadeAlpha < 1)
		{
			// One pixel of overhang on each side keeps the screen edges covered when the rect is
			// rounded.
			GUI.DrawTexture( new Rect(-1,-1,Screen.width+2, Screen.height+2), fadeTexture, ScaleMode.StretchToFill, true); 
		}
	}
}
