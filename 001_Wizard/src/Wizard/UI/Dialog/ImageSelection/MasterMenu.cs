/*
 * Shows past master points per period for the Rotation and Unlimited formats, read from
 * Data.RankingMasterMyHistories. Create must run before Open: it keeps the profile script, hides
 * the root and makes the close button hide it. Open refills both labels on every call, then yields
 * each frame until the root is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Ranking;
using Wizard.UI.Profile;

namespace Wizard.UI.Dialog.ImageSelection
{
	/// <summary>
	/// プロフィールのマスターメニュー (フォーマット毎の、過去の期間のマスターポイント)
	/// LoadAndSet fills one line a period from the histories the profile fetched; Open shows the
	/// menu and returns when it is closed.
	/// </summary>
	public class MasterMenu : MonoBehaviour
	{
		[SerializeField]
		private GameObject _root;
		[SerializeField]
		private UILabel _labelRotation;
		[SerializeField]
		private UILabel _labelUnlimited;
		[SerializeField]
		private UIButton _closeButton;

		private ProfileUI _mainScript;

		public void Create(ProfileUI mainScript)
		{
			_mainScript = mainScript;
			_root.SetActive(false);
			EventDelegate.Add(_closeButton.onClick, () => _root.SetActive(false));
		}

		public void LoadAndSet()
		{
			var histories = Data.RankingMasterMyHistories;
			// The histories are indexed by the Format value; when there are none, both labels are
			// emptied.
			_labelRotation.text = histories != null ? GetHistoryText(histories[(int)Format.Rotation]) : string.Empty;
			_labelUnlimited.text = histories != null ? GetHistoryText(histories[(int)Format.Unlimited]) : string.Empty;
		}

		private static string GetHistoryText(MyMasterPointHistories histories)
		{
			if (histories == null)
			{
				return string.Empty;
			}
			var lines = new List<string>();
			foreach (var history in histories.rankingHistories)
			{
				// Each line is the period's begin and end as a short local date, two spaces, then
				// the points.
				lines.Add(ConvertTime.ToLocal(history.period.beginTime, history.period.endTime, ConvertTime.FORMAT.DATE_SHORT) + "  " + history.masterPoint);
			}
			return string.Join("\n", lines);
		}

		public IEnumerator Open()
		{
			LoadAndSet();
			_root.SetActive(true);
			while (_root.activeSelf)
			{
				yield return null;
			}
		}
	}
}
