/*
 * A clickable GUI button that sits as a node in a TreeItem tree. It is drawn on each onGUI call
 * and stepped by update. Its position lives in a child "rect" item, and its label and style names
 * come from child items or from the explicit init overload. Its skin and the styles built from it
 * are resolved lazily on the first visible onGUI. A click plays an optional sound and then goes to
 * the press delegate if one is set, else to the parent group that init() found. Emphasis pulses a
 * halo around the button, and tween slides it by fixed steps; update advances both.
 */
using UnityEngine;

namespace TorroNor
{
public interface IHyperlinkCallback
{
	void onHyperlinkEnter(string hyperlink);
	void onHyperLinkActivated(string hyperlink);
	void onHyperlinkLeave(string hyperlink);
}

public class ButtonSuperclass : TreeItem
{
	/// <summary>
	/// Radians added to emphasisPulsePhase per update call, so one full pulse takes 2π/0.125 ≈ 50
	/// updates.
	/// </summary>
	private static float pulseSpeed = 0.125f;
	/// <summary>
	/// The halo scale is 1 + 0.075 + 0.075·sin(phase), so it swings between 1.0 and 1.15 times the
	/// button size.
	/// </summary>
	private static float pulseVariance = 0.15f;
			
	public string name;							// either passed in, or just the tree ID
	private TreeItem _rectItem;
	
	public string labelText;
	public string guiStyleName;

	public string skinPath;

	protected string groupName;
	protected string screenName;

	public bool isVisible;
	public bool isLocked;
	public bool isMoving;

	public delegate void ReturnFunction(ButtonSuperclass btn);
	/// <summary>
	/// When set, this delegate takes precedence over both parent groups in buttonPressed.
	/// </summary>
	private ReturnFunction onButtonPress;
	
	private bool hasAddedEmphasis = false;
	private float emphasisPulsePhase = 0;
	/// <summary>
	/// Records whether the mouse was inside on the previous onGUI call, so the rollover sound plays
	/// once per entry rather than on every call.
	/// </summary>
	private bool mouseInside = false;

	private float moveX = 0;
	private float moveY = 0;
	private float moveSpeedX = 0;
	private float moveSpeedY = 0;
	/// <summary>
	/// The force methods keep at most one of doForceOver and doForceNormal true; if both were ever
	/// set, onGUI gives normal priority.
	/// </summary>
	private bool doForceOver;
	private bool doForceNormal;
	
	/// <summary>
	/// Resolved once by getButtonSkin; setButtonSkin derives the four styles below from it.
	/// </summary>
	private GUISkin buttonSkin;
	private GUIStyle lockedStyle;
	private GUIStyle forceOverStyle;
	private GUIStyle forceNormalStyle;
	private GUIStyle defaultStyle;
		
	/// <summary>
	/// Set by init() from the tree parent and used as press fallbacks; the explicit init overload
	/// leaves both null.
	/// </summary>
	private ComponentGroup parentComponentGroup;
	private AnimatedComponentGroup parentAnimatedComponentGroup;
	
	/// <summary>
	/// Created on first access as child "rect", so reading containingBox also adds that child if it
	/// is missing.
	/// </summary>
	TreeItem rectItem
	{
		get
		{
			if (_rectItem == null)
			{
				_rectItem = getItem("rect", CreationMode.CreateIfNotExist);
			}
			return _rectItem;
		}
		set { _rectItem = value; }
	}
	
	public Rect containingBox { 
		get { return rectItem.Value.Rect; } 
		set { rectItem.Value.Rect = value; } 
	}

	/// <summary>
	/// The sound plays first, then exactly one receiver gets the press: the delegate, else the
	/// animated parent group, else the plain parent group. With none of them, a press only plays
	/// the sound.
	/// </summary>
	protected virtual void buttonPressed()
	{
		if (buttonPressAudioClip.Length > 0)
		{
			Facades<AudioFacade>.Instance.PlaySFX(buttonPressAudioClip);
		}

		if (onButtonPress != null)
		{
			onButtonPress(this);
		}
		else if (parentAnimatedComponentGroup != null)
		{
			parentAnimatedComponentGroup.onButtonPress(this);
		}
		else if (parentComponentGroup != null)
		{
			parentComponentGroup.onButtonPress(this);
		}	
	}
		
