/*
 * Acts as a transit step between scenes. It waits for Toolbox.SceneManager and unloads all assets
 * unless the pending SceneChangeParameter keeps them. It then loads the next scene asynchronously,
 * passes the requested state to that scene's state machine, and destroys itself. Each step
 * finishes before the next one starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
namespace Cute
{
    public class BlankScene : MonoBehaviour
    {
        // Use this for initialization
        IEnumerator Start()
        {
            // Without this, the object would be unloaded by its own LoadSceneAsync call before
            // SetState could run.
            GameObject.DontDestroyOnLoad(this.gameObject);

            while (Toolbox.SceneManager == null)
            {
                yield return 0;
            }

            yield return this.StartCoroutine(this.ClearResource(Toolbox.SceneManager.SceneChangeParameter.KeepAssets));
            yield return this.StartCoroutine(this.LoadLevel(Toolbox.SceneManager.SceneChangeParameter.NextScene));

            this.SetState(Toolbox.SceneManager.SceneChangeParameter.NextState);

            GameObject.Destroy(this.gameObject);
        }

        IEnumerator ClearResource(bool bKeepAssets)
        {
            if (!bKeepAssets)
            {
                Toolbox.AssetManager.UnloadAssetAll();
            }
            yield return null;
        }

        IEnumerator LoadLevel(SceneType scene)
        {
            // The scene is named after the enum member, so SceneType._Splash loads the scene
            // "_Splash".
            AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene.ToString());
            while (!async.isDone)
            {
                yield return 0;
            }
        }

        private void SetState(string state)
        {
            if (string.IsNullOrEmpty(state)) return;

            GameObject gameobj;
            gameobj = GameObject.Find("StateMachine");

            if (gameobj == null)
            {
                return;
            }

            SceneState scState;
            scState = gameobj.GetComponent<SceneState>();

            scState.ChangeState(state);
        }
    }
}
