using System.Collections.Generic;

/// <summary>
/// Sound-effect player. Cue sheets are picked from ranges of the TYPE enum; cues are looked up by
/// name in m_AudioData.
/// </summary>
public class Se
{
	/// <summary>
	/// Each group sits between its own *_MIN and *_MAX markers, and AddSeCueSheetPlay chooses the
	/// cue sheet by these ranges. A new value must go between the right markers, and a new group
	/// needs a matching branch. Types outside every range fall back to "preinstall".
	/// </summary>
	public enum TYPE
	{
		NONE,
		MAX,

		// 常時ロード【4AB】【1】
		BREAKCARD,			// カード破壊
		SYS_CARD_SCROLL,		// システム タイトル操作ホイール.wav
		SYS_COMMON_BUTTON,		// システム タイトル決定ボタンクリック.wav
		SYS_COMMON_CANCEL,		// システム 共通戻るボタン.wav
		SYS_COMMON_DECIDE,		// システム 共通決定ボタン.wav
		SYS_TITLE_START,		// システム タイトルスタートタッチ演出.wav
		SYS_BTN_DECIDE,		// システム ボタン(決定).wav
		SYS_BTN_DECIDE_TRANS,		// システム ボタン(決定・遷移時).wav
		SYS_BTN_CANCEL,		// システム ボタン(戻る).wav
		SYS_BTN_CANCEL_TRANS,		// システム ボタン(戻る・遷移時).wav
		SYS_SWITCH_MENU,		// システム メニュー画面切り替え.wav
		SYS_MENU_CARD,		// システム メニュー カード.wav
		SYS_SWITCH_MENU_CARD,		// システム メニュー カード切り替え.wav
		SYS_TOGGLE_ON,		// システム トグルボタン(ON演出).wav
		SYS_TOGGLE_OFF,		// システム トグルボタン(OFF演出).wav
		SYS_SLIDE_BTN,		// システム スライダー(ボタン式).wav
		SYS_CARD_INFO,		// システム 念写装置(能力変化).wav
		SYS_MYPAGE_EVOLVE,		// システム マイページ（進化）.wav
		SYS_DRAG_CARD,		// システム カードドラッグ.wav
		SYS_DECK_CARD_MOVE_IN,		// システム デッキイン.wav
		SYS_DECK_CARD_MOVE_OUT,		// システム デッキアウト.wav
		SYS_USE_RED_ETHER,		// システム エーテル消費.wav
		SYS_GET_RED_ETHER,		// システム エーテル増加.wav
		SYS_CARDLIST_REVERSE,		// システム コレクション(順逆変更).wav
		SYS_DECK_IN,		// システム デッキセットインE2.wav
		SYS_DECK_OUT,		// システム デッキセットアウトE2.wav
		SYS_GIFT_ALL,		// コレクション_ギフト受け取り.wav
		SYS_DIALOG_OPEN,		// システム ダイアログ(規約事項と同様).wav
		SYS_DL_CARD_APPEAR,		// ２：「ダウンロード完了・カード出現」
		SYS_CARD_INFO_SMALL,		// システム 詳細ポップアップ小(ポップアップ用).wav
		SYS_CARD_INFO_CANCEL,		// システム 詳細ポップアップ小(ポップアップ用).wav 
		SYS_FEED_TEXT,		// システム カードフィードテキストアニメーション.wav
		SYS_SCROLL,		// システム スクロール.wav
		SYS_BAR_SLIDE,		// システム バースライド.wav  ※演出仕様書ではマイページとなっていますが、デイリーくじも同じです。
		SYS_CARD_TOUCH,		// システム カードタッチ.wav
		SYS_CARD_MOVE_SINGLE_1,		// システム カードチョイス操作.wav
		SYS_CARD_MOVE_SINGLE_2,		// システム カードチョイス操作２.wav
		SYS_CARD_MOVE_SINGLE_3,		// システム カードチョイス操作３.wav
		SYS_2PICK_SELECT,		// システム 選択式2択開封.wav
		SYS_2PICK_BOX_OPEN,		// システム 2択箱開封.wav
		SYS_WINDOW_MOVE,		// システム ウィンドウモーション.wav
		SYS_ROOM_IN,		// システム ルームイン.wav
		SYS_ROOM_OUT,		// システム ルームアウト.wav
		SYS_LOTTERY_BOX_TOUCH,		// システム 箱の開封.wav
		SYS_COMMON_ON,		// システム 共通 ON
		SYS_COMMON_OFF,		// システム 共通 OFF
		SYS_COMMON_CHECK,		// システム 共通 チェック
		SYS_COMMON_UNCHECK,		// システム 共通 チェック解除
		SYS_SELECT_CHECKED,		// システム 選択
		SYS_SELECT_RELEASE,		// システム 選択解除
		SYS_CARD_STAR_ON,		// システム カード お気に入り ON
		SYS_CARD_STAR_OFF,		// システム カード お気に入り OFF
		SCENARIO_ARROW_ON,		// シナリオ 矢印 ON
		SCENARIO_ARROW_OFF,		// シナリオ 矢印 OFF