	public string ButtonPressAudioClip
	{
		set { buttonPressAudioClip = value; }
	}
	
	public string ButtonRolloverAudioClip
	{
		set { buttonRolloverAudioClip = value; }
	}

	public bool hasEmphasis
	{
		get { return hasAddedEmphasis; }
	}
		
	private string buttonPressAudioClip = "";
	private string buttonRolloverAudioClip = "";
	
	/// <summary>
	/// Called from onGUI when the mouse enters the box; an empty clip name means no sound.
	/// </summary>
	protected virtual void rollover()
	{
		if (buttonRolloverAudioClip.Length > 0)
		{
			Facades<AudioFacade>.Instance.PlaySFX(buttonRolloverAudioClip);
		}				
	}
	
	/// <summary>
	/// Returns true at once when a skin is already cached. Otherwise it loads the skin from
	/// skinPath through the FacadeManager tree, or takes the current GUI.skin when skinPath is
	/// empty. Only then does it build the derived styles, because setButtonSkin does nothing
	/// without a skin.
	/// </summary>
	private bool getButtonSkin()
	{
		if (buttonSkin != null)
			return true;
		if (skinPath.Length > 0)
			buttonSkin = FacadeManager.Instance.getItem(skinPath).Value.GUISkin;
		else
		{
			buttonSkin = GUI.skin; 
		}
		if (buttonSkin == null)
		{
			Debug.LogWarning("Button skin not found");
			return false;
		}
		
		setButtonSkin(guiStyleName);
		
		return true;
	}
	
	/// <summary>
	/// The style name is stored even when no skin is loaded yet; getButtonSkin builds the styles
	/// later.
	/// </summary>
	public void setButtonSkin(string guiStyleName)
	{
		this.guiStyleName = guiStyleName;
		
		if (buttonSkin == null)
		{
            return;
		}

		// Each derived style starts as a copy of the skin's plain button style, so with no
		// matching custom style they look like an ordinary button.
		forceOverStyle = new GUIStyle(buttonSkin.button);
		forceNormalStyle = new GUIStyle(buttonSkin.button);
		lockedStyle = new GUIStyle(buttonSkin.button);
		// Cleared so that a name with no match makes onGUI fall back to buttonSkin.button.
		defaultStyle = null;
		
		foreach (GUIStyle style in buttonSkin.customStyles)
		{
			
			// The match ignores case; if several custom styles match, the last one wins.
			if (style.name.ToLower() == guiStyleName.ToLower())
			{
				defaultStyle = style;

                // A locked button shows the custom style's active (pressed) background as its
                // normal look.
                lockedStyle.normal.background = style.active.background;

                forceOverStyle.normal.background = style.hover.background;
                forceOverStyle.hover.background = style.hover.background;
                forceOverStyle.font = style.font;
                forceOverStyle.fontStyle = style.fontStyle;

                // Both states use the normal background, so hovering does not change the look.
                forceNormalStyle.hover.background = style.normal.background;
                forceNormalStyle.normal.background = style.normal.background;
                forceNormalStyle.font = style.font;
                forceNormalStyle.fontStyle = style.fontStyle;
			}
		}		
	}

	public ButtonSuperclass()
	{
		
	}
	
	/// <summary>
	/// Init from a treeItem. Automatically decends into children and assigns labelText etc.
	/// </summary>
	public override void init()
	{
		// The group and screen names found here form the localisation key in initLocalisation.
		if (parent is ComponentGroup)
		{
			parentComponentGroup = parent as ComponentGroup;
			groupName = parentComponentGroup.name;
		    screenName = parentComponentGroup.parentScreen.screenName;
		}
		else if (parent is AnimatedComponentGroup)
		{
			parentAnimatedComponentGroup = parent as AnimatedComponentGroup;
			groupName = parentAnimatedComponentGroup.name;
		    screenName = parentAnimatedComponentGroup.parentScreen.screenName;	
		}
		
		// Each value comes from a child item of that name when present; otherwise name falls back
		// to the tree ID and skinPath to the screen facade's default.
		name = stringOrChildItem("name", getId());
		labelText = stringOrChildItem("labelText", "");
		guiStyleName = stringOrChildItem("guiStyleName", "");
		skinPath = stringOrChildItem("skinPath", Facades<ScreenFacade>.Instance.defaultSkinPath);
		
		initChildren();
	}

