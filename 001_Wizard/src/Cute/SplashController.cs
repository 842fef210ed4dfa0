/*
 * Waits frame by frame until Toolbox reports a boot system, then requests the title scene through
 * Toolbox's scene manager with an empty string.
 */
using System.Collections;
using UnityEngine;

namespace Cute
{
    /// <summary>
    /// Скрипт главного меню
    /// </summary>
    public class SplashController : MonoBehaviour
    {
        IEnumerator Start()
        {
            while (Toolbox.BootSystem == null)
            {
                yield return 0;
            }

            Toolbox.SceneManager.ChangeScene(SceneType.GameTitle, string.Empty);
        }
    }
}
