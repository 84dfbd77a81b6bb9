/*
 * Moves the camera on this object smoothly from its current position, rotation and field of view
 * to a target. The target is either a fixed pose captured when the transition starts or another
 * camera followed live on each frame. Each TransitionTo overload and TransitionToMovingCamera
 * records the start pose, resets the timer and raises the transitioning flag. Update then drives
 * UpdateTransition until the timer passes the set time, and at that point the final pose is
 * written exactly. TransitionBack reuses the stored start and end poses to play the last
 * transition in reverse, and a post-transition camera name set after the start is handed to the
 * scene's camera manager on completion.
 */
using UnityEngine;
using TorroNor;

public class CameraMotion : MonoBehaviour, ICameraScript
{
	/// <summary>
	/// A snapshot of the three values a transition blends between; the position-only overload does
	/// not write rotation, so it keeps older values.
	/// </summary>
	private struct CameraSettings
	{
		public float fov;
		public Quaternion rotation;
		public Vector3 position;
	}
	
	private bool transitioning = false;
	/// <summary>
	/// Duration in seconds; transitionTimer counts up from zero toward it, and the ratio of the two
	/// drives the blend.
	/// </summary>
	private float transitionTime;
	private float transitionTimer;
	
	/// <summary>
	/// Camera to select when the transition finishes; every TransitionTo member clears it, so it
	/// must be set after starting one.
	/// </summary>
	private string postTransitionCamera = null;
	
	private CameraSettings startCam;
	private CameraSettings endCam;
	
	/// <summary>
	/// When set, the end pose is read from this camera every frame instead of from endCam, so the
	/// target may keep moving.
	/// </summary>
	private Camera movingEndCam = null;
	
	// This can be set to FALSE by TransitionTo members in case only the position of the camera matters 
	private bool doRotation;
	
	void Update ()
	{
		if ( transitioning ) {
			UpdateTransition();
		}
	}
	
	/// <summary>
	/// Stops any transition at once and leaves the camera wherever the last frame put it; the
	/// argument is not read.
	/// </summary>
	public void SetEnableControl ( bool enable )
	{
		transitioning = false;
	}
	
	public bool IsTransitioning()
	{
		return transitioning;
	}
	
	/// <summary>
	/// The end pose is not captured here, because UpdateTransition reads it live from toCamera;
	/// endCam keeps values from earlier transitions.
	/// </summary>
	public void TransitionToMovingCamera( Camera toCamera, bool positionOnly, float time )
	{
		if ( toCamera == null )
		{
			Debug.LogError ( "Cannot transition to a null camera!" );
		}
		
		movingEndCam = toCamera;
		doRotation = !positionOnly;
		
		startCam.fov = camera.fieldOfView;
		startCam.rotation = camera.transform.rotation;
		startCam.position = camera.transform.position;
		
		transitionTime = time;
		transitionTimer = 0;
		
		transitioning = true;
		postTransitionCamera = null;
	}
	
	public void TransitionTo ( Camera toCamera, bool positionOnly, float time )
	{
		if ( toCamera == null ) {
			Debug.LogError ( "Cannot transition to a null camera!" );
		}
		
		movingEndCam = null;
		doRotation = !positionOnly;
		
		startCam.fov = camera.fieldOfView;
		startCam.rotation = camera.transform.rotation;
		startCam.position = camera.transform.position;
		
		endCam.fov = toCamera.fieldOfView;
		endCam.rotation = toCamera.transform.rotation;
		endCam.position = toCamera.transform.position;
		
		transitionTime = time;
		transitionTimer = 0;
		
		transitioning = true;
		postTransitionCamera = null;
	}
		
	public void TransitionTo ( Vector3 position, Vector3 target, float time )
	{
		movingEndCam = null;
		doRotation = true;
		
		startCam.fov = camera.fieldOfView;
		startCam.rotation = camera.transform.rotation;
		startCam.position = camera.transform.position;
		
		endCam.fov = camera.fieldOfView;
		endCam.rotation = Quaternion.LookRotation ( ( target - position ).normalized );
		endCam.position = position;
		
		transitionTime = time;
		transitionTimer = 0;
		
		transitioning = true;
		postTransitionCamera = null;
	}
	
