/*
 * Renders this camera into a screen-sized texture and passes that texture to the BloomOptimized on
 * this object or a parent as its source; OnDestroy releases and destroys the texture.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class SetBloomCameraSettings : MonoBehaviour {

	RenderTexture renderTexture;

	void Awake()
	{
		renderTexture = new RenderTexture( Screen.width , Screen.height ,  0 , RenderTextureFormat.Default );
		renderTexture.Create();

		BloomOptimized bloomOptimized = GetComponentInParent<BloomOptimized>();
		bloomOptimized.sourceRT = renderTexture;

		Camera cameraCom = GetComponent<Camera>();
		cameraCom.targetTexture = renderTexture;
	}

	void OnEnable()
	{
	}

	void OnDestroy()
	{
		if ( renderTexture != null )
		{
			renderTexture.Release();
			Destroy( renderTexture );
			renderTexture = null;
		}
	}

}
