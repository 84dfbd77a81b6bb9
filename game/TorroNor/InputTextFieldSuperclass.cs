using UnityEngine;
using System.Text.RegularExpressions;

namespace TorroNor{
	/**
     * 
     * The superclass that all InputTextFields inherit from.  Contains necessary variables and functions for drawing the inputTextField
     * and its contained name.
     * 
     */
	public class InputTextFieldSuperclass : TreeItem {

		public string name;
		
		private TreeItem _rectItem;
		private TreeItem rectItem {
			get {
				if(_rectItem == null)	_rectItem = getItem("rect",TreeItem.CreationMode.CreateIfNotExist);
				return _rectItem;
			}
			set { _rectItem = value; }
		}
		
		public Rect containingBox {
            get { return rectItem.Value.Rect; }
            set { rectItem.Value.Rect = value; }
        }
		
		public string currentText;
		
		protected string startingText;
		
		protected string groupName;
		
		protected string screenName;
		
		public string guiStyleName;
		public string skinPath;
		
		public bool isVisible;
		public bool isLocked;
		public bool isMoving;
		
		protected float moveX;
		protected float moveY;
		
		protected float moveSpeedX;
		protected float moveSpeedY;

        /** Filter criteria for the text field, if it exists.  Regular experession to match a full text field. */
		protected Regex regExp;

        /** Whether or not to deny input to the text field if the string is invalid. */
		protected bool doDenyInvalidInput;

        
		protected string previousControlName;
		
		private ComponentGroup parentComponentGroup;
		private AnimatedComponentGroup parentAnimatedComponentGroup;
		
		/// <summary>
		/// Group and screen names are copied from the parent so initLocalisation can build the key
		/// "localisation.&lt;screen&gt;.&lt;group&gt;.&lt;name&gt;"; with any other parent type
		/// both stay null.
		/// </summary>
		public override void init() {
			if(parent is ComponentGroup) {
				parentComponentGroup = this.parent as ComponentGroup;
				groupName = parentComponentGroup.name;
				screenName = parentComponentGroup.parentScreen.screenName;
			}
			else if(parent is AnimatedComponentGroup) {
				parentAnimatedComponentGroup = this.parent as AnimatedComponentGroup;
				groupName = parentAnimatedComponentGroup.name;
				screenName = parentAnimatedComponentGroup.parentScreen.screenName;
			}
			
			// Falls back to the tree id, so an unnamed field still has a control name for GUI
			// focus tracking.
			name = stringOrChildItem("name",this.getId());
			
			startingText = stringOrChildItem("labelText","");
			guiStyleName = stringOrChildItem("guiStyleName","");
			skinPath = stringOrChildItem("skinPath",Facades<ScreenFacade>.Instance.defaultSkinPath);

			initChildren();
		}
		
		/// <summary>
		/// Returns the child item's string when the child exists, even if that string is empty; the
		/// fallback is used only when the child is absent.
		/// </summary>
		private string stringOrChildItem(string childTreeItemName, string stringToUseIfNull) {
			TreeItem childItem = getItem(childTreeItemName);
			if(childItem != null) 
				return childItem.Value.String;
			return stringToUseIfNull;
		}
	
		/**
		 * 
		 * Constructor
		 * @param name is this text field's name for use with event handling
		 * @param box is the containing box for this text field
		 * @param startingText is the text this text field will display at first
		 * @param guiStyleName is the name of the gui style to use when displaying this text field
		 * 		 
		 */
		public void init(string name, string groupName, string screenName, Rect box, string startingText, string skinPath, string guiStyleName) {
			this.name = name;
			containingBox = box;
			this.guiStyleName = guiStyleName;
			this.screenName = screenName;
			this.groupName = groupName;
			this.skinPath = skinPath;
			this.currentText = startingText;
			this.startingText = startingText;
		}
		
