/*
 * Provides static helpers that find ControllerProvider components in the scene, either all of them
 * or only those on objects carrying a given component type. It then enables or disables the
 * controller each provider holds, and some overloads pass a string through to DisableController.
 */
using UnityEngine;
using System;

public class ControllerManager
{
	public ControllerManager ()
	{
	}
	
	private static ControllerProvider[] Find() 
	{
		return UnityEngine.Object.FindObjectsOfType(typeof (ControllerProvider)) as ControllerProvider[];
	}
	
	/// <summary>
	/// Returns null rather than an empty array when nothing matches, which is why the typed
	/// overloads check for null.
	/// </summary>
	private static ControllerProvider[] FindByType( System.Type type ) 
	{
		// type is a component type: the provider is looked up beside each component found.
		UnityEngine.Object[] objects = UnityEngine.Object.FindObjectsOfType ( type );

		if ( objects.Length == 0 ) {
			return null;
		}

		ControllerProvider[] providers = new ControllerProvider[ objects.Length ];
		
		// This actually copies the pointers to the script components...
		int i = 0;
		// Objects without a provider are skipped, so i counts only the filled slots; for example,
		// three matches with two providers give i of 2, and the array is cut down to two.
		foreach ( UnityEngine.Object o in objects ) {
			Component comp = ( (Component) o ).GetComponent ( typeof ( ControllerProvider ) );
			
			if ( comp != null ) {
					providers[i++] = comp as ControllerProvider;
			}
		}
		
		if ( i == 0 ) {
			return null;
		}
		
		if ( i != providers.Length ) {
			Array.Resize ( ref providers, i );
		}
		
		return providers;
	}
	
	public static void EnableAll ()
	{
		ControllerProvider[] objects = Find();
			
		foreach ( ControllerProvider o in objects ) {
			o.Controller.EnableController();
		} 	
	}
	
	/// <summary>
	/// Only providers that share an object with a component of the given type are enabled.
	/// </summary>
	public static void EnableAll ( System.Type type )
	{
		ControllerProvider[] objects = FindByType( type );

		if ( objects != null ) {
			foreach ( ControllerProvider o in objects ) {
				o.Controller.EnableController();
			} 	
		}
	}
	
	public static void DisableAll ()
	{
		ControllerProvider[] objects = Find();
			
		foreach ( ControllerProvider o in objects ) {
			o.Controller.DisableController();
		} 	
	}
	
	public static void DisableAll ( System.Type type )
	{
		ControllerProvider[] objects = FindByType ( type );
		
		if ( objects != null ) {
			foreach ( ControllerProvider o in objects ) {
				o.Controller.DisableController();
			} 		
		}
	}
	
	public static void DisableAll ( string param )
	{
		ControllerProvider[] objects = Find();
			
		foreach ( ControllerProvider o in objects ) {
			o.Controller.DisableController( param );
		} 	
	}
	
	public static void DisableAll( System.Type type, string param )
	{
		ControllerProvider[] objects = FindByType ( type );
		
		if ( objects != null ) {
			foreach ( ControllerProvider o in objects ) {
				o.Controller.DisableController ( param );
			} 		
		}
	}
}
