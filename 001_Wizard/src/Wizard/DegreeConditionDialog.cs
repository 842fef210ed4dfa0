/*
 * Fills a description dialog from a selection item. The item widget gets the data, the key is
 * parsed as an integer id to fetch a Degree from master data, and its name and condition fill the
 * labels. Null data stops the whole update, and a non-numeric key leaves the labels unchanged.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 境界証説明ダイアログ
	/// </summary>
	public class DegreeConditionDialog : MonoBehaviour
	{
		[SerializeField]
		FilteringImageSelectionItem _item;

		[SerializeField]
		UILabel _nameLabel;

		[SerializeField]
		UILabel _conditionLabel;

		/// <summary>
		/// 外部から境界証情報を設定してUIに反映します
		/// </summary>
		/// <param name="data"></param>
		public void SetItemData(FilteringImageSelection.ItemData data)
		{
			if (data == null)
			{
				return;
			}

			// 画像選択肢アイテムに画像等を設定します
			_item.SetItemData(data);

			int degreeId;

			if (!int.TryParse(data._key, out degreeId))
			{
				return;
			}

			Degree degree = Data.Master.DegreeMgr.Get(degreeId);

			// 名前のラベルをセット
			this.SetNameLabel(degree);

			// 解放条件ラベルをセット
			this.SetConditionLabel(degree);
		}

		void SetNameLabel(Degree degree)
		{
			if (_nameLabel == null)
			{
				return;
			}
			_nameLabel.text = degree._name;
		}

		void SetConditionLabel(Degree degree)
		{
			if (_conditionLabel == null)
			{
				return;
			}

			var setText = Data.Master.GetDegreeAchievementText(degree._achievementText);

			// An empty condition clears the label instead of showing the prefix on its own.
			if (string.IsNullOrEmpty(setText))
			{
				_conditionLabel.text = string.Empty;
				return;
			}

			_conditionLabel.SetWrapText(Data.SystemText.Get("Mission_0023") + setText);
		}
	}
}
