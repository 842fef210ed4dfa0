using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cute
{
    /// <summary>
    /// Скрипт запуска системы игровых настроек и методов под-системы _Game
    /// </summary>
    public class GameSeed : MonoBehaviour
    {
        private IEnumerator Start()
        {
            // Loads only when no active object named "_Game" exists, so re-entering a level adds
            // no second copy.
            if (GameObject.Find("_Game") == null)
            {
                // если система игры не сущестует, то запускаем
                AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("_Game", LoadSceneMode.Additive);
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