		// ユーザーストーリー作成で運用	バトル用SE	34byte 10frameぐらい	[12]
		SE_BATTLE_MIN,
		BATTLE_START_VS,				// システム バトルスタート（2秒）.wav
		DRAW,				// システム ドローアニメーション汎用01.wav
		DRAW_CARD_OPEN_LG,				// システム 獲得表示演出を流用.wav
		DRAW_CARD_OPEN,				// システム 獲得表示演出を流用.wav
		MULLIGAN_SELECT_REPLACE_CARD,				// システム マリガン_交換.wav
		MULLIGAN_CANCEL_REPLACE_CARD,				// システム マリガン_戻る.wav
		MULLIGAN_DECIDE,				// システム マリガン_決定.wav
		MULLIGAN_CARD_RETURN,				// システム マリガン_カードリターン.wav
		SET_CARD_TO_HAND,				// システム ハンドイン2.wav
		SYS_BREAK_CHARACTER,				// 【1】システム 大破壊用演出.wav
		SYS_TURN_END,				// システム ターンエンドボタン用演出.wav
		SYS_TURN_END_CONFIRM,				// システム 確認ガード発生時のターンエンドボタン用演出.wav
		SYS_BATTLE_EVOLVE,				// システム 進化演出.wav
		SYS_BATTLE_EVOLVE_DRAG,				// システム 進化ドラッグ演出.wav
		SYS_BATTLE_EVOLVE_CUTIN,				// システム 進化カットイン演出.wav
		SYS_BATTLE_EVOLVE_SKILL,				// システム 進化時逆転スキルテロップ演出.wav
		SYS_SPELL_CAST,				// システム 詠唱演出.wav
		SYS_SUMMON_FALL,				// システム 召喚カードインフォメーション（漫画エフェクトに飛び込む演出時）.wav
		SYS_SUMMON_CARD_DROP,				// システム 召喚カードドロップ演出.wav
		SYS_CAMERA_ZOOM_OUT,				// システム カメラののズームアウト演出 .wav
		SYS_ACTUVATE_TURNEND_BUTTON,				// システム ターンエンドボタンのアクティブ演出.wav
		SYS_YOURTURN,				// システム YOURTURNテロップ演出.wav
		SYS_SUMMON_LANDING,				// システム 召喚カード着地演出.wav
		SYS_ENEMY_CARD_OPEN,				// システム 敵カード開発表演出.wav
		SYS_ENEMY_SET_CARD_TO_HAND,				// システム 敵ハンドイン演出.wav
		SYS_ARROW_DRAG,				// システム 矢印ドラック演出.wav
		SYS_ARROW_SELECT,				// システム 矢印決定演出.wav
		SYS_DRAG_SLIDE,				// システム ドラッグスライド演出.wav
		SYS_RESULT_GAUGEUP,				// システム ゲージ上昇中.wav
		SYS_RESULT_LEVELUP,				// システム リザルトレベルアップ.wav
		SYS_RESULT_RANKUP,				// システム ランクアップ（リザルトの最初から表示）.wav
		SYS_RESULT_WINDOW_APPER,				// システム 勝利ウィンドウ出現（ランクアップを除く）.wav
		SYS_RESULT_YOUWIN,				// システム YOU WIN テロップ演出.wav
		SYS_RESULT_YOULOSE,				// システム YOU LOSE　テロップ演出.wav
		SYS_RANK_UP_MACH_BEGIN,				// システム ランク昇格戦報酬獲得開始演出.wav
		SYS_RANK_UP_MACH_WINDOW_MOVE,				// システム ランク昇格戦ウィンドウ切り替え演出.wav
		SYS_RANK_UP_MACH_WIN,				// システム ランク昇格戦現在の勝利演出.wav
		SYS_RANK_UP_MACH_SUCCESS,				// システム ランク昇格戦昇格成功演出.wav
		SYS_RANK_UP_MACH_LOSE,				// システム ランク昇格戦負け演出.wav
		SYS_RANK_UP_MACH_FAILED,				// システム ランク昇格戦昇格失敗演出.wav
		SYS_RANK_UP_MACH_RANK_DOWN,				// システム ランク昇格戦ランクダウン演出.wav
		SYS_RANK_UP_MACH_SUCCES_2,				// システム ランク昇格戦昇格成功2演出.wav
		SYS_OPEN_SEQUENCE_CARD,				// システム シークエンスカード.wav
		SYS_CMN_CARD_DRAW_4,				// システム カードドロー04.wav
		SYS_CMN_CARD_SELECT_3,				// システム カードをクリック(選ぶ03).wav
		SYS_CMN_CARD_RETURN_1,				// システム カードをもとに戻す(開く02).wav
		SYS_ATTACK_ICON_1,				// システム 攻撃進行のための矢印演出01.wav
		SYS_ATTACK_ICON_2,				// システム 攻撃進行のための矢印演出02.wav
		SYS_ATTACK_ICON_3,				// システム 攻撃進行のための矢印演出03.wav
		SYS_HAND_MOVE_CENTER,				// システム 換装時カード移動.wav
		SYS_HAND_MOVE_RIGHT,				// システム ハンド右移動.wav
		SYS_BREAK_LEADER,				// システム リーダー破壊時.wav
		SYS_APPEAR_MANA,				// システム マナ出現.wav
		SYS_APPEAR_LEADER,				// システム リーダー出現.wav
		SYS_CMN_CLASS_DECKOUT_1,				// システム クラス別スタンプ.wav
		SE_SYS_WIN_REWARD_BOX_SMALL,				// システム ウィンモーション開封x2 小数値.wav
		SE_SYS_WIN_REWARD_BOX_BIG,				// システム ウィンモーション開封x2 大数値.wav
		SYS_CMN_UI_EP_6,				// システム クリーン着地.wav
		SE_BATTLE_MAX,

