/*
 * Wraps ObscuredPrefs as the app-wide key-value store and registers itself in
 * Toolbox.SavedataManager when Start runs, so reading that reference before then gives null. Each
 * getter returns the given default when the key is absent, and Save persists writes through
 * ObscuredPrefs.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Cute
{
	public class SavedataManager : MonoBehaviour, IManager
	{
		//static fields
		public const string RESOURCE_VERSION_KEY = "RES_VER";
		/// <summary>
		/// These constants are the stored key names; renaming one leaves values saved under the old
		/// name unread.
		/// </summary>
		public const string LANGUAGE_FIRST_SET = "LANG_FIRST_SET";
		public const string LANGUAGE_KEY = "LANG_SETTING";
		public const string LANGUAGE_SOUND_KEY = "LANG_SOUND_SETTING";
		public const string LANGUAGE_FONT_KEY = "LANG_FONT";
		public const string RESOURCE_HASH_KEY = "RES_HASH";
		public const string TUTORIAL_RES_HASH_KEY = "TUTORIAL_RES_HASH";
        public static string OMOTENASHI_COUNTRY_KEY = "OMOTE_COUNTRY";
		public static string LANGUAGE_CHANGE = "LANG_CHANGE";

        void Start()
        {
			Toolbox.SavedataManager = this;
        }
        void OnDestroy()
        {
		}

		public void DeleteAll() {
			// Clears the whole store, including the "COMBINED" flag that DataMigration reads and
			// the resource version.
			ObscuredPrefs.DeleteAll ();
		}

		public void DeleteKey( string key ) {
			ObscuredPrefs.DeleteKey (key);
		}

		public float GetFloat( string key, float defaultValue = 0f) {
			return ObscuredPrefs.GetFloat (key, defaultValue);
		}

		public void SetFloat( string key, float value ) {
			ObscuredPrefs.SetFloat (key, value);
		}

		public int GetInt( string key, int defaultValue = 0) {
			return ObscuredPrefs.GetInt (key, defaultValue);
		}

		public void SetInt( string key, int value ) {
			ObscuredPrefs.SetInt (key, value);
		}

		public string GetString( string key, string defaultValue = "") {
			return ObscuredPrefs.GetString (key, defaultValue);
		}

		public void SetString( string key, string value ) {
			ObscuredPrefs.SetString (key, value);
		}

		public bool HasKey( string key ) {
			return ObscuredPrefs.HasKey (key);
		}

		public void Save() {
			ObscuredPrefs.Save ();
		}

		//リソースバージョンセッター
		public void SetResourceVersion( string version ) {
			SetString (RESOURCE_VERSION_KEY, version);
		}

		//リソースバージョンゲッター
		public string GetResourceVersion() {
			// Returns "00000000" when no version was saved.
			return GetString (RESOURCE_VERSION_KEY, "00000000");
		}

	}
}
