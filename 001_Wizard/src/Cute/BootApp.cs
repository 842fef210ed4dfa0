/*
 * Runs the start-up sequence. It claims a system-wide named mutex so that a second running copy
 * quits, then waits for Toolbox.BootSystem. Next it sets the default thread cultures to Japanese,
 * creates the save path, and runs the persistent font change to completion. Only then does it
 * switch to the first scene.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Threading;

namespace Cute
{
    public class BootApp : MonoBehaviour
    {
        /// <summary>
        /// A non-null value set before Start reaches changeScene replaces the default splash scene.
        /// </summary>
        public static string BootScene = null;
        // Use this for initialization
        IEnumerator Start()
        {
            this.createMutex();
            this.restrainOSXProcess();
            this.startSteamClient();

            while (Toolbox.BootSystem == null) yield return 0;

            // Passing false makes the culture ignore the user's own overrides of the ja-JP
            // settings.
            CultureInfo culture = new CultureInfo("ja-JP", false) as CultureInfo;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            Toolbox.AssetManager.createSavePath();

            yield return StartCoroutine(FontChanger.FontTryChangePersistant(null));

            // 起動処理へ
            this.changeScene();
        }

        void createMutex()
        {
            Toolbox.mute = new Mutex(false, "Global\\ShadowversePcPlatformGlobalThread");
            if (Toolbox.mute != null)
            {
                // A zero timeout only tests the mutex. False means another process owns it, so
                // this instance drops its handle and quits.
                if (Toolbox.mute.WaitOne(0, false) == false)
                {
                    Toolbox.mute.Close();
                    Toolbox.mute = null;
                    Application.Quit();
                }
            }
        }

        void startSteamClient(){
        	bool s = SteamManager.Initialized;
        }

        void restrainOSXProcess()
        {

        }

#region サウンド系

        IEnumerator copyObbSounds()
        {
            while (Toolbox.SavedataManager == null || Toolbox.QualityManager == null)
            {
                yield return null;
            }

            // 初回SDカード書き込み用
            yield return new WaitForSeconds(0.5f);
        }
#endregion

        void changeScene()
        {
            if (BootScene != null)
            {
                Toolbox.SceneManager.ChangeScene(BootScene);
            }
            else
            {
                Toolbox.SceneManager.ChangeScene(SceneType._Splash, string.Empty);
            }
        }
    }
}