		// jingle //
		// 追加 2018/02/19
		SE_BATTLE_JINGLE_MIN,
		SYS_JINGLE_WIN,				// システム 報酬獲得時WIN時リザルトからの流れで常時流す.wav
		SYS_JINGLE_LOSE,				// システム 報酬獲得時LOSE時リザルトからの流れで常時流す.wav
		SE_BATTLE_JINGLE_MAX,

		// ガチャ
		SE_GACHA_MIN,
		SYS_GACHA_LEGEND,				// システム ガチャ_レジェンド演出.wav
		SYS_GACHA_EPIC,				// システム ガチャ_エピック演出.wav
		SYS_GACHA_RARE,				// システム ガチャ_レア演出.wav
		SYS_GACHA_COMMON,				// システム ガチャ_コモン演出.wav
		SYS_GACHA_OPEN,				// システム ガチャ_阿弥陀くじ演出.wav
		SYS_GACHA_APPEAR,				// システム ガチャ_阿弥陀くじ出現.wav
		SYS_GACHA_MOVE,				// システム ガチャ_横移動.wav
		SYS_GACHA_CHOICE,				// システム ガチャ_選択.wav
		SYS_GACHA_BACK,				// システム ガチャ_戻る.wav
		SYS_GACHA_RARE_LOOP,				// システム ガチャ_レア演出中.wav
		SYS_GACHA_EPIC_LOOP,				// システム ガチャ_エピック演出中.wav
		SYS_GACHA_LEGEND_LOOP,       // システム ガチャ_レジェンド演出中.wav
		SYS_GACHA_CARD_OUT,       // システム ガチャ_カードアウト.wav
		SYS_GACHA_CARD_IN,       // システム ガチャ_カードイン.wav
		SE_GACHA_MAX,   

