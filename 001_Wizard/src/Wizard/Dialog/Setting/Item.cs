/*
 * Base for setting rows: subclasses accept change callbacks and toggle a separator line.
 */
using UnityEngine;

namespace Wizard.Dialog.Setting
{
	public abstract class Item : MonoBehaviour
	{
		public abstract void AddChangeCallback( EventDelegate.Callback callback );
		public abstract void SetActive_SeparatorLine( bool isActive );
	}
}
