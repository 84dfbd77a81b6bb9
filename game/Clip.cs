/*
 * Reads a clip's time, mandatory flag, action type and event name from child tree items once in
 * init, and on activation dispatches the named event through the facade manager.
 */
using UnityEngine;
using TorroNor;

public class Clip : TreeItem
{
	// For simplicity... grab the values once...
	private TreeItem clipTimeItem;
	private TreeItem clipIsMandatoryItem;
	private TreeItem clipActionItem;
	private TreeItem eventNameItem;
				
	public float ClipTime
	{
		get { return clipTimeItem.Value.Float; }
	}

	public bool ClipIsMandatory
	{
		// A missing mandatory item counts as not mandatory.
		get { return clipIsMandatoryItem == null ? false : clipIsMandatoryItem.Value.Bool; }
	}

	private string EventName
	{
		get { return eventNameItem == null ? "NoEvent" : eventNameItem.Value.String; }
	}
		
	public override void init ()
	{
		clipTimeItem = getItem ("time");
		clipIsMandatoryItem = getItem("mandatory");
		clipActionItem = getItem("actionType");
		eventNameItem = getItem ("event");
	}
	
		
	/// <summary>
	/// Every action type, and a missing one, ends in the same event dispatch.
	/// </summary>
	public virtual void activateClip()
	{
		if(clipActionItem==null)
		{
			dispatchEvent();
			return;
		}
		switch(clipActionItem.Value.String)
		{
			case "event":
			dispatchEvent();
			break;
		
			default:
			dispatchEvent();
			break;
		}
	}
	
	private void dispatchEvent()
	{
		// A missing or empty event name dispatches nothing, so the fallback name in EventName is
		// never sent.
		if ( eventNameItem == null || string.IsNullOrEmpty ( eventNameItem.Value.String ) ) {
			return;
		}
		
		FacadeManager.Instance.dispatchEvent ( EventName );		
	} 
}
