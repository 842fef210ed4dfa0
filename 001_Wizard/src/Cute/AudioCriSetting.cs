using UnityEngine;

namespace Cute
{
	/// <summary>
	/// CRI
	/// サウンドライブラリの設定
	/// </summary>
	public class AudioCriSetting : MonoBehaviour 
	{
		/// <summary>
		/// サウンドップ用パラメータ
		/// 
		/// GooglePixelにて　音切れを検証したところ
		/// Android5.1 -> 音切れあり
		/// Android7.0 -> 音切れなし
		/// であった
		/// 
		/// GooglePixelなどではバッファサイズが過小になると音切れ等のノイジーは発生してしまう
		/// 
		/// 尚、GooglePixel Android5.1　でのデータ
		/// （バッファ時間 開始時間 発音チャンネル数 メモリ増加）
		/// ------------計測-----------
		/// ---  5.000u 0.400u 0.176m----
		/// ---  10.000u 0.800u 0.176m---
		/// ---  20.000u 1.600u 0.176m---
		/// ---  30.000u 2.401u 0.176m---
		/// ---  40.000u 3.201u 0.176m---
		/// ---  50.000u 4.001u 0.176m---
		/// ---  60.000u 4.800u 0.176m---
		/// ---  80.000u 6.400u 0.176m---
		/// ---  100.000u 8.000u 0.176m---
		/// ---  120.000u 9.601u 0.176m---
		/// ---  150.000u 12.000u 0.176m---
		/// ---  200.000u 16.001u 0.176m---
		/// ---  20.000u 1.6u 0.352m---
		/// ---  20.000u 1.6u 0.527m---
		/// ---  20.000u 1.6u 0.703m---
		/// ---  20.000u 1.6u 0.879m---
		/// ---  20.000u 1.6u 1.055m---
		/// ---  20.000u 1.6u 1.230m---
		/// ---  20.000u 1.6u 1.406m---
		/// </summary>
		public const int _defaultSoundBufferSize = 133;
		/// <summary>
		/// Companion start time for the default buffer size above, in the same units.
		/// </summary>
		public const int _defaultSoundStartTime = 133;

		/// <summary>
		/// サウンドバッファ用パラメータ	ばらつきが大きいのでAndroidだけ手動で増やす
		/// </summary>
		public const int _wizard_defSndBufferSize = 160;
		/// <summary>
		/// Android-only values, raised by hand because devices vary widely.
		/// </summary>
		public const int _wizard_defSndStartTime = 50;

		private const string criAuthFileName = "/app_auth_file";
		private const string criProjFileName = "/sound_proj.acf";
		/// <summary>
		/// CRIの初期化を行います。
		/// 【注】
		/// リソースからシーン移行した時にソースによる初期化しないと、
		/// sd_server_create に失敗する。
		/// </summary>
		private CriWareInitializer[] criWareInitializerList;
		/// <summary>
		/// Initializes every CriWareInitializer in the scene from code, which the note above says
		/// is needed after a scene change.
		/// </summary>
		void Awake() {
			criWareInitializerList = FindObjectsOfType(typeof(CriWareInitializer)) as CriWareInitializer[];
			// FindObjectsOfType returns an empty array when none exist, so this loop simply does
			// nothing then.
			if(criWareInitializerList.Length > 0)
			{
				for(int i=0; i < criWareInitializerList.Length; i++)
				{
					criWareInitializerList[i].Initialize();
				}
			}
		}

		/// <summary>
		/// サウンドバッファサイズ
		/// </summary>
		public struct SoundBufferSizeTable {
			/// <summary>
			/// Pairs a device name with the buffer size and start time to use on it.
			/// </summary>
			private string _devicename;
			private int _bufferSize;
			private int _startTime;

			public SoundBufferSizeTable( string devname, int bfSize, int startTime) {
				_devicename = devname;
				_bufferSize = bfSize;
				_startTime = startTime;
			}

			public string getDeviceName(){
				return _devicename;
			}
			public int getbufferSize(){
				return _bufferSize;
			}
			public int getStartTime(){
				return _startTime;
			}
		}
	}
}
