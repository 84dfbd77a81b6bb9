using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TorroNor{
	/**
     * An AnimatedComponentGroup extends the ComponentGroup class by adding sliding, fading, and frame by frame animation support.
     * The animation data takes the form of a filmstrip of sorts.
     */
	public class AnimatedComponentGroup : TreeItem {

		public string name;
		
		private TreeItem _rectItem;
		private TreeItem rectItem {
			get {
				if(_rectItem == null)	_rectItem = getItem("frameSize",TreeItem.CreationMode.CreateIfNotExist);
				return _rectItem;
			}
			set { _rectItem = value; }
		}
		
		public Rect containingBox {
            get { return rectItem.Value.Rect; }
            set { rectItem.Value.Rect = value; }
        }
		
		public Rect stripBox;
		
		/** Animation variables, all generic though we only use them for horizontal slide strip style animations */
		public EAnimationState currentState = EAnimationState.NOT_ANIMATING;
		public int fPS;
		public int displayIndex;
		
		public ECompState currentMovementState;
		public delegate void ReturnFunction();
		private ReturnFunction onMoveComplete;
		
		protected float moveTime;
		private float currentMoveTime;
		protected Rect startRect;
		protected Rect targetRect;

		protected float animSpeed;
		protected float animTimer;
		
		protected int animNumFrames;
		protected int animNumFramesWidth;
		protected int animCurrentFrame;
		
		protected float currentStripWidth;
		protected float currentStripHeight;

		protected bool isAnimPaused;

		public ScreenSuperclass parentScreen;

		protected string labelText;
		protected string guiStyleName;
		protected string skinPath;

        /**
         * The master list of buttons in this group.
         */
		protected List<ButtonSuperclass> buttons;

        /** The master list of text fields in this group. */
		protected List<TextFieldSuperclass>				textFields;
		/** The master list of component groups in this group. */
		protected List<ComponentGroup>					componentGroups;

        /** The master list of animated component groups in this group. */
		protected List<AnimatedComponentGroup>			animatedComponentGroups;

        /** The master list of input text fields in this group. */
		protected List<InputTextFieldSuperclass>  inputTextFields;

        /** A possible scrollbar for this group, following the dimensions of the superior containing box. */
		protected ScrollBarSuperclass scrollBar;

		protected bool hasIntro;
		protected bool hasMainLoop;
		protected bool hasOutro;

		protected int delayFrames;
		
		protected Rect introStripRect;
		protected Rect mainLoopStripRect;
		protected Rect outroStripRect;
		
		protected string introStyleName;
		protected string mainLoopStyleName;
		protected string outroStyleName;
		
		protected int introNumFrames;
		protected int mainLoopNumFrames;
		protected int outroNumFrames;
		
		private ReturnFunction onIntroComplete;
		private ReturnFunction onMainLoopComplete;
		private ReturnFunction onOutroComplete;

		private bool hasAddedEmphasis;

		protected string staticGuiStyleName;

		/** Whether or not this component is shown in rendering. */
		public bool isVisible = false;

		protected TreeItem localisationGroup;

		protected GUISkin gSkin;
		
		public override void init() {
			if(parent is ScreenSuperclass)				parentScreen = (ScreenSuperclass)parent;
			else if(parent is ComponentGroup)			parentScreen = ((ComponentGroup)parent).parentScreen;
			else if(parent is AnimatedComponentGroup)	parentScreen = ((AnimatedComponentGroup)parent).parentScreen;
			
			name = stringOrChildItem("name", this.getId());
			
			// Without a parent screen, init stops here: the child lists stay null, so the
			// list-walking methods and localisation would throw.
			if(parentScreen == null) {
				Debug.LogError("Animated Component group [" + name + "] has no parent screen!");
				return;
			}
			
			labelText = stringOrChildItem("labelText","");
			staticGuiStyleName  = stringOrChildItem("guiStyleName","");
			fPS = int.Parse(stringOrChildItem("fPS","30"));
			animSpeed = 1f/fPS;
			skinPath = stringOrChildItem("skinPath",Facades<ScreenFacade>.Instance.defaultSkinPath);
			
			initChildren();
			
			// Initialsise Animation variables.
			currentState = EAnimationState.NOT_ANIMATING;// Reveal the first frame.
			// The lists are created after initChildren, so children are collected by the loop
			// below rather than through the add methods during child initialisation.
			buttons 							= new List<ButtonSuperclass>();
			textFields 							= new List<TextFieldSuperclass>();
			componentGroups 					= new List<ComponentGroup>();
			animatedComponentGroups 			= new List<AnimatedComponentGroup>();
			inputTextFields 					= new List<InputTextFieldSuperclass>();
			currentMovementState				= ECompState.STATIC;
			
			foreach(TreeItem item in items) {
				// Attribute items such as "name" or "frameSize" are skipped so they are not taken
				// as components.
				if(item.isAttribute) continue;
				
				if(item is AnimatedComponentGroup) {
					addAnimatedComponentGroup( (AnimatedComponentGroup)item );
				}
				else if(item is ComponentGroup) {
					addComponentGroup((ComponentGroup)item);
				}
				else if(item is ButtonSuperclass) {
					addButton((ButtonSuperclass)item);
				}
				else if(item is TextFieldSuperclass) {
					addTextfield((TextFieldSuperclass)item);
				}
				else if(item is InputTextFieldSuperclass) {
					addInputTextfield((InputTextFieldSuperclass)item);
				}
				else {
					TreeItem stripRectItem = item.getItem("stripRect");
					TreeItem stripStyleItem = item.getItem("stripGuiStyleName");
					TreeItem numFramesItem = item.getItem("numFrames");
					
					// A strip needs all three children; items missing any, or with an unrecognised
					// id, are ignored without notice.
					if(stripRectItem != null && stripStyleItem != null && numFramesItem != null) {
						switch(item.getId()) {
						case "Intro":
							addAnimation(EAnimationState.INTRO,
								stripRectItem.Value.Rect,
								stripStyleItem.Value.String,
								numFramesItem.Value.Int);
							break;
						case "MainLoop":
							addAnimation(EAnimationState.MAIN_LOOP,
								stripRectItem.Value.Rect,
								stripStyleItem.Value.String,
								numFramesItem.Value.Int);
							break;
						case "Outro":
							addAnimation(EAnimationState.OUTRO,
								stripRectItem.Value.Rect,
								stripStyleItem.Value.String,
								numFramesItem.Value.Int);
							break;
						}
					}
				}
			}
		}
		
		private string stringOrChildItem(string childTreeItemName, string stringToUseIfNull) {
			TreeItem childItem = getItem(childTreeItemName);
			if(childItem != null) 
				return childItem.Value.String;
			return stringToUseIfNull;
		}
		
		/**
		 * Initialises properties which are usually set via node xml file via the node factory.  Child classes may override this to set their initial properties.
		 */
		public virtual void init(string name, ScreenSuperclass parentScreen, Rect frameSize, string labelText, string skinPath, string staticGuiStyleName, int fPS) {
			this.name = name;
			this.fPS  = fPS;
			// Seconds per frame; e.g. fPS 12 gives about 0.083 s. fPS 0 yields infinity, so frames
			// would never advance.
			animSpeed = 1f/fPS;
			this.parentScreen = parentScreen;
			containingBox = frameSize;
			this.labelText = labelText;
			
			this.staticGuiStyleName	= staticGuiStyleName;
			this.skinPath = skinPath;
			
			// Initialsise Animation variables.
			currentState = EAnimationState.NOT_ANIMATING;// Reveal the first frame.
			buttons 							= new List<ButtonSuperclass>();
			textFields 							= new List<TextFieldSuperclass>();
			componentGroups 					= new List<ComponentGroup>();
			animatedComponentGroups 			= new List<AnimatedComponentGroup>();
			inputTextFields 					= new List<InputTextFieldSuperclass>();
			currentMovementState				= ECompState.STATIC;
		}
		
		/**
		 * Sets localised text based on the group name
		 */
		public virtual void initLocalisation () {
			// Without a localisation screen, children are not localised either, because of the
			// early return.
			if(this.parentScreen.localisationScreen == null) return;
			
			localisationGroup = this.parentScreen.localisationScreen.getItem(name);
			
			if(labelText == null || labelText.Length == 0) {
				if(localisationGroup != null)
					labelText = localisationGroup.Value.String;
				else
					labelText = "";
			}
			
			foreach(ComponentGroup cGroup in componentGroups) cGroup.initLocalisation();
			foreach(AnimatedComponentGroup cGroup in animatedComponentGroups) cGroup.initLocalisation();
			foreach(ButtonSuperclass button in buttons) button.initLocalisation();	
			foreach(TextFieldSuperclass textField in textFields) textField.initLocalisation();	
			foreach(InputTextFieldSuperclass inputTextField in inputTextFields) inputTextField.initLocalisation();	
			
		}
		/**
		 * 
		 * Clone's this AnimatedComponentGroup for use in other screens.  Doesn't clone child components.  
		 * 
		 */
		public AnimatedComponentGroup clone() {
			// Animation callbacks are not carried over; the clone's strips have no completion
			// handlers.
			AnimatedComponentGroup cloned = (AnimatedComponentGroup)TreeItem.createTreeItem(this.getId(),GetType());
			cloned.init(name, parentScreen, containingBox, labelText, skinPath, staticGuiStyleName, fPS);
			
			if(hasIntro) {
				cloned.addAnimation(EAnimationState.INTRO,
					introStripRect,
					introStyleName,
					introNumFrames);
			}
			
			if(hasMainLoop) {
				cloned.addAnimation(EAnimationState.MAIN_LOOP,
					mainLoopStripRect,
					mainLoopStyleName,
					mainLoopNumFrames);
			}
			
			if(hasOutro) {
				cloned.addAnimation(EAnimationState.OUTRO,
					outroStripRect,
					outroStyleName,
					outroNumFrames);
			}
			
			cloned.initLocalisation();
			
			return cloned;
		}
		
		/**
		 * Moves this group from its current position to a target rect over a specified amount of time, lerping position
		 */
		public void move(Rect target, float moveTime) {
			move(target, moveTime, null);
		}
		
		/**
		 * Moves this group from its current position to a target rect over a specified amount of time, lerping position
		 * Optional callback function goes off on moveComplete
		 */
		public virtual void move(Rect target, float moveTime, ReturnFunction onMoveComplete) {
			this.onMoveComplete = onMoveComplete;
			this.moveTime = moveTime;
			currentMovementState = ECompState.MOVING;
			targetRect = target;
			// Movement lerps from where the box is now, so a second move starts from the
			// mid-flight position.
			startRect = containingBox;
			currentMoveTime = 0;
		}
		
		public virtual void moveComplete() {
			if(onMoveComplete != null)
				onMoveComplete();
		}
		
		/**
		 * Adds an animation of the provided type, texture, and speed. The number of frames running time speed are suggestions for the initialiser to set things up.
		 */
		public virtual void addAnimation(EAnimationState stateToAdd, Rect stripRect, string stripGUIStyleName, int numFrames) {
			addAnimation(stateToAdd, stripRect, stripGUIStyleName, numFrames, null);
		}

		/// <summary>
		/// Adding the same state again replaces the earlier strip and callback.
		/// </summary>
		public virtual void addAnimation(EAnimationState stateToAdd, Rect stripRect, string stripGUIStyleName, int numFrames, ReturnFunction onAnimComplete) {	
			switch(stateToAdd) {
			case EAnimationState.INTRO:
				introStripRect 	= stripRect;
				introStyleName 	= stripGUIStyleName;
				introNumFrames	= numFrames;
				hasIntro 		= true;
				onIntroComplete = onAnimComplete;
				break;
			case EAnimationState.MAIN_LOOP:
				mainLoopStripRect 	= stripRect;
				mainLoopStyleName 	= stripGUIStyleName;
				mainLoopNumFrames	= numFrames;
				hasMainLoop 		= true;
				onMainLoopComplete	= onAnimComplete;
				break;
			case EAnimationState.OUTRO:
				outroStripRect 	= stripRect;
				outroStyleName 	= stripGUIStyleName;
				outroNumFrames	= numFrames;
				hasOutro 		= true;
				onOutroComplete	= onAnimComplete;
				break;
			}
		}
		
		/** Goes to an animation, and pauses on the given frame */
		public virtual void goToAndStop(EAnimationState animToGoTo, int frame) {
			goToAndPlay(animToGoTo, frame);
			
			isAnimPaused = true;
		}
		
		/** Goes to an animation, and plays from that frame */
		public virtual void goToAndPlay(EAnimationState animToGoTo, int frame) {
			switch(animToGoTo) {
			case EAnimationState.INTRO:
				stripBox 		= introStripRect;
				guiStyleName 	= introStyleName;
				animNumFrames 	= introNumFrames;
				currentState 	= EAnimationState.INTRO;
				break;
			case EAnimationState.MAIN_LOOP:
				stripBox 		= mainLoopStripRect;
				guiStyleName 	= mainLoopStyleName;
				animNumFrames 	= mainLoopNumFrames;
				currentState 	= EAnimationState.MAIN_LOOP;
				break;
			case EAnimationState.OUTRO:
				stripBox 		= outroStripRect;
				guiStyleName 	= outroStyleName;
				animNumFrames 	= outroNumFrames;
				currentState 	= EAnimationState.OUTRO;
				break;
			}
			
			resetAnimVariables();
			
			// animNumFramesWidth is how many frames fit across the strip; zero means the strip is
			// narrower than the frame, and setFrame would divide by zero.
			if(animNumFramesWidth == 0) {
				if(Debug.isDebugBuild) 
					Debug.LogWarning("Divide by zero prevented. Game has not reached critical mass.");
				return;
			}
			
			// Frames are 1-based and clamped to 1..animNumFrames; e.g. frame 0 becomes 1 and frame
			// 99 of 10 becomes 10.
			setFrame(Mathf.Max(Mathf.Min(frame, animNumFrames), 1) );
		}		
		
		/**
		 * Starts the intro animation if it exists and hides all child items
		 */
		public virtual void startIntro() {
			if(!hasIntro) return;

			stripBox = introStripRect;
			guiStyleName = introStyleName;
			resetAnimVariables();
			
			// Two update frames pass before the intro advances; see animate.
			delayFrames = 2;
			animNumFrames = introNumFrames;
			currentState = EAnimationState.INTRO;
			
			foreach(ComponentGroup 				item in componentGroups) 			item.setVisiblity(false);
			foreach(AnimatedComponentGroup 	item in animatedComponentGroups) 	item.setVisiblity(false);
			foreach(ButtonSuperclass 			item in buttons) 					item.setVisiblity(false);
			foreach(TextFieldSuperclass 		item in textFields) 				item.setVisiblity(false);
			foreach(InputTextFieldSuperclass	item in inputTextFields) 			item.setVisiblity(false);			
		}
		
		/**
		 * Shows all child items, the intro is complete
		 */
		public virtual void introComplete() {
			foreach(ComponentGroup 				item in componentGroups) 			item.setVisiblity(true);
			foreach(AnimatedComponentGroup 		item in animatedComponentGroups) 	item.setVisiblity(true);
			foreach(ButtonSuperclass 			item in buttons) 					item.setVisiblity(true);
			foreach(TextFieldSuperclass 		item in textFields) 				item.setVisiblity(true);	
			foreach(InputTextFieldSuperclass	item in inputTextFields) 			item.setVisiblity(true);
			
			if(onIntroComplete != null)
				onIntroComplete();
			
			startMainLoop();
		}
		
		/**
		 * Starts the main loop of the animation, which loops until the animation is forced off via parent calling outro animation
		 */
		public virtual void startMainLoop() {
			// return to styling if this component only comprises intro and outro
			if(!hasMainLoop) {
				guiStyleName = staticGuiStyleName;
				// -1 lets any later frame comparison count as finished; the NOT_ANIMATING state
				// stops animate from running anyway.
				animNumFrames = -1;
				currentState = EAnimationState.NOT_ANIMATING;
				return;
			}
			
			stripBox = mainLoopStripRect;
			guiStyleName = mainLoopStyleName;
			resetAnimVariables();	
			animNumFrames = mainLoopNumFrames;
			currentState = EAnimationState.MAIN_LOOP;
		}
		
		/**
		 * Restarts the main loop
		 */
		public virtual void mainLoopComplete() {
			if(onMainLoopComplete != null)
				onMainLoopComplete();
			
			startMainLoop();
		}
		
		/**
		 * Starts the outro animation if this group has one and hides all child items
		 */
		public virtual void startOutro() {
			if(!hasOutro) {
				return;
			}
			
			stripBox = outroStripRect;
			guiStyleName = outroStyleName;
			resetAnimVariables();	
			
			delayFrames = 2;
			animNumFrames = outroNumFrames;
			currentState = EAnimationState.OUTRO;
			
			foreach(ComponentGroup 				item in componentGroups) 			item.setVisiblity(false);
			foreach(AnimatedComponentGroup 		item in animatedComponentGroups) 	item.setVisiblity(false);
			foreach(ButtonSuperclass 			item in buttons) 					item.setVisiblity(false);
			foreach(TextFieldSuperclass 		item in textFields) 				item.setVisiblity(false);		
			foreach(InputTextFieldSuperclass	item in inputTextFields) 			item.setVisiblity(false);	
		}
		
		private void resetAnimVariables() {
			// Reset animation variables
			animTimer 					= 0;
			animCurrentFrame 			= 0;
			isAnimPaused 				= false;
			currentStripWidth 			= stripBox.width;
			currentStripHeight 			= stripBox.height;
			// Frames per row of the strip; e.g. strip width 400 and frame width 100 give 4.
			animNumFramesWidth 			= Mathf.FloorToInt(stripBox.width/containingBox.width);
		}
		
		/// <summary>
		/// Doubled in getTime, so a paused timescale advances about 0.036 s per frame.
		/// </summary>
		public static float EXPECTED_DELTA_TIME = 0.018f; // Expected dela time stored to be used when user sets timescale to 0;
		
		/**
		 * Runs after complete playbng of the outro animation
		 */
		public virtual void outroComplete() {
			isVisible = false;
			
			if(onOutroComplete != null)
				onOutroComplete();
		}
		
		/**
		 * Adds a child component group 
		 */
		public virtual void addComponentGroup(ComponentGroup componentGroup) {
			componentGroups.Add(componentGroup);
		}
		
		/**
		 * Adds a child animated group 
		 */
		public virtual void addAnimatedComponentGroup(AnimatedComponentGroup animatedComponentGroup) {
			animatedComponentGroups.Add(animatedComponentGroup);
		}

		/**
		 * Adds a child button
		 */
		public virtual void addButton(ButtonSuperclass btn) {
			buttons.Add(btn);
		}

		/**
		 * Adds a child text field
		 */
		public virtual void addTextfield(TextFieldSuperclass tf) {
			textFields.Add(tf);
		}
		
		/**
		 * Adds a nested input text field for fitering of text input via regex
		 */
		public virtual void addInputTextfield(InputTextFieldSuperclass tf) {
			inputTextFields.Add(tf);
		}

		/**
		 * Adds a scrollbar as a child of this group, its dimensions follow the dimensions of the parent
		 */
		public virtual void addScrollBar(ScrollBarSuperclass sB) {
			scrollBar = sB;
		}

		/**
		 * Sets the visiblity of this item and children		 
		 * */
		public virtual void setVisiblity(bool isShowing) {
			// Occasionally screens load out of order, so redundancy requested
			if(localisationGroup == null && parentScreen.localisationScreen != null)
				localisationGroup = parentScreen.localisationScreen.getItem(name);
			
			// need to stop main loop and playOutro if it exists
			if(isVisible && !isShowing && hasOutro) {
				startOutro();
				return;
			}
			
			this.isVisible = isShowing;

			if(!isShowing) 
				return;
			// Showing an already animating group does nothing, so an intro or loop in progress is
			// not restarted.
			if(currentState != EAnimationState.NOT_ANIMATING) // don't restart animations if they're already running
				return;

			if(hasIntro) {
				startIntro();
			}
			else {
				foreach(ComponentGroup 				item in componentGroups) 			item.setVisiblity(isShowing);
				foreach(AnimatedComponentGroup 		item in animatedComponentGroups) 	item.setVisiblity(isShowing);
				foreach(ButtonSuperclass 			item in buttons) 					item.setVisiblity(isShowing);
				foreach(TextFieldSuperclass 		item in textFields) 				item.setVisiblity(isShowing);
				foreach(InputTextFieldSuperclass 	item in inputTextFields) 			item.setVisiblity(isShowing);
				
				if(hasMainLoop) {
					startMainLoop();
				}
				else {
					stripBox = containingBox;
					guiStyleName = staticGuiStyleName;
					currentState = EAnimationState.NOT_ANIMATING;
				}
			}
		}

		/**
		 * For frontend emphasis on options (until we get serious animations).
		 */
		public virtual void addRemoveEmphasisOn(Stack<string> path, bool doAdd) {
			// An empty path marks this group itself; otherwise the popped id picks a child.
			if(path.Count == 0) {
				hasAddedEmphasis = doAdd;
				return;
			}
				
			
			string topID = path.Pop();
			
			foreach(ComponentGroup item in componentGroups) if(item.name == topID) item.addRemoveEmphasisOn(path, doAdd);
			foreach(AnimatedComponentGroup item in animatedComponentGroups) if(item.name == topID) item.addRemoveEmphasisOn(path, doAdd);
			foreach(ButtonSuperclass item in buttons)	if(item.name == topID) {
				if(doAdd)
					item.addEmphasis();
				else
					item.removeEmphasis();
			}
		}
		
		/**
		 * Is there a button over the given absolute position vector?
		 */
		public virtual ButtonSuperclass getButtonOver(Vector2 absPos) {
			// accumulate the offset of this group
			absPos = new Vector2(absPos.x + containingBox.x, absPos.y + containingBox.y);
			
			// Compute mouse position
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);			
			
			foreach(ButtonSuperclass item in buttons) {
				if(item.isVisible) {
					Rect relativePos = new Rect(absPos.x + item.containingBox.x, absPos.y + item.containingBox.y, item.containingBox.width, item.containingBox.height);
					
					if(relativePos.Contains(mousePos))
						return item;
				}
			}
			
			// recursive call to child components groups
			foreach(ComponentGroup item in componentGroups) {
				if(item.isVisible)
					{
					ButtonSuperclass button = item.getButtonOver(absPos);
				
					if(button != null)
						return button;
					}
			}
			
			// recursive call to child component groups
			foreach(AnimatedComponentGroup item in animatedComponentGroups) {
				if(item.isVisible) {
				
				ButtonSuperclass button = item.getButtonOver(absPos);
				
				if(button != null)
					return button;
				}
			}
			
			
			return null;
		}
		
		/**
		 * The onGUI override that does all drawings, uses a system of Group nesting to expedite drawing calls
		 */
		public virtual void onGUI() {
			if(!isVisible) return;

			if(gSkin == null) {
				// Initializez most things
				if(skinPath.Length != 0)
					gSkin = FacadeManager.Instance.getItem(skinPath).Value.GUISkin;
				else
					gSkin = GUI.skin;
				
				if(gSkin == null) {
					if(Debug.isDebugBuild) Debug.LogWarning("GUISkin doesn't exist: " + skinPath);
					return;
				}
			}
			
			GUI.skin = gSkin;
			
			if(hasAddedEmphasis) {
				// Grows the box by 20%, centred: e.g. 100x50 at (10,10) becomes 120x60 at (0,5).
				Rect emphasisPos = new Rect(containingBox.x-(containingBox.width*0.1f), containingBox.y-(containingBox.height*0.1f), containingBox.width*1.2f, containingBox.height*1.2f);
				GUI.Label(emphasisPos, "", guiStyleName);	
			}
			
			// Perhaps render gui component
			if(currentState != EAnimationState.NOT_ANIMATING) {
				GUI.BeginGroup(containingBox);
				GUI.BeginGroup(stripBox, " ", guiStyleName);
				GUI.EndGroup();
			}
			else {
				GUI.BeginGroup(containingBox, " ", guiStyleName);
			}
			
			foreach(ComponentGroup item in componentGroups)	item.onGUI();
			foreach(AnimatedComponentGroup item in animatedComponentGroups)	item.onGUI();
			foreach(ButtonSuperclass item in buttons)	item.onGUI();
			foreach(TextFieldSuperclass item in textFields)item.onGUI();		
			foreach(InputTextFieldSuperclass item in inputTextFields)item.onGUI();	
			
			if(scrollBar != null) 
				scrollBar.scrollBarValue = GUI.VerticalScrollbar(scrollBar.containingBox, 
					scrollBar.scrollBarValue, scrollBar.size, scrollBar.topValue, scrollBar.bottomValue);
			
			// Closes the outer group opened in either branch above.
			GUI.EndGroup();
		}
		
		/**
		 * Continues delegating onButtonPress if not locked
		 */
		public virtual void onButtonPress(ButtonSuperclass btnPressed) {
			if(btnPressed.isLocked || btnPressed.isMoving)	return; 
			
			this.parentScreen.onButtonPress(btnPressed);
		}
		
		/**
		 * Update, which performs standard update procedures of animation off
		 */
		public virtual void update() {
			if(!isVisible) return;
			
			foreach(ComponentGroup item in componentGroups)	item.update();
			foreach(AnimatedComponentGroup item in animatedComponentGroups)	item.update();
			foreach(ButtonSuperclass item in buttons)	item.update(0);
			
			// Move
			if(currentMovementState == ECompState.MOVING) {
				// The lerp ratio is clamped, so once moveTime has passed the box reaches target
				// and the move completes; a moveTime of 0 gives an infinite or NaN ratio.
				currentMoveTime += getTime();
				
				containingBox = lerpRect(startRect, targetRect, currentMoveTime/moveTime);
				
				// Snaps when every edge is within one pixel, so the target is set exactly before
				// the callback runs.
				if(Mathf.Abs(containingBox.x - targetRect.x) < 1 && Mathf.Abs(containingBox.y - targetRect.y) < 1 && 
					Mathf.Abs(containingBox.width - targetRect.width) < 1 && Mathf.Abs(containingBox.height - targetRect.height) < 1) {
					containingBox = targetRect;
					currentMovementState = ECompState.STATIC;
					
					moveComplete();
				}
			}
			
			// Animate
			if((currentState == EAnimationState.NOT_ANIMATING) || isAnimPaused)	return;
			
			animate();
		}
		
		// Unity fails to modulate the delta time when timeScale is zeroed out, so fix it by getting the expected delta time instead and moving ever so slowly
		protected float getTime() {
			float deltaTime = Time.deltaTime;
			// With timeScale at zero Time.deltaTime is zero, which would freeze moves and
			// animations; a fixed step is used instead.
			if (Time.timeScale < float.Epsilon) deltaTime = EXPECTED_DELTA_TIME * 2f;
			return deltaTime;
		}
		
		private Rect lerpRect(Rect start, Rect end, float ratio) {
			ratio = Mathf.Max(0, Mathf.Min(1f, ratio));
			return new Rect {
				x = start.x + (end.x - start.x)*ratio,
				y = start.y + (end.y - start.y)*ratio,
				width = start.width + (end.width - start.width)*ratio,
				height = start.height + (end.height - start.height)*ratio,
			};
		}
		
		public virtual void animate() {
			// Delay frames after setting screen to prevent other screen's onGui from competing with this one when animating
			if(delayFrames > 0) {
				--delayFrames;
				return;
			}
			
			// update timer
			animTimer += getTime();
		
			// Only advance frame if time has elapsed
			if(animTimer < animSpeed) return;
			
			// Skip a frame or two if the deltaTime is sufficient
			if (animTimer - animSpeed >= animSpeed) {
				do {
					animCurrentFrame++;
					animTimer -= animSpeed;
				} while (animTimer - animSpeed >= animSpeed);
			}
			
			// Pause or repeat animation if it reached its end
			if(animCurrentFrame >= animNumFrames) {
				// Completion handlers may restart the loop or a new strip, which resets
				// animCurrentFrame; otherwise the frame still advances once past the end below.
				switch(currentState) {
				case EAnimationState.INTRO:
					currentState = EAnimationState.NOT_ANIMATING; 
					
					introComplete();
					break;
				case EAnimationState.MAIN_LOOP:
					currentState = EAnimationState.NOT_ANIMATING; 
					
					mainLoopComplete();
					break;
				case EAnimationState.OUTRO:
					currentState = EAnimationState.NOT_ANIMATING; 
					
					outroComplete();
					break;
				}
			}
			
			// Still running animation, prepare next fram properties 
			if(animNumFramesWidth == 0) { 
				if(Debug.isDebugBuild) Debug.LogWarning("Divide by zero prevented. Game has not reached critical mass.");
				return;
			}
			
			// increase frame by one
			++animCurrentFrame;
			setFrame(animCurrentFrame);
			
			// reset timer
			animTimer = 0f;
		}
		
		/**
		 * Sets the animation to a specified frame.  
		 */
		protected virtual void setFrame(int frame) {
			animCurrentFrame = frame;
			
			// Record offsets into the style.  One image per frame.
			float widthValue  = ((frame-1) % animNumFramesWidth)*containingBox.width;
			float heightValue = Mathf.FloorToInt((frame-1)/animNumFramesWidth) * containingBox.height;
			
			// Create Rect at the offsets given current frame.
			stripBox = new Rect(-widthValue, -heightValue, currentStripWidth, currentStripHeight);
		}
	}

}
