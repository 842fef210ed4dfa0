/*
 * Fills a card sleeve detail panel: SetData writes a localized description from the product's sale
 * name, passes the rewards to the reward view to fill the grid, then picks a cell width by reward
 * count and relays the grid.
 */
using System;
using UnityEngine;
using Wizard.Scripts.Network.Data;

namespace Wizard
{
    public class CardSleeveDetailWindow : MonoBehaviour
    {
        [SerializeField]
        private UIGrid _rewardGrid;

        [SerializeField]
        private UILabel _labelDescription;

        private const int GRID_CELL_WIDTH_BOUNDARY_COUNT = 5;
		private const int GRID_CELL_WIDTH_DEFAULT = 182;
		private const int GRID_CELL_WIDTH_5_ITEMS = 160;

        [SerializeField]
        private CardSleeveRewardView _cardSleeveRewardView;

        public void SetData(
            Scripts.Network.Data.TaskData.SleevePurchase.SleeveProductInfo productInfo)
        {
            SystemText systemText = Data.SystemText;
            // Newlines are stripped from the sale name before it is inserted into the "Shop_0102"
            // text.
            _labelDescription.text = systemText.Get("Shop_0102", new string[] { productInfo.saleInfo.name.Replace("\n", string.Empty) });
            _cardSleeveRewardView.SetRewardItems(
                productInfo.rewardInfoList,
                _rewardGrid.gameObject);
            // For example, 5 rewards get 160-wide cells, while 4 keep 182.
            if (productInfo.rewardInfoList.Count >= GRID_CELL_WIDTH_BOUNDARY_COUNT)
            {
                _rewardGrid.cellWidth = GRID_CELL_WIDTH_5_ITEMS;
            }
            else
            {
                _rewardGrid.cellWidth = GRID_CELL_WIDTH_DEFAULT;
            }
            // Reposition runs last so the grid lays out the new items with the chosen width.
            _rewardGrid.Reposition();
        }
    }
}
