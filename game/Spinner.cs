using UnityEngine;

/// <summary>
/// Turns about the world y axis at 90 degrees per second, independent of frame rate.
/// </summary>
public class Spinner : MonoBehaviour 
{
	float yAngle = 0;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		yAngle += 90 * Time.deltaTime;
		// Sets the absolute rotation each frame, which overrides any other rotation of this
		// transform.
		transform.rotation=Quaternion.Euler(0, yAngle, 0);

	}
}
