using System.Collections.Generic;
using UnityEngine;

namespace TorroNor
{
	/// <summary>
	/// A screen under the ScreenFacade: owns the top component groups and reaches them for
	/// visibility, localisation, updates and drawing. The group lists exist from construction, so
	/// subclasses may build groups in code without calling base.init.
	/// </summary>
	public class ScreenSuperclass : TreeItem {

		public TreeItem localisationScreen;
		public bool isVisible;

		protected List<ComponentGroup> componentGroups = new List<ComponentGroup>();
		protected List<AnimatedComponentGroup> animatedComponentGroups = new List<AnimatedComponentGroup>();

		public string screenName
		{
			get { return getId(); }
		}

		override public void init()
		{
			initChildren();
			foreach (TreeItem item in items)
			{
				if (item is AnimatedComponentGroup)
				{
					addAnimatedComponentGroup((AnimatedComponentGroup)item);
				}
				else if (item is ComponentGroup)
				{
					addComponentGroup((ComponentGroup)item);
				}
			}
		}

		public virtual void addComponentGroup(ComponentGroup componentGroup)
		{
			componentGroups.Add(componentGroup);
		}

		public virtual void addAnimatedComponentGroup(AnimatedComponentGroup animatedComponentGroup)
		{
			animatedComponentGroups.Add(animatedComponentGroup);
		}

		/// <summary>
		/// The screen's texts are the tree item prefix + screenName, e.g. "localisation.mainScreen".
		/// </summary>
		public virtual void initLocalisation(string localisationPathPrefix)
		{
			localisationScreen = FacadeManager.Instance.getItem(localisationPathPrefix + screenName);
			foreach (ComponentGroup cg in componentGroups)
			{
				cg.initLocalisation();
			}
			foreach (AnimatedComponentGroup acg in animatedComponentGroups)
			{
				acg.initLocalisation();
			}
		}

		public virtual void showScreen()
		{
			setVisibility(true);
		}

		public virtual void hideScreen()
		{
			setVisibility(false);
		}

		private void setVisibility(bool isShowing)
		{
			isVisible = isShowing;
			foreach (ComponentGroup cg in componentGroups)
			{
				cg.setVisiblity(isShowing);
			}
			foreach (AnimatedComponentGroup acg in animatedComponentGroups)
			{
				acg.setVisiblity(isShowing);
			}
		}

		public virtual void update(int elapsedTime)
		{
			if (!isVisible)
			{
				return;
			}
			foreach (ComponentGroup cg in componentGroups)
			{
				cg.update();
			}
			foreach (AnimatedComponentGroup acg in animatedComponentGroups)
			{
				acg.update();
			}
		}

		public virtual void onGUI()
		{
			if (!isVisible)
			{
				return;
			}
			foreach (ComponentGroup cg in componentGroups)
			{
				cg.onGUI();
			}
			foreach (AnimatedComponentGroup acg in animatedComponentGroups)
			{
				acg.onGUI();
			}
		}

		/// <summary>
		/// Hook for presses bubbled up from the screen's groups and buttons.
		/// </summary>
		public virtual void onButtonPress(ButtonSuperclass btnPressed)
		{
		}

		/// <summary>
		/// Hook for ScreenFacade.specialAction.
		/// </summary>
		public virtual void specialAction(string specialAction)
		{
		}
	}
}
