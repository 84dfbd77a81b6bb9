/*
 * In this base version signIn contacts no service. It stores both callbacks and calls the success
 * one when doFakeSucessInEditor is true, otherwise the failure one, skipping either if it is null.
 */
using UnityEngine;

namespace TorroNor
{
	public class WebServiceFacade : TreeItem
	{
		public delegate void ReturnFunction();
		ReturnFunction onSignin;
		ReturnFunction onSignInFail;

		public virtual void signIn(ReturnFunction onSignin,ReturnFunction onSignInFail,bool doFakeSucessInEditor)
		{
			this.onSignin = onSignin;
			this.onSignInFail = onSignInFail;

			//If this is the editor, don't actually use the service
			if(doFakeSucessInEditor && onSignin != null)
			{
				onSignin();
			}
			if(!doFakeSucessInEditor && onSignInFail != null)
			{
				onSignInFail();
			}
		}
	}
}
