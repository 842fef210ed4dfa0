/*
 * Holds static references to each manager so any code can reach them through Toolbox; managers
 * assign themselves, as SavedataManager and SceneManager do in Start.
 */
using System.Threading;
using UnityEngine;

namespace Cute
{
	/*
 * @class Toolbox
 * @brief 各クラスを格納しグルーバル化
 */
	public class Toolbox {
		private enum SYSTEM_INIT{
			SYSTEM_NOT_READY = 0,
			SYSTEM_READY = 1,
		}
		public static bool isLoadFromLocal = false;
        public static bool isLoadLocalSound = false;

        public static BootSystem BootSystem = null;
		public static BootNetwork BootNetwork = null;
		public static SceneManager SceneManager = null;
		public static NetworkManager NetworkManager = null;
		public static AssetManager AssetManager = null;
		public static SavedataManager SavedataManager = null;
		public static DeviceManager DeviceManager = null;
		public static QualityManager QualityManager = null;
		public static ResourcesManager ResourcesManager = null;
		public static AudioManager AudioManager = null;
        public static MovieManager MovieManager = null;
		public static DebugManager DebugManager = null;
		
		public static Mutex mute = null;

		//全てのクラスを初期化
		public static void Clear() {
			// Nulls ten references; MovieManager, DebugManager, mute and the two load flags keep
			// their values.
			BootSystem = null;
			BootNetwork = null;
			SceneManager = null;
			NetworkManager = null;
			AssetManager = null;
			SavedataManager = null;
			DeviceManager = null;
			QualityManager = null;
			ResourcesManager = null;
			AudioManager = null;
		}

		/// <summary>
		/// True only when all ten references above are set; MovieManager and DebugManager are not
		/// checked, so it can be true while they are null.
		/// </summary>
		public static bool isFrameWorkLoaded() {
			//各マネージャーが作られているかどうか
			if( BootSystem != null && BootNetwork != null &&
                SceneManager != null && NetworkManager != null &&
			    AssetManager != null && SavedataManager != null &&
			    DeviceManager != null && QualityManager != null &&
			    ResourcesManager != null && AudioManager != null ){
				return true;
			}
			return false;
		}

	}

}
