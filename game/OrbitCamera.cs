using TorroNor;
using UnityEngine;

//To use this script for a camera:
//Create a new gameobject where you want the camera to orbit around. Attach the "Orbit Controller" script to it.
//For the camera that you want to orbit around the Orbit Controller, attach the "Orbit Camera" script.

//Drag your target object here...
[AddComponentMenu("Cameras/Orbit Camera")]
public class OrbitCamera : MonoBehaviour
{
	/// <summary>
	/// Aims the camera at target only while this flag is set.
	/// </summary>
	public bool orbiting = true;
	
	//...or enable this flag to use one of the player gameobjects as target.
	public bool usePlayer;
	
	public Transform target;
	
	void Start ()
	{
		if(usePlayer)
		{
			// With usePlayer set, target is cleared and must be set elsewhere before orbiting, or
			// Update throws.
			target = null;
		}
	}
	// Update is called once per frame
	void Update ()
	{
		//  If "Orbiting" is set to false in the inspector, don't do the following. Allows designers to orbit at desired times in levels.
		if(orbiting)
		{
			Vector3 camPos = transform.position;
			Vector3 diff = target.position - camPos;
			// Only rotates, never moves: the camera stays where it is and turns to face the
			// target.
			transform.rotation = Quaternion.LookRotation(diff);
		}
		
	}
	
	public void OnSceneEvent ( GameSceneEvent gameSceneEvent )
	{
		switch ( gameSceneEvent.eventType )
		{
			case "enable orbiting":
				orbiting = true;
				break;
				
			case "disable orbiting":
				orbiting = false;
				break;
				
			case "toggle orbiting":
				orbiting = !orbiting;
				break;
		}
	}
}
