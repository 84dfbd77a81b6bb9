/*
 * Turns the object's particle emission on for a show event and off for a hide event, then passes
 * every event to the base handler.
 */
using UnityEngine;
using System;
using TorroNor;

public class GameItem_Glow : GameItem
{
	public GameItem_Glow()
	{
	}
	
	public override void receiveEvent( TreeItem eventTreeItem ) 
	{
		string eventType = eventTreeItem.getItem( "event" ).Value.String;
		
		switch (eventType) {			
			case "show":   base.particleEmitter.emit = true; break;			
			case "hide":   base.particleEmitter.emit = false; break;
		}
		
		base.receiveEvent( eventTreeItem );
	}
}
