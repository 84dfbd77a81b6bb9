/*
 * Rotates the object by angleSpeed each frame, so its speed depends on frame rate.
 */
using UnityEngine;
using TorroNor;

public class GameItem_Rotator : GameItem {
	
	public Vector3 angleSpeed = new Vector3();
	
	public void Update () 
	{
		transform.Rotate ( angleSpeed );	
	}	
}