	/// <summary>
	/// A missing child gives the fallback; a present child gives its string, even when that string
	/// is empty.
	/// </summary>
	string stringOrChildItem(string childTreeItemName, string stringToUseIfNull)
	{
		TreeItem ti = getItem(childTreeItemName);
		if (ti == null)
			return stringToUseIfNull;
		return ti.Value.String;
	}

	/// <summary>
	/// Initialise the button
	/// </summary>
	public void init(string name, string groupName, string screenName, Rect box, string labelText, string skinPath, string guiStyleName, ReturnFunction onButtonPress)
	{
		// Unlike init(), this sets no parent group, so presses reach only the given delegate.
		this.name = name;
		this.containingBox = box;
		this.guiStyleName = guiStyleName;

		this.screenName = screenName;
		this.groupName = groupName;
		this.skinPath = skinPath;
		this.onButtonPress = onButtonPress;
		this.labelText = labelText;
	}
	
	/// <summary>
	/// Fills only an empty label, reading
	/// "localisation.&lt;screenName&gt;.&lt;groupName&gt;.&lt;name&gt;"; for example, screen
	/// "main", group "menu" and name "play" read "localisation.main.menu.play". A missing item
	/// leaves the label empty.
	/// </summary>
	public virtual void initLocalisation()
	{
		if ((labelText == null || labelText.Length == 0))
		{
			TreeItem ti = FacadeManager.Instance.getItem("localisation." + screenName + "." + groupName + "." + name);
			if (ti != null)
			{
				labelText = ti.Value.String;
			}
		}
	}
	
	/// <summary>
	/// Change visibility i.e. add to the list of displayable
	/// </summary>
	/// <param name="isShowing"></param>
	public void setVisiblity(bool isShowing)
	{
		isVisible = isShowing;
		
		//force remove emphasis
		if (!isShowing)
		{
			// Emphasis is cleared on hide, so a button shown again does not pulse until
			// addEmphasis is called again.
			hasAddedEmphasis = false;
		}
	}
	
	public void setLock(bool isLocked)
	{
		Debug.Log("Button [" + name + "] was " + ((isLocked) ? "locked." : "unlocked."));	
		this.isLocked = isLocked;
	}
		
	/// <summary>
	/// Force the button into the 'over' state
	/// </summary>
	public void forceButtonIntoOverState()
	{
		doForceNormal = false;
		doForceOver = true;
	}
	
	/// <summary>
	/// Force the button into the 'normal' state
	/// </summary>
	public void forceButtonIntoNormalState()
	{
		doForceNormal = true;
		doForceOver = false;
	}
	
	/// <summary>
	/// Put the button back into automatic 'normal/over' state mode
	/// </summary>
	public void stopForcingButton()
	{
		doForceNormal = false;
		doForceOver = false;
	}
	
	/// <summary>
	/// Move the button immediately to the destination
	/// </summary>
	/// <param name="xPos"></param>
	/// <param name="yPos"></param>
	public void move(float xPos, float yPos)
	{
		// An active tween is not stopped; on the next update it keeps stepping toward its target
		// from this new position.
		containingBox = new Rect(xPos, yPos, containingBox.width, containingBox.height);
	}
	
	/// <summary>
	/// Tween the button to the destination
	/// </summary>
	/// <param name="xPos">X Position</param>
	/// <param name="yPos">Y Position</param>
	/// <param name="speed">Distance (pixels) moved along the longer axis per update</param>
	public void tween(float xPos, float yPos, float speed)
	{
		// Separate per-axis speeds make both axes arrive together. For example, from (0,0) to
		// (30,40) at speed 10, y steps by 10 and x by 30/40·10 = 7.5, so both land after four
		// updates.
		isMoving = true;
		moveX = xPos;
		moveY = yPos;
		float distanceX = Mathf.Abs(this.containingBox.x - xPos);
		float distanceY = Mathf.Abs(this.containingBox.y - yPos);
		// When x is shorter, distanceY is larger and not zero, so the division is defined.
		moveSpeedX = (distanceX<distanceY)?distanceX/distanceY * speed:speed;
		// When both distances are zero, both speeds equal speed, so with a positive speed the next
		// update snaps into place and ends the tween.
		moveSpeedY = (distanceX<distanceY)?speed:((distanceX > 0) ? distanceY/distanceX * speed : speed);
	}
	
