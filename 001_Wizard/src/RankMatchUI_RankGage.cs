/*
 * Fills the rank panel for the current format: the point title and value, the progress gauge
 * toward the next rank with its remaining-points label, and the large rank icon, which loads
 * asynchronously. OnDestroy releases the last requested icon path, but only if a texture was
 * assigned.
 */
using UnityEngine; 

/// <summary>
/// ランクと経験値ゲージ
/// </summary>
public class RankMatchUI_RankGage : MonoBehaviour {
    [SerializeField]
    private UILabel BattlePointTitleLabel;
    [SerializeField]
    private UILabel BattleRateLabel;
    [SerializeField]
    private UIProgressBar RankMatchGage;
    [SerializeField]
    private UILabel NextNumLabel;
    [SerializeField]
    private UITexture RankIcon;
    /// <summary>
    /// Path of the most recently requested icon, kept so that OnDestroy can remove that asset.
    /// </summary>
    private string rankIconPath;

    public void UpdateStatusWithLoad() {
        // The gauge and next-rank label show only below grand master; when grand master is
        // unavailable, the cutoff becomes master rank.
        var displayMasterRank = !Wizard.PlayerStaticData.IsGrandMasterRankCurrentFormat();
        if(!UserRank.IsGrandMasterAvailability) {
            displayMasterRank = !Wizard.PlayerStaticData.IsMasterRankCurrentFormat();
        }
        
        BattlePointTitleLabel.text = Wizard.Data.SystemText.Get( (Wizard.PlayerStaticData.IsMasterRankCurrentFormat()) ? "Common_0048" : "Common_0047"); // 現在のマスターポイント : 現在のレート
        // With grand master available, a player at master but not grand master sees battle points
        // earned within the rank. Otherwise, master players see master points and everyone else
        // sees total battle points.
        if(UserRank.IsGrandMasterAvailability) {
            if(Wizard.PlayerStaticData.IsMasterRankCurrentFormat() && !Wizard.PlayerStaticData.IsGrandMasterRankCurrentFormat()) {
                BattleRateLabel.text = Wizard.PlayerStaticData.UserBattlePointEachRankCurrentFormat().ToString();
            } else {
                BattleRateLabel.text = ((Wizard.PlayerStaticData.IsMasterRankCurrentFormat()) ? Wizard.PlayerStaticData.UserMasterPointCurrentFormat() : Wizard.PlayerStaticData.UserBattlePointCurrentFormat()).ToString();
            }
        } else {
            BattleRateLabel.text =  ((Wizard.PlayerStaticData.IsMasterRankCurrentFormat()) ? Wizard.PlayerStaticData.UserMasterPointCurrentFormat() : Wizard.PlayerStaticData.UserBattlePointCurrentFormat()).ToString();
        }
        
        RankMatchGage.gameObject.SetActive(displayMasterRank);
        // Ratio of points earned in this rank to earned plus still needed; for example, 300 earned
        // and 200 needed gives 300/500 = 0.6.
        RankMatchGage.value = Wizard.PlayerStaticData.UserBattlePointEachRankCurrentFormat() / (float)(Wizard.PlayerStaticData.UserBattlePointEachRankCurrentFormat() + Wizard.PlayerStaticData.UserNextRankExp(Wizard.Data.CurrentFormat));
        // At max rank the remaining count is replaced by "-".
        var nextRankText = (!Wizard.PlayerStaticData.IsMaxRank(Wizard.Data.CurrentFormat)) ? Wizard.PlayerStaticData.UserNextRankExp(Wizard.Data.CurrentFormat).ToString() : "-";
        NextNumLabel.gameObject.SetActive(displayMasterRank);
        if(Wizard.PlayerStaticData.IsMasterRankCurrentFormat()) {
            NextNumLabel.text = Wizard.Data.SystemText.Get("Battle_0015", new string[] { nextRankText });
        } else {
            NextNumLabel.text = Wizard.Data.SystemText.Get("Battle_0012", new string[] { nextRankText });
        }
        
        // Cleared first so the previous rank icon is not shown while the new one loads.
        RankIcon.mainTexture = null;
        rankIconPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(Wizard.PlayerStaticData.UserRankCurrentFormat().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L);
        StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(rankIconPath, () => {
            RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(Wizard.PlayerStaticData.UserRankCurrentFormat().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true) as Texture;
        }));
    }

    void OnDestroy() {
        var pRankIcon = RankIcon;
        // mainTexture is set only in the load callback, so the asset is removed only once that
        // load has finished.
        if( pRankIcon.mainTexture != null )	{
        	Cute.Toolbox.ResourcesManager.RemoveAsset(rankIconPath);
        }
    }
}
