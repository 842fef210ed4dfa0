using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Per-player panel on the battle menu that toggles the official-account icon.
	/// </summary>
	public class BattleMenuUserPanel : MonoBehaviour
	{
		[SerializeField]
		private UISprite _officialUserIconSprite;

		/// <summary>
		/// 	公式ユーザー用アイコンの表示・非表示を切り替えます。
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetActiveOfficialUserIconSprite(bool isActive)
		{
			// Only the icon object is toggled, never the panel itself.
			_officialUserIconSprite.gameObject.SetActive(isActive);
		}
	}

}