		/**
		 * Sets localised text based on the text field's names
		 */
		public virtual void initLocalisation() {
			// Text given at init wins over the localisation table; the lookup happens only when no
			// starting text was given.
			if(startingText == null || startingText.Length == 0) {
				TreeItem locItem = FacadeManager.Instance.getItem("localisation." + screenName + "." + groupName + "." + name);
				if(locItem!= null && locItem.Value.String != null && locItem.Value.String.Length != 0)
					currentText = locItem.Value.String;
				else
					currentText = " "; // Empty label by default
			}
			else {
				currentText = startingText;
			}
			
			// startingText is overwritten with the resolved text so onGainFocus can recognise the
			// untouched placeholder and clear it.
			startingText = currentText;
		}
		
		/**
		 * Sets input rules which this text field must follow before allowing input as a string
		*/
		public virtual void setTextFieldInputRules(Regex regExp, bool doDenyInvalidInput) {
			this.regExp = regExp;
			this.doDenyInvalidInput = doDenyInvalidInput;
			
			// Disallow all current text if it doesn't fit the given rules
			if(doDenyInvalidInput && !isContentValid(currentText)) {
				if(Debug.isDebugBuild)
					Debug.Log("Text [" + currentText + "] on [" + name + "] was not allowed by new ruleset [" + regExp + "]");
				
				currentText = "";
			}
		}
		
		/**
		 * Returns true if this text field has met all requirements.  Should be shown by some visual indicator, e.g. changing color when all text fields are filled out
		 */
		public virtual bool isTextFieldValid() {
			return isContentValid(currentText);
		}
		
		/**
		 * Returns true if the given string content passes the registered filters
		 */
		protected bool isContentValid(string content) {
			// With no pattern set, every string is valid, including "".
			if(regExp == null) return true;
			return regExp.IsMatch(content);
		}
		
		/**
		 * Gets the input in this text field
		 */
		public virtual string getCurrentContents() {
			return currentText;
		}
		
		/**
		 * Sets whether this text field is shown
		 */
		public virtual void setVisiblity(bool isShowing) {
			this.isVisible = isShowing;
		}
		
		/**
		 * 
		 * Per-frame update hook.
		 * 
		 */
		public virtual void update(int elapsedTime) {
		}
		
		/**
		 * Sets whether this text field should allow user interaction
		 */
		public virtual void setLock(bool isLocked) {
			this.isLocked = isLocked;
		}
		
		/**
		 * Called when this gets focus
		 */
		public virtual void onGainFocus() {
			// Clears only while the text still equals the placeholder, so text the user typed
			// survives refocusing.
			if(currentText == startingText) {
				currentText = "";
			}
		}
		
		/**
		 * 
		 * Called each frame to render the text field on screen.
		 * 
		 */
		public virtual void onGUI() {
			if(!isVisible) return;
			
			string focusedControlName = GUI.GetNameOfFocusedControl();
			// Fires once, on the frame focus moves onto this control, by comparing with last
			// frame's focused name.
			if(previousControlName != focusedControlName && focusedControlName == name) {
				onGainFocus();
			}
			
			GUI.skin = FacadeManager.Instance.getItem(skinPath).Value.GUISkin;
			
			// Set the control name so we can reference it when shifting focus via in-game buttons (on mac, navigation isn't IN-GAME)
			if(!isLocked) {
				// The name must be set right before TextField so it is attached to that control
				// and no other.
				GUI.SetNextControlName(name);
				string nextText = GUI.TextField(containingBox, currentText, guiStyleName);
				
				// With no pattern, edits are always accepted; with a pattern and denial on, an
				// edit that fails the pattern is dropped and the previous text kept.
				if(regExp == null || (currentText != nextText && (!doDenyInvalidInput || isContentValid(nextText))))
					currentText = nextText;
			}
			else {
				GUI.Label(containingBox,currentText, guiStyleName);
			}
			
			// Stored after the check so the next frame can detect a change of focus.
			previousControlName = focusedControlName;
		}
	}
}
