/*
 * Sets up the buy-means dialog for a sleeve product. The base setup handles the sale info and the
 * crystal and rupy callbacks. The reward view then fills the grid, and the cell width is chosen by
 * reward count before the grid lays out again.
 */
using System;

namespace Wizard
{
    /// <summary>
    /// 5000ルピーラブリーオバチャンのルピーガチャだけフローが異なるため独自のSelectDialogを使う。
    /// </summary>
    public class CardSleeveSelectBuyMeansDialog : BaseSelectBuyMeansDialog
    {
        const int GRID_CELL_WIDTH_BOUNDARY_COUNT = 5;   // NGUIのgrid cell widthを変えるタイミングの報酬数
        const int GRID_CELL_WIDTH_DEFAULT = 182;        // (cell width定義値)NGUIのgridのセル幅 4table+8width
        const int GRID_CELL_WIDTH_5_ITEMS = 160;        // (cell width定義値)5table設置時のnguiのgridセル幅調整

        public void Init(Scripts.Network.Data.TaskData.SleevePurchase.SleeveProductInfo productInfo, DialogBase dialog, Action onPushBuyCrystalBtnCallBack, Action onPushBuyRupyBtnCallBack)
        {
            // 通常のtable 初期化
            _Init(productInfo.saleInfo, dialog, onPushBuyCrystalBtnCallBack, onPushBuyRupyBtnCallBack);
            // スリーブタイプで及格納するようにボーナスアイテム表示領域の初期化
            _cardSleeveRewardBase.SetRewardItems(productInfo.rewardInfoList, _textureGrid.gameObject);
            // 一行に入りきる個数で場合分け
            if (productInfo.rewardInfoList.Count >= GRID_CELL_WIDTH_BOUNDARY_COUNT)
            {
                _textureGrid.cellWidth = GRID_CELL_WIDTH_5_ITEMS;
            }
            else
            {
                _textureGrid.cellWidth = GRID_CELL_WIDTH_DEFAULT;
            }
            // Reposition applies the new cell width to the children placed by SetRewardItems.
            _textureGrid.Reposition();
        }

        [UnityEngine.SerializeField]
        private CardSleeveRewardView _cardSleeveRewardBase = null;
        [UnityEngine.SerializeField]
        private UIGrid _textureGrid = null;
    }
}
