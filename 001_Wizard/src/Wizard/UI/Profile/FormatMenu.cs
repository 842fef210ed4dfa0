/*
 * Fills the profile's ranked panel for one format. It sets the headlines and loads the large rank
 * icon named by the rank as two digits. Master rank shows master points. Any other rank shows
 * battle points, the points still needed and a gauge.
 */
using UnityEngine;

namespace Wizard.UI.Profile {
public class FormatMenu : UnityEngine.MonoBehaviour
{
	[SerializeField] private UITexture						_texRankIcon;
	[SerializeField] private	GameObject				_objBattlePointRoot;
	[SerializeField] private	UILabel						_labelHeadlineBP;
	[SerializeField] private	UILabel						_labelBP;
	[SerializeField] private	UILabel						_labelHeadlineNextBP;
	[SerializeField] private	UILabel						_labelNextBP;
	[SerializeField] private	UISprite					_spriteBPGauge;
	[SerializeField] private	GameObject				_objMasterPointRoot;
	[SerializeField] private	UILabel						_labelHeadlineMP;
	[SerializeField] private	UILabel						_labelMP;

	public void Init(ProfileUI inMainScript, Format inFormat) {
		var st = Data.SystemText;

		// BP
		_labelHeadlineBP.text				= st.Get("Profile_0010");
		_labelHeadlineNextBP.text		= st.Get("Profile_0011");
		_labelHeadlineMP.text				= st.Get("Profile_0020");

		// ランクアイコン
		{
			string assetPath;
			int userRank = PlayerStaticData.UserRank(inFormat);
			// The rank is padded to two digits to form the asset key, so rank 7 becomes "07".
			assetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(userRank.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true);
			_texRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(assetPath, true, false) as Texture;
		}

		// ポイント
		bool isMaster = PlayerStaticData.IsMasterRank(inFormat);
		// Exactly one of the two point groups is visible, chosen by master status.
		_objBattlePointRoot.SetActive(!isMaster);
		_objMasterPointRoot.SetActive(isMaster);
		if (isMaster) {
			_labelMP.text = PlayerStaticData.UserMasterPoint(inFormat).ToString();
		} else {
			int currentRankExp = PlayerStaticData.UserBattlePointEachRank(inFormat);
			int nextLevelExp = PlayerStaticData.UserNextRankExp(inFormat);
			_labelBP.text = PlayerStaticData.UserBattlePoint(inFormat).ToString();
			// At max rank the next-rank label shows "-", but the gauge below is still computed
			// from the same values.
			_labelNextBP.text = !PlayerStaticData.IsMaxRank(inFormat) ? nextLevelExp.ToString() : "-";
			// The fill is progress within the current rank: 300 earned with 700 to go gives 300 /
			// 1000 = 0.3.
			_spriteBPGauge.fillAmount = (float) currentRankExp / (float) (currentRankExp + nextLevelExp);
		}
	}
}
}
