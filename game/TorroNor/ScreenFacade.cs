/*
 * Holds screens as child tree items and acts on them by name: it shows and hides single screens,
 * hides them all, and hands out special actions. An incoming event is read from its "event" child.
 * Show, hide and hide-all are handled here, and any other event goes only to screens that are
 * currently visible. Each frame, update and onGUI pass down to every child that is a
 * ScreenSuperclass, and children of other types are skipped.
 */
using System;

using UnityEngine;

namespace TorroNor
{
	public class ScreenFacade : TreeItem {

		private TreeItem defaultSkinPathItem;
		public string defaultSkinPath
		{
			get
			{
				// Looked up once and then cached; the child is created empty on first read when
				// the tree has none.
				if (defaultSkinPathItem == null)
				{
					defaultSkinPathItem = getItem ("defaultSkinPath", TreeItem.CreationMode.CreateIfNotExist);
				}
				return defaultSkinPathItem.Value.String;
			}
		}

		public ScreenFacade()
		{

		}

		override public void init()
		{
			foreach (TreeItem item in items)
			{
				item.init ();
			}			
		}

		public void initLocalistation(string localisationPathPrefix = "localisation.")
		{
			foreach (TreeItem item in items)
			{
				ScreenSuperclass screen = item as ScreenSuperclass;
				if (screen != null)
				{
					screen.initLocalisation (localisationPathPrefix);
				}
			}		
		}

		/// <summary>
		/// Returns null both when no child has this name and when the child is not a
		/// ScreenSuperclass.
		/// </summary>
		public ScreenSuperclass this[string screenName]
		{
			get { return getItem (screenName) as ScreenSuperclass; }
		}

		override public void receiveEvent(TreeItem eventTreeItem)
		{
			string eventName = eventTreeItem.getItem("event").Value.String;
			Debug.Log ("Event received: " + eventName);
			switch (eventName)
			{
				case "showScreen":
					showScreen(eventTreeItem);
					break;
				case "hideScreen":
					hideScreen(eventTreeItem);
					break;
				case "hideAll":
					hideAll ();
					break;
				default:
					foreach (TreeItem item in items)
					{
						ScreenSuperclass screen = item as ScreenSuperclass;
						if (screen != null && screen.isVisible)
						{
							screen.receiveEvent (eventTreeItem);
						}
					}
					break;
			}

		}

		public void showScreen(TreeItem eventTreeItem)
		{
			// The transition child is optional; when it is absent, an empty name is passed on.
			showScreen (eventTreeItem.getItem ("screen").Value.String, 
			            eventTreeItem.getItem ("transition") == null ? "" : eventTreeItem.getItem ("transition").Value.String);
		}

		public void showScreen(string screenName, string transitionName)
		{
			if(transitionName.Length == 0) 
			{
				showScreen(screenName);
			}
		}

		public void showScreen(string screenName)
		{
			ScreenSuperclass screen = getItem(screenName) as ScreenSuperclass;
			if (screen == null) 
			{
				Debug.LogError("Screen NOT FOUND - " + screenName);
				return;
			}
			screen.showScreen ();
		}

		public void hideScreen(TreeItem eventTreeItem)
		{
			hideScreen (eventTreeItem.getItem ("screen").Value.String);
		}

		public void hideScreen(string screenName)
		{
			ScreenSuperclass screen = getItem(screenName) as ScreenSuperclass;
			if (screen == null) 
			{
				Debug.LogError("Screen NOT FOUND - " + screenName);
				return;
			}
			screen.hideScreen();
		}

		public void hideAll()
		{
			foreach (TreeItem item in items)
			{
				ScreenSuperclass screen = item as ScreenSuperclass;
				if (screen != null)
				{
					screen.hideScreen ();
				}
			}
		}

		/// <summary>
		/// False for a missing name or a child that is not a screen, as well as for a hidden
		/// screen.
		/// </summary>
		public bool isShowing(string screenName)
		{
			ScreenSuperclass screen = getItem(screenName) as ScreenSuperclass;
			return screen != null && screen.isVisible;
		}

		/// <summary>
		/// Every child whose id matches receives the action, not just the first one found.
		/// </summary>
		public void specialAction(string screenName, string specialAction)
		{
			foreach (TreeItem item in items)
			{
				ScreenSuperclass screen = item as ScreenSuperclass;
				if (screen != null && screen.IdEquals(screenName))
				{
					screen.specialAction (specialAction);
				}
			}
		}

		public void removeScreen(string screenName)
		{
			removeItem(screenName);
		}


		public void update()
		{
			// Frame time in whole milliseconds: a deltaTime of 0.0166 s gives 16.6, which rounds
			// to 17.
			int elapsed = Mathf.RoundToInt (Time.deltaTime * 1000f);
			// doBubbleSort is switched off while the children are walked and set back to the
			// caller's value after the loop; onGUI does the same.
			bool savedBubbleSort = doBubbleSort;
			doBubbleSort = false;
			foreach (TreeItem item in items)
			{
				ScreenSuperclass screen = item as ScreenSuperclass;
				if (screen != null)
				{
					screen.update (elapsed);
				}
			}
			doBubbleSort = savedBubbleSort;
		}

		public void onGUI()
		{
			bool savedBubbleSort = doBubbleSort;
			doBubbleSort = false;
			foreach (TreeItem item in items)
			{
				ScreenSuperclass screen = item as ScreenSuperclass;
				if (screen != null)
				{
					screen.onGUI ();
				}
			}
			doBubbleSort = savedBubbleSort;
		}
	}
}
