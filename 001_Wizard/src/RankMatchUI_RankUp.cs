/*
 * Shows the promotion series for the current rank: a BattleChart sized to the rank's match count,
 * a win or loss mark for each promotion match already played, a marker on the next match, and the
 * large rank icon read synchronously by path.
 */
using UnityEngine; 

/// <summary>
/// ランクアップ
/// </summary>
public class RankMatchUI_RankUp : MonoBehaviour {
    [SerializeField]
    private BattleChartUI BattleChart;
    [SerializeField]
    private UITexture RankIcon;

    public void UpdateStatusWithLoad() {
        var rankInfoList = Wizard.Data.Load.data.rank_info_list;
        // Uses the same rank-minus-one indexing as RankMatchUI.
        var rankInfo = rankInfoList[Wizard.PlayerStaticData.UserRankCurrentFormat()-1];
        var promotionMatchCount = Wizard.PlayerStaticData.UserPromotionMatchCount;
        
        BattleChart.MatchCount = rankInfo.match_count;
        BattleChart.Create();
        for(var i=0; i<promotionMatchCount; ++i) {
            BattleChart.SetMatch(i, Wizard.PlayerStaticData.UserPromotionIsWin(i) ? BattleChartUI.eRESULT.WIN : BattleChartUI.eRESULT.LOSE);
        }
        // With two matches played, indices 0 and 1 hold results and index 2 becomes current.
        BattleChart.SetCurrent(promotionMatchCount);

        RankIcon.mainTexture = null;
        var rankImageID = Wizard.PlayerStaticData.UserRankCurrentFormat().ToString("00");
        RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(rankImageID, Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true) as Texture;
    }
}
