/*
 * Builds a list of reward labels. The list UI clones a hidden template plate once per reward,
 * fills each clone with the type and name text from ShopCommonUtility, repositions the grid and
 * returns the height the list takes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class SupplyLabelPlate : MonoBehaviour
	{
		[SerializeField]
		private UILabel _labelSupplyType;
		[SerializeField]
		private UILabel _labelSupplyName;

		public void SetSupplyText(ShopCommonRewardInfo rewardInfo)
		{
			string supplyType = null;
			string supplyName = null;
			ShopCommonUtility.GetRewardNames(rewardInfo, out supplyType, out supplyName);
			_labelSupplyType.text = supplyType;
			_labelSupplyName.text = supplyName;
		}
	}

	public class SupplyLabelPlateListUI : MonoBehaviour
	{
		[SerializeField]
		private SupplyLabelPlate _SupplyTemplate;
		[SerializeField]
		private UIGrid _parentGrid;

		// 報酬ラベルを並べ、リスト全体の高さを返す
		public float SetSupplyList(List<ShopCommonRewardInfo> rewardInfoList)
		{
			// The template stays hidden so only its clones show, and an empty list returns 0
			// without adding anything.
			_SupplyTemplate.gameObject.SetActive(false);
			if (rewardInfoList.Count <= 0)
				return 0f;

			for (int i = 0; i < rewardInfoList.Count; i++)
			{
				GameObject plateObject = NGUITools.AddChild(_parentGrid.gameObject, _SupplyTemplate.gameObject);
				plateObject.SetActive(true);
				plateObject.GetComponent<SupplyLabelPlate>().SetSupplyText(rewardInfoList[i]);
			}
			_parentGrid.Reposition();
			// Height is the row count times the cell height plus 30, so 3 rewards in 40-pixel
			// cells give 150.
			return rewardInfoList.Count * _parentGrid.cellHeight + 30f;
		}
	}
}
