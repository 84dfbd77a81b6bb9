/*
 * A container node in the screen's TreeItem tree that holds buttons, text fields, input fields, a
 * scroll bar and nested plain or animated groups. init() finds the owning screen through the
 * parent chain, reads its strings from child items, runs initChildren and then sorts the child
 * items into typed lists; the explicit init overload only creates empty lists for the add methods
 * to fill. Visibility, localisation, drawing and updating all recurse from here through those
 * lists. onGUI draws the children inside a GUI group, so their boxes are relative to this group's
 * box. move records a start and target rect that update interpolates over time, and presses from
 * child buttons are filtered and passed on to the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TorroNor
{

public class ComponentGroup : TreeItem
{
	/// <summary>
	/// Seconds per frame assumed while the game is paused; getTime uses twice this, 0.036 s, so
	/// moves still advance.
	/// </summary>
	public static float EXPECTED_DELTA_TIME = 0.018f;

	/**
	 * PUBLIC VARIABLES
	 */
	public string name;									// either passed in, or just the tree ID
	/// <summary>
	/// Shared by the whole subtree: nested groups copy it from their parent in init(), and presses
	/// and localisation go through it.
	/// </summary>
	public ScreenSuperclass parentScreen;
	private TreeItem _rectItem;
	
	/// <summary>
	/// The start and end of the current move, set by move and interpolated in update.
	/// </summary>
	protected Rect startRect;		
	protected Rect targetRect;
	
	public int displayIndex; 			// display order

	protected string labelText;
	public string guiStyleName;
	protected string skinPath;

	public Vector2 absolutePos;
	
	public ECompState currentMovementState = ECompState.STATIC;
	public delegate void ReturnFunction();	
	/// <summary>
	/// Called once when a move reaches its target, and kept until the next move replaces it.
	/// </summary>
	private ReturnFunction onMoveComplete;
	
	private bool hasAddedEmphasis;
	public bool isVisible;
	/// <summary>
	/// Length of the current move in seconds; currentMoveTime counts up to it.
	/// </summary>
	protected float moveTime;
	private float currentMoveTime;
	
	protected List<ButtonSuperclass> buttons;								// buttons in this group
	protected List<TextFieldSuperclass> textFields;													// TextFields in this group
	protected List<ComponentGroup> componentGroups;														// ComponentGroups in this group
	protected List<AnimatedComponentGroup> animatedComponentGroups;						// AnimatedComponentGroups in this group
	protected List<InputTextFieldSuperclass> inputTextFields;											// InputTextFields in this group
	/// <summary>
	/// Holds at most one scroll bar, set only through addScrollBar; init() does not pick one up
	/// from child items.
	/// </summary>
	protected ScrollBarSuperclass scrollBar;											// ScrollBar in this group
	/// <summary>
	/// Found by this group's name under the screen's localisation item, lazily, in initLocalisation
	/// or setVisiblity.
	/// </summary>
	protected TreeItem localisationGroup;
	
	protected GUISkin gSkin;
	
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
	/// Init from a tree Item - automatically does parent/children and other child groups
	/// </summary>
	public override void init()
	{
		// Nested groups inherit the screen of their parent group, so only the top group needs a
		// ScreenSuperclass parent.
		if (parent is ScreenSuperclass)
		{
			parentScreen = (ScreenSuperclass)parent;
		}
		else if (parent is ComponentGroup)
		{
			parentScreen = ((ComponentGroup)parent).parentScreen;
		}
		else if (parent is AnimatedComponentGroup)
		{
			parentScreen = ((AnimatedComponentGroup)parent).parentScreen;
		}
		
		name = stringOrChildItem("name", getId());
		// Without a screen the method stops here, so no other fields are read and the child lists
		// are not built.
		if (parentScreen == null)
		{
			Debug.LogError("Component group [" + name + "] has no parent screen!");
			return;
		}

		// labeltext could be "", or could be "something" with length
		labelText = stringOrChildItem("labelText", "");

		guiStyleName = stringOrChildItem("guiStyleName", "");
		skinPath = stringOrChildItem("skinPath", Facades<ScreenFacade>.Instance.defaultSkinPath);
		
		// Children are initialised before the lists are built, so each child has resolved its own
		// parents before it is sorted below.
		initChildren();

		buttons = new List<ButtonSuperclass>();
		textFields = new List<TextFieldSuperclass>();
		componentGroups = new List<ComponentGroup>();
		animatedComponentGroups = new List<AnimatedComponentGroup>();
		inputTextFields = new List<InputTextFieldSuperclass>();
		
		currentMovementState = ECompState.STATIC;

		// The else-if chain puts each item into at most one list, checking AnimatedComponentGroup
		// first; items of other types, such as the "rect" child, are skipped.
		foreach(TreeItem ti in items)
		{
			if(ti is AnimatedComponentGroup)
			{
				addAnimatedComponentGroup((AnimatedComponentGroup)ti);
			}
			else if(ti is ComponentGroup)
			{
				addComponentGroup((ComponentGroup)ti);				
			}
			else if(ti is ButtonSuperclass)
			{
				addButton((ButtonSuperclass)ti);				
			}
			else if(ti is TextFieldSuperclass)
			{
				addTextfield((TextFieldSuperclass)ti);				
			}
			else if(ti is InputTextFieldSuperclass)
			{
				addInputTextfield((InputTextFieldSuperclass)ti);				
			}
		}
	}

	/// <summary>
	/// A missing child gives the fallback; a present child gives its string, even when that string
	/// is empty.
	/// </summary>
	string stringOrChildItem(string childTreeItemName, string stringToUseIfNull)
	{
		TreeItem ti = getItem(childTreeItemName);
		if (ti != null)
			return ti.Value.String;
		return stringToUseIfNull;
	}

	/// <summary>
	/// Initialise the component group
	/// </summary>
	public virtual void init(string name, ScreenSuperclass parentScreen, Rect box, string labelText, string skinPath, string guiStyleName)
	{
		this.name = name;
		this.parentScreen = parentScreen;
		containingBox = box;
		this.labelText = labelText;
		this.guiStyleName = guiStyleName;
		this.skinPath = skinPath;

		buttons = new List<ButtonSuperclass>();
		textFields = new List<TextFieldSuperclass>();
		componentGroups = new List<ComponentGroup>();
		animatedComponentGroups = new List<AnimatedComponentGroup>();
		inputTextFields = new List<InputTextFieldSuperclass>();
		
		currentMovementState = ECompState.STATIC;
	}
	
	/// <summary>
	/// Does nothing, not even for children, when the screen has no localisation item. Otherwise it
	/// fills an empty label from the group's item (or sets it to "") and recurses into every child
	/// list except the scroll bar.
	/// </summary>
	public virtual void initLocalisation()
	{
		if (parentScreen.localisationScreen == null)
			return;
		
		localisationGroup = parentScreen.localisationScreen.getItem(name);
		
		if ((labelText == null || labelText.Length == 0))
		{
			if (localisationGroup != null)
			{
				labelText = localisationGroup.Value.String;
			}
			else
			{
				labelText = "";
			}
		}

		foreach (ComponentGroup cg in componentGroups)
		{
			cg.initLocalisation();
		}

		foreach (AnimatedComponentGroup acg in animatedComponentGroups)
		{
			acg.initLocalisation();
		}

		foreach (ButtonSuperclass btn in buttons)
		{
			btn.initLocalisation();
		}

		foreach (TextFieldSuperclass tf in textFields)
		{
			tf.initLocalisation();
		}

		foreach (InputTextFieldSuperclass itf in inputTextFields)
		{
			itf.initLocalisation();
		}
	}
	
	public string LabelText
	{
		get { return labelText; }
		set { labelText = value; }
	}
	
	/// <summary>
	/// Adds a sub component group
	/// </summary>
	/// <param name="componentGroup">ComponentGroup</param>
	public virtual void addComponentGroup(ComponentGroup componentGroup)
	{
		componentGroups.Add(componentGroup);
	}	
	
	/// <summary>
	/// Adds an animated sub component group
	/// </summary>
	/// <param name="animatedComponentGroup">AnimatedComponentGroup</param>
	public virtual void addAnimatedComponentGroup(AnimatedComponentGroup animatedComponentGroup)
	{
		animatedComponentGroups.Add(animatedComponentGroup);
	}		

    /// <summary>
	/// Add buttons
	/// </summary>	
	/// <param name="btn"></param>
	public virtual void addButton(ButtonSuperclass btn)
	{
		buttons.Add(btn);
	}		
	
	/// <summary>
	/// Add TextFields
	/// </summary>	
	/// <param name="tf"></param>
	public virtual void addTextfield(TextFieldSuperclass tf)
	{
		textFields.Add(tf);
	}

    /// <summary>
    /// Add ScrollBar
    /// </summary>	
    /// <param name="sB"></param>
    public virtual void addScrollBar(ScrollBarSuperclass sB) {
        scrollBar = sB;
    }
	
	/// <summary>
	/// Add InputTextFields
	/// </summary>	
	/// <param name="tf"></param>
	public virtual void addInputTextfield(InputTextFieldSuperclass tf)
	{
		inputTextFields.Add(tf);
	}
	
	/// <summary>
	/// Sets the visiblity of this component group
	/// </summary>
	/// <param name="isShowing"></param>
	public virtual void setVisiblity(bool isShowing)
	{
		// Fetches the localisation group on the first call if initLocalisation has not, filling an
		// empty label. Later calls repeat the lookup only while it keeps returning null.
		if (localisationGroup == null && parentScreen.localisationScreen != null)
		{
			localisationGroup = parentScreen.localisationScreen.getItem(name);
			if(localisationGroup != null)
			{
				if (labelText == null || labelText.Length == 0)
				{
					labelText = localisationGroup.Value.String;
				}
			}
		}
		
		// Visibility is pushed down to every child list; the scroll bar has no flag of its own and
		// draws whenever the group does.
		isVisible = isShowing;
		
		foreach (ComponentGroup cg in componentGroups)
		{
			cg.setVisiblity(isShowing);
		}
		
		foreach (AnimatedComponentGroup acg in animatedComponentGroups)
		{
			acg.setVisiblity(isShowing);
		}


		foreach (TextFieldSuperclass tf in textFields)
		{
			tf.setVisiblity(isShowing);
		}	
		
		foreach (InputTextFieldSuperclass itf in inputTextFields)
		{
			itf.setVisiblity(isShowing);
		}	
			
		foreach(ButtonSuperclass btn in buttons)
		{
			btn.setVisiblity(isShowing);
		}	
	}
	
	public virtual void resize(float newWidth, float newHeight)
	{
		// Keeps the top-left corner; only the width and height change.
		containingBox = 
			new Rect(containingBox.x, containingBox.y, newWidth, newHeight);
	}
	
	/// <summary>
	/// Move position of this component group
	/// </summary>
	/// <param name="target"></param>
	/// <param name="moveTime"></param>
	public void move(Rect target, float moveTime)
	{
		move(target, moveTime, null);
	}
	
	/// <summary>
	/// Restarts from the current box with elapsed time 0, so calling this mid-move replaces the
	/// earlier target and callback.
	/// </summary>
	public virtual void move(Rect target, float moveTime, ReturnFunction onMoveComplete)
	{
		this.onMoveComplete = onMoveComplete;
		this.moveTime = moveTime;
		currentMovementState = ECompState.MOVING;
		targetRect = target;
		startRect = containingBox;
		currentMoveTime = 0;
	}

	public virtual void moveComplete()
	{
		if (onMoveComplete != null)
		{
			onMoveComplete();
		}
	}

	public void addEmphasis()
	{
		hasAddedEmphasis = true;
	}
	
	public void removeEmphasis()
	{
		hasAddedEmphasis = false;
	}
	
	/// <summary>
	/// Call this every frame to display buttons in this component group
	/// at the current onscreen/offscreen positions
	/// </summary>
	public virtual void onGUI()
	{
		if (!isVisible)
		{
			return;
		}
				
		// The skin is resolved once and cached; an empty skinPath takes whatever GUI.skin is
		// current at that moment.
		if (gSkin == null)
		{
			if (skinPath.Length > 0)
			{
				gSkin = FacadeManager.Instance.getItem(skinPath).Value.GUISkin;
			}
			else
			{
				gSkin = GUI.skin;
			}
			
			if (gSkin == null)
			{
				Debug.LogWarning("GUISkin doesn't exist: " + skinPath);
				return;
			}
		}
		
		if (hasAddedEmphasis)
		{
			// The halo is 20% larger and centred: a 200×100 box at (50,50) gives a 240×120 rect at
			// (30,40). It is drawn outside the group, in the parent's coordinates, before GUI.skin
			// is switched to gSkin, so its style name is looked up in the skin current at that
			// point.
			Rect emphasisRect = 
				new Rect(containingBox.x - containingBox.width * 0.1f, containingBox.y - containingBox.height * 0.1f,
				containingBox.width * 1.2f, containingBox.height * 1.2f
				);

			GUI.Label(emphasisRect, "", guiStyleName);
		}
		
		GUI.skin = gSkin;
		// Inside the group, child boxes are offset from this box's top-left corner, and content
		// outside the box is clipped.
		GUI.BeginGroup(containingBox, labelText, guiStyleName);
		// Drawing order sets the stacking: later lists draw over earlier ones, and the scroll bar
		// draws on top.
		foreach (ComponentGroup cg in componentGroups)
		{
			cg.onGUI();
		}
		
		foreach (AnimatedComponentGroup acg in animatedComponentGroups)
		{
			acg.onGUI();
		}		

		foreach (ButtonSuperclass btn in buttons)
		{
			btn.onGUI();
		}
		
		foreach (TextFieldSuperclass tf in textFields)
		{
			tf.onGUI();
		}	
		
		foreach (InputTextFieldSuperclass itf in inputTextFields)
		{
			itf.onGUI();
		}
		
		if(scrollBar != null){
			// The control's value is written back on every call, so dragging the bar updates
			// scrollBarValue.
			scrollBar.scrollBarValue = GUI.VerticalScrollbar (
				scrollBar.containingBox, scrollBar.scrollBarValue, scrollBar.size, scrollBar.topValue, scrollBar.bottomValue);
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// The stack holds a path of child names with the next name on top; an empty stack means this
	/// group itself. For example, a stack of "menu" over "play" reaches group "menu", which pops
	/// "play" and emphasises its button "play".
	/// </summary>
	public void addRemoveEmphasisOn(Stack<string> path, bool doAdd)
	{
		if (path.Count == 0)
		{
			hasAddedEmphasis = doAdd;
		}
		else
		{
			// The popped name is tested against every child list, so all children with that name
			// are affected; a matching button ends the descent.
			string childName = path.Pop();
			foreach (ComponentGroup cg in componentGroups)
			{
				if (cg.name == childName)
					cg.addRemoveEmphasisOn(path, doAdd);
			}
			foreach (AnimatedComponentGroup acg in animatedComponentGroups)
			{
				if (acg.name == childName)
					acg.addRemoveEmphasisOn(path, doAdd);
			}
			foreach (ButtonSuperclass button in buttons)
			{
				if (button.name == childName)
				{
					if (doAdd)
						button.addEmphasis();
					else
						button.removeEmphasis();
				}
			}
		}
	}
	
	/// <summary>
	/// absPos is the parent's absolute origin; adding this box makes it this group's origin. For
	/// example, a group at (100,50) under origin (0,0) makes a button at (10,10) sized 80×30 cover
	/// (110,60,80,30). Direct buttons are tested before sub-groups, and the first hit is returned.
	/// </summary>
	public virtual ButtonSuperclass getButtonOver(Vector2 absPos)
	{
		// find out if the clicked mouse is within the bounds of any button in this group
		// or in the sub-groups relative to their positions in this group
		
		// sort out absolutePos - relative to this group
		absPos = new Vector2(absPos.x + containingBox.x, absPos.y + containingBox.y);
		// Input.mousePosition measures y from the bottom, so y is flipped to match the GUI's
		// top-left origin.
		Vector2 mouseLocation = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

		foreach (ButtonSuperclass btn in buttons)
		{
			// Hidden buttons and hidden groups are skipped, so they never report a hit.
			if (btn.isVisible)
			{
				Rect containingRect = new Rect(absPos.x + btn.containingBox.x, absPos.y + btn.containingBox.y, 
			    	btn.containingBox.width, btn.containingBox.height);
			    if (containingRect.Contains(mouseLocation))
			    	return btn;
			}
		}
		
		foreach (ComponentGroup cg in componentGroups)
		{
			if (cg.isVisible)
			{
				ButtonSuperclass button = cg.getButtonOver(absPos);
				if (button != null)
					return button;
			}
		}
		
		foreach (AnimatedComponentGroup cg in animatedComponentGroups)
		{
			if (cg.isVisible)
			{
				ButtonSuperclass button = cg.getButtonOver(absPos);
				if (button != null)
					return button;
			}
		}

		return null;
	}
	
	public virtual void onButtonPress(ButtonSuperclass btnPressed)
	{		
		// Locked or moving buttons are ignored here, so presses made while locked or during a
		// tween never reach the screen.
		if(btnPressed.isLocked || btnPressed.isMoving)
		{
			return;
		}
		parentScreen.onButtonPress(btnPressed);
	}
	
	protected float getTime()
	{
		float timePassed = Time.deltaTime;
		// A zero time scale makes Time.deltaTime zero, which would freeze moves, so a fixed step
		// is used instead.
		if (Time.timeScale < float.Epsilon) {			
			// can't return timePassed on that basis, so fudge it
			timePassed = 2 * EXPECTED_DELTA_TIME;
		}
		return timePassed;
	}

	private Rect lerpRect(Rect start, Rect end, float ratio)
	{
		// Clamped to 0..1 so that time past moveTime yields exactly the target instead of
		// overshooting it.
		ratio = Mathf.Max(0, Mathf.Min(1, ratio));
			
		return new Rect() {
			x = start.x + (end.x - start.x) * ratio,
			y = start.y + (end.y - start.y) * ratio,
			width = start.width + (end.width - start.width) * ratio,
			height = start.height + (end.height - start.height) * ratio
		};
	}
	
	/// <summary>
	/// Call this every frame to move the buttons of this group
	/// </summary>
	public virtual void update()
	{
		// move buttons
		if (!isVisible)
			return;

		// Hidden groups return before this point, so neither their children nor their own move
		// advance while hidden.
		foreach (ComponentGroup cg in componentGroups)
		{
			cg.update();
		}
		
		foreach (AnimatedComponentGroup acg in animatedComponentGroups)
		{
			acg.update();
		}				
		
		foreach (ButtonSuperclass btn in buttons)
		{
			// Each group update steps its buttons' emphasis pulse and tweens once.
			btn.update(0);
		}
		
		if (currentMovementState != ECompState.MOVING)
			return;

		// For example, with moveTime 0.5 and 0.018 s frames, the ratio grows by 0.036 per frame
		// and reaches the target in about 28 frames.
		currentMoveTime += getTime();
		
		// animation
		containingBox = lerpRect(startRect, targetRect, currentMoveTime / moveTime);
		
		// The move ends when all four values are within one pixel of the target; the box is then
		// snapped to the exact target.
		if (Mathf.Abs(containingBox.x - targetRect.x) < 1)
			if (Mathf.Abs(containingBox.y - targetRect.y) < 1)
				if (Mathf.Abs(containingBox.width - targetRect.width) < 1)
					if (Mathf.Abs(containingBox.height - targetRect.height) < 1)
					{
						containingBox = targetRect;
						// The state becomes STATIC before the callback runs, so a callback that
						// starts a new move leaves the group MOVING.
						currentMovementState = ECompState.STATIC;
						moveComplete();
					}
	}		
}
}
