/*
 * Performs a soft restart. It clears the asset bundle cache, and after a pending language change
 * also clears voice sounds and movies. It then destroys the _Network and _System objects, clears
 * Toolbox, and reloads the _Boot scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cute
{
	public class SoftwareResetScene : MonoBehaviour 
	{
		// Use this for initialization
		void Start () 
		{
			if( Toolbox.AssetManager != null )
			{
				Toolbox.AssetManager.ClearAssetCacheAssetBundle();
				if(!string.IsNullOrEmpty(Toolbox.SavedataManager.GetString(SavedataManager.LANGUAGE_CHANGE, string.Empty)))
				{
					// Deleting the key first makes the extra clearing happen once per language
					// change.
					Toolbox.SavedataManager.DeleteKey(SavedataManager.LANGUAGE_CHANGE);			
					Toolbox.AssetManager.ClearSoundFileVoice();
					Toolbox.AssetManager.ClearMovieAll();
				}
			}

			GameObject gameObj = null;

			gameObj = GameObject.Find("_Network");
			if (gameObj != null)
			{
				GameObject.Destroy(gameObj);
			}

			gameObj = GameObject.Find("_System");
			if (gameObj != null)
			{
				GameObject.Destroy(gameObj);
			}

			Toolbox.Clear();

            SoftwareResetBase.isSoftwareReset = false;
            UnityEngine.SceneManagement.SceneManager.LoadScene("_Boot");
		}
	}
}
