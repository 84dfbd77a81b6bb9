/*
 * Draws a read-only GUI label whose settings live in a tree of items. The parameterless init reads
 * name, labelText, guiStyleName and skinPath from child items, with fallbacks. It takes the group
 * and screen names from a ComponentGroup or AnimatedComponentGroup parent. The other init overload
 * sets the same fields directly. initLocalisation fills an empty label from the localisation tree,
 * and onGUI draws the label while it is visible.
 */
using UnityEngine;

namespace TorroNor
{
	public class TextFieldSuperclass :TreeItem
	{
		//Basic Properties that should be set up in Setup Data
		public string name;


		TreeItem _rectItem =null;
		public string labelText;
		public string guiStyleName;
		public string skinPath;
		protected string groupName;
		protected string screenName;

		//States Data
		public bool isVisible;
		public bool isLocked;
		public bool isMoving;

		private ComponentGroup parentComponentGroup = null;
		private AnimatedComponentGroup parentAnimatedComponentGroup = null;

		/// <summary>
		/// The "rect" child is created on first access and then cached, so containingBox always has
		/// an item to read and write.
		/// </summary>
		TreeItem rectItem
		{
			get{	
				if(_rectItem==null)
				{
					_rectItem = getItem("rect",TreeItem.CreationMode.CreateIfNotExist);
				}
				return _rectItem;
			}
			set
			{
				_rectItem = value;
			}
		}
		public Rect containingBox{
			get
			{
				return rectItem.Value.Rect;
			}
			set
			{
				rectItem.Value.Rect = value;
			}
		}
		
		public override void init ()
		{
			// With any other parent, groupName and screenName keep their earlier values, and those
			// values feed the localisation key.
			if(parent is ComponentGroup)
			{
				parentComponentGroup = parent as ComponentGroup;
				groupName = parentComponentGroup.name;
				screenName = parentComponentGroup.parentScreen.screenName;
			}
			else if(parent is AnimatedComponentGroup)
			{
				parentAnimatedComponentGroup = parent as AnimatedComponentGroup;
				groupName = parentAnimatedComponentGroup.name;
				screenName = parentAnimatedComponentGroup.parentScreen.screenName;
			}
			// name falls back to this item's id, and skinPath falls back to the screen facade's
			// default.
			name = stringOrChildItem("name",getId());
			labelText = stringOrChildItem("labelText","");
			guiStyleName = stringOrChildItem("guiStyleName","");
			skinPath = stringOrChildItem("skinPath",Facades<ScreenFacade>.Instance.defaultSkinPath);
			initChildren();
		}

		private string stringOrChildItem(string childTreeItemName,string stringToUseIfNull)
			{
				TreeItem item = getItem(childTreeItemName);
				if(item != null)
				{
					return item.Value.String;
				}
				return stringToUseIfNull;
			}
		public void init(string name,string groupName,string screenName,Rect box,string labelText,string skinPath,string guiStyleName)
		{
			this.name = name;
			containingBox = box;
			this.guiStyleName =guiStyleName;
			this.skinPath = skinPath;
			this.screenName = screenName;
			this.groupName = groupName;
			this.labelText = labelText;
		}
		
		/// <summary>
		/// Only fills labelText when it is null or empty. With screen "Main", group "Buttons" and
		/// name "play", the lookup path is "localisation.Main.Buttons.play".
		/// </summary>
		public virtual void initLocalisation()
		{
			//if label text has not already been set, ask the localisation facade for the value
			if(labelText == null || labelText.Length ==0)
			{
				//Check for localisation
				TreeItem localisationItem = FacadeManager.Instance.getItem("localisation."+screenName+"."+groupName+"."+name);
				if(localisationItem != null && localisationItem.Value.String!=null && localisationItem.Value.String.Length != 0)
				{
					labelText = localisationItem.Value.String;
				}
				else
				{
					// A single space marks the label as set, so later calls do not repeat the
					// lookup.
					labelText = " ";
				}
			}
		}
		
		public void setVisiblity(bool isShowing)
		{
			isVisible = isShowing;
		}
		
		public void setLock(bool isLocked)
		{
			this.isLocked = isLocked;
		}
		
		private void update(int elapsedTime)
		{
		}
		
		public void onGUI()
		{
			if(!isVisible) return;
			
			// The skin is fetched by path on every draw.
			GUI.skin = FacadeManager.Instance.getItem(skinPath).Value.GUISkin;
		
			GUI.SetNextControlName(name);
			GUI.Label(containingBox,labelText,guiStyleName);
		}
	}
}
