/*
 * Records scene transitions and starts each one by loading the scene "_Blank"; the requested scene
 * type and state wait in SceneChangeParameter for code that runs after that load. The manager
 * registers itself in Toolbox.SceneManager in Start, and ChangeScene updates the previous and
 * active types together with the parameter object.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

namespace Cute
{
	public class SceneChangeParameter {
		public SceneType BeforeScene { get; set; }
		public SceneType NextScene { get; set; }
		public string NextState { get; set; }

		//アセットを保持するかどうか
		public bool KeepAssets{ get; set; }
	}
	/// <summary>
	/// シーン設定
	/// </summary>
	public class SceneManager : MonoBehaviour, IManager
	{
		//シーン情報
		public SceneChangeParameter SceneChangeParameter = new SceneChangeParameter();
		//前シーンタイプ
		private SceneType beforeSceneType;
		//前シーンタイプ取得
		public SceneType BeforeSceneType{
			get{ return beforeSceneType; }
		}
		//現在シーンタイプ
		private SceneType activeSceneType;
		//現在シーンタイプ取得
		public SceneType ActiveSceneType{
			get{ return activeSceneType; }
		}
		//現在シーンID
		private int activeSceneId;
		//現在シーンID取得
		public int ActiveSceneId{
			get{ return activeSceneId; }
		}
		//クエストID
		public int activeQuestId;

		//Mono

        // Use this for initialization
        void Start()
        {
			SceneChangeParameter.KeepAssets = false;
			Toolbox.SceneManager = this;
        }
        void OnDestroy()
        {
        }
		#region public

		public void ChangeScene( string next_scene ) {
			// Enum.Parse throws ArgumentException when the string matches no SceneType name.
			SceneType type = (SceneType)Enum.Parse( typeof( SceneType ), next_scene );
			ChangeScene (type);
		}
		public void ChangeScene( string next_scene, string active_state ) {
			SceneType type = (SceneType)Enum.Parse( typeof( SceneType ), next_scene );
			ChangeScene (type,active_state);
		}

		public void ChangeScene( SceneType type, string active_state = "" ) {
			// The previous type is read before activeSceneType is overwritten; going from scene A
			// to B gives BeforeScene A and NextScene B, and reversing the steps would give B for
			// both.
			SceneChangeParameter.BeforeScene = activeSceneType;
			SceneChangeParameter.NextScene = type;
			SceneChangeParameter.NextState = active_state;
			beforeSceneType = activeSceneType;
			activeSceneType = type;
			// The requested scene itself is not loaded here; only its type and state are recorded.
			UnityEngine.SceneManagement.SceneManager.LoadScene ("_Blank");
		}
		#endregion
    }
}