	/// <summary>
	/// This is a position-only move: doRotation is false, so no rotation is stored or applied and
	/// the camera keeps its rotation.
	/// </summary>
	public void TransitionTo ( Vector3 position, float time )
	{		
		movingEndCam = null;
		doRotation = false;
		
		startCam.fov = camera.fieldOfView;	
		startCam.position = camera.transform.position;
		
		endCam.fov = camera.fieldOfView;
		endCam.position = position;
		
		transitionTime = time;
		transitionTimer = 0;
		
		transitioning = true;
		postTransitionCamera = null;
	}
	
	/// <summary>
	/// Swaps start and end so the camera returns to where the last transition began. After a
	/// transition to a moving camera, the end swapped is where that transition left this camera.
	/// </summary>
	public void TransitionBack ( float time )
	{
		// endCam is stale after a moving transition, so it is refilled from this camera's current
		// pose and the target is cleared, which makes the reverse run toward fixed values.
		if ( movingEndCam != null ) {
			endCam.fov = camera.fieldOfView;
			endCam.rotation = camera.transform.rotation;
			endCam.position = camera.transform.position;
			movingEndCam = null;
		}
		
		CameraSettings temp;
		temp.fov = startCam.fov;
		temp.position = startCam.position;
		temp.rotation = startCam.rotation;
		
		startCam.fov = endCam.fov;
		startCam.position = endCam.position;
		
		// Rotations are swapped only if the last transition rotated; after a position-only move
		// the reverse also leaves rotation alone.
		if ( doRotation ) {
			startCam.rotation = endCam.rotation;
		}
		
		endCam.fov = temp.fov;
		endCam.position = temp.position;

		if ( doRotation ) {
			endCam.rotation = temp.rotation;
		}
		
		// postTransitionCamera is not reset here, so a name set earlier still applies when this
		// reverse finishes.
		transitionTime = time;
		transitionTimer = 0;
		transitioning = true;
	}
	
	public void SetPostTransitionCamera ( string name )
	{
		postTransitionCamera = name;
	}
	
	private void UpdateTransition()
	{
		// SmoothStep eases in and out: with time 2, a timer of 0.5 gives a ratio of 0.25 and t of
		// 0.15625, and a timer of 1 gives t of 0.5. The timer advances after the pose is set, so
		// the first frame shows t of 0.
		float t = Mathf.SmoothStep ( 0, 1, transitionTimer / transitionTime );
		
		if ( movingEndCam == null ) {
			// Transition to fixed camera
			camera.transform.position = Vector3.Lerp ( startCam.position, endCam.position, t );
			
			if ( doRotation ) {
				camera.transform.rotation = Quaternion.Slerp ( startCam.rotation, endCam.rotation, t );
			}
			
			camera.fieldOfView = Mathf.Lerp ( startCam.fov, endCam.fov, t );
			
		}
		else {
			// Transition to moving camera
			camera.transform.position = Vector3.Lerp ( startCam.position, movingEndCam.transform.position, t );

			if ( doRotation ) {
				camera.transform.rotation = Quaternion.Slerp ( startCam.rotation, movingEndCam.transform.rotation, t );
			}
			
			camera.fieldOfView = Mathf.Lerp ( startCam.fov, movingEndCam.fieldOfView, t );
			
		}
				
		transitionTimer += Time.deltaTime;
		
		// The last eased frame can stop short of t equal to 1, so once the timer passes the
		// duration the exact end pose is written directly.
		if ( transitionTimer > transitionTime ) {
			
			if ( movingEndCam == null ) {
				// Make sure we're at the very end.
				camera.transform.position = endCam.position;

				if ( doRotation ) {
					camera.transform.rotation = endCam.rotation;
				}
				
				camera.fieldOfView = endCam.fov;
			}
			else {
				// We stay where the moving camera ends
				camera.transform.position = movingEndCam.transform.position;
				
				if ( doRotation ) {
					camera.transform.rotation = movingEndCam.transform.rotation;
				}
			
				camera.fieldOfView = movingEndCam.fieldOfView;			
			}

			// Show that we're done.
			transitioning = false;
			
			// Upon completion, select the new camera AFTER everything else settles
			if ( postTransitionCamera!=null ) {
				// The camera manager is the scene item named CameraManager.
				GameItem_CameraManager cameraManager = FacadeManager.Instance.getItem( "facades.gameSceneFacade.objects.CameraManager").Value.GameItem as GameItem_CameraManager;
				// If the item found is not a camera manager, the cast gives null and no camera is
				// selected.
				if ( cameraManager != null ) {
					cameraManager.Select ( postTransitionCamera );
				}
			}
			
		}
		
	}
}
