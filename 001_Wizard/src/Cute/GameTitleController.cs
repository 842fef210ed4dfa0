/*
 * At game start, waits for the boot system, then switches straight to the Splash view scene.
 */
using System.Collections;
using UnityEngine;

namespace Cute
{
	/**
	*@class	GameTitleController
	*@brief	ゲーム起動後のトップページコントローラ
	*/
	public class GameTitleController : MonoBehaviour
	{
		// Use this for initialization
		IEnumerator Start()
		{		
			// Start runs as a coroutine; yielding resumes on a later frame, so ChangeViewScene
			// never runs before Toolbox.BootSystem is set.
			while(Toolbox.BootSystem == null){
				yield return 0;
			}
			
			//コネクタマージフェーズを飛ばしてビューを表示
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.IsSimpleChange = true;
			Wizard.ToolboxGame.UIManager.ChangeViewScene(UIManager.ViewScene.Splash,param);
		}		
		
	}
}
