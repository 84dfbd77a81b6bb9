using UnityEngine;
using TorroNor;


/// <summary>
/// Draws a static background texture behind the rendered scene while switched on
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Static Background")]
public class StaticBackground : MonoBehaviour {
	
	public Texture2D background;
	public bool isOn;
	
	/// <summary>
	/// Blits straight into the active render target before the camera draws, so the scene renders
	/// over the texture; nothing is drawn when the texture is missing.
	/// </summary>
	void OnPreRender() {
		if(background != null && isOn){
			Graphics.Blit( background, RenderTexture.active );
		}
	}
	
	void Update (){
		// Keeps the last isOn value while no game scene facade exists.
		if(Facades<FriendsGameSceneFacade>.Instance != null)
		{
			isOn = Facades<FriendsGameSceneFacade>.Instance.IsBackgroundOn;
		}
		
	}
}
