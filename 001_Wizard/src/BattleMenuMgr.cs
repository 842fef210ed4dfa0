/*
 * Fills the battle intro menu with both sides' names, points, emblems, degree, rank and country
 * icons, class art, room ID and the rank winner reward, then animates the panels in.
 * DisplayBattleMenu first calls InitializeBattleMenu, which records each panel's resting local
 * position in defPosDict, pushes the panels off that spot and makes the user panel transparent.
 * DisplayBattleMenu then tweens them back to the recorded positions over 0.3 seconds and fades the
 * user panel in. Most values come from the network user info during watched or network battles,
 * and from local player data or fixed defaults otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;


/// <summary>
/// Menu shown before a battle. Player data goes into the P panels and opponent data into the E
/// panels, using fixed slots: labels[0] name, labels[1] points, textures[0] emblem, [1] degree, [2]
/// rank, [3] country, objs[0] class info.
/// </summary>
public class BattleMenuMgr : MonoBehaviour
{
	[SerializeField]
	GameObject	UserPanel;

	[SerializeField]
	NguiObjs	UserPanelP;

	[SerializeField]
	NguiObjs	UserPanelE;

	[SerializeField]
	GameObject	CharPanelP;

	[SerializeField]
	GameObject	CharPanelE;

	[SerializeField]
	UITexture	CharTextureP;

	[SerializeField]
	UITexture	CharTextureE;

	[SerializeField]
	GameObject	_roomIDRoot;

	[SerializeField]
	UILabel		_roomIDLabel;

	// ワンプラ報酬　-------->
	[SerializeField]
	GameObject	_winnerRewardRoot;

	[SerializeField]
	UISprite	_winnerRewardBox;

	[SerializeField]
	UILabel		_winnerRewardNameLabel;

	[SerializeField]
	GameObject	_vsRoot;
	// <----------

	[SerializeField]
	GameObject _ratingRoot;

	//未設定時のエンブレムID
	public const int DEFAULT_EMBLEM_ID = 100000000;

	/// <summary>
	/// Resting local positions keyed "UserPanel", "CharPanelP" and "CharPanelE", filled by
	/// InitializeBattleMenu and read by DisplayBattleMenu's tweens.
	/// </summary>
	private Dictionary<string, Vector3> defPosDict = new Dictionary<string, Vector3>();

	/// <summary>
	/// Must initialize before tweening: the dictionary lookups below would throw if the keys had
	/// not been stored yet.
	/// </summary>
	public void DisplayBattleMenu()
	{
		InitializeBattleMenu ();

		iTween.MoveTo(UserPanel, iTween.Hash("position", defPosDict["UserPanel"],"time", 0.3f,"islocal",true,"easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(CharPanelP, iTween.Hash("position", defPosDict["CharPanelP"],"time", 0.3f,"islocal",true,"easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(CharPanelE, iTween.Hash("position", defPosDict["CharPanelE"],"time", 0.3f,"islocal",true,"easetype", iTween.EaseType.easeOutExpo));

		// The zero-duration tween forces alpha to 0 first, so the 0.3 second fade always starts
		// from fully transparent.
		TweenAlpha.Begin(UserPanel, 0.0f, 0.0f);
		TweenAlpha.Begin(UserPanel, 0.3f, 1.0f);
	}

	/// <summary>
	/// 	対戦画面で表示するネット対戦情報(UI)の初期化
	/// </summary>
	private void InitializeBattleMenu()
	{
		var dataMgr = GameMgr.GetIns().GetDataMgr();
		var networkUserInfoData = GameMgr.GetIns().GetNetworkUserInfoData();
		var userName = Wizard.PlayerStaticData.UserName.ToString();
		
		// When watching a battle, the self side shows the watched player taken from network info,
		// not the local user.
		if (GameMgr.GetIns().IsWatchBattle) {
			userName = networkUserInfoData.GetSelfName();
		}

		UserPanelP.labels[0].text = userName;

		//ネット対戦時は上書きする
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			//IDが隠されている状態の場合は、表示名を隠してそれっぽくする。
			UserPanelE.labels[0].text = VideoHostingUtil.GetUserNameHidden(networkUserInfoData.GetOpponentName().ToString());
		}
		else
		{
			//ネット対戦時以外はチャーデータから取得した名前を表示
			UserPanelE.labels[0].text   = dataMgr.GetEnemyCharaData().chara_name;
		}

		//自分のバトルポイントを取得
		if (dataMgr.m_BattleType == DataMgr.BattleType.RANKBATTLE)
		{
			// A master-rank player shows master points. Otherwise battle points are shown, taken
			// from network info when watching.
			if (Wizard.PlayerStaticData.IsMasterRankCurrentFormat())
			{
				UserPanelP.labels[1].text = Wizard.PlayerStaticData.UserMasterPointCurrentFormat().ToString();
			}
			else
			{
				var resultSelfPoint = Wizard.PlayerStaticData.UserBattlePointCurrentFormat();
				if (GameMgr.GetIns().IsWatchBattle) {
					resultSelfPoint = networkUserInfoData.GetSelfBattlePoint();
				}
				UserPanelP.labels[1].text = resultSelfPoint.ToString();
			}

			//相手のバトルポイントを取得
			if (networkUserInfoData.GetOpponentIsMasterRank())
			{
				UserPanelE.labels[1].text = networkUserInfoData.GetOpponentMasterPoint().ToString();
			}
			else
			{
				UserPanelE.labels[1].text = networkUserInfoData.GetOpponentBattlePoint().ToString();
			}
		}
		else
		{
			// Outside rank battles the point labels are hidden, not cleared.
			UserPanelP.labels[1].gameObject.SetActive(false);
			UserPanelE.labels[1].gameObject.SetActive(false);
		}

		//自分のエンブレムを反映
		if (GameMgr.GetIns().IsWatchBattle) {
			// When watching, the emblem is loaded by the watched player's emblem ID, so local
			// emblem data does not apply.
			UserPanelP.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(networkUserInfoData.GetSelfEmblemId().ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		} else {
			Wizard.PlayerStaticData.AttachUserEmblemTexture(UserPanelP.textures[0], Wizard.PlayerStaticData.EmblemTexSize.M);
		}

		//相手のエンブレムを反映
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			UserPanelE.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(networkUserInfoData.GetOpponentEmblemId().ToString(),Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		}
		else
		{
			// Offline opponents have no emblem of their own, so DEFAULT_EMBLEM_ID is used.
			var defaultEmblemAssetName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(DEFAULT_EMBLEM_ID.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, false);
			if (Cute.Toolbox.ResourcesManager.IsLoadedAssetBundle(defaultEmblemAssetName))
			{
				UserPanelE.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(DEFAULT_EMBLEM_ID.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
			}
			else
			{
				UserPanelE.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(DEFAULT_EMBLEM_ID.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
			}
		}
		//自分の難易度アイコン
		if (GameMgr.GetIns().IsWatchBattle) {
			UserPanelP.textures[1].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(networkUserInfoData.GetSelfDegreeId().ToString(),Cute.ResourcesManager.AssetLoadPathType.Degree_S, true), true, false) as Texture;
		} else {
			Wizard.PlayerStaticData.AttachUserDegreeTexture(UserPanelP.textures[1], Wizard.PlayerStaticData.DegreeTexSize.S);			
		}

		//相手の難易度アイコン
		// NOTE: CPU(ストーリーモード、練習モード、オフラインCPU対戦、オフラインチュートリアル)の場合、練習難易度のアイコンを使用します。
		var opponentDegreeId = !GameMgr.GetIns().IsNetworkBattle ? dataMgr.PracticeDifficultyDegreeId : networkUserInfoData.GetOpponentDegreeId()
		;
		// In story battles no degree texture is loaded, yet the next line still activates the
		// object, so it keeps whatever texture it already had.
		if (dataMgr.m_BattleType != DataMgr.BattleType.STORY)
			{
			UserPanelE.textures[1].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(opponentDegreeId.ToString(),Cute.ResourcesManager.AssetLoadPathType.Degree_S, true), true, false) as Texture;;
		}

		UserPanelE.textures[1].gameObject.SetActive(true);

		//ランク
		if( dataMgr.m_BattleType != DataMgr.BattleType.PRACTICE && dataMgr.m_BattleType != DataMgr.BattleType.STORY )
		{
			// The network rank is used only when watching a battle. The rank
			// is padded to two digits, so rank 7 loads "07".
			if (GameMgr.GetIns().IsWatchBattle) {
				UserPanelP.textures[2].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(networkUserInfoData.GetSelfRank().ToString("00"),Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true), true, false) as Texture;
			} else {
				Wizard.PlayerStaticData.AttachUserRankTexture(UserPanelP.textures[2], Wizard.PlayerStaticData.RankTexSize.S);
			}
			// The opponent rank always comes from network info, padded the same way, so rank 12
			// loads "12" and rank 3 loads "03".
			UserPanelE.textures[2].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(networkUserInfoData.GetOpponentRank().ToString("00"),Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true), true, false) as Texture;
		}
		else
		{
			// Practice and story battles hide both rank icons.
			UserPanelP.textures[2].gameObject.SetActive(false);
			UserPanelE.textures[2].gameObject.SetActive(false);
		}

		//国コード
		if (GameMgr.GetIns().IsWatchBattle) {
			UserPanelP.textures[3].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(networkUserInfoData.GetSelfCountryCode().ToString(),Cute.ResourcesManager.AssetLoadPathType.Country_M, true), true, false) as Texture;
		} else {
			Wizard.PlayerStaticData.AttachUserCountryTexture(UserPanelP.textures[3], Wizard.PlayerStaticData.CountryTexSize.M);			
		}

		//相手の国コード
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			UserPanelE.textures[3].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(networkUserInfoData.GetOpponentCountryCode().ToString(),Cute.ResourcesManager.AssetLoadPathType.Country_M, true), true, false) as Texture;
		}
		else
		{
			// Offline opponents have no country, so their flag is hidden.
			UserPanelE.textures[3].gameObject.SetActive(false);
		}


		//キャラ詳細部分
		UserPanelP.objs[0].GetComponent<Wizard.ClassInfoParts>().InitByCharaPrm(dataMgr.GetPlayerCharaData());
		// Class details for each side come from the character data in DataMgr.
		UserPanelE.objs[0].GetComponent<Wizard.ClassInfoParts>().InitByCharaPrm(dataMgr.GetEnemyCharaData());

		//キャラ画像
		var PlayerClassAssetName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(dataMgr.GetPlayerSkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false);
		// Skin IDs are padded to two digits, so skin 5 gives "05". The name built with false is
		// used for the loaded-bundle check and the async load, and the path built with true is
		// used for LoadObject.
		var EnemyClassAssetName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(dataMgr.GetEnemySkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false);

		// If the bundle is already loaded, the texture is set at once. Otherwise a coroutine on
		// this component loads it, adds the path to BattleListAssetPathList and then sets the
		// texture, so the art appears after a delay. If this object is disabled or destroyed
		// first, Unity stops the coroutine.
		if(Cute.Toolbox.ResourcesManager.IsLoadedAssetBundle(PlayerClassAssetName))
		{
			CharTextureP.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(dataMgr.GetPlayerSkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true, false);
		}
		else
		{
			StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(PlayerClassAssetName, ()=> {
				Cute.Toolbox.ResourcesManager.BattleListAssetPathList.Add(PlayerClassAssetName);
				CharTextureP.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(dataMgr.GetPlayerSkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true, false);
			}));
		}
		if(Cute.Toolbox.ResourcesManager.IsLoadedAssetBundle(EnemyClassAssetName))
		{
			CharTextureE.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(dataMgr.GetEnemySkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true, false);
		}
		else
		{
			StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(EnemyClassAssetName, ()=> {
				Cute.Toolbox.ResourcesManager.BattleListAssetPathList.Add(EnemyClassAssetName);
				CharTextureE.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(dataMgr.GetEnemySkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true, false);
			}));
		}
		
		//公式ユーザー
		var isSelfOfficialUser = (GameMgr.GetIns().IsWatchBattle) ? networkUserInfoData.GetSelfIsOfficialUser() : Wizard.PlayerStaticData.IsOfficialUserDisplay;
		// The opponent official icon can only be shown in network battles and is false otherwise.
		var isOpponentOfficialUser = (GameMgr.GetIns().IsNetworkBattle) && networkUserInfoData.GetOpponentIsOfficialUser();
		UserPanelP.gameObject.GetComponent<Wizard.BattleMenuUserPanel>().SetActiveOfficialUserIconSprite(isSelfOfficialUser);
		UserPanelE.gameObject.GetComponent<Wizard.BattleMenuUserPanel>().SetActiveOfficialUserIconSprite(isOpponentOfficialUser);

		//アニメーション準備
		defPosDict["UserPanel"] = UserPanel.transform.localPosition;
		defPosDict["CharPanelP"] = CharPanelP.transform.localPosition;
		defPosDict["CharPanelE"] = CharPanelE.transform.localPosition;
		// Start offsets for the slide-in: the user panel 50 units below its rest spot, and the
		// character panels 300 units outward to the left and right. For example, a rest position
		// of (0, 100, 0) starts at (0, 50, 0).
		UserPanel.transform.localPosition  = defPosDict["UserPanel"] + Vector3.down * 50;
		CharPanelP.transform.localPosition = defPosDict["CharPanelP"] + Vector3.left * 300;
		CharPanelE.transform.localPosition = defPosDict["CharPanelE"] + Vector3.right * 300;

		// Keeps the user panel invisible until DisplayBattleMenu fades it in.
		TweenAlpha.Begin(UserPanel, 0.0f, 0.0f);

		//リバーススキルがONなら右向きに
		if (dataMgr.GetEnemyBattleSkillReverse() == 0)
		{
			// When the enemy reverse value is 0, the enemy art is mirrored horizontally: the UV
			// rect starts at u = 1 with width -1.
			CharTextureE.uvRect = new Rect(1, 0, -1, 1);
		}

		// 部屋番号
		_SetupRoomIDObj();

		//ワンプラ報酬
		SetupRankWinnerReward();

		//レーティングマッチ
		if (Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Kor.ToString()) {
			// The rating block is shown only when the text language string equals LANG_TYPE.Kor.
			_ratingRoot.SetActive (true);
		} else {
			_ratingRoot.SetActive (false);
		}

	}

	/// <summary>
	/// Decides whether the room ID row is shown and fills it in. The room is taken as a room match
	/// only when a ConnectController exists.
	/// </summary>
	private void _SetupRoomIDObj()
	{
		// 部屋対戦であれば、部屋IDを表示する.
		bool isRoomMatch = Wizard.RoomMatch.RoomBase.ConnectController != null;
		// Replays always hide the room ID.
		if (GameMgr.GetIns().IsReplayBattle) {
			// リプレイは失効しているので非表示
			_roomIDRoot.SetActive (false);
		} else {
			_roomIDRoot.SetActive (isRoomMatch);
			if (isRoomMatch) {
				// The ID is zero-padded to five digits, so 42 is shown as "00042".
				_roomIDLabel.text = string.Format("{0:00000}", Wizard.RoomMatch.RoomBase.ConnectController.DisplayRoomID);
			} else if (Wizard.Data.BattleRecoveryInfo != null && GameMgr.GetIns().GetDataMgr().IsRoomBattleType()) {
				// With no live connection, a recovered room battle shows the display ID saved in
				// PlayerPrefsWrapper, formatted the same way.
				_roomIDRoot.SetActive(true);
				_roomIDLabel.text = string.Format("{0:00000}", Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID));
			}
		}
	}

	/// <summary>
	/// 	ワンプラ報酬オブジェクトをセットアップ
	/// </summary>
	private void SetupRankWinnerReward()
	{
		// Shows the winner reward box only in rank battles. Other battle types leave the reward
		// and vs objects as they are.
		var isRank = GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.RANKBATTLE;
		// ランク戦でなければ何もしない
		if (isRank == false) {
			return;
		}
		// The reward object is kept on GameMgr and reused, so it is created from saved prefs only
		// the first time.
		var winnerReward = GameMgr.GetIns()._rankWinnerReward;
		if (winnerReward == null) {
            // 新規生成.
            var grade = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE);
            var displayString = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING);
            // Both a non-zero grade and a non-empty display string are required. Otherwise the
            // reward root is hidden.
            if (grade != 0 && displayString != string.Empty) {
				// The created object is hidden right away because its detail values are not set
				// yet. It is used here only as a data source.
				GameMgr.GetIns()._rankWinnerReward = UIManager.GetInstance().createRankWinnerReward();
				GameMgr.GetIns()._rankWinnerReward.SetInfomation(grade, displayString);
				// まだ詳細値が入っていないのでここで非表示.
				GameMgr.GetIns()._rankWinnerReward.gameObject.SetActive(false);
				winnerReward = GameMgr.GetIns()._rankWinnerReward;
			}
			else {
				_winnerRewardRoot.SetActive(false);
			}
		}

		// An existing or newly created reward replaces the vs object with the reward box, and the
		// box sprite and position are taken from the reward.
		if (winnerReward != null) {
			UIManager.GetInstance().AttachAtlas(_winnerRewardRoot, true);
			_winnerRewardNameLabel.text = winnerReward.RewardString;
			_winnerRewardBox.spriteName = winnerReward.GetBoxSpriteName();
			_winnerRewardBox.transform.localPosition = winnerReward.GetBattleMenuBoxPosition();
			_winnerRewardRoot.SetActive(true);
			_vsRoot.SetActive(false);
		}
	}

}
