using UnityEngine;
using TorroNor;

// This component is used to define one node on a path in the path holder editor.
// The transform is used to define the position of the node. In addition to that,
// the component defines a custom event for the node.  This custom event can be
// empty in which case it is ignored.
public class GameItem_PathLocator : GameItem_Locator 
{
	// The event to dispatch when the node is encountered on the way of a moving object
	public string customEvent = string.Empty;	
}
