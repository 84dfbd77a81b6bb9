using System;
using TorroNor;
using UnityEngine;

/// <summary>
/// Sign-in facade whose sign-in answer always ends in the success callback.
/// </summary>
public class FriendsWebServiceFacade : WebServiceFacade
{
	
	private ReturnFunction onSuccessLoad;
	private ReturnFunction onFailLoad;
	
	public override void signIn(ReturnFunction onSignin, ReturnFunction onSignInFail, bool doFakeSucessInEditor)
	{
		// Callbacks are stored before the check because the answer can come back later.
		onSuccessLoad = onSignin;
		onFailLoad = onSignInFail;
		
		// The service's answer comes back later through signedIn or notSignedIn; either one
		// completes loading.
		LegoAPI.checkLogIn(signedIn, notSignedIn);
	}
	
	/// <summary>
	/// Signeds the in.
	/// </summary>
	public void signedIn()
	{
		loadingComplete();
	}
	
	/// <summary>
	/// Notes the signed in.
	/// </summary>
	public void notSignedIn()
	{
		// Not being signed in still counts as loaded; the fail callback is never called.
		loadingComplete();

	}
	
	public void loadingFromLUFComplete()
	{
		parseLoadedState(LegoAPI.xmlStringLoaded,"LUF");
	}
	
	/// <summary>
	/// Parses the loaded state.
	/// </summary>
	/// <param name='xmlSaveState'>
	/// Data.
	/// </param>
	/// <param name='source'>
	/// Source.
	/// </param>
	private void parseLoadedState(string xmlSaveState, string source)
	{
		// An empty or null save state adds no data, yet loading still reports completion.
		if(!String.IsNullOrEmpty(xmlSaveState))
		{
			Debug.LogError(xmlSaveState);
			FacadeManager.Instance.XMLData.addXMLFromString(xmlSaveState);
		}
		
		loadingComplete();
	}
	
	/// <summary>
	/// Loadings the complete.
	/// </summary>
	public void loadingComplete()
	{
		Debug.Log("XML loading complete.");
		
		// onSuccessLoad is only set in signIn, so this must not run before signIn.
		onSuccessLoad();
	}
	
	public LegoAPI LegoAPI
	{
		get { return global::LegoAPI.Instance; }
	}
	
}