		// 300年前のプロローグ
		SE_PROLOGUE_MIN,
		SYS_PROLOGUE_CHAR_APPEAR,     // キャラの登場
		SYS_PROLOGUE_CHAR_APPEAR_EFFECT,    // キャラの登場→に合わせて風出す
		SYS_PROLOGUE_CHAR_LEAVE,        // キャラ退場
		SE_PROLOGUE_MAX,

		//  現代マップ
		SE_MAP_MIN,
		SYS_MAP_CLEAR,        //  マップクリア時
		SYS_MAP_CAMERA_MOVE,      //  マップ移動時
		SYS_MAP_NEW_AREA_RELEASE,     //  新エリア実装時
		SYS_MAP_CUTIN_TEXT,       //  重要テキストのカットイン
		SE_MAP_TREE_EFFECT,     // 木を掻き分ける
		SYS_MAP_OPEN,     // マップを開く
		SYS_MAP_CLOSE,     // マップを閉じる

		SE_MAP_MAX,

		//  ログインボーナス
		SE_LOGIN_BONUS_MIN,
		LOGIN_BONUS_STAMP_1,        // デイリー ライオン
		LOGIN_BONUS_STAMP_2,        // デイリー ペガサス
		LOGIN_BONUS_STAMP_NEXT,     // デイリー 次の日
		SE_LOGIN_BONUS_MAX,
	}

	public const string CUESHEETNAME_LOGINBONUS = "se_login";

	private CriAtomSource m_SeAudioSource;
	private CriAtomSource m_SeAudioSourcLoop;

	private Dictionary<TYPE, string> m_AudioData;

	private const string CATEGORY_NAME = "SE";

	private float m_volume;
	private bool m_isMuted;
	

