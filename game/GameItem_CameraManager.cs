/*
 * Keeps a list of all scene cameras alongside a parallel array of their name hashes, so level
 * events can select, animate, move or transition cameras by name. init clears the attachment
 * point, creates the kill camera and fills the list, and Start then selects the main camera, so
 * init must run first. Selecting a camera enables it, disables all the others and reparents the
 * attachment point under it. Transitions are handed to a CameraMotion component, and orbiting to
 * an OrbitCamera component; each is added to a camera the first time it is needed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TorroNor;

public class GameItem_CameraManager : GameItem, IEnumerable
{
	/// <summary>
	/// The index that means no camera: FindCameraByHash returns it when a lookup misses, and Select
	/// rejects it.
	/// </summary>
	private const int nullCamera = -1;
	
	// Only these two cameras are manipulated directly by the camera manager
	// Hard coding is nasty but here it is...	
	private const string KILL_CAMERA = "Kill Camera";
	private const string MAIN_CAMERA = "Main Camera";
	private const string ATTACHMENT = "Camera Attachment Point";
	
	private Camera[] cameras;
	/// <summary>
	/// cameraHashCodes[i] is the name hash of cameras[i]; lookups compare hashes, so with duplicate
	/// or colliding names the first camera in the array wins.
	/// </summary>
	private int[] cameraHashCodes;

	/// <summary>
	/// Holds the name hash of the selected camera, not its index; Selected converts it back into an
	/// index.
	/// </summary>
	private int selected;
	/// <summary>
	/// Name hash of the last selected camera other than the kill camera.
	/// </summary>
	private int previous;
	
	private int killCamHash;
	private int mainCamHash;
	private int swapCamHash = nullCamera;
	
	private float killCamSideTime = 2f;
	private float killCamSideWave = 1f;
	private float killCamHeightWave = 0.1f;
	
	private float timer;
	private Quaternion targetRotation;

	private GameObject cameraAttachmentPoint;
	
	public GameItem_CameraManager ()
	{
	}

	public int Count  
	{
		get { return cameras.Length; }
	}
		
	// Custom implementation of IEnumerable allows us to iterate through the cameras in a foreach loop.	
	public IEnumerator GetEnumerator ()
	{
		return cameras.GetEnumerator();
	}
		
	public int Selected
	{
		get { return FindCameraByHash ( selected ); }
	}
	
	#region Setup & Camera List
	
	// Find and store an array of all the cameras specified by the level file. Gathers them at runtime from scene.
	public override void init ( TreeItem treeItemReference )
	{
		base.init ( treeItemReference );
		
		// The scene needs an object with this name, since its transform and culling mask are used
		// below without a null check.
		GameObject mainCameraObj = GameObject.Find ( MAIN_CAMERA );
		Transform attachmentPoint = mainCameraObj.transform.Find ( ATTACHMENT );
		
		// When no attachment point exists, a new free-standing object is made, and Select later
		// parents it under the selected camera.
		if ( attachmentPoint == null ) cameraAttachmentPoint = new GameObject ( ATTACHMENT );
		else
		{
			cameraAttachmentPoint = attachmentPoint.gameObject;
			
			// But if an attachment point already exists, then kill all existing kids and regen an array of cameras
			while ( attachmentPoint.GetChildCount()>0 )
			{
				// Detaching each child before destroying it lowers the child count on every pass,
				// so index 0 is always the next child and the loop ends.
				Transform cam = attachmentPoint.GetChild(0);
				cam.parent = null;
				DestroyImmediate ( cam.gameObject );
			}
		}

		// Create Kill Camera
		mainCamHash = MAIN_CAMERA.GetHashCode();
		killCamHash = KILL_CAMERA.GetHashCode();
		// CreateCamera refreshes the camera list, so the list gets filled here while the kill
		// camera is created.
		CreateCamera ( KILL_CAMERA, mainCameraObj.camera.cullingMask );
	}
	
	// Select default to the camera called Main Camera and Store Previous for convienience
	private void Start () 
	{
		SelectByHash ( mainCamHash );
		// Records the main camera as the previous camera so there is one to go back to before any
		// other selection.
		previous = selected;
	}
	
	// Hack to ultimately call the update function on a custom kill camera behavior. This function is not in use.
	private void Update()
	{
		if ( selected == killCamHash ) {
		}
	}
	
	// Creates a camera and adds it to the scene for runtime camera transitioning
	public void CreateCamera ( string name, LayerMask cullingMask )
	{
		Camera newCam = new GameObject ( name ).AddComponent( typeof (Camera) ) as Camera;
		newCam.cullingMask = cullingMask;
		// New cameras start disabled, and only Select turns one on.
		newCam.enabled = false;
		
		RefreshCameraList();
	}
	
	// Refreshes the arrays that hold all the game's cameras.  This is needed if dynamically generating cameras during runtime
	public void RefreshCameraList ()
	{
		// Find/Store all the cameras in the scene
		cameras = FindSceneObjectsOfType( typeof (Camera) ) as Camera[];
		// The arrays are rebuilt from scratch, so indexes taken before a refresh may point at
		// different cameras afterward.
		cameraHashCodes = new int[ cameras.Length ];
		
		// Hash and store all camera names
		int i = 0;
		foreach ( Camera cam in cameras ) {
			cameraHashCodes[i++] = cam.name.GetHashCode();
		}
	}
	
	#endregion
		
	#region CameraSelection
	
	// Use this to attach transforms during specific trigger events to the current camera
	public void AttachToCamera ( Transform child ) 
	{
		// Children follow whichever camera is selected, because Select moves the attachment point
		// under it.
		child.parent = cameraAttachmentPoint.transform; 
	}
	
	// Give the world something to reference the player
	public Transform AttachmentPoint
	{
		get { return cameraAttachmentPoint.transform; }
	}
	 
	// I hate all of these functions, but needed so many different ways to reference camera for different things
	public bool Select ( int i )
	{
		if ( i == nullCamera ) {
			Debug.LogError ( "Camera Selection Failure" );
			
			return false;
		}
		
		// Turn all off
		foreach ( Camera cam in cameras ) {
			cam.enabled = false;
		}
		
		// Set the selected one ON
		cameras[i].enabled = true;
		
		// Leaving the kill camera does not overwrite previous; for example, going from main to
		// kill to another camera keeps previous set to main.
		if ( selected != killCamHash ) {
			previous = selected;
		}
		
		selected = cameraHashCodes[i];
		
		// Attach camera point
		cameraAttachmentPoint.transform.parent = GetSelectedCamera().transform;
		// Zeroing the local pose puts the point exactly at the camera's origin and facing the same
		// way.
		cameraAttachmentPoint.transform.localPosition = Vector3.zero;
		cameraAttachmentPoint.transform.localRotation = Quaternion.identity;
		
		return true;
	}
	
	private bool SelectByHash ( int nameHash )
	{
		return Select( FindCameraByHash ( nameHash ) );
	}
	
	public bool Select ( string name )
	{
		return SelectByHash( name.GetHashCode () );
	}
	
	/// <summary>
	/// Unknown names are logged by the lookup and ignored, and the animation plays only if the
	/// camera has one.
	/// </summary>
	public void SelectAndPlay ( string name )
	{
		int index = FindCamera( name );
		if ( index >= 0 ) {
			Select ( index );
			
			// Play camera animation if attached
			if ( cameras[index].animation != null ) {
				cameras[index].animation.Play();
			}
		}
	}
	
	private int FindCamera ( string name ) 
	{	
		return FindCameraByHash ( name.GetHashCode() );
	}
	
	/// <summary>
	/// Linear search over the hashes that returns the first match's index, or logs an error and
	/// returns nullCamera.
	/// </summary>
	private int FindCameraByHash ( int nameHash ) 
	{
		int index = 0;
		foreach ( int hash in cameraHashCodes ) {
			if ( hash == nameHash ) return index;
			
			index++;
		}
		
		Debug.LogError ( "COULD NOT FIND CAMERA" );
		return nullCamera;
	}
	
	public Camera GetCamera ( string name )
	{
		int index = FindCamera ( name );
		if ( index >= 0 ) {
			return cameras[ index ];
		}
		
		return null;
	}
	
	public Camera GetSelectedCamera ()
	{
		return cameras[ FindCameraByHash ( selected ) ];
	}
	
	#endregion
	
	#region Camera Event Handler
	
	public override void receiveEvent( TreeItem treeItem ) 
	{
		// Each event item names its action in an event child and, for most actions, the target
		// camera in a camera child.
		string eventType = treeItem.getItem( "event" ).Value.String;
		
		switch ( eventType )
		{
			case "select":
				Select ( treeItem.getItem ( "camera" ).Value.String );
				break;
				
			case "play":
				SelectAndPlay ( treeItem.getItem ( "camera" ).Value.String );
				break;
				
			case "teleport":
				Teleport ( treeItem.getItem ( "camera" ).Value.String , treeItem.getItem ( "pad" ).Value.GameItem as GameItem_Locator );
				break;
			
			case "follow":
				Follow ( treeItem.getItem ( "camera" ).Value.String, true );
				break;
				
			case "unfollow":
				Follow ( treeItem.getItem ( "camera" ).Value.String, false );
				break;
				
			case "transition to camera":
				// isMoving and doRotate are optional and default to false, so without doRotate the
				// transition changes only position and field of view.
				TreeItem isMoving = treeItem.getItem ( "isMoving" );
				TreeItem doRotate = treeItem.getItem ( "doRotate" );
				
				ICameraScript camScript = TransitionTo ( treeItem.getItem ( "camera" ).Value.String, treeItem.getItem ( "toCamera" ).Value.String, treeItem.getItem ( "time" ).Value.Float, isMoving != null && isMoving.Value.Bool,
				                                        doRotate != null && doRotate.Value.Bool );
				
		        if ( camScript != null ) {
			        // An optional select item names the camera to switch to once the transition
			        // ends.
			        TreeItem select = treeItem.getItem ( "select" );
			        if ( select != null ) {
						camScript.SetPostTransitionCamera( select.Value.String );
			        }
				}
				break;
				
			case "transition to pos":
				TreeItem lookat = treeItem.getItem ( "lookat" );
				
				ICameraScript script;
				// Without a lookat the move keeps the camera's rotation; with one, the camera
				// turns to face that point.
				if ( lookat == null ) {
					script = TransitionTo ( treeItem.getItem ( "camera" ).Value.String, treeItem.getItem ( "position" ).Value.Vector3, null, treeItem.getItem ( "time" ).Value.Float );
				}
				else {
					script = TransitionTo ( treeItem.getItem ( "camera" ).Value.String, treeItem.getItem ( "position" ).Value.Vector3, lookat.Value.Vector3, 
						                   treeItem.getItem ( "time" ).Value.Float );					
				}

				if ( script != null ) {
			        TreeItem select = treeItem.getItem ( "select" );
			        if ( select != null ) {
						script.SetPostTransitionCamera( select.Value.String );
			        }				
				}
				break;
				
			case "transition back":
				TransitionBack ( treeItem.getItem ( "camera" ).Value.String, treeItem.getItem ( "time" ).Value.Float );
				break;
				
			case "stop transition":
				StopTransition ( treeItem.getItem ( "camera" ).Value.String );
				break;
				
			case "enable orbiting":
				EnableOrbitCamera ( treeItem.getItem ( "camera" ).Value.String, true );
				break;
				
			case "disable orbiting":
				EnableOrbitCamera ( treeItem.getItem ( "camera" ).Value.String, false );
				break;
				
			case "setFoV":
				Debug.Log ( "SETTING FOV: " +  treeItem.getItem ( "fov" ).Value.Float );
				// Applies to the selected camera, not the camera named in the event.
				GetSelectedCamera().fov = treeItem.getItem ( "fov" ).Value.Float;
				break;
				
		}		
	}
	
	#endregion
	
	#region Orbit Camera controller

	/// <summary>
	/// Reuses an existing OrbitCamera or adds one, so orbiting can be switched on any camera.
	/// </summary>
	private OrbitCamera GetOrbitCameraScript ( Camera camera )
	{
		OrbitCamera script = camera.gameObject.GetComponent ( typeof ( OrbitCamera ) ) as OrbitCamera;
		if ( script != null ) {
			return script;
		}
		
		return camera.gameObject.AddComponent ( typeof ( OrbitCamera ) ) as OrbitCamera;		
	}
	
	public void EnableOrbitCamera ( string name, bool enable )
	{
		Camera camera = GetCamera ( name );
		if ( camera == null ) {
			Debug.LogError ( "Could not make a non-existent camera orbit : " + name );
			return;
		}
		
		OrbitCamera orbit = GetOrbitCameraScript ( camera );
		if ( orbit == null ) {
			return;
		}
		
		orbit.orbiting = enable;
	}	
			
	#endregion
	
	#region Scene Camera Animations

	/// <summary>
	/// The CameraMotion on a camera is reused across calls, so TransitionBack and StopTransition
	/// act on the last transition started on that camera.
	/// </summary>
	private ICameraScript GetCameraScript ( Camera camera )
	{
		CameraMotion script = camera.gameObject.GetComponent ( typeof ( CameraMotion ) ) as CameraMotion;
		if ( script != null ) {
			return script;
		}
		
		return camera.gameObject.AddComponent ( typeof ( CameraMotion ) ) as ICameraScript;
	}
	
	public ICameraScript TransitionTo ( string fromCamera, string toCamera, float time, bool isMoving, bool doRotate )
	{
		Camera start = GetCamera ( fromCamera );
		if ( start == null ) {
			Debug.LogError ( "Could not make a non-existent transition : " + fromCamera );
			return null;
		}

		Camera end = GetCamera ( toCamera );
		if ( end == null ) {
			Debug.LogError ( "Could transition to a non-existent camera : " + toCamera );
			return null;
		}
		
		ICameraScript script = GetCameraScript ( start );
		if ( isMoving ) {
			// doRotate is inverted because the motion methods take a position-only flag.
			script.TransitionToMovingCamera ( end, !doRotate, time );
		}
		else {
			script.TransitionTo ( end, !doRotate, time );
		}
		
		// Returned so the caller can set a post-transition camera, since starting the transition
		// clears it.
		return script;
	}
	
	public ICameraScript TransitionTo ( string camera, Vector3 position, Vector3? lookat, float time )
	{
		Camera start = GetCamera ( camera );
		if ( start == null ) {
			Debug.LogError ( "Could not make a non-existent transition : " + camera );
			return null;
		}
				
		ICameraScript script = GetCameraScript ( start );
		if ( lookat == null ) {
			script.TransitionTo ( position, time );
		}
		else {
			script.TransitionTo ( position, lookat.Value, time );
		}
		
		return script;
	}
	
	public void TransitionBack ( string camera, float time ) 
	{
		Camera cam = GetCamera ( camera );
		if ( cam == null ) {
			Debug.LogError ( "Could not make a non-existent transition back : " + camera );
			return;
		}

		GetCameraScript ( cam ).TransitionBack ( time );
	}
	
	public void StopTransition ( string camera )
	{
		Camera cam = GetCamera ( camera );
		if ( cam == null ) {
			Debug.LogError ( "Could not stop transition on a non-existent : " + camera );
			return;
		}
		
		// SetEnableControl clears the transitioning flag, which halts the camera partway along its
		// path.
		GetCameraScript ( cam ).SetEnableControl ( true );
	}
	
	public void Follow ( string name, bool enable )
	{
		// Logs an error on every call and changes nothing.
		Debug.LogError ( "Could not make a camera without the SpringFollowCamera component follow/unfollow player : " + name );

	}
	
	// Teleports camera to the transform of a locator
	public void Teleport ( string name, GameItem_Locator locator ) 
	{
		Camera camera = GetCamera ( name );
		if ( camera == null ) {
			Debug.LogError ( "Could not teleport non-existent camera: " + name );
			return;
		}
		
		if ( locator == null ) {
			Debug.LogError ( "Could not teleport camera: " + name + " to null locator" );
			return;
		}
		
		// Copies the locator's world position and rotation at once, with no easing.
		camera.transform.position = locator.transform.position;
		camera.transform.rotation = locator.transform.rotation;
	}
	
	#endregion
}
