/*
 * Gives CardGroupDialog the label of the header prefab it copies for each group and sets to the
 * group name.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// CardGroupDialog に設置する、グループ名表示アイテム
	/// </summary>
	public class CardGroupDialogGroupNameItem : MonoBehaviour
	{
		[SerializeField]
		UILabel _label = null;

		public UILabel Label { get { return _label; } }
	}
}
