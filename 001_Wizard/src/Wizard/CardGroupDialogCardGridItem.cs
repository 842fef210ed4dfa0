/*
 * Gives CardGroupDialog the UIGrid of a row prefab that it copies and fills with up to eight
 * cards.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// CardGroupDialog のカードグリッドオブジェクト
	/// </summary>
	public class CardGroupDialogCardGridItem : MonoBehaviour
	{
		[SerializeField]
		UIGrid _grid = null;

		public UIGrid Grid { get { return _grid; } }
	}
}
