/*
 * Keeps its object alive across scene loads and waits, checking each frame, until Toolbox reports
 * a boot system or boot network.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cute
{
    /// <summary>
    /// Скрипт игровой системы
    /// </summary>
    public class GameSystem : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject); // устанавливаем, что будем жить вечно
        }

        IEnumerator Start()
        {
            // Loops only while both are null, so either one appearing ends the wait.
            while (Toolbox.BootSystem == null && Toolbox.BootNetwork == null)
            {
                yield return 0;
            }
        }

        private void OnDestroy()
        {
        }
    }
}