	public Se()
	{
		CriAtom.AttachDspBusSetting("DspBusSetting_0");
		m_SeAudioSource = GameMgr.GetIns().GetGameObjMgr().GetGameObj().AddComponent<CriAtomSource>();
		m_SeAudioSource.loop = false;
		m_SeAudioSource.playOnStart = false;
		m_SeAudioSource.use3dPositioning = false;

		m_SeAudioSourcLoop = GameMgr.GetIns().GetGameObjMgr().GetGameObj().AddComponent<CriAtomSource>();
		m_SeAudioSourcLoop.loop = true;
		m_SeAudioSourcLoop.playOnStart = false;
		m_SeAudioSourcLoop.use3dPositioning = false;
		// The fade-out time is in milliseconds, so a stop on the loop source fades over 150 ms.
		m_SeAudioSourcLoop.player.AttachFader();
		m_SeAudioSourcLoop.player.SetFadeOutTime(150);

		m_AudioData = new Dictionary<TYPE, string>();

		SetVolume(Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.SE_VOLUME));
		Mute(Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.SOUND_MUTE));
	}

	//  リストに登録
	public void Load(TYPE SeType, string Path)
	{
		// A second Load for a type already listed keeps the first path.
		if(!m_AudioData.ContainsKey(SeType))
		{
			m_AudioData.Add(SeType, Path);
		}
	}

	//  リストから削除
	public void UnLoad(TYPE SeType)
	{
		if(m_AudioData.ContainsKey(SeType))
		{
			m_AudioData.Remove(SeType);
		}
	}

	public void SetVolume(float Prm)
	{
		CriAtomExCategory.SetVolume(CATEGORY_NAME, Prm);
		m_volume = Prm;
	}

	public float GetVolume()
	{
		return m_volume;
	}

	public void Mute(bool isMute)
	{
		CriAtomExCategory.Mute(CATEGORY_NAME, isMute);
		m_isMuted = isMute;
	}

	public bool IsMuted()
	{
		return m_isMuted;
	}

	// キューシートごとのエイシャク対応
	public void SetAisac(string cuename, string param, float num)
	{
		Cute.Toolbox.AudioManager.SetAisac(cuename, param, num);
	}

	// SE別のエイシャク対応
	public void SetAisac(TYPE SeType, string param, float num)
	{
		// Throws KeyNotFoundException if the type was never loaded.
		Cute.Toolbox.AudioManager.SetAisac(m_AudioData[SeType], param, num);
	}

	// ※演出シートの指定でがあるとはいえこれで行くしかない。
	private void AddSeCueSheetPlay(TYPE SeType, bool loop = false)
	{
		int type = (int)SeType;
		string cuesheet = "preinstall";

		// SE_BATTLE
		if(type >= (int)TYPE.SE_BATTLE_MIN &&
			type <= (int)TYPE.SE_BATTLE_MAX)
		{
			cuesheet = "se_battle";
		}
		// ジングル SE_BATTLE_JINGLE	ロードタイミングは演出仕様書に乗り次第ロードする。
		else if(type >= (int)TYPE.SE_BATTLE_JINGLE_MIN &&
			type <= (int)TYPE.SE_BATTLE_JINGLE_MAX)
		{
			cuesheet = "bgm_btl_jingle";
		}
		// SE_GACHA
		else if(type >= (int)TYPE.SE_GACHA_MIN &&
			type <= (int)TYPE.SE_GACHA_MAX)
		{
			cuesheet = "se_gacha";
		}
		// SE_プロローグ
		else if(type >= (int)TYPE.SE_PROLOGUE_MIN &&
			type <= (int)TYPE.SE_PROLOGUE_MAX)
		{
			cuesheet = "se_st_prologue";
		}
		// SE_マップ
		else if(type >= (int)TYPE.SE_MAP_MIN &&
			type <= (int)TYPE.SE_MAP_MAX)
		{
			cuesheet = "se_st_map";
		}
		// SE_ログインボーナス
		else if(type >= (int)TYPE.SE_LOGIN_BONUS_MIN &&
			type <= (int)TYPE.SE_LOGIN_BONUS_MAX)
		{
			cuesheet = CUESHEETNAME_LOGINBONUS;
		}

		// An unloaded type throws KeyNotFoundException here; Play and PlayLoop catch it and log
		// it.
		Cute.Toolbox.AudioManager.PlaySeFromName( cuesheet, m_AudioData[ SeType ], loop );
	}

	public void Play(TYPE SeType)
	{
		if(SeType == TYPE.NONE)
		{
			return;
		}

		try
		{
			AddSeCueSheetPlay(SeType);
		}
		catch
		{
			UnityEngine.Debug.LogError("SE ERR " + SeType.ToString());
		}
	}

	public void PlayByStr(string SeStr, string AcbName, float fadeInTime, long startTime)
	{
		try
		{
			Cute.Toolbox.AudioManager.PlaySeFromName(AcbName, SeStr, false, fadeInTime, startTime);
		}
		catch
		{
			UnityEngine.Debug.LogError("SE ERR " + SeStr);
		}
	}

	/// <summary>
	/// Goes through the same call as Play with loop set to true, so the effect repeats on its own.
	/// </summary>
	public void PlayLoop(TYPE SeType)
	{
		try
		{
			AddSeCueSheetPlay(SeType, true);
		}
		catch
		{
			UnityEngine.Debug.LogError("SE ERR " + SeType.ToString());
		}
	}

	public void PlayLoopByStr(string SeStr, float fadeInTime, long startTime)
	{
		try
		{
			Cute.Toolbox.AudioManager.PlaySeFromName(SeStr, SeStr, true, fadeInTime, startTime);
		}
		catch
		{
			UnityEngine.Debug.LogError("SE ERR " + SeStr);
		}
	}


	public void AisacChange(float aisacnum)
	{
		// The AISAC value is only sent while the loop source is playing; calls at other times are
		// dropped.
		if (m_SeAudioSourcLoop.status == CriAtomSource.Status.Playing)
		{
			m_SeAudioSourcLoop.SetAisacControl("Speed", aisacnum );
		}
	}

	public void Stop(string cuename, float fadeOutTime)
	{
		Cute.Toolbox.AudioManager.StopSe(cuename, fadeOutTime);
	}

	public void Stop(TYPE setype, float fadetime = 0.0f)
	{
		// Throws KeyNotFoundException for a type that was never loaded, and nothing here catches
		// it.
		Cute.Toolbox.AudioManager.StopSe(m_AudioData[setype], fadetime);
	}

	public void StopAll(float fadeOutTime)
	{
		Cute.Toolbox.AudioManager.StopSeAll(fadeOutTime);
    }
}
