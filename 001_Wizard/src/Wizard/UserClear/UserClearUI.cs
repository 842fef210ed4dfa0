/*
 * Holds inspector references to a clear button, a close button and an active root object.
 */
using UnityEngine;

namespace Wizard.UserClear
{
	public class UserClearUI : MonoBehaviour
	{
		[SerializeField] private UIButton _clearButton;
		[SerializeField] private UIButton _closeButton;
		[SerializeField] private GameObject _activeRoot;
    }
}
