using UnityEngine;
using TorroNor;

/// <summary>
/// Marks a position and facing in the scene; other items read its transform.
/// </summary>
[AddComponentMenu( "Items/Locator" )]
public class GameItem_Locator : GameItem 
{
	public GameItem_Locator ()
	{
	}
	
	//for showing arrow everywhere, not teh best solution maybe
	void OnDrawGizmos()
	{
	  	// Drawn in the editor for every locator, selected or not, so all facings stay visible.
	  	Gizmos.color = Color.magenta;
	  	GizmosPlus.DrawArrow( transform.position, transform.forward, transform.right,
	                          0.5f,   // Arrow Length
	                          0.75f,  //Arrow Angle ("thickness")
	                          0.75f,   // Size of arrowhead in the beginning
	                          1); // Size of arrowhead after 1 unit from the origin
	}
}
