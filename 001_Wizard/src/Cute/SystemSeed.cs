using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cute
{
    /// <summary>
    /// Скрипт запуска системы игровых настроек и методов под-системы _System
    /// </summary>
    public class SystemSeed : MonoBehaviour
    {
        private IEnumerator Start()
        {
            // Loads only when no active object named "_System" exists, so re-entering a level adds
            // no second copy.
            if (GameObject.Find("_System") == null)
            {
                // если система не сущестует, то запускаем
                AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("_System", LoadSceneMode.Additive);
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
