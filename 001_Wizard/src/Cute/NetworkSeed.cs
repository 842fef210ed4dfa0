using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cute
{
    /// <summary>
    /// Скрипт запуска системы игровых настроек и методов под-системы _Network
    /// </summary>
    public class NetworkSeed : MonoBehaviour
    {
        private static AsyncOperation async;

        private IEnumerator Start()
        {
            // Loads only when no active object named "_Network" exists, so re-entering a level
            // adds no second copy.
            if (GameObject.Find("_Network") == null)
            {
                // если система не сущестует, то запускаем
                async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("_Network", LoadSceneMode.Additive);
                // Checks once per frame; the seed is destroyed only after loading finishes.
                do
                    yield return new WaitForEndOfFrame();
                while (!async.isDone);
            }

            // самоуничтожение
            Destroy(gameObject);
        }
    }
}
