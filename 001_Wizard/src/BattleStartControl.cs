/*
 * Prepares and plays the intro shown before a battle. It shows both sides' portraits, user panels
 * and a VS mark, then shuffles two cards whose reveal shows who goes first. SetUp must run first.
 * In a live network match it waits for both start infos and the opponent's assets. Otherwise it
 * initializes at once. Initialize fills the user panels, records each moving element's local
 * position in DefaultPosDict, hides the object and raises IsReady. CreateStartVfx then builds a
 * chain of instant steps and waits. The chain reads DefaultPosDict, so a missing key would throw
 * KeyNotFoundException. In battle recovery the chain is replaced by a single step that only hides
 * the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.Battle.View.Vfx;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View;

/// <summary>
/// アリーナマッチング演出を管理しているクラスです.
/// </summary>
public class BattleStartControl : MonoBehaviour {

	/// <summary>
	/// Set to true only at the end of Initialize, whether SetUp took the direct or the coroutine
	/// path. No shown code resets it to false.
	/// </summary>
	public bool IsReady { get; private set; }

	//-------------------------------------------------------------------------

	// UI用コンポーネント

	[SerializeField] private UIPanel MainPanel;
	[SerializeField] private UISprite BgBlack;
	/// <summary>
	/// Portrait textures. The P fields belong to the player side and the E fields to the opponent
	/// side throughout this class.
	/// </summary>
	[SerializeField] private UITexture CharP;
	[SerializeField] private UITexture CharE;
	[SerializeField] private Wizard.ClassInfoParts ClassInfoP;
	[SerializeField] private Wizard.ClassInfoParts ClassInfoE;
	[SerializeField] private UILabel ClassNameP;
	[SerializeField] private UILabel ClassNameE;
	[SerializeField] private UILabel CharaNameP;
	[SerializeField] private UILabel CharaNameE;
	/// <summary>
	/// textures[0..3] receive degree, emblem, country flag and rank icon in that order. labels[0]
	/// holds the name and labels[1] the points.
	/// </summary>
	[SerializeField] private NguiObjs UserPanelP;
	[SerializeField] private NguiObjs UserPanelE;
	/// <summary>
	/// The VS mark, the lines beside it and the VS title. Each is faded and scaled by
	/// CreateStartVfx.
	/// </summary>
	[SerializeField] private UISprite VsArcane;
	[SerializeField] private UISprite VsLine;
	[SerializeField] private UISprite VsTitle;
	/// <summary>
	/// The two cards flipped and shuffled at the end of the intro. Their labels and TurnLabel are
	/// filled from SystemText keys.
	/// </summary>
	[SerializeField] private UISprite CardP;
	[SerializeField] private UISprite CardE;
	[SerializeField] private UILabel CardLabelP;
	[SerializeField] private UILabel CardLabelE;
	[SerializeField] private UILabel TurnLabel;

	//-------------------------------------------------------------------------
	// プライベート変数

	private IDictionary<string, Vector3> DefaultPosDict = new Dictionary<string, Vector3>();

	/// <summary>
	/// カードの画像のスプライトの名前(表)
	/// </summary>
	private string CardFrontSpriteName = "battle_card_marigan_00";

	/// <summary>
	/// カードの画像のスプライトの名前(裏)
	/// </summary>
	private string CardBackSpriteName = "battle_card_marigan_03";

	//-------------------------------------------------------------------------

	public void SetUp(SBattleLoad battleLoad) {
		// Only a live network match that is not a recovery, watch or replay needs the server's
		// start info before filling the panels. Every other case initializes synchronously.
		if (GameMgr.GetIns().IsNetworkBattle
			&& !BattleMgrBase.GetIns().IsRecovery
			&& !GameMgr.GetIns().IsWatchBattle
			&& !GameMgr.GetIns().IsReplayBattle) {

			// Initialize runs later here, so IsReady stays false until the opponent assets have
			// loaded.
			StartCoroutine(CheckAbleToInitialize(battleLoad));
		} else {
			Initialize();
		}
	}

	/// <summary>
	/// Polls once per frame with no timeout until both self and opponent start info are non-null.
	/// It then loads the opponent assets and initializes from their completion callback.
	/// </summary>
	private IEnumerator CheckAbleToInitialize(SBattleLoad battleLoad) {
		while (GameMgr.GetIns().GetNetworkUserInfoData().SelfBattleStartInfo == null
			|| GameMgr.GetIns().GetNetworkUserInfoData().OppoBattleStartInfo == null) {

			yield return null;
		}

		// Initialize runs only if LoadOpponentAssets invokes this callback.
		battleLoad.LoadOpponentAssets(() => {
			Initialize();
		});
	}

	/// <summary>
	/// Leaves the object inactive and transparent. Nothing shows until CreateStartVfx reactivates
	/// it and sets the panel alpha back to 1.
	/// </summary>
	private void Initialize() {
		
		// Hides the panel, so the intro never flashes its unanimated layout.
		MainPanel.alpha = 0f;

		InitBattleStartControl(); //演出用に毎リトライでも初期化を行います

		//最後にActiveをFalseにしないといけない
		gameObject.SetActive(false);

		// Raised last, so any caller polling IsReady sees it only after the panels are filled and
		// the object is hidden.
		IsReady = true;
	}

	/// <summary>
	/// In a watch battle the player side reads the self fields of the network info, and otherwise
	/// the local PlayerStaticData. The opponent side reads the network opponent fields in network
	/// battles and NPC data otherwise. The positions recorded at the end overwrite the same keys on
	/// each call.
	/// </summary>
	private void InitBattleStartControl(){
		DataMgr data_mgr = GameMgr.GetIns().GetDataMgr();
		NetworkUserInfoData net_mgr = GameMgr.GetIns().GetNetworkUserInfoData();

		//プレイヤーの階位
		if (GameMgr.GetIns().IsWatchBattle) {
			// Builds a medium-size degree texture path from the self degree id in the network
			// info.
			UserPanelP.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(net_mgr.GetSelfDegreeId().ToString(), Cute.ResourcesManager.AssetLoadPathType.Degree_M, true), true); 
		} else {
			PlayerStaticData.AttachUserDegreeTexture(UserPanelP.textures[0], PlayerStaticData.DegreeTexSize.M);
		}

		//エネミーの階位
		string path;
		// An offline opponent's degree comes from the practice difficulty setting instead of a
		// user profile.
		if(GameMgr.GetIns().IsNetworkBattle) {
			path = net_mgr.GetOpponentDegreeId().ToString();
		} else {
			int degree_id = data_mgr.PracticeDifficultyDegreeId;
			path = degree_id.ToString();
		}

		// The opponent degree texture is replaced only in network or PRACTICE battles. Other
		// offline types leave the panel's existing texture as it is.
		if (GameMgr.GetIns().IsNetworkBattle || data_mgr.m_BattleType == DataMgr.BattleType.PRACTICE) {
			UserPanelE.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(path, Cute.ResourcesManager.AssetLoadPathType.Degree_M, true), true);
		}

		//プレイヤーのエンブレム
		if (GameMgr.GetIns().IsWatchBattle) {
			UserPanelP.textures[1].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(net_mgr.GetSelfEmblemId().ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true);
		} else {
			PlayerStaticData.AttachUserEmblemTexture(UserPanelP.textures[1], PlayerStaticData.EmblemTexSize.M);
		}

		//エネミーのエンブレム
		if(GameMgr.GetIns().IsNetworkBattle) {
			UserPanelE.textures[1].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(net_mgr.GetOpponentEmblemId().ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true);
		} else {
			// Offline opponents always get the same fixed emblem id.
			UserPanelE.textures[1].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath( 100000000.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true);
		}
		
		//プレイヤーの国旗
		if (GameMgr.GetIns().IsWatchBattle) {
			// The non-generic LoadObject is cast with as, so a loaded asset that is not a Texture
			// becomes null here.
			UserPanelP.textures[2].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(net_mgr.GetSelfCountryCode().ToString(), Cute.ResourcesManager.AssetLoadPathType.Country_M, true), true) as Texture;
		} else {
			PlayerStaticData.AttachUserCountryTexture(UserPanelP.textures[2], PlayerStaticData.CountryTexSize.M);
		}
		//エネミーの国旗
		if (GameMgr.GetIns().IsNetworkBattle) {
			//オンラインバトル時
			UserPanelE.textures[2].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(net_mgr.GetOpponentCountryCode().ToString(), Cute.ResourcesManager.AssetLoadPathType.Country_M, true), true) as Texture;
		}

		//プレイヤーのランク
		if (GameMgr.GetIns().IsWatchBattle) {
			// Rank ids are padded to two digits for the asset name, for example rank 7 becomes
			// "07".
			UserPanelP.textures[3].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(net_mgr.GetSelfRank().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true), true) as Texture;
		} else if (data_mgr.IsDipslayHighRankFormat()) {
			// When the high-rank format applies, the player's rank texture is attached by
			// PlayerStaticData. Otherwise it is loaded from the current-format rank.
			PlayerStaticData.AttachUserRankTexture(UserPanelP.textures[3], PlayerStaticData.RankTexSize.S);
		} else {
			UserPanelP.textures[3].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRankCurrentFormat().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true), true) as Texture;
		}
		//エネミーのランク
		if(GameMgr.GetIns().IsNetworkBattle) {
			//オンラインバトル時
			UserPanelE.textures[3].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(net_mgr.GetOpponentRank().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true), true) as Texture;
		}
		
		// ユーザー名
		if (GameMgr.GetIns().IsWatchBattle) {
			// A watched match shows the name from the network info rather than the local user's
			// name.
			UserPanelP.labels[0].text = net_mgr.GetSelfName();
		} else {
			// Concatenating with "" turns a null UserName into an empty string.
			UserPanelP.labels[0].text = "" + PlayerStaticData.UserName;
		}
		// エネミーの名前
		if(GameMgr.GetIns().IsNetworkBattle) {
			//オンラインバトル時
			UserPanelE.labels[0].text = VideoHostingUtil.GetUserNameHidden("" + net_mgr.GetOpponentName());
		} else {
			// NPC opponents show the character name from the enemy character data.
			UserPanelE.labels[0].text = data_mgr.GetEnemyCharaData().chara_name;
		}

		//ポイントの設定
		Format f = Data.CurrentFormat;
		// Points come from the high-rank format when that display applies, otherwise from the
		// current format.
		if (data_mgr.IsDipslayHighRankFormat()) {
			f = PlayerStaticData.HighRankFormat();
		}

		// The point labels are shown only in RANKBATTLE. In other battle types they are
		// deactivated and their text is left untouched.
		bool is_rankbattle = data_mgr.m_BattleType == DataMgr.BattleType.RANKBATTLE;

		UILabel label_point_p = UserPanelP.labels[1];
		UILabel label_point_e = UserPanelE.labels[1];

		label_point_p.gameObject.SetActive(is_rankbattle);
		label_point_e.gameObject.SetActive(is_rankbattle);

		if(is_rankbattle) {
			// Master rank players show master points, and everyone else shows battle points.
			if(PlayerStaticData.IsMasterRank(f)) {
				label_point_p.text = PlayerStaticData.UserMasterPoint(f).ToString();
			} else {
				label_point_p.text = PlayerStaticData.UserBattlePoint(f).ToString();
			}

			if(GameMgr.GetIns().IsNetworkBattle) {
				if (net_mgr.GetOpponentIsMasterRank()) {
					label_point_e.text = net_mgr.GetOpponentMasterPoint().ToString();
				}else{
					label_point_e.text = net_mgr.GetOpponentBattlePoint().ToString();
				}
			} else {
					// An offline opponent in a rank battle shows "0".
					label_point_e.text = "0";
			}
		}

		//公式バッジ表示
		bool official_user_p = GameMgr.GetIns().IsWatchBattle ? net_mgr.GetSelfIsOfficialUser() : PlayerStaticData.IsOfficialUserDisplay;
		// The opponent badge can appear only in network battles. NPCs always have it hidden.
		bool official_user_e = GameMgr.GetIns().IsNetworkBattle ? net_mgr.GetOpponentIsOfficialUser() : false; // NPCは表示をしない
		// Each user panel object must carry a BattleStartUserPanel component.
		UserPanelP.gameObject.GetComponent<BattleStartUserPanel>().SetActiveOfficialUserIconSprite(official_user_p);
		UserPanelE.gameObject.GetComponent<BattleStartUserPanel>().SetActiveOfficialUserIconSprite(official_user_e);

		//リトライ時の演出は、以下に最初の座標などを登録すると勝手に元に戻してくれるので
		//特別にDictionary化する必要はありませんが、念の為やっておきました。
		DefaultPosDict["UserPanelP"] = UserPanelP.transform.localPosition;
		// These are the rest positions. Every slide-in tween in CreateStartVfx starts at an offset
		// from them and returns to them, and the first step restores them.
		DefaultPosDict["UserPanelE"] = UserPanelE.transform.localPosition;

		DefaultPosDict["CharP"] = CharP.transform.localPosition;
		DefaultPosDict["CharE"] = CharE.transform.localPosition;

		DefaultPosDict["ClassNameP"] = ClassNameP.transform.localPosition;
		DefaultPosDict["ClassNameE"] = ClassNameE.transform.localPosition;

		DefaultPosDict["CharaNameP"] = CharaNameP.transform.localPosition;
		DefaultPosDict["CharaNameE"] = CharaNameE.transform.localPosition;

		// The cards rest here. The first step pushes them 1000 units below, and the draw step
		// raises them back.
		DefaultPosDict["CardP"] = CardP.transform.localPosition;
		DefaultPosDict["CardE"] = CardE.transform.localPosition;

		// TurnLabel slides in from 50 units right of this position.
		DefaultPosDict["TurnLabel"] = TurnLabel.transform.localPosition;
	}

	/// <summary>
	/// Builds the sequence without playing it, so the caller runs the returned vfx. The wait steps
	/// add up to 3.58 seconds plus waitTime. waitTime is how long the introduction holds after the
	/// portraits slide in, before the exit step.
	/// </summary>
	public VfxBase CreateStartVfx(float waitTime) {
		//バトルリカバリー時はVFXを再生しない、その代わりに演出用のオブジェクトは非表示にしておく
		if(BattleMgrBase.GetIns().IsRecovery) {
			// In recovery no animation is built. The single step only deactivates the object.
			return Wizard.Battle.View.Vfx.InstantVfx.Create(() => {
				gameObject.SetActive(false);
			});
		}

		// Reactivated here because Initialize left it inactive.
		gameObject.SetActive(true);
		VfxBase vfx;

		// Steps run in the order listed. Each WaitVfx gives the tweens started by the preceding
		// step time to finish before the next step begins.
		vfx = SequentialVfxPlayer.Create(
			//初期化
			InstantVfx.Create(() => {
				//プレイヤーのスキン
				Texture t;
				// Skins are loaded when this step runs, not when the sequence is built. The id is
				// padded to two digits, for example 3 becomes "03".
				t = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(GameMgr.GetIns().GetDataMgr().GetPlayerSkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true) as Texture;
				CharP.mainTexture = t;
				CharP.material = null;
				//エネミーのスキン
				t = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true) as Texture;
				CharE.mainTexture = t;
				CharE.material = null;

				//プレイヤーのクラス・ミサワ・プリズム
				ClassInfoP.InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetPlayerCharaData());
				//エネミーのクラス・ミサワ・プリズム
				ClassInfoE.InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetEnemyCharaData());

				// Restores every recorded position, so a replayed intro starts from the same
				// layout wherever the previous run's tweens left things.
				UserPanelP.transform.localPosition = DefaultPosDict["UserPanelP"];
				UserPanelE.transform.localPosition = DefaultPosDict["UserPanelE"];

				CharP.transform.localPosition = DefaultPosDict["CharP"];
				CharE.transform.localPosition = DefaultPosDict["CharE"];

				ClassNameP.transform.localPosition = DefaultPosDict["ClassNameP"];
				ClassNameE.transform.localPosition = DefaultPosDict["ClassNameE"];

				CharaNameP.transform.localPosition = DefaultPosDict["CharaNameP"];
				CharaNameE.transform.localPosition = DefaultPosDict["CharaNameE"];

				// Both cards start 1000 units below their rest positions, off the layout, until
				// the draw step.
				CardP.transform.localPosition = DefaultPosDict["CardP"] + (Vector3.down * 1000);
				CardE.transform.localPosition = DefaultPosDict["CardE"] + (Vector3.down * 1000);

				TurnLabel.transform.localPosition = DefaultPosDict["TurnLabel"];

				// Every element that fades in starts transparent. The card colors are reset to
				// white because the reveal step tints CardE gray.
				BgBlack.alpha = 0f;
				CharP.alpha = 0f;
				CharE.alpha = 0f;
				ClassNameP.alpha = 0f;
				ClassNameE.alpha = 0f;
				CharaNameP.alpha = 0f;
				CharaNameE.alpha = 0f;
				VsArcane.alpha = 0f;
				VsLine.alpha = 0f;
				VsTitle.alpha = 0f;
				CardP.color = Color.white;
				CardE.color = Color.white;
				TurnLabel.alpha = 0f;

				// A zero-length alpha tween hides each user panel at once, through the panel's
				// game object.
				TweenAlpha.Begin(UserPanelP.gameObject, 0f, 0f);
				TweenAlpha.Begin(UserPanelE.gameObject, 0f, 0f);

				// Undoes the 5x scale that the exit step leaves on the VS mark.
				VsArcane.transform.localScale = Vector3.one;

				// Before the shuffle, the player's card shows Battle_0430 and the opponent's card
				// shows Battle_0431.
				CardLabelP.text = Data.SystemText.Get("Battle_0430");
				CardLabelE.text = Data.SystemText.Get("Battle_0431");

				// The panel becomes visible only after all the resets above, so the first rendered
				// frame is already hidden content.
				MainPanel.alpha = 1f;
			}),
			//VSタイトルの演出
			InstantVfx.Create(() => {
				// The title starts at 10x scale and shrinks to 1x over 0.30 s while fading in. The
				// following 0.30 s wait matches that duration.
				TweenAlpha.Begin(VsTitle.gameObject, 0.30f, 1.0f);
				VsTitle.transform.localScale = Vector3.one * 10;
				iTween.ScaleTo(VsTitle.gameObject, iTween.Hash(
					"scale", Vector3.one, 
					"time", 0.30f,
					"islocal", true,
					"easetype", iTween.EaseType.easeInCubic
				));
			}),
			WaitVfx.Create(0.30f),
			InstantVfx.Create(() => {
				//背景をTween表示
				TweenAlpha.Begin(BgBlack.gameObject, 0.30f, 0.5f);
				//バトル開始SEの再生
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.BATTLE_START_VS);
				//バトル開始エフェクトの再生(VSマーク横のダイヤ)
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_START_VS_1, Vector3.zero);
				//VSマーク横の線
				TweenAlpha.Begin(VsLine.gameObject, 0.30f, 1f);
				// The lines start at a tenth of their width and stretch to full width
				// horizontally.
				VsLine.transform.localScale = new Vector3(0.1f, 1, 1);
				iTween.ScaleTo(VsLine.gameObject, iTween.Hash(
					"scale", Vector3.one, "time", 0.30f,
					"islocal", true, "easetype", iTween.EaseType.easeOutQuad
				));

				//VSマーク
				TweenAlpha.Begin(VsArcane.gameObject, 0.30f, 1f);
				// Rotation is reset so each run spins a full 360° from the same angle.
				VsArcane.transform.localRotation = Quaternion.identity;
				VsArcane.transform.localScale = Vector3.one * 0.1f;
				// The mark grows from 0.1x to 1x in 0.30 s. The 2 s RotateAdd keeps spinning it
				// through the waitTime pause.
				iTween.ScaleTo(VsArcane.gameObject, iTween.Hash(
					"scale", Vector3.one, "time", 0.30f,
					"islocal", true, "easetype", iTween.EaseType.easeInOutQuad
				));
				iTween.RotateAdd(VsArcane.gameObject, iTween.Hash(
					"z", 360f, "time", 2.0f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				//プレイヤーエネミーの立ち絵
				TweenAlpha.Begin(CharP.gameObject, 0.30f, 1f);
				TweenAlpha.Begin(CharE.gameObject, 0.30f, 1f);
				// The player portrait starts 500 units toward +x and the opponent 500 toward -x.
				// Both glide back to their rest positions over 0.5 s.
				CharP.transform.localPosition = DefaultPosDict["CharP"] + (Vector3.right * 500);
				CharE.transform.localPosition = DefaultPosDict["CharE"] + (Vector3.left * 500);

				// エネミーの立ち絵の反転判定
				if (GameMgr.GetIns().GetDataMgr().GetEnemyBattleSkillReverse() == CharaSkillReverse.OFF) { 
					// With reversal OFF the opponent portrait uses the full, unflipped UV rect.
					// Otherwise its existing uvRect is kept.
					CharE.uvRect = new Rect(0, 0, 1, 1);
				}

				iTween.MoveTo(CharP.gameObject, iTween.Hash(
					"position", DefaultPosDict["CharP"], "time", 0.50f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				iTween.MoveTo(CharE.gameObject, iTween.Hash(
					"position", DefaultPosDict["CharE"], "time", 0.50f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				//プレイヤーエネミーの称号名
				TweenAlpha.Begin(ClassNameP.gameObject, 0.30f, 1f).delay = 0.1f;
				// The class name fades start 0.1 s after the portraits, matching the delay on
				// their move tweens below.
				TweenAlpha.Begin(ClassNameE.gameObject, 0.30f, 1f).delay = 0.1f;
				// Class names start 200 units out, in the same directions as their portraits.
				ClassNameP.transform.localPosition = DefaultPosDict["ClassNameP"] + (Vector3.right * 200);
				ClassNameE.transform.localPosition = DefaultPosDict["ClassNameE"] + (Vector3.left * 200);
				iTween.MoveTo(ClassNameP.gameObject, iTween.Hash(
					"position", DefaultPosDict["ClassNameP"], "time", 0.50f, "delay", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				iTween.MoveTo(ClassNameE.gameObject, iTween.Hash(
					"position", DefaultPosDict["ClassNameE"], "time", 0.50f, "delay", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				//プレイヤーエネミーのキャラ名
				TweenAlpha.Begin(CharaNameP.gameObject, 0.30f, 1f).delay = 0.1f;
				TweenAlpha.Begin(CharaNameE.gameObject, 0.30f, 1f).delay = 0.1f;
				// Character names follow the same 200 unit offset and 0.1 s delay as the class
				// names.
				CharaNameP.transform.localPosition = DefaultPosDict["CharaNameP"] + (Vector3.right * 200);
				CharaNameE.transform.localPosition = DefaultPosDict["CharaNameE"] + (Vector3.left * 200);
				iTween.MoveTo(CharaNameP.gameObject, iTween.Hash(
					"position", DefaultPosDict["CharaNameP"], "time", 0.50f, "delay", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				iTween.MoveTo(CharaNameE.gameObject, iTween.Hash(
					"position", DefaultPosDict["CharaNameE"], "time", 0.50f, "delay", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));

				//プレイヤーエネミーのユーザー情報
				TweenAlpha.Begin(UserPanelP.gameObject, 0.30f, 1f);
				TweenAlpha.Begin(UserPanelE.gameObject, 0.30f, 1f);
				// User panels come in from the opposite directions to the portraits: the player's
				// from -x 500, the opponent's from +x 500.
				UserPanelP.transform.localPosition = DefaultPosDict["UserPanelP"] + (Vector3.left * 500);
				UserPanelE.transform.localPosition = DefaultPosDict["UserPanelE"] + (Vector3.right * 500);
				iTween.MoveTo(UserPanelP.gameObject, iTween.Hash(
					"position", DefaultPosDict["UserPanelP"], "time", 0.50f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				iTween.MoveTo(UserPanelE.gameObject, iTween.Hash(
					"position", DefaultPosDict["UserPanelE"], "time", 0.50f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
			}),
			WaitVfx.Create(waitTime),
			//紹介終了
			InstantVfx.Create(() => {
				// The background darkens to 0.9 instead of clearing, since the card shuffle plays
				// next on top of it.
				TweenAlpha.Begin(BgBlack.gameObject, 0.30f, 0.9f);

				TweenAlpha.Begin(VsTitle.gameObject, 0.30f, 0f);
				// The VS title grows to 2x while it fades out.
				iTween.ScaleTo(VsTitle.gameObject, iTween.Hash(
					"scale", Vector3.one * 2, "time", 0.30f,
					"islocal", true, "easetype", iTween.EaseType.easeInExpo
				));

				TweenAlpha.Begin(VsArcane.gameObject, 0.30f, 0f);
				// The VS mark grows to 5x while it fades out.
				iTween.ScaleTo(VsArcane.gameObject, iTween.Hash(
					"scale", Vector3.one * 5, "time", 0.30f,
					"islocal", true, "easetype", iTween.EaseType.easeInExpo
				));

				TweenAlpha.Begin(ClassNameP.gameObject, 0.30f, 0f);
				// Passing only "x" moves just the horizontal position. The player's class name
				// leaves toward -200 from its rest position and the opponent's toward +200.
				iTween.MoveTo(ClassNameP.gameObject, iTween.Hash(
					"x", DefaultPosDict["ClassNameP"].x - 200, "time", 0.50f, "islocal", true,
					"easetype", iTween.EaseType.easeInExpo
				));
				TweenAlpha.Begin(ClassNameE.gameObject, 0.30f, 0f);
				iTween.MoveTo(ClassNameE.gameObject, iTween.Hash(
					"x", DefaultPosDict["ClassNameE"].x + 200, "time", 0.50f, "islocal", true,
					"easetype", iTween.EaseType.easeInExpo
				));
				TweenAlpha.Begin(CharaNameP.gameObject, 0.30f, 0f);
				// Character names leave the same way as the class names, over 0.50 s.
				iTween.MoveTo(CharaNameP.gameObject, iTween.Hash(
					"x", DefaultPosDict["CharaNameP"].x - 200, "time", 0.50f, "islocal", true,
					"easetype", iTween.EaseType.easeInExpo
				));
				TweenAlpha.Begin(CharaNameE.gameObject, 0.30f, 0f);
				iTween.MoveTo(CharaNameE.gameObject, iTween.Hash(
					"x", DefaultPosDict["CharaNameE"].x + 200, "time", 0.50f, "islocal", true,
					"easetype", iTween.EaseType.easeInExpo
				));

				TweenAlpha.Begin(UserPanelP.gameObject, 0.30f, 0f);
				// User panels leave faster, in 0.30 s. The player's moves +200 and the opponent's
				// -200, opposite to the names.
				iTween.MoveTo(UserPanelP.gameObject, iTween.Hash(
					"x", DefaultPosDict["UserPanelP"].x + 200, "time", 0.30f, "islocal", true,
					"easetype", iTween.EaseType.easeInExpo
				));
				TweenAlpha.Begin(UserPanelE.gameObject, 0.30f, 0f);
				iTween.MoveTo(UserPanelE.gameObject, iTween.Hash(
					"x", DefaultPosDict["UserPanelE"].x - 200, "time", 0.30f, "islocal", true,
					"easetype", iTween.EaseType.easeInExpo
				));
			}),
			InstantVfx.Create(() => {
				//カードドロー
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW);
				// The face sprite is set before the cards rise, so they come up face up.
				CardP.spriteName = CardFrontSpriteName;
				CardE.spriteName = CardFrontSpriteName;
				iTween.MoveTo(CardP.gameObject, iTween.Hash(
					"position", DefaultPosDict["CardP"], "time", 0.4f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				// The opponent card trails the player's by 0.05 s.
				iTween.MoveTo(CardE.gameObject, iTween.Hash(
					"position", DefaultPosDict["CardE"], "time", 0.4f, "delay", 0.05f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
			}),
			WaitVfx.Create(0.50f),
			//カードシャッフル
			InstantVfx.Create(() => {
				//カード1
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
				// Both cards converge on the local origin over 0.3 s. The 0.1 s x-scale to 0.01
				// turns them edge-on before they get there.
				iTween.MoveTo(CardP.gameObject, iTween.Hash(
					"position", Vector3.zero, "time", 0.3f,
					"islocal", true, "easetype", iTween.EaseType.easeInOutCubic
				));
				iTween.MoveTo(CardE.gameObject, iTween.Hash(
					"position", Vector3.zero, "time", 0.3f, "delay", 0.05f,
					"islocal", true, "easetype", iTween.EaseType.easeInOutCubic
				));
				iTween.ScaleTo(CardP.gameObject, iTween.Hash(
					"scale", new Vector3(0.01f, 1.2f, 1f), "time", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeInQuad
				));
				iTween.ScaleTo(CardE.gameObject, iTween.Hash(
					"scale", new Vector3(0.01f, 1.2f, 1f), "time", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeInQuad
				));
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() => {
				// While the cards are edge-on, the sprite becomes the card back and the labels are
				// cleared, so the flip hides which card is which. Depth puts CardE above CardP.
				CardP.depth = 0;
				CardE.depth = 2;
				// Cleared labels stay empty until the reveal step writes the final turn-order
				// texts.
				CardLabelP.text = string.Empty;
				CardLabelE.text = string.Empty;
				CardP.spriteName = CardBackSpriteName;
				CardE.spriteName = CardBackSpriteName;
				iTween.ScaleTo(CardP.gameObject, iTween.Hash(
					"scale", Vector3.one, "time", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeOutQuad
				));
				iTween.ScaleTo(CardE.gameObject, iTween.Hash(
					"scale", Vector3.one, "time", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeOutQuad
				));
			}),
			WaitVfx.Create(0.2f),
			InstantVfx.Create(() => {
				//カード2
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_2);
				// rot is a random angle in [-15, 15]. Random.value 0 gives -15, 0.5 gives 0 and 1
				// gives 15.
				var rot = UnityEngine.Random.value * 30 - 15;
				// The outbound control point sits 400 along the angle, and p2 sits 100 along the
				// opposite direction (rot + 180).
				var p1 = MotionUtils.GetPositionByAngle(rot) * 400;
				var p2 = MotionUtils.GetPositionByAngle(rot + 180) * 100;
				// The cubic Bézier starts and ends at the origin, so each swing loops out and
				// returns to the center.
				var path = MotionUtils.GetBezierCubic(Vector3.zero, p1, p2, Vector3.zero);
				iTween.MoveTo(CardP.gameObject, iTween.Hash(
					"path", path, "movetopath", false, "time", 0.2f,
					"islocal", true, "easetype", iTween.EaseType.linear
				));
				// Negating the control points mirrors the opponent card's loop through the origin,
				// so the two cards swing apart.
				path = MotionUtils.GetBezierCubic(Vector3.zero, p1 * -1, p2 * -1, Vector3.zero);
				iTween.MoveTo(CardE.gameObject, iTween.Hash(
					"path", path, "movetopath", false, "time", 0.2f,
					"islocal", true, "easetype", iTween.EaseType.linear
				));
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() => {
				// Depths are swapped halfway through each swing, so the cards appear to pass over
				// and under each other.
				CardP.depth = 2;
				CardE.depth = 0;
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() => {
				//カード1
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_2);
				// The extra 180 sends this swing to the opposite side. The radii shrink to 320 and
				// 80 and the time to 0.16 s, speeding up the shuffle.
				var rot = UnityEngine.Random.value * 30 - 15 + 180;
				var p1 = MotionUtils.GetPositionByAngle(rot) * 320;
				var p2 = MotionUtils.GetPositionByAngle(rot + 180) * 80;
				var path = MotionUtils.GetBezierCubic(Vector3.zero, p1, p2, Vector3.zero);
				iTween.MoveTo(CardP.gameObject, iTween.Hash(
					"path", path, "movetopath", false, "time", 0.16f,
					"islocal", true, "easetype", iTween.EaseType.linear
				));
				path = MotionUtils.GetBezierCubic(Vector3.zero, p1 * -1, p2 * -1, Vector3.zero);
				iTween.MoveTo(CardE.gameObject, iTween.Hash(
					"path", path, "movetopath", false, "time", 0.16f,
					"islocal", true, "easetype", iTween.EaseType.linear
				));
			}),
			WaitVfx.Create(0.08f),
			InstantVfx.Create(() => {
				CardP.depth = 0;
				CardE.depth = 2;
			}),
			WaitVfx.Create(0.08f),
			InstantVfx.Create(() => {
				//カード2
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_2);
				// This third swing uses the same radii as the second but takes only 0.12 s, with
				// 0.06 s waits after it.
				var rot = UnityEngine.Random.value * 30 - 15;
				var p1 = MotionUtils.GetPositionByAngle(rot) * 320;
				var p2 = MotionUtils.GetPositionByAngle(rot + 180) * 80;
				var path = MotionUtils.GetBezierCubic(Vector3.zero, p1, p2, Vector3.zero);
				iTween.MoveTo(CardP.gameObject, iTween.Hash(
					"path", path, "movetopath", false, "time", 0.12f,
					"islocal", true, "easetype", iTween.EaseType.linear
				));
				path = MotionUtils.GetBezierCubic(Vector3.zero, p1 * -1, p2 * -1, Vector3.zero);
				iTween.MoveTo(CardE.gameObject, iTween.Hash(
					"path", path, "movetopath", false, "time", 0.12f,
					"islocal", true, "easetype", iTween.EaseType.linear
				));
			}),
			WaitVfx.Create(0.06f),
			InstantVfx.Create(() => {
				// Depths swap back for the last time, leaving CardP above CardE.
				CardP.depth = 2;
				CardE.depth = 0;
			}),
			WaitVfx.Create(0.06f),
			InstantVfx.Create(() => {
				//カード1
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
				// The cards settle at fixed local positions mirrored through the origin: the
				// player's at (240, -160) and the opponent's at (-240, 160).
				iTween.MoveTo(CardP.gameObject, iTween.Hash(
					"position", new Vector3(240f, -160f, 0f), "time", 0.3f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
				iTween.MoveTo(CardE.gameObject, iTween.Hash(
					"position", new Vector3(-240f, 160f, 0f), "time", 0.3f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
			}),
			WaitVfx.Create(0.30f),
			InstantVfx.Create(() => {
				//カードオープン
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_3);
				// The cards turn edge-on again, so the back-to-face sprite change in the next step
				// is hidden.
				iTween.ScaleTo(CardP.gameObject, iTween.Hash(
					"scale", new Vector3(0.01f, 1.2f, 1f), "time", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeInQuad
				));
				iTween.ScaleTo(CardE.gameObject, iTween.Hash(
					"scale", new Vector3(0.01f, 1.2f, 1f), "time", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeInQuad
				));
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() => {
				//OPEN!
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_START_CARD_1, CardP.transform.position);
				// The open sound and the effect at CardP's world position mark the reveal.
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW_CARD_OPEN);
				// Both cards show the face sprite again before scaling back to full width.
				CardP.spriteName = CardFrontSpriteName;
				CardE.spriteName = CardFrontSpriteName;
				// IsFirst decides the texts. First gives the player Battle_0430, the opponent
				// Battle_0431 and the turn label Battle_0432. Otherwise the card keys swap and the
				// turn label uses Battle_0433.
				if (BattleMgrBase.GetIns().IsFirst) {
					CardLabelP.text = Data.SystemText.Get("Battle_0430");
					CardLabelE.text = Data.SystemText.Get("Battle_0431");
					TurnLabel.text = Data.SystemText.Get("Battle_0432");
				} else {
					CardLabelP.text = Data.SystemText.Get("Battle_0431");
					CardLabelE.text = Data.SystemText.Get("Battle_0430");
					TurnLabel.text = Data.SystemText.Get("Battle_0433");
				}
				TweenAlpha.Begin(TurnLabel.gameObject, 0.3f, 1f);
				// The turn label slides in from 50 units right of its rest position while fading
				// in over 0.3 s.
				TurnLabel.transform.localPosition = DefaultPosDict["TurnLabel"] + (Vector3.right * 50);
				iTween.MoveTo(TurnLabel.gameObject, iTween.Hash(
					"position", DefaultPosDict["TurnLabel"], "time", 0.50f,
					"islocal", true, "easetype", iTween.EaseType.easeOutExpo
				));
	
				// The opponent's card and label are always tinted gray, whichever side goes first.
				TweenColor.Begin(CardE.gameObject, 0.10f, Color.gray);
				TweenColor.Begin(CardLabelE.gameObject, 0.10f, Color.gray);
				iTween.ScaleTo(CardP.gameObject, iTween.Hash(
					"scale", Vector3.one,"time", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeOutQuad
				));
				iTween.ScaleTo(CardE.gameObject, iTween.Hash(
					"scale", Vector3.one,"time", 0.1f,
					"islocal", true, "easetype", iTween.EaseType.easeOutQuad
				));
			}),
			WaitVfx.Create(1.5f),
			//紹介終了
			InstantVfx.Create(() => {
				// A final 0.1 s fade clears the background, cards, portraits, lines and turn
				// label. The other parts already faded in the earlier exit step.
				TweenAlpha.Begin(BgBlack.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(CardP.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(CardE.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(CharP.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(CharE.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(VsLine.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(TurnLabel.gameObject, 0.1f, 0f);
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() => {
				// Ends inactive, the same state Initialize leaves, so the object is hidden once
				// the sequence completes.
				gameObject.SetActive(false);
			})
		);
		// The caller receives the built sequence and decides when to play it.
		return vfx;
	}
}
