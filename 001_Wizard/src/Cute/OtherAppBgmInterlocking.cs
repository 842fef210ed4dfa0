/*
 * Keeps one persistent component that pauses or resumes the game's BGM audio category at startup
 * and whenever the app returns from the background. Start waits for Toolbox.BootSystem and the CRI
 * atom server to exist, then hooks the server's pause pre-process and post-process events. On
 * resume, the pre-process handler re-reads whether other audio is playing, and the post-process
 * handler pauses the category according to that stored flag. With interlocking disabled, the
 * post-process handler calls FocusMyselfAudio instead.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

namespace Cute
{
	/// <summary>
	/// 他のアプリのBGMと連動する
	/// </summary>
	public class OtherAppBgmInterlocking : MonoBehaviour {

		// ゲーム中のBGMカテゴリ
		private const string CATEGORY_NAME = "BGM";

		private static OtherAppBgmInterlocking instance;
		[SerializeField]
		private bool enableInterlocking = true;
		private bool isPauseRequestMyselfAudio = false;
		private CriAtomServer criAtomServer;

		private void Awake()
		{
			// The first instance survives scene loads; any later copy destroys its own GameObject
			// and skips the startup sampling.
			if (instance == null) {
				instance = this;
				GameObject.DontDestroyOnLoad (base.gameObject);
			} else {
				GameObject.Destroy (base.gameObject);
				return;
			}

			// 起動時のみ実行
			isPauseRequestMyselfAudio = IsOtherAudioPlaying ();
		}

		private IEnumerator Start ()
		{
			while (Toolbox.BootSystem == null) {
				yield return null;
			}

			criAtomServer = GetCriAtomServerInstanceViaReflection ();

			// The reflected static field stays null until the CRI atom server has been created, so
			// it is re-read once per frame until it appears.
			while (criAtomServer == null) {
				yield return null;
				criAtomServer = GetCriAtomServerInstanceViaReflection ();
			}

			criAtomServer.onApplicationPausePreProcess += OnApplicationPausePreProcess;
			criAtomServer.onApplicationPausePostProcess += OnApplicationPausePostProcess;

			InterlockingOnStarted ();
		}

		private void InterlockingOnStarted ()
		{
			if (enableInterlocking) {
				// 他のアプリで再生中だったら自分のアプリのBGMをポーズした状態にして起動する
				PauseMyselfAudio (isPauseRequestMyselfAudio);
			} else {
				// BGMを占拠した状態にして起動する
				FocusMyselfAudio (true);
			}
		}
 

		void OnDestroy()
		{
			// Start may never have found the server, in which case no handlers were attached and
			// none need removing.
			if (criAtomServer != null) {
				criAtomServer.onApplicationPausePreProcess -= OnApplicationPausePreProcess;
				criAtomServer.onApplicationPausePostProcess -= OnApplicationPausePostProcess;
			}
		}

		public void OnApplicationPausePreProcess (bool pause)
		{
			// 連動を有効にしている場合のみ実行(アプリを切り替えた時に実行)
			if (enableInterlocking) {
				if (pause == false) {
					// 他のアプリで再生中だったら自分のBGMとは連動させないように対処する
					isPauseRequestMyselfAudio = IsOtherAudioPlaying ();
				}
			} else {
				// 連動をしない場合はここで処理は何もしない
			}
		}

		public void OnApplicationPausePostProcess (bool pause)
		{
			if (enableInterlocking) {
				if (pause == false) {
					// BGMを連動した状態にして起動する
					PauseMyselfAudio (isPauseRequestMyselfAudio);
				}
			} else {
				// BGM占拠
				FocusMyselfAudio (!pause);
			}
		}

		private void PauseMyselfAudio (bool isPauseMyselfAudio)
		{
			CriAtomExCategory.Pause (CATEGORY_NAME, isPauseMyselfAudio);
		}

		/// <param name="isFocusMyselfAudio">If set to <c>true</c> is focus myself audio.</param>
		private void FocusMyselfAudio (bool isFocusMyselfAudio)
		{
		}

		private bool IsOtherAudioPlaying ()
		{
			return false;
		}

		private CriAtomServer GetCriAtomServerInstanceViaReflection ()
		{
			// CriAtomServerの_instanceフィールドを直接参照
			FieldInfo fieldInfo = typeof(CriAtomServer).GetField ("_instance", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField);

			return fieldInfo.GetValue (null) as CriAtomServer;
		}
	}
}