	public void addEmphasis()
	{
		hasAddedEmphasis = true;
		if (Debug.isDebugBuild)
			Debug.Log("Emphasis added to: " + name);
	}
	
	public void removeEmphasis()
	{
		hasAddedEmphasis = false;
	}
	
	/// <summary>
	/// Display the button every frame, call this function in
	/// the onGUI(); function to display the buttons
	/// </summary>
	public void onGUI()
	{	
		// Hidden buttons draw nothing and skip rollover tracking.
		if (!isVisible)
		{			
            return;
		}
		
		if (!getButtonSkin())
			return;
		// Sets the global skin so that the "emphasisStyle" name below is looked up in this
		// button's skin.
		GUI.skin = this.buttonSkin;
		
		// display emphasis effect if added
		if (hasAddedEmphasis)
		{			
			// For example, at phase 0 the scale is 1.075, so a 100×40 box gets a 107.5×43 halo,
			// shifted left by 3.75 and up by 1.5 to stay centred.
			float variableScale = 1 + pulseVariance/2 + pulseVariance/2 * Mathf.Sin(emphasisPulsePhase);
			Vector2 newSize = new Vector2(containingBox.width * variableScale, containingBox.height * variableScale);
			
			Rect outsideBox = containingBox;
			Rect emphasisRect = 
				new Rect(outsideBox.x - outsideBox.width * (variableScale - 1)/2, outsideBox.y - outsideBox.height * (variableScale - 1)/2,
						newSize.x, newSize.y);
		
			GUI.Label(emphasisRect, "", "emphasisStyle");							
		}
		
		// Locked buttons are drawn as a label, so they cannot be clicked.
		if (isLocked)
		{
			GUI.Label(containingBox, labelText, lockedStyle);
		}
		else
		{
			// Names the control so GUI focus calls can address it.
			GUI.SetNextControlName(name);
			
			// Style precedence is forced normal, then forced over, then the matched custom style,
			// then the skin's plain button.
			if(GUI.Button(containingBox, labelText, 
	            doForceNormal ? forceNormalStyle : (doForceOver ? forceOverStyle : ((defaultStyle == null) ? buttonSkin.button : defaultStyle))))
	        {
				buttonPressed();
	        }
		}
		
		
		// Checked on every onGUI call; entering the box fires rollover once, and leaving it only
		// resets the flag.
		if (!mouseInside)
		{			
			if (containingBox.Contains(Event.current.mousePosition))
			{
				mouseInside = true;
				rollover();
			}
		}
		else if (!containingBox.Contains(Event.current.mousePosition))
		{
            mouseInside = false;
		}
	}
	
	/// <summary>
	/// Move the button in tween if necessary
	/// </summary>
	public void update(int elapsedTime)
	{		
		// The phase keeps growing while the button is emphasised; only its sine is used, so the
		// value never needs wrapping.
		if (hasAddedEmphasis)
		{
			emphasisPulsePhase += pulseSpeed;
		}
		
		if (!isMoving)
			return;
		
		float newX;
		// Each axis steps by its own speed and snaps to the target once the remaining gap is below
		// one step, so it never overshoots.
		if (Mathf.Abs(this.containingBox.x - moveX) < moveSpeedX)
		{
			newX = moveX;
		}
		else
		{
			newX = this.containingBox.x + ((moveX < this.containingBox.x) ? -moveSpeedX : moveSpeedX);
		}
		float newY;
		if (Mathf.Abs(this.containingBox.y - moveY) < moveSpeedY)
		{
			newY = moveY;
		}
		else
		{
			newY = this.containingBox.y + ((moveY < this.containingBox.y) ? -moveSpeedY : moveSpeedY);
		}
		
		containingBox = new Rect(newX, newY, containingBox.width, containingBox.height);
		// Snapping assigns the exact target values, so this equality test reliably ends the tween.
		if (containingBox.x == moveX && containingBox.y == moveY)
		{
			isMoving = false;
		}
	}
}
}
