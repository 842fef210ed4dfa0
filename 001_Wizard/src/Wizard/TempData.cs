/*
 * Declares TempData as a SingletonMonoBehaviour with no members of its own.
 */
using UnityEngine;
namespace Wizard{
    public class TempData : SingletonMonoBehaviour<TempData>
    {
    }
}
