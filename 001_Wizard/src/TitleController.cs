/*
 * Start runs a coroutine that asks the UI manager for a fade-close and a simple switch to the
 * title view, then destroys this object.
 */
using UnityEngine;
using Wizard;
using System.Collections;
using System.Security.Cryptography;

public class TitleController : MonoBehaviour
{
	//----------------------------------
	// MonoBehaviour
	//----------------------------------
	void Start()
	{
		StartCoroutine(WaitForDownLoad());
	}

	private IEnumerator WaitForDownLoad()
	{
		UIManager.GetInstance().CreatFadeClose(null);
		UIManager.ChangeViewSceneParam changeFadeClosParam = new UIManager.ChangeViewSceneParam();
		changeFadeClosParam.IsSimpleChange = true;
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Title, changeFadeClosParam);

		Destroy(this.gameObject);

		// The body has no earlier yield, so all of it runs inside StartCoroutine's first step;
		// Destroy takes effect at frame end.
		yield break;
	}
}
