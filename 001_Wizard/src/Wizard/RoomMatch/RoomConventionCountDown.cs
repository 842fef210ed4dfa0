/*
 * Shows the convention room's countdown label and rewrites the text only when the second value
 * changes; Hide deactivates the object.
 */
using UnityEngine;

/// <summary>
/// 大会カウントダウン制御用.
/// 大会用ルームで表示する.
/// </summary>
namespace Wizard.RoomMatch
{
	/// <summary> 大会用の順番交代カウントダウン </summary>
	public class RoomConventionCountDown : MonoBehaviour
	{
#pragma warning disable 649
		[SerializeField]
		UILabel _label;
#pragma warning restore 649

		int _lastCountDownTime = -1;

		public void UpdateCountDown(int second)
		{
			// Every update reactivates the object, so a call after Hide shows it again.
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}

			// 前回と同じ秒数ならラベルを更新しない.
			if (_lastCountDownTime == second)
			{
				return;
			}

			_lastCountDownTime = second;
			_label.text = Data.SystemText.Get("RoomBattle_0101", second.ToString());
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
