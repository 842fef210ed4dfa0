/*
 * Sets up the network layer and persists across scenes. Once Toolbox.BootSystem and
 * Toolbox.NetworkManager exist, it registers itself as Toolbox.BootNetwork, optionally starts
 * login, and reconciles the saved language keys with the current ones. Login is guarded by
 * IsDoneGameStartCheck, which this class reads but never sets to true. SetupNetworkCertification
 * waits on that flag and then initialises the asset manifest.
 */
using UnityEngine;
using System.Collections;

namespace Cute
{
    public class BootNetwork : MonoBehaviour
    {
        public bool _autoSetup = false;

        /// <summary>
        /// Static, so once it is set to true it stays true for any later instance in the process.
        /// </summary>
        public static bool IsDoneLanguageSetting;

        void Awake()
        {
            GameObject.DontDestroyOnLoad(this.gameObject);
        }

        // Use this for initialization
        IEnumerator Start()
        {
            while (Toolbox.BootSystem == null)
            {
                yield return 0;
            }

            while (Toolbox.NetworkManager == null)
            {
                yield return 0;
            }

            Toolbox.BootNetwork = this;

            if (this._autoSetup)
            {
                this.SetupNetwork();
            }

            this.SetupNetworkLanguage();
            // SetupNetworkLanguage sets the flag synchronously, so this loop normally exits
            // without yielding.
            while (!IsDoneLanguageSetting)
            {
                yield return 0;
            }
        }

        void OnDestroy()
        {

        }

#region BootNetwork
        public bool IsDoneGameStartCheck { get; set; }

        /// <summary>
        /// ネットワーク設定
        /// </summary>
        public void SetupNetwork()
        {
            if (!this.IsDoneGameStartCheck)
            {
                // Each call made while the flag is false starts a separate Login coroutine.
                this.StartCoroutine(this.SetupNetworkCoroutine());
            }
        }

        /// <summary>
        /// ネットワーク言語設定
        /// </summary>
        public void SetupNetworkLanguage()
        {
            string strLang = Toolbox.SavedataManager.GetString("LANG_SETTING", string.Empty);
            // A saved value that differs from the current text language, including none on first
            // run, wipes the downloaded asset files and the bundle cache. The key is then
            // overwritten with the current text language.
            if (strLang != CustomPreference.GetTextLanguage())
            {
                Toolbox.AssetManager.ClearAllAssetFile();
                Toolbox.AssetManager.ClearAssetCacheAssetBundle();
            }
            // The key is written on every run, so the next launch compares against today's text
            // language.
            Toolbox.SavedataManager.SetString("LANG_SETTING", CustomPreference.GetTextLanguage());
            Toolbox.SavedataManager.SetString("LANG_SOUND_SETTING", CustomPreference.GetSoundMovieLanguage());
            IsDoneLanguageSetting = true;
        }

        IEnumerator SetupNetworkCoroutine()
        {
            if (this.IsDoneGameStartCheck) yield break;
            yield return this.StartCoroutine(Toolbox.NetworkManager._certification.Login());
        }

        public IEnumerator SetupNetworkCertification()
        {
            this.SetupNetwork();
            while (this.IsDoneGameStartCheck == false)
            {
                yield return 0;
            }
            // The second argument is true for any tutorial step other than 100 and false once
            // tutorial_step equals 100.
            yield return this.StartCoroutine(Toolbox.AssetManager.InitializeManifest(null, Wizard.Data.Load.data.user_tutorial.tutorial_step != 100));
        }
#endregion
    }
}
