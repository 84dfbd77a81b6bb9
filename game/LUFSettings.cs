using System;
using UnityEngine;
using TorroNor;

/// <summary>
/// LUFSettings
/// 
/// Applies tree item values to the game
/// 
/// </summary>

public class LUFSettings 
{
	/// <summary>
	/// A null value makes apply only log and return.
	/// </summary>
	TreeItem configParams;
	
	public string key = string.Empty;
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="_configParams">
	/// A <see cref="TreeItem"/> the configParams tree item
	/// </param>
	/// <param name="_key">
	/// A <see cref="System.String"/>
	/// </param>
	public LUFSettings(TreeItem _configParams, string _key)
	{
		configParams = _configParams;
		key = _key;
	}
	
	/// <summary>
	/// Apply the configParams to the game
	/// </summary>
	public void apply()
	{
		// Applying with no config is allowed and only logs.
		if(configParams == null)
		{
			Debug.Log(" LUF SETTINGS - configParams == null");
			
			return;	
		}
		
		Debug.Log("LUF APPLY");
	}
	
	/// <summary>
	/// Sets the value if attribute exists in the config xml data
	/// </summary>
	/// <returns>
	/// The value if attribute exists.
	/// </returns>
	/// <param name='parent'>
	/// Parent.
	/// </param>
	/// <param name='returnString'>
	/// Return string.
	/// </param>
	/// <param name='attributeName'>
	/// Attribute name.
	/// </param>
	private string setValueIfAttributeExists(TreeItem parent, string returnString, string attributeName)
	{
		// Returns returnString unchanged when the attribute is missing, so it acts as the default.
		TreeItem optionalParam = parent.getItem(attributeName);
		if(optionalParam != null) returnString = optionalParam.Value.String;
		
		return returnString;
	}
	
	
}
