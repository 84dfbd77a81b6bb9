/*
 * Routes screen-level events to child screens. changeScreen optionally hides every screen and then
 * shows the named one. startUpMode and reset are forwarded to each child that is a
 * ScreenSuperclass.
 */
using UnityEngine;
using TorroNor;

public class FriendsScreenFacade : ScreenFacade
{
	public FriendsScreenFacade ()
	{
	}

	public override void init()    		
	{
		base.init();
	}
	
	// event received from the owner / parent container
	public override void receiveEvent( TreeItem eventTreeItem ) 
	{		
		string eventType 			= eventTreeItem.getItem("event").Value.String;
		
		switch(eventType)
		{
			case "changeScreen":
				
				string nextScreen = eventTreeItem.getItem("screen").Value.String;

				TreeItem nextScreenData = this.getItem(nextScreen);

				if(nextScreenData != null)
				{
					// A missing hideAll entry counts as true, so screens are hidden unless the
					// data sets it to false; showScreen runs even when no data is found.
					if(nextScreenData.getItem("hideAll") == null || nextScreenData.getItem("hideAll").Value.Bool)
					{
						hideAll();
					}
				}
				
				showScreen(nextScreen);
				
				break;
			
			// Forwarded to every screen; other children, such as defaultSkinPath, are skipped.
			case "startUpMode" :
				
				foreach(TreeItem item in this.items)
			    {
					ScreenSuperclass screen = item as ScreenSuperclass;
					if (screen != null) screen.receiveEvent(eventTreeItem);
			    }
							    
				break;

			case "reset" :

				foreach(TreeItem item in this.items)
			    {					
					ScreenSuperclass screen = item as ScreenSuperclass;
					if (screen != null) screen.receiveEvent(eventTreeItem);
			    }			
				break;

			case "initLocalisation":
				
				initLocalistation("localisation.");
				
				break;
		}
		
		base.receiveEvent(eventTreeItem);
	}
}
