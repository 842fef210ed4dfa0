/*
 * Keeps a pool of Effect components built from JSON rows, where each row names a TYPE, a prefab
 * PATH and a count NUM, and common effects also carry SEPATH; every copy is parented under a
 * shared container object. InitTouchEffect must run first, because it creates _effectContainer,
 * which InitCommonEffect uses as the parent for every later clone. InitCommonEffect loads prefabs
 * through ResourcesManager and hands one template per row to SetUIParticleShader, which loads the
 * materials named by child renderers and rebinds them with their shaders; only then are the
 * remaining copies cloned, the ready flags raised and the callback run. The Start, Fade and Buff
 * methods scan the pool in list order and act on the first entry of the requested type in the
 * right on/off state, while Update turns off entries that are on but no longer playing.
 * String-to-enum helpers turn JSON text into the enums, using caches filled by the static
 * constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Cute;
using System.Linq;

public class EffectMgr
{
	/// <summary>
	/// Both containers start null: InitTouchEffect creates _effectContainer and
	/// SetupEffectContainer creates _battleEffectContainer. All ready flags begin false.
	/// _latestEffectObjList is not created here; the first non-battle InitCommonEffect call creates
	/// it.
	/// </summary>
	public EffectMgr()
	{
		_effectContainer = null;
		_battleEffectContainer = null;
		_effectList = new List<Effect>();
		_playerBattleEffect = new Dictionary<string, EffectBattle>(); 
		_enemyBattleEffect = new Dictionary<string, EffectBattle>(); 
		this.IsPreInEffectReady = false;
		this.IsPlayerBattleEffectReady = false;
		this.IsEnemyBattleEffectReady = false;
		this.IsFieldEffectReady = false;
		this.IsBattleUIEffectReady = false;
	}
	~EffectMgr()
	{
	}

	// エフェクトの種類
	public enum EffectType
	{
		/// <summary>
		/// Values run consecutively from 0 in declared order. ToStrType matches JSON TYPE strings
		/// against these member names exactly and maps any unknown string to NONE, so renaming a
		/// member silently turns data that uses the old name into NONE.
		/// </summary>
		NONE = 0, /** なし */
		CMN_INPUT_TOUCH_1, /** [汎用]タッチ 種別1 */
		CMN_INPUT_TOUCH_2, /** [汎用]タッチ 種別2 */
		CMN_INPUT_DRAG_1, /** [汎用]ドラッグ 種別1 */
		CMN_CARD_MOVE_1, /** [汎用][カード]移動 種別1　*/
		CMN_CARD_MOVE_2, /** [汎用][カード]移動 種別2 */
		CMN_CARD_DRAW_2, /** [汎用][カード]ドロー 種別2 */
		CMN_CARD_DRAW_4, /** [汎用][カード]ドロー 種別4 */
		CMN_CARD_RETURN_1, /** [汎用][カード]手札に戻る 種別1 */
		CMN_CARD_SET_1, /**[汎用][カード]設置 種別1　*/
		CMN_CARD_SET_2, /** [汎用][カード] 設置 種別2 */
		CMN_CARD_SET_3, /** [汎用][カード] 設置 種別3　*/
		CMN_CARD_SET_4, /** [汎用][カード] 設置 種別4 */
		CMN_CARD_ACCELERATE_1, /**[汎用][カード]加速 種別1　*/
		CMN_CARD_CRYSTALLIZE_1, /**[汎用][カード]結晶化 種別1　*/
		CMN_CARD_RARE_1, /**[汎用][カード] レアリティ演出1　*/
		CMN_CARD_OPEN_NORMAL_1, /** [汎用][カード]オープン 通常 */
		CMN_CARD_OPEN_LEGEND_1, /** [汎用][カード]オープン レジェンド */
		CMN_CARD_ATTACK_1, /** [汎用][カード]攻撃 種別1 */
		CMN_CARD_LANDING_1, /** [汎用][カード]着弾 種別1　*/
		CMN_CARD_TARGET_1, /**[汎用][カード]対象 種別1　*/
		CMN_CARD_TARGET_2, /**[汎用][カード] 対象 種別2　*/
		CMN_CARD_TARGET_3, /**[汎用][カード] 対象 種別3 */
		CMN_CARD_SELECT_3, /** [汎用][カード] 選択 種別3　*/
		CMN_CARD_DAMAGE_1, /** [汎用][カード]ダメージ  種別1　*/
		CMN_CARD_DAMAGE_3, /** [汎用][カード]ダメージ 種別3 */
		CMN_CARD_EVO_4, /** [汎用][カード]進化 種別4 */
		CMN_CLASS_APPEAR_1, /** [汎用][カード]発生時 種別1 */
		CMN_CLASS_DESTROY_1, /** [汎用][カード]消滅 種別1 */
		CMN_CLASS_DECKOUT_1, /** [汎用][カード]デッキアウト時 種別1 */

		/* UI関連 */
		CMN_UI_COST_1, /** [汎用][UI]コスト変化 種別1 */
		CMN_UI_COST_2, /** [汎用][UI]コスト変化 種別2 */
		CMN_UI_COST_3, /** [汎用][UI]コスト変化 種別3 */
		CMN_UI_COST_4, /** [汎用][UI]コスト変化 種別4　*/
		CMN_UI_EP_2, /** [汎用][UI]EP変更時 種別2 */
		CMN_UI_EP_3, /** [汎用][UI]EP変更時 種別3 */
		CMN_UI_EP_4, /** [汎用][UI]EP変更時  種別4　*/
		CMN_UI_EP_5, /** [汎用][UI]EP変更時 種別5 */
		CMN_UI_EP_6, /** [汎用][UI]EP変更時 種別6 */
		CMN_UI_TURN_1, /** [汎用][UI]ターン開始時 種別1 */
		CMN_UI_TURN_4, /** [汎用][UI]ターン開始時 種別4 */
		CMN_UI_TURN_5, /** [汎用][UI]ターン開始時 種別5 */
		CMN_UI_TURN_6, /** [汎用][UI]ターン開始時 種別6 */
		CMN_UI_YOURTURN_3, /** [汎用][UI]あなたのターン 種別3 */
		CMN_UI_TARGET_3, /** [汎用][UI]ターゲット表示時 種別3 */

		CMN_START_VS_1, /** [汎用][スタート]バトルスタートVS [ [スタート汎用_01_VS ] */
		CMN_START_CARD_1, /** [汎用][スタート]手札配布 種別1 */

		/* 枠 */
        CMN_FRAME_BTN_1, /** [汎用][枠]オレンジ枠出現 種別1 */
		CMN_FRAME_BTN_2, /** [汎用][枠]青枠出現 種別2 */
		CMN_RESULT_TITLE_1, /** [汎用][リザルト]背景 種別1 */
		CMN_RESULT_TITLE_2, /** [汎用][リザルト]背景 種別2　*/
		CMN_RESULT_TITLE_3, /** [汎用][リザルト]背景 種別3 */
		CMN_RESULT_LVUP_1, /** [汎用][リザルト]プレイヤーLVUP 種別1 */
		CMN_RESULT_RANKUP_1, /** [汎用][リザルト]格付けアップ 種別1　*/
		CMN_RESULT_RANKDOWN_1, /** [汎用][リザルト]格付けダウン 種別1 */
		CMN_RESULT_TIERUP_1, /** [汎用][リザルト]階位アップ 種別1 */
		CMN_RESULT_MATCH_1, /** [汎用][リザルト]マッチング=軸 種別1　*/
		CMN_RESULT_FAILED_1, /** [汎用][リザルト]失敗 種別1 */
		CMN_RESULT_ORB_1, /** [汎用][リザルト]オーブ追加描画 種別1 */
		CMN_RESULT_ORB_2, /** [汎用][リザルト]オーブ追加描画 種別2 */
		CMN_RESULT_GAUGE_1, /** [汎用][リザルト]田種別増減 種別1 */
		CMN_RESULT_GAUGE_2, /** [汎用][リザルト]田種別増減 種別2 */
		CMN_RESULT_BACK_1, /** [汎用][リザルト]背景 種別1　*/
		CMN_RESULT_BACK_2, /** [汎用][リザルト]背景 種別2 */
		CMN_RESULT_BACK_3, /** [汎用][リザルト]背景 種別3 */
		/* 画面演出 */
        CMN_FIELD_SET_1, /** [汎用][画面演出]設置(全体) 種別1 */
		CMN_FIELD_SET_2, /** [汎用][画面演出]設置(全体) 種別2　*/
		CMN_FIELD_SET_3, /** [汎用][画面演出]設置(全体) 種別3 */
		CMN_FIELD_SET_4, /** [汎用][画面演出]設置(全体) 種別4　*/
		CMN_FIELD_SET_5, /** [汎用][画面演出]設置(全体) 種別5 */
		CMN_FIELD_SET_6, /** [汎用][画面演出]設置(全体) 種別6　*/
		CMN_FIELD_SET_7, /** [汎用][画面演出]設置(全体) 種別7 */
		CMN_FIELD_SET_8, /** [汎用][画面演出]設置(全体) 種別8 */
		CMN_FIELD_SET_9, /** [汎用][画面演出]設置(全体) 種別9　*/
		CMN_FIELD_SET_10, /** [汎用][画面演出]設置(全体) 種別10 */
		CMN_FIELD_SET_20, /** [汎用][画面演出]設置(全体) 種別20 */
		CMN_FIELD_SET_21, /** [汎用][画面演出]設置(全体) 種別21 */
		CMN_FIELD_SET_22, /** [汎用][画面演出]設置(全体) 種別22　*/
		CMN_FIELD_SET_23, /** [汎用][画面演出]設置(全体) 種別23 */
		CMN_FIELD_SET_30, /** [汎用][画面演出]設置(全体) 種別30　*/
		CMN_FIELD_SET_31, /** [汎用][画面演出]設置(全体) 種別31 */
		CMN_FIELD_SET_32, /** [汎用][画面演出]設置(全体) 種別32 */
		CMN_FIELD_SET_1001, /** [汎用][画面演出]設置(全体) 種別1001　*/
		CMN_FIELD_SET_1002, /** [汎用][画面演出]設置(全体) 種別1002 */
		CMN_FIELD_TAP_1_1, /** [汎用][画面演出]タップ 種別1-1　*/
		CMN_FIELD_TAP_1_2, /** [汎用][画面演出]タップ 種別1-2 */
		CMN_FIELD_TAP_2_1, /** [汎用][画面演出]タップ 種別2-1 */
		CMN_FIELD_TAP_3_1, /** [汎用][画面演出]タップ 種別3-1 */
		CMN_FIELD_TAP_3_2, /** [汎用][画面演出]タップ 種別3-2 */
		CMN_FIELD_TAP_4_1, /** [汎用][画面演出]タップ 種別4-1 */
		CMN_FIELD_TAP_4_2, /** [汎用][画面演出]タップ 種別4-2 */
		CMN_FIELD_TAP_5_1, /** [汎用][画面演出]タップ 種別5-1 */
		CMN_FIELD_TAP_6_1, /** [汎用][画面演出]タップ 種別6-1　*/
		CMN_FIELD_TAP_6_2, /** [汎用][画面演出]タップ 種別6-2 */
		CMN_FIELD_TAP_7_1, /** [汎用][画面演出]タップ 種別7-1　*/
		CMN_FIELD_TAP_8_1, /** [汎用][画面演出]タップ 種別8-1　*/
		CMN_FIELD_TAP_9_1, /** [汎用][画面演出]タップ 種別9-1 */
		CMN_FIELD_TAP_10_1, /** [汎用][画面演出]タップ 種別10-1　*/
		CMN_FIELD_TAP_10_2, /** [汎用][画面演出]タップ 種別10-2 */
		CMN_FIELD_TAP_20_1, /** [汎用][画面演出]タップ 種別20-1 */
		CMN_FIELD_TAP_20_2, /** [汎用][画面演出]タップ 種別20-2 */
		CMN_FIELD_TAP_21_1, /** [汎用][画面演出]タップ 種別21-1　*/
		CMN_FIELD_TAP_21_2, /** [汎用][画面演出]タップ 種別21-2 */
		CMN_FIELD_TAP_22_1, /** [汎用][画面演出]タップ 種別22-1 */
		CMN_FIELD_TAP_23_1, /** [汎用][画面演出]タップ 種別23-1 */
		CMN_FIELD_TAP_23_2, /** [汎用][画面演出]タップ 種別23-2 */
		CMN_FIELD_TAP_30_1, /** [汎用][画面演出]タップ 種別30-1　*/
		CMN_FIELD_TAP_31_1, /** [汎用][画面演出]タップ 種別31-1 */
		CMN_FIELD_TAP_31_2, /** [汎用][画面演出]タップ 種別31-2 */
		CMN_FIELD_TAP_32_1, /** [汎用][画面演出]タップ 種別32-1 */
		CMN_FIELD_TAP_1001_1, /** [汎用][画面演出]タップ 種別1001-1　*/
		CMN_FIELD_TAP_1002_1, /** [汎用][画面演出]タップ 種別1002-1 */
		CMN_MYPAGE_EVO_1, /** [汎用][画面演出]進化 種別1 */
		CMN_GACHA_CURSOR_1, /** [汎用][画面演出]カーソル回転 種別1 */
		CMN_GACHA_OPEN_2, /** [汎用][画面演出]開封 種別2 */
		CMN_GACHA_OPEN_3, /** [汎用][画面演出]開封 種別3　*/
		CMN_GACHA_OPEN_4, /** [汎用][画面演出]開封 種別4 */

		CMN_TUTORIAL_DRAG_1, /** [汎用][チュートリアル]指でドラッグ 種別1	*/
		CMN_TUTORIAL_DRAG_2, /** [汎用][チュートリアル]指でドラッグ 種別2 */
		CMN_TUTORIAL_TAP_1, /** [汎用][チュートリアル]指でタップ 種別1	 */
		CMN_TUTORIAL_TAP_2, /** [汎用][チュートリアル]指でタップ 種別2　*/
		CMN_TUTORIAL_NICE_1, /** [汎用][チュートリアル]NiceJob 種別1 */

		CMN_CRAFT_CARD_1, /** [汎用][クラフト] カード生成 種別1 */
		CMN_CRAFT_CARD_2, /** [汎用][クラフト] カード生成 種別2 */
		CMN_CRAFT_ICON_1, /** [汎用][クラフト] ICON生成 種別1 */
		CMN_CRAFT_TRACK_1, /** [汎用][クラフト] クラフト演出 種別1　*/
		CMN_CRAFT_SPLASH_1, /** [汎用][クラフト] クラフト引退 種別1　*/
		CMN_CRAFT_SPLASH_2, /** [汎用][クラフト] クラフト引退 種別2　*/
		CMN_CRAFT_SPLASH_3, /** [汎用][クラフト] クラフト引退 種別3　*/
		CMN_CRAFT_SPLASH_4, /** [汎用][クラフト] クラフト引退 種別4　*/

		CMN_ENDING_IN_1, /** [汎用][エンディング]イントロ 種別1	*/
		CMN_ENDING_LOGO_1, /** [汎用][エンディング]ゲームタイトル 種別1	*/
		CMN_ENDING_LOGO_2, /** [汎用][エンディング]ゲームタイトル 種別2 */
		CMN_ENDING_TEXT_1, /** [汎用][エンディング]テキスト演出 種別1	*/

		CMN_PROLOGUE_NAME_1, /** [汎用][ストーリー] 人物名表示1	*/

		CMN_ARENA_ARCANE_1, /** [汎用][クエスト] アルカナシステム開放演出1	*/
		CMN_ARENA_ARCANE_2, /** [汎用][クエスト] アルカナシステム開放演出2	 */
		CMN_ARENA_FRAME_1, /** [汎用][クエスト] 進捗枠表示1	 */
		CMN_ARENA_FRAME_2, /** [汎用][クエスト] 進捗枠表示2	 */
		CMN_ARENA_FRAME_3, /** [汎用][クエスト] 進捗枠表示3	 */
		CMN_ARENA_CLASS_1, /** [汎用][クエスト] 職バトル1	 */
		CMN_ARENA_CLASS_2, /** [汎用][クエスト] 職バトル2	 */
		CMN_ARENA_DECIDE_1, /** [汎用][クエスト] 勝敗判定1	 */
		CMN_ARENA_DECIDE_2, /** [汎用][クエスト] 勝敗判定2	 */
		CMN_ARENA_DECIDE_3, /** [汎用][クエスト] 勝敗判定3	 */
		CMN_ARENA_DECK_1, /** [汎用][クエスト] 勝敗判定1	 */
		
		CMN_MAP_CHAPTER_1, /** [汎用][マップ][演出] チャプタータイトル演出1	 */
		CMN_MAP_MAPICON_CLEARED, /** [汎用][マップ][演出] クリア済みアイコン */
		CMN_MAP_MAPICON_NOTCLEARED, /** [汎用][マップ][演出] 未クリアアイコン */
		CMN_MAP_PLAYERICON, /** [汎用][マップ][演出] こいつをへちょる */
		
		CMN_EMBLEM_GET_1, /** [汎用][エンブレム演出] エンブレム演出1 */
		
		CMN_FRAME_CHOICE_1, /** [汎用][枠] 選択枠出現 種別1	 */
		CMN_FRAME_CHOICE_2, /** [汎用][枠] 選択枠出現 種別2	 */
		CMN_FRAME_CHOICE_3, /** [汎用][枠] 選択枠出現 種別3	 */
		
		/* 呪文関連 */
		STT_ACT_PLAY_1, /**[呪文][共通]通常時 種別1 （汎用_01_1）　*/
		STT_ACT_GUARD_1, /** [呪文][共通]守護時 種別1 ( 汎用_02_1) */
		STT_ACT_FLAG_1, /** [呪文][共通] フラッグ置き時 種別1 （汎用_03_1）　*/
		STT_ACT_REFLECTION_1, /** [呪文][共通] リフレクション時 種別1 ( 汎用_21_1) */

		STT_LOOP_GUARD_1, /** [呪文][被発声]守護時（ループ）種別1 （汎用_02_2）　*/
		STT_LOOP_UP_1, /** [呪文][被発声]能力上昇時（ループ） 種別1 （汎用_04_2) */
		STT_LOOP_DOWN_1, /** [呪文][被発声]能力低下時（ループ） 種別1 （汎用_05_2)　*/
		STT_LOOP_SNEAK_1, /** [呪文][被発声]潜伏時（ループ） 種別1 （汎用_11_2）　*/
		STT_LOOP_REDUCTION_1, /** [呪文][被発声]被ダメージ減少時（ループ）種別1 （汎用_07_2） */
		STT_LOOP_PROTECTION_1, /** [呪文][被発声]防御時（ループ）種別1 （汎用_08_2）　*/
		STT_LOOP_PROTECTION_2, /** [呪文][被発声]防御時（ループ）種別2 （汎用_09_2） */
		STT_LOOP_SKILL_INVINCIBLE_1, /** [呪文][被発声]特技効果無効時（ループ） 種別1 （汎用_10_2）　*/
		STT_LOOP_HOLD_3, /** [呪文][被発声]保持時（ループ） 種別3 （汎用_12_2） */
		STT_LOOP_BUFFER_1, /** [呪文][被発声]バッファー時（ループ） 種別1 （汎用_14_2）　*/
		STT_LOOP_SPELLCHARGE_1, /** [呪文][被発声]呪文力上昇時（ループ） 種別1 （汎用_15_2） */
		STT_LOOP_UNATTACKED_1, /** [呪文][被発声]攻撃不可時（ループ） 種別1 （汎用_16_2）　*/
		STT_LOOP_UNSELECTED_1, /** [呪文][被発声]対象選択不可時（ループ） 種別1 （汎用_17_2） */
		STT_LOOP_HEAVENLYAEGIS_1, /** [エンブレム][被発声]対象選択不可時（ループ） 種別1 */

		/// <summary>
		/// MAX is an ordinary member, so it sits in the name cache too and the string "MAX"
		/// converts to it like any other name.
		/// </summary>
		MAX, /** 末尾 */
	}

	// エフェクトエンジンの種類
	public enum EngineType
	{
		/// <summary>
		/// ToStrEngineType maps only these four exact upper-case names; any other text, lower-case
		/// included, yields NONE.
		/// </summary>
		NONE = 0, // なし
		SHURIKEN = 1, // シュリケン
		FLATOUT = 2, // フラットアウト
		SOLID = 3, // ソリッド
	}

	// 移動タイプ
	public enum MoveType
	{
		/// <summary>
		/// ToStrMoveType matches these member names exactly through _moveTypeCache and falls back
		/// to NONE. Nothing in this class reads the values for movement; they are only declared and
		/// converted here.
		/// </summary>
		NONE = 0, /** 参照なし */
		NONE_REF, /** 参照あり */
		LINEAR, /** 等速直線移動 */
		LINEAR_REF, /** 等速直線移動 */
		LINEAR_LOOK, /** 等速直線移動 視線追従 */
		LINEAR_WAIT_75, /** 等速直線移動 待機75% */
		LINEAR_FROM_DECK, /** 等速直線移動 山札から */
		REVERSE, /** 等速直線移動 反転 */
		REVERSE_CLASS, /** 等速直線移動 反転 兵種 */
		SKIP, /** 中継地点経由(RELAY)+等速直線移動 */
		SKIP_CENTER_50, /** 中継地点経由(RELAY)+等速直線移動 中央=50% */
		SKIP_LOOK_ZERO, /** 中継地点経由(RELAY)+等速直線移動 視線追従 */
		SKIP_WAIT_75, /** 中継地点経由(RELAY)+等速直線移動 待機75% */
		SKIP_WAIT_75_FROM_DECK, /** 中継地点経由(RELAY)+等速直線移動 待機75% 山札から */
		SKIP_TO_DECK, /** 中継地点経由(RELAY)+等速直線移動 直線+山札へ */
		DIRECT, /** 中央(center)経由+等速直線移動 */
		DIRECT_REF, /** 中央(center)経由+等速直線移動 */
		DIRECT_LOOK, /** 中央(center)経由+等速直線移動 視線追従 */
		DIRECT_LOOK_SELF_LEADER, /** 中央(center)経由+等速直線移動 視線追従 自リーダー */
		DIRECT_HAND, /** 中央(center)経由+等速直線移動 手札から */
		DIRECT_DECK, /** 中央(center)経由+等速直線移動 山札から */
		DIRECT_LEADER, /** 中央(center)経由+等速直線移動 リーダーから */
		LOOK, /** 移動なし視線追従 */
		PARABOLA, /** 放物線運動 */
		HOMING, /** ホーミング等速直線移動 */
		HOMING_WAIT, /** ホーミング(待機) */
		ARC, /** 等速円運動 */
		ARC_LOOK, /** 等速円運動 視線追従 */
		ARC_UPWARDS, /** 等速円運動 駒の上 */
		CENTER, /** 中央表示停止 */
		CENTER_SELF, /** 中央表示停止 自分の呪文 */
		CENTER_SELF_REF, /** 中央表示停止 自分の呪文 */
		CENTER_TARGET,  /** 中央表示停止 相手の呪文 */
		CENTER_TARGET_REF,  /** 中央表示停止 相手の呪文 */
		CENTER_SELF_ALL, /** 中央表示停止 自分の呪文 */
		CENTER_SELF_ALL_REF, /** 中央表示停止 自分の呪文 */
		CENTER_TARGET_ALL, /** 中央表示停止 相手の呪文 */
		CENTER_TARGET_ALL_REF, /** 中央表示停止 相手の呪文 */
		CENTER_SKIP, /** 中央表示停止 スキップ前 */	
		CENTER_SKIP_50, /** 中央表示停止 スキップ前 */
		DIRECT_EPPANEL_SELF, /** エピックカット終点 自分 */
		DIRECT_CENTER_DIRECT, /** 中央演出終了位置 */
	}
	
	// ターゲットタイプ
	public enum TargetType
	{
		/// <summary>
		/// Unlike the other enums, ToStrTargetType matches lower-case strings such as "area_all",
		/// not the member names, so "AREA_ALL" falls through to NONE.
		/// </summary>
		NONE = 0, /** 設定しない */
		NONE_WAIT, /** 照準を表示しない　待機のみ */
		SINGLE, /** 個別対象用照準を表示する */
		AREA_SELF, /** 範囲型プレイヤー側対象用照準を表示する */
		AREA_OPPONENT, /** 範囲型相手側対象用照準を表示する */
		AREA_ALL, /** 範囲型全体対象用照準を表示する */
	}
	
	/// <summary>
	/// Both battle flags are lowered and raised again within a single synchronous call to
	/// InitBattleEffect or InitEnemyBattleEffect.
	/// </summary>
	public bool IsPlayerBattleEffectReady{ get; private set; }
	public bool IsEnemyBattleEffectReady{ get; private set; }
	
	/// <summary>
	/// Returns the touch container made in InitTouchEffect, or null before that call.
	/// RestUnneededEffect reads it and needs it to exist.
	/// </summary>
	public GameObject EffectContainer
	{
		get
		{
			return _effectContainer;
		}
	}
	/// <summary>
	/// Raised by Initialize and by each completed material pass in SetUIParticleShader; after
	/// construction nothing in this class sets it back to false.
	/// </summary>
	public bool IsPreInEffectReady{ get; private set; }
	/// <summary>
	/// InitCommonEffect lowers this for a battle load and raises it only after the last copies of
	/// that load are cloned.
	/// </summary>
	public bool IsFieldEffectReady{ get; set; }
	/// <summary>
	/// Lowered and raised by InitCommonEffect around a load made with isBattleEffect, in the same
	/// places as the field flag.
	/// </summary>
	public bool IsBattleUIEffectReady{ get; set; }
	/// <summary>
	/// Holds the effects made by the latest non-battle InitCommonEffect call, so
	/// DisposeLatestMadeEffects can destroy exactly that batch. It stays null until the first such
	/// call.
	/// </summary>
	private List<Effect> _latestEffectObjList{ get; set; }

	/// <summary>
	/// Runs synchronously. It creates _effectContainer under the UI loading root, then for each
	/// JSON row loads the PATH prefab and makes NUM inactive copies, each given an Effect component
	/// and registered in _effectList. It ends by calling Initialize, which raises
	/// IsPreInEffectReady.
	/// </summary>
	public void InitTouchEffect()
	{
		//エフェクトのファイルを呼び出し
		IList jsonList = JsonMgr.GetJSON("Json/TouchEffectData");
		int num = 0;
		
		EffectType type = EffectType.NONE;

		PrefabMgr prefabMgr = GameMgr.GetIns().GetPrefabMgr();

		prefabMgr.Load("Prefab/Container/_EffectContainer");
		// The container is cloned before its prefab entry is unloaded below.
		_effectContainer = UnityEngine.Object.Instantiate(prefabMgr.Get("Prefab/Container/_EffectContainer")) as GameObject;
		_effectContainer.transform.parent = Wizard.ToolboxGame.UIManager.UIRootLoadingTransform;

		prefabMgr.UnLoad("Prefab/Container/_EffectContainer");

		foreach (IDictionary row in jsonList)
		{
			// An unknown TYPE becomes EffectType.NONE instead of failing. NUM must parse as an
			// integer, or Int32.Parse throws and stops the whole loop.
			type = ToStrType(row["TYPE"].ToString());
			string effectPath = row["PATH"].ToString();
			num = System.Int32.Parse(row["NUM"].ToString());

			prefabMgr.Load(effectPath);

			GameObject effectObj = prefabMgr.Get(effectPath);

			// NUM of 0 or less makes no copies, and a null prefab makes none either. For example,
			// NUM 3 gives three clones, each inactive, parented to the container and appended to
			// _effectList with the row's type.
			for (int i = 0; i < num; ++i)
			{
				if (effectObj != null)
				{
					GameObject obj = UnityEngine.Object.Instantiate(effectObj) as GameObject;
					// SetParticleShader re-finds each renderer's shader by name and already
					// deactivates the clone; the SetActive(false) that follows repeats that.
					this.SetParticleShader(obj);
					obj.SetActive(false);
					obj.transform.parent = _effectContainer.transform;

					_effectList.Add(obj.AddComponent<Effect>());
					// The index Count - 1 is the component appended on the line above, so Init
					// runs on the new effect.
					_effectList[(_effectList.Count - 1)].Init(type, obj, string.Empty);
				}
			}
		}
		this.Initialize();
	}

	/// <summary>
	/// Stops, unregisters and destroys each effect from the latest non-battle InitCommonEffect,
	/// then empties the list. Objects from battle loads are tracked in _battleFieldEffectList and
	/// are freed by ClearBattleFeildEffect instead.
	/// </summary>
	public void DisposeLatestMadeEffects()
	{
		for( int i = 0; i < this._latestEffectObjList.Count; i++ )
		{
			Effect effect = this._latestEffectObjList[i];
			effect.Stop();
			_effectList.Remove( effect );
			UnityEngine.Component.Destroy( effect.gameObject );
		}
		this._latestEffectObjList.Clear();
	}
	
	/// <summary>
	/// Returns the list of 2D prefab asset paths at once, and that same list later gains the
	/// material paths when the prefab load completes. isBattle sends new objects to
	/// _battleFieldEffectList and registers loaded paths in BattleListAssetPathList; otherwise the
	/// objects go to _latestEffectObjList. callback runs only after prefabs, materials and 3D
	/// assets have all loaded and every copy exists.
	/// </summary>
	public List<string> InitCommonEffect( string filePath, bool isBattle = false, bool isField = false, bool isBattleEffect = false, Action callback = null )
	{
        // エフェクトのファイルを呼び出し
		if( isBattle )
		{
			// A battle load only lowers the field flag. It neither creates nor clears
			// _latestEffectObjList, because battle objects are tracked separately.
			this.IsFieldEffectReady = false;
		}
		else if( this._latestEffectObjList == null )
		{
			this._latestEffectObjList = new List<Effect>();
		}
		else
		{
			// Clearing only forgets the previous batch and does not destroy it. If those older
			// objects must go, call DisposeLatestMadeEffects before a new non-battle load.
			this._latestEffectObjList.Clear();
		}
		
		if( isBattleEffect )
		{
			this.IsBattleUIEffectReady = false;
		}

		IList jsonList = null;

		// Any exception from GetJSON is swallowed and leaves jsonList null. The method then goes
		// on with empty detail and path lists.
		try
		{
			jsonList = JsonMgr.GetJSON( filePath );
		}
		catch
		{
		}

		string path;
		string sePath;
		int num = 0;
		EffectType type = EffectType.NONE;
		
		IList<EffectDetail> effectDetailList = new List<EffectDetail>();
		List<GameObject> effectObjList = new List<GameObject>();
		List<string> effectAssetPathList = new List<string>();
		
		if (jsonList != null)
		{
			// Each row must have TYPE, SEPATH, PATH and NUM keys. The detail list and the asset
			// path list grow in step, one entry per row.
			foreach (IDictionary row in jsonList)
			{
				type = ToStrType( row["TYPE"].ToString() );
				sePath = row["SEPATH"].ToString();
				path = row["PATH"].ToString();
				num = System.Int32.Parse(row["NUM"].ToString());
				EffectDetail effectDetail = new EffectDetail( type, path, sePath, num );
				
				// The load request uses the Effect2D path built with a final argument of false;
				// the later LoadObject call builds the same asset's path with true.
				effectAssetPathList.Add( Toolbox.ResourcesManager.GetAssetTypePath( path, ResourcesManager.AssetLoadPathType.Effect2D, false ) );
				effectDetailList.Add( effectDetail );
			}
		}
		
		// Everything inside this lambda runs in the completion callback given to the group load,
		// not in the body of InitCommonEffect.
		Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync( effectAssetPathList, () => {
			if( isBattle )
			{
				Toolbox.ResourcesManager.BattleListAssetPathList.AddRange( effectAssetPathList );
			}
			
			// Only one clone per row is made here. It acts as the template that the inner callback
			// copies Number - 1 more times once its materials are bound.
			for( var key = 0; key < effectDetailList.Count; key++ )
			{
				GameObject effectObj = null;
				
				var data = Toolbox.ResourcesManager.LoadObject( Toolbox.ResourcesManager.GetAssetTypePath( effectDetailList[key].Path, ResourcesManager.AssetLoadPathType.Effect2D, true ), true, false ) as GameObject;
				if( data != null )
				{
					effectObj = UnityEngine.Object.Instantiate( data ) as GameObject;
					// Parenting goes through _effectContainer, so InitTouchEffect must already
					// have created it.
					effectObj.transform.parent = _effectContainer.transform;
					var effect = effectObj.AddComponent<Effect>();
					_effectList.Add( effect );
					if( !string.IsNullOrEmpty( effectDetailList[key].SePath ) )
					{
						// A non-empty SEPATH adds a CriAtomSource with that cue name before Init.
						// Later Instantiate calls copy this component together with the object.
						effectObj.AddComponent<global::CriAtomSource>().cueName = effectDetailList[key].SePath;
					}
					effect.Init( effectDetailList[key].Type, true, effectDetailList[key].SePath );
					effectObjList.Add( effectObj );
					if( isBattle )
					{
						this._battleFieldEffectList.Add( effectObj );
					}
					else
					{
						this._latestEffectObjList.Add( effect );
					}
				}
				else
				{
					// The row is dropped so the detail list stays aligned with effectObjList.
					effectDetailList.RemoveAt( key-- );
				}
			}
			
			// The material paths returned by SetUIParticleShader are appended to the list this
			// method already returned, so a caller holding that list sees them once the prefab
			// load has completed.
			effectAssetPathList.AddRange( this.SetUIParticleShader( effectObjList, () => {
				for( int effectCount = 0; effectCount < effectDetailList.Count; effectCount++ )
				{
					// Example: Number 3 runs two more Instantiate calls here, giving three objects
					// including the template. Number 1 or 0 adds none.
					for( int j = 0; j < (effectDetailList[effectCount].Number - 1); j++ )
					{
						// Instantiate copies the template's components, including the Effect added
						// earlier, so GetComponent finds it rather than a new one being added.
						// Each copy also starts in the template's current active state.
						GameObject parentEffectObj = UnityEngine.Object.Instantiate( effectObjList[effectCount] ) as GameObject;
						parentEffectObj.transform.parent = _effectContainer.transform;
						Effect effect = parentEffectObj.GetComponent<Effect>();
						_effectList.Add( effect );
						_effectList[_effectList.Count - 1].Init( effectDetailList[effectCount].Type, true, effectDetailList[effectCount].SePath );
						
						if( isBattle )
						{
							this._battleFieldEffectList.Add( parentEffectObj );
						}
						else
						{
							this._latestEffectObjList.Add( effect );
						}
					}
				}

				// The flags and callback fire only here, inside SetUIParticleShader's final
				// callback, which runs after its nested 3D asset load has finished.
				if( isBattle )
				{
					this.IsFieldEffectReady = true;
				}

				if( isBattleEffect )
				{
					this.IsBattleUIEffectReady = true;
				}

				if( callback != null )
				{
					callback();
				}
			}, isBattle, isField ) );
		}, true );

		return effectAssetPathList;
	}
	
	/// <summary>
	/// Two-stage load. First it scans each object's children: Animation objects whose names contain
	/// "md_" give Effect3D paths, and renderers whose names contain "ef_", "sp_" or "img_" give
	/// Effect2DMaterials paths. It then loads the materials, rebinds them, loads the 3D paths and
	/// finally calls callback. The material path list is returned at once, before any of this
	/// loading finishes.
	/// </summary>
	public List<string> SetUIParticleShader( List<GameObject> effectObjList, Action callback, bool isBattle = false, bool isField = false )
	{
		List<string> effectPathList = new List<string>();
		List<string> effect3DPathList = new List<string>();
		
		for( int effectCount = 0; effectCount < effectObjList.Count; effectCount++ )
		{
			//3Dアニメーション
			var animations = effectObjList[effectCount].transform.GetComponentsInChildren<Animation>( true );
			for( int animCount = 0; animCount < animations.Length; animCount++ )
			{
				if( animations[animCount].gameObject.name.IndexOf( "md_" ) > -1 )
				{
					// "(Clone)" is stripped so that a cloned child resolves to its prefab's asset
					// name; for example "md_x(Clone)" becomes "md_x".
					string path = animations[animCount].gameObject.name.Replace( "(Clone)", string.Empty );
					effect3DPathList.Add( Toolbox.ResourcesManager.GetAssetTypePath( path, ResourcesManager.AssetLoadPathType.Effect3D, false ) ); 
				}
			}
			
			var renderers = effectObjList[effectCount].transform.GetComponentsInChildren<Renderer>( true );
			for( int renderCount = 0; renderCount < renderers.Length; renderCount++ )
			{
				if( renderers[renderCount] == null )
				{
					continue;
				}
				
				if( renderers[renderCount].gameObject.name.IndexOf( "ef_" ) > -1 ||
				    renderers[renderCount].gameObject.name.IndexOf( "sp_" ) > -1 ||
				    renderers[renderCount].gameObject.name.IndexOf( "img_" ) > -1 )
				{
					string path = renderers[renderCount].gameObject.name.Replace( "(Clone)", string.Empty );
					this.AddEffectPath( path, effectPathList );
				}
			}
			// The object is hidden while loading unless isBattle and isField are both true; with
			// both set, it keeps its current active state.
			if( !isBattle || !isField )
			{
				effectObjList[effectCount].SetActive( false );
			}
		}
		
		// Runs when the material group has loaded. Each non-null object is activated, its matching
		// renderers are rebound, and it is then hidden again under the same isBattle/isField rule.
		Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync( effectPathList, () => {
			
			if( isBattle )
			{
				Toolbox.ResourcesManager.BattleListAssetPathList.AddRange( effectPathList );
			}
			for (int i = 0; i < effectObjList.Count; ++i)
			{
				if( effectObjList[i] == null )
				{
					continue;
				}
				
				effectObjList[i].SetActive( true );
				var renderers = effectObjList[i].transform.GetComponentsInChildren<Renderer>( true );
				for (int j = 0; j < renderers.Length; ++j)
				{
					if( renderers[j] == null )
					{
						continue;
					}
					
					if (renderers[j].gameObject.name.IndexOf("ef_") > -1 ||
						renderers[j].gameObject.name.IndexOf("sp_") > -1 ||
						renderers[j].gameObject.name.IndexOf("img_") > -1)
					{
						string assetName = renderers[j].gameObject.name.Replace("(Clone)", string.Empty);
						// A name containing "&" names a main material and a trail material. Other
						// names are rebound only when their material path was collected in the
						// first pass.
						if( assetName.Contains( "&" ) )
						{
							this.SetTrailRenderer( assetName, effectPathList, renderers[j] );
						}
						else if( effectPathList.Contains( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, false ) ) )
						{
							this.AttachMaterialAndShader( effectObjList[i], renderers[j] );
						}
					}
				}
				if( !isBattle || !isField )
				{
					effectObjList[i].SetActive( false );
				}
			}
			// This flag is raised before the 3D assets load, so it can be true while callback has
			// not run yet.
			this.IsPreInEffectReady = true;
			
			Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync( effect3DPathList, () => {
				
				if( callback != null )
				{
					callback();
				}
				
			}, true );
		}, true );

		return effectPathList;
	}
	
	/// <summary>
	/// Adds the Effect2DMaterials path for a renderer name, skipping any path already in the list.
	/// A name containing "&amp;" is split and each non-empty part is added: "ef_a&amp;ef_b" adds
	/// paths for ef_a and ef_b, while "ef_a&amp;" adds only ef_a.
	/// </summary>
	private void AddEffectPath( string assetName, List<string> effectPathList )
	{
		if( assetName.Contains( "&" ) )
		{
			var assetNames = assetName.Split( '&' );
			for( var count = 0; count < assetNames.Length; count++ )
			{
				assetName = assetNames[count];
				
				if( assetName.IsNotNullOrEmpty() && 
				    !effectPathList.Contains( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, false ) ) )
				{
					effectPathList.Add( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, false ) );
				}
			}
		}
		else
		{
			if( !effectPathList.Contains( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, false ) ) )
			{
				effectPathList.Add( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, false ) );
			}
		}
	}
	
	/// <summary>
	/// Uses the part before the first "&amp;" as the renderer's own material and the second part as
	/// its particle trail material, binding each only when it is non-empty and its path was
	/// collected. A name with a single "&amp;" always splits into at least two parts, so both
	/// indexes exist; parts after the second are not bound here.
	/// </summary>
	private void SetTrailRenderer( string assetName, List<string> effectPathList, Renderer renderer )
	{
		var assetNames = assetName.Split( '&' );
		
		assetName = assetNames[ 0 ];
		if( assetName.IsNotNullOrEmpty() && 
		    effectPathList.Contains( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, false ) ) )
		{
			this.AttachMaterialAndShader( renderer, assetName, false );
		}
		
		assetName = assetNames[ 1 ];
		if( assetName.IsNotNullOrEmpty() && 
		    effectPathList.Contains( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, false ) ) )
		{
			this.AttachMaterialAndShader( renderer, assetName, true );
		}
	}
	
	/// <summary>
	/// Runs the same two-stage load as the list overload, but for a single object. In the second
	/// stage, every matching renderer without "&amp;" is rebound without checking the path list,
	/// the object is not reactivated, and the material group load gets false instead of true as its
	/// last argument.
	/// </summary>
	public List<string> SetUIParticleShader( GameObject effectObj, Action callback = null, bool isBattle = false, bool isField = false )
	{
		List<string> effectPathList = new List<string>();
		List<string> effect3DPathList = new List<string>();
		
		//3Dアニメーション
		var animations = effectObj.transform.GetComponentsInChildren<Animation>( true );
		for( int count = 0; count < animations.Length; count++ )
		{
			if( animations[count].gameObject.name.IndexOf( "md_" ) > -1 )
			{
				var path = animations[count].gameObject.name.Replace( "(Clone)", string.Empty );
				effect3DPathList.Add( Toolbox.ResourcesManager.GetAssetTypePath( path, ResourcesManager.AssetLoadPathType.Effect3D, false ) );
			}
		}
		
		var renderers = effectObj.transform.GetComponentsInChildren<Renderer>( true );
		for( int count = 0; count < renderers.Length; count++ )
		{
			if( renderers[count] == null )
			{
				continue;
			}
			
			if( renderers[count].gameObject.name.IndexOf( "ef_" ) > -1 ||
			    renderers[count].gameObject.name.IndexOf( "sp_" ) > -1 ||
			    renderers[count].gameObject.name.IndexOf( "img_" ) > -1 )
			{
				string assetName = renderers[count].gameObject.name.Replace( "(Clone)", string.Empty );
				this.AddEffectPath( assetName, effectPathList );
			}
            if( !isBattle || !isField )
			{
				effectObj.SetActive( false );
			}
		}
		
		Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync( effectPathList, () => {
			if( isBattle )
			{
				Toolbox.ResourcesManager.BattleListAssetPathList.AddRange( effectPathList );
			}
			
			for( int count = 0; count < renderers.Length; count++ )
			{
				if( renderers[count] == null )
				{
					continue;
				}
				
				if( renderers[count].gameObject.name.IndexOf( "ef_" ) > -1 ||
				    renderers[count].gameObject.name.IndexOf( "sp_" ) > -1 ||
				    renderers[count].gameObject.name.IndexOf( "img_" ) > -1 )
				{
					string assetName = renderers[count].gameObject.name.Replace( "(Clone)", string.Empty );
					if( assetName.Contains( "&" ) )
					{
						this.SetTrailRenderer( assetName, effectPathList, renderers[count] );
					}
					else
					{
						// Rebinding here does not depend on the collected path list, so the
						// material is loaded by the renderer's name.
						this.AttachMaterialAndShader( effectObj, renderers[count] );
					}
				}
			}
			this.IsPreInEffectReady = true;
			
			Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync( effect3DPathList, () => {
				
				if( callback != null )
				{
					callback();
				}
				
			}, true );
		}, false );
		
		return effectPathList;
	}
	
	/// <summary>
	/// Loads the material named after the renderer's object and binds it. When the effect object's
	/// name contains "(Clone)", "(Clone)" is stripped from the renderer name and the result goes
	/// through material; otherwise the raw name is used and the result goes through sharedMaterial.
	/// The shader is then replaced by the one Shader.Find returns for its own name.
	/// </summary>
	private void AttachMaterialAndShader( GameObject effectObj, Renderer renderers )
	{
		if( effectObj.name.Contains( "(Clone)" ) )
		{
			var renderName = renderers.gameObject.name.Replace( "(Clone)", string.Empty );
			renderers.material = Toolbox.ResourcesManager.LoadObject( Toolbox.ResourcesManager.GetAssetTypePath( renderName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true ), true, false ) as Material;
			renderers.material.shader = Shader.Find( renderers.material.shader.name );
		}
		else
		{
			var renderName = renderers.gameObject.name;
			renderers.sharedMaterial = Toolbox.ResourcesManager.LoadObject( Toolbox.ResourcesManager.GetAssetTypePath( renderName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true ), true, false ) as Material;
			renderers.sharedMaterial.shader = Shader.Find( renderers.sharedMaterial.shader.name );
		}
	}
	
	/// <summary>
	/// With isTrail set, the renderer is cast to ParticleSystemRenderer and its trailMaterial is
	/// replaced, so in that case the renderer must be a ParticleSystemRenderer, because the as-cast
	/// yields null otherwise.
	/// </summary>
	private void AttachMaterialAndShader( Renderer renderers, string assetName, bool isTrail )
	{
		if( isTrail )
		{
			var particleRenderer = renderers as ParticleSystemRenderer;
			particleRenderer.trailMaterial = Toolbox.ResourcesManager.LoadObject( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true ), true, false ) as Material;
			particleRenderer.trailMaterial.shader = Shader.Find( particleRenderer.trailMaterial.shader.name );
		}
		else
		{
			renderers.material = Toolbox.ResourcesManager.LoadObject( Toolbox.ResourcesManager.GetAssetTypePath( assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true ), true, false ) as Material;
			renderers.material.shader = Shader.Find( renderers.material.shader.name );
		}
	}
	
	/// <summary>
	/// Swaps the shader of each renderer whose name contains "ef_" for the one named with "(Mask)"
	/// appended, so "X" becomes "X(Mask)", and sets the _StencilMask integer to stencil (default
	/// 1). Reading renderer.material gives each renderer its own material instance, so other users
	/// of the shared material are unaffected.
	/// </summary>
	public void ChangeMaskShader( GameObject effectObj, int stencil = 1 )
	{
		var renderers = effectObj.transform.GetComponentsInChildren<Renderer>( true );
		
		for( int count = 0; count < renderers.Length; count++ )
		{
			if( renderers[count] == null )
			{
				continue;
			}
			
			if( renderers[count].gameObject.name.IndexOf( "ef_" ) > -1 )
			{
				var material = renderers[count].material;
				material.shader = Shader.Find( material.shader.name + "(Mask)" );
				material.SetInt( "_StencilMask", stencil );
			}
		}
	}
	
	/// <summary>
	/// Called by InitTouchEffect on each fresh clone. It re-finds every renderer's shader by name,
	/// and for names containing "&amp;" also the trail material's shader, then deactivates the
	/// object. Unlike the UI path, it loads no materials and does not filter renderers by name
	/// prefix.
	/// </summary>
	public void SetParticleShader( GameObject effectObj )
	{
		var renderers = effectObj.transform.GetComponentsInChildren<Renderer>( true );
		for( int count = 0; count < renderers.Length; count++ )
		{
			if( renderers[count].gameObject.name.Contains( "&" ) )
			{
				var particleRenderer = renderers[count] as ParticleSystemRenderer;
				particleRenderer.trailMaterial.shader = Shader.Find( particleRenderer.trailMaterial.shader.name );
				renderers[count].material.shader = Shader.Find( renderers[count].material.shader.name );
			}
			else
			{
				renderers[count].material.shader = Shader.Find( renderers[count].material.shader.name );
			}
		}

		effectObj.SetActive( false );
	}
	
	#region プライベートクラス
	/// <summary>
	/// Immutable record of one InitCommonEffect JSON row. Number is the total number of copies
	/// wanted, including the template.
	/// </summary>
	private class EffectDetail
	{
		public EffectDetail( EffectType type, string path, string sePath, int number )
		{
			this.Type = type;
			this.Path = path;
			this.SePath = sePath;
			this.Number = number;
		}
		
		public EffectType Type { get; private set; }
		public string Path { get; private set; }
		public string SePath { get; private set; }
		public int Number { get; private set; }
	}
	#endregion
	
	#region 変換メソッド
	/// <summary>
	/// Static field initializers run before the static constructor body, so both dictionaries exist
	/// when it fills them. Their capacity equals the member count, so filling them does not grow
	/// them.
	/// </summary>
	private static Dictionary<string, EffectType> _effectTypeCache = new Dictionary<string, EffectType>( Enum.GetValues( typeof( EffectType ) ).Length );
	private static Dictionary<string, MoveType> _moveTypeCache = new Dictionary<string, MoveType>( Enum.GetValues( typeof( MoveType ) ).Length );
	
	/// <summary>
	/// Each enum member is stored under its name. All members of both enums have distinct values,
	/// so every name is added once and Add does not throw.
	/// </summary>
	static EffectMgr()
	{
		foreach( var key in Enum.GetValues( typeof( EffectType ) ) )
		{
			_effectTypeCache.Add( key.ToString(), (EffectType)key );
		}
		
		foreach( var key in Enum.GetValues( typeof( MoveType ) ) )
		{
			_moveTypeCache.Add( key.ToString(), (MoveType)key );
		}
	}
	
	/**
	* @brief 文字列をエフェクトのタイプに変換する
	*/
	public static EffectType ToStrType( string str )
	{
		// The lookup is exact and case-sensitive: "CMN_INPUT_TOUCH_1" returns that member, while
		// "cmn_input_touch_1" returns NONE. A null string makes TryGetValue throw.
		if( !_effectTypeCache.TryGetValue( str, out var effectType ) )
		{
			effectType = EffectType.NONE;
		}
		
		return effectType;
	}

	public static MoveType ToStrMoveType( string str )
	{
		// Behaves like ToStrType, with MoveType.NONE as the fallback for unknown names.
		if ( !_moveTypeCache.TryGetValue( str, out var effectType ) )
		{
			effectType = MoveType.NONE;
		}
		
		return effectType;
	}

	/**
	* @brief 文字列をエンジンのタイプに変換する
	*/
	public static EngineType ToStrEngineType(string str)
	{
		switch (str)
		{
			case "NONE":
				return EngineType.NONE;
			case "SHURIKEN":
				return EngineType.SHURIKEN;
			case "FLATOUT":
				return EngineType.FLATOUT;
			case "SOLID":
				return EngineType.SOLID;
			default:
				return EngineType.NONE;
		}
	}
	
	/**
	* @brief 文字列をターゲットのタイプに変換する
	*/
	public static TargetType ToStrTargetType( string str )
	{
		switch( str )
		{
		case "none":
			return TargetType.NONE;
		case "none_wait":
			return TargetType.NONE_WAIT;
		case "single":
			return TargetType.SINGLE;
		case "area_self":
			return TargetType.AREA_SELF;
		case "area_opponent":
			return TargetType.AREA_OPPONENT;
		case "area_all":
			return TargetType.AREA_ALL;
		default:
			return TargetType.NONE;
		}
	}
	#endregion
	
	/** バトル */
	public void InitBattleEffect()
	{
		// Clears the player dictionary, or recreates it if it is null, and raises the flag in the
		// same call. Nothing in this class adds entries, so GetEffectBattle finds a key only if
		// other code fills the dictionary.
		this.IsPlayerBattleEffectReady = false;
		if ( this._playerBattleEffect != null )
		{
			this._playerBattleEffect.Clear();
		}
		else
		{
			this._playerBattleEffect = new Dictionary<string, EffectBattle>();
		}
		this.IsPlayerBattleEffectReady = true;
	}
	
	/** バトル */
	public void InitEnemyBattleEffect()
	{
		// Mirrors InitBattleEffect for the enemy dictionary and flag.
		this.IsEnemyBattleEffectReady = false;
		if ( this._enemyBattleEffect != null )
		{
			this._enemyBattleEffect.Clear();
		}
		else
		{
			this._enemyBattleEffect = new Dictionary<string, EffectBattle>();
		}
		this.IsEnemyBattleEffectReady = true;
	}
	
	/// <summary>
	/// Only raises IsPreInEffectReady. InitTouchEffect calls it at the end of its synchronous
	/// setup.
	/// </summary>
	public void Initialize()
	{
		this.IsPreInEffectReady = true;
	}

	/// <summary>
	/// Turns off any pooled effect that is on but no longer playing and hides its object, which
	/// frees it for the Start methods. Null entries are skipped, and CMN_INPUT_DRAG_1 is exempt, so
	/// it is never reset here.
	/// </summary>
	public void Update()
	{
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ] == null )
			{
				continue;
			}

			if ( this._effectList[ count ].IsOn() && !this._effectList[ count ].IsPlay() )
			{
				//fade系のエフェクトはstop出来るように
				if( this._effectList[ count ].GetEffectType() != EffectType.CMN_INPUT_DRAG_1 )
				{
					this._effectList[ count ].Off();
					this._effectList[ count ].GetGameObjIns().SetActive( false );
				}
			}
		}
	}
	
	#region 演出継続
	// エフェクト演出スタート
	// 常停止系
	// タイプ,変換後座標,変換後回転座標
	public Effect Start( EffectType type, Vector3 pos, Quaternion rot, int layer = -1 )
	{
		// A layer of -1 leaves layers as they are; any other value is passed to
		// MotionUtils.SetLayerAll for the effect's object before Play. The method returns null
		// when every entry of the type is on or the pool holds none.
		for( var count = 0; count < this._effectList.Count; count++ ) 
		{
			if ( this._effectList[ count ].GetEffectType() == type && 
			     !this._effectList[ count ].IsOn() )
			{
				if( layer != -1 )
				{
					MotionUtils.SetLayerAll( this._effectList[ count ].gameObject, layer );
				}
				this._effectList[ count ].Play( pos, rot );
				return this._effectList[ count ];
			}
		}
		return null;
	}

	// タイプとエフェクト生成物指定
	// 常停止系
	public Effect Start( EffectType type, Vector3 pos, GameObject obj = null )
	{
		// Takes the first free entry of the type and plays it at pos with obj. If all entries are
		// busy it returns null and, unlike the float overload, does not reuse one.
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type && 
			     !this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].Play( pos, obj );
				return this._effectList[ count ];
			}
		}
		return null;
	}
	/// <summary>
	/// The first pooled entry of the requested type seen by the float Start overload.
	/// ClearLastCacheEffect stops it and forgets it.
	/// </summary>
	private Effect _lastCacheEffect = null;
	public void ClearLastCacheEffect()
	{
		if( this._lastCacheEffect != null )
		{
			this._lastCacheEffect.Stop();
		}
		this._lastCacheEffect = null;
	}
	//！！！！注意　！！！　最後ののやつは保険
	// (呪文詠唱戦演出)
	// タイプとエフェクト生成物指定
	// 常停止系
	public Effect Start( EffectType type, float posX, float posY )
	{
		// Example: with three entries of the type, all on, the loop caches the first and finds
		// none free, so that entry is stopped and replayed at (posX, posY, 0). When a free entry
		// is found, the cache is reset to null, so ClearLastCacheEffect will not stop the effect
		// that was just played.
		this._lastCacheEffect = null;
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type && 
			     !this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].Play( posX, posY, 0.0f );
				this._lastCacheEffect = null;
				return this._effectList[ count ];
			}
			if ( this._effectList[ count ].GetEffectType() == type && this._lastCacheEffect == null )
			{
				this._lastCacheEffect = this._effectList[ count ];
			}
		}
		
		// Reached only when every pooled effect of this type is on; the first matching entry is
		// then stopped and replayed. If the pool holds no effect of this type, _lastCacheEffect is
		// still null here and the call returns null.
		if( this._lastCacheEffect == null )
		{
			return null;
		}
		this._lastCacheEffect.Stop(); //EffectはStop()
		this._lastCacheEffect.Play( posX, posY, 0.0f );
		
		return this._lastCacheEffect;
	}
	
	// 演出開始
	// 常停止系
	// タイプとエフェクト生成物指定
	public Effect Start( EffectType type )
	{
		// Plays the first free entry of the type with its own default placement, or returns null
		// when none is free.
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type && 
			     !this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].Play();
				return this._effectList[ count ];
			}
		}
		return null;
	}
	#endregion

	#region タッチエフェクト
	/// <summary>
	/// FadeIn runs before Play, on the first free entry of the type.
	/// </summary>
	public Effect StartTouchEffect( EffectType type, float posX, float posY )
	{
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type && 
			     !this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].FadeIn();
				this._effectList[ count ].Play( posX, posY, 0.0f );
				return this._effectList[ count ];
			}
		}
		return null;
	}

	/// <summary>
	/// Matches by GameObject identity and ignores the on state, so it can restart an entry that is
	/// already playing. It returns null when obj is not in the pool.
	/// </summary>
	public Effect FadePlay( GameObject obj, float posX, float posY  )
	{
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].gameObject == obj )
			{
				this._effectList[ count ].FadeIn();
				this._effectList[ count ].Play( posX, posY, 0.0f );
				return this._effectList[ count ];
			}
		}
		return null;
	}
	// フェードアウト転移
	public Effect FadeStop( GameObject obj)
	{
		// Fades out the entry that owns obj, whether or not it is on.
		for( var count = 0; count < this._effectList.Count; count++ ) 
		{
			if ( this._effectList[ count ].gameObject == obj )
			{
				this._effectList[ count ].FadeOut();
				return this._effectList[ count ];
			}
		}
		return null;
	}
	
	// フェードアウト転移
	public Effect FadeStop( EffectType type)
	{
		// Only the first entry of the type that is on fades; other playing entries of the same
		// type keep going.
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type && 
			     this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].FadeOut();
				return this._effectList[ count ];
			}
		}
		return null;
	}
	/// <summary>
	/// 停止
	/// </summary>
	/// <param name="type">Type.</param>
	public Effect Stop( EffectType type )
	{
		// Skips null entries, as Update does, and stops only the first playing entry of the type.
		// Call it repeatedly to stop several.
		for( var count = 0; count < this._effectList.Count; count++ ) 
		{
			if ( this._effectList[ count ] != null &&
			     this._effectList[ count ].GetEffectType() == type && 
			     this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].Stop();
				return this._effectList[ count ];
			}
		}
		return null;
	}
	#endregion
	
	#region 駒に追従するエフェクト
	// タイプと対象物ありバフ系
	public Effect StartBuff( EffectType type, GameObject obj )
	{
		// Passes obj to PlayBuff on the first free entry. StopBuff and CheckPlayBuff find that
		// entry again only while its GetChaseObjIns returns the same obj.
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type && !this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].PlayBuff( obj );
				return this._effectList[ count ];
			}
		}
		return null;
	}
	
	// タイプと対象物ありバフ系
	public Effect StartBuffLookAt( EffectType type, GameObject fromObject, GameObject toObject )
	{
		// Same free-entry selection as StartBuff, but starts the effect with StartLookAtEffect
		// between the two objects.
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type && !this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].StartLookAtEffect( fromObject, toObject );
				return this._effectList[ count ];
			}
		}
		return null;
	}
	
	// タイプと対象物ありバフ系
	public Effect StartBuffLookAtCamera( EffectType type, GameObject fromObject, Camera toCamera )
	{
		// Same free-entry selection, using StartLookAtCameraEffect with the given camera.
		for( var count = 0; count < this._effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type && !this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].StartLookAtCameraEffect( fromObject, toCamera );
				return this._effectList[ count ];
			}
		}
		return null;
	}

	// 駒に追従するエフェクト停止
	public Effect StopBuff( EffectType type, GameObject obj )
	{
		// Type, chased object and on state must all match. Only the first match is stopped; it
		// returns null if none matches.
		for( var count = 0; count < _effectList.Count; count++ )
		{
			if ( this._effectList[ count ].GetEffectType() == type &&
			     this._effectList[ count ].GetChaseObjIns() == obj &&
			     this._effectList[ count ].IsOn() )
			{
				this._effectList[ count ].StopBuff();
				return this._effectList[ count ];
			}
		}
		return null;
	}

	// 攻撃時にバフエフェクトを切るために毎回チェックするよう
	public Effect CheckPlayBuff( EffectType type, GameObject obj )
	{
		// A read-only query that returns the playing entry of the type that chases obj, or null,
		// without changing it.
		for (int i = 0; i < _effectList.Count; ++i)
		{
			if (_effectList[i].GetEffectType() == type &&
				 _effectList[i].GetChaseObjIns() == obj &&
				 _effectList[i].IsOn())
			{
				return _effectList[i];
			}
		}
		return null;
	}

	#endregion

	#region バトル
	/// <summary>
	/// Returns early if the battle container already exists. Otherwise it loads, clones and unloads
	/// the prefab and parents the clone under GameMgr's m_GameManagerObj.
	/// </summary>
	public void SetupEffectContainer()
	{
		if( _battleEffectContainer != null )
		{
			return;
		}
		
		GameMgr.GetIns().GetPrefabMgr().Load( "Prefab/Container/_BattleEffectContainer" );
		_battleEffectContainer = UnityEngine.Object.Instantiate( GameMgr.GetIns().GetPrefabMgr().Get( "Prefab/Container/_BattleEffectContainer") ) as GameObject;
		_battleEffectContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
		
		GameMgr.GetIns().GetPrefabMgr().UnLoad( "Prefab/Container/_BattleEffectContainer" );
	}
	
	/// <summary>
	/// Unity's Destroy defers removal until the end of the frame, while the reference is cleared at
	/// once, so a later SetupEffectContainer builds a new container.
	/// </summary>
	public void DestroyBattleEffectContainer()
	{
		if ( _battleEffectContainer != null )
		{
			UnityEngine.Object.Destroy( _battleEffectContainer );
		}
		
		_battleEffectContainer = null;
	}
	
	/// <summary>
	/// DestroyImmediate removes the container within the call. When the container is already null,
	/// the field is left as is.
	/// </summary>
	public void ImmediateDestroyBattleEffectContainer()
	{
		if (_battleEffectContainer != null )
		{
			UnityEngine.Object.DestroyImmediate( _battleEffectContainer );
			_battleEffectContainer = null;
		}
	}

	/// <summary>
	/// Unregisters and destroys every object from battle loads of InitCommonEffect, then empties
	/// the list. Objects already destroyed compare equal to null through Unity's equality operator
	/// and are skipped.
	/// </summary>
	public void ClearBattleFeildEffect()
	{
		for (int i = 0; i < _battleFieldEffectList.Count; ++i)
		{
			GameObject effectObj = _battleFieldEffectList[i];
			
			if ( effectObj != null )
			{
				_effectList.Remove( effectObj.GetComponent<Effect>() );
				UnityEngine.Object.Destroy( effectObj );
			}
		}
		
		_battleFieldEffectList.Clear();
	}
	
	/// <summary>
	/// Destroys each Effect under the touch container that is no longer in _effectList, such as one
	/// removed with RemoveEffectList but still in the scene. Count() is the LINQ extension on the
	/// array and is evaluated on every pass of the loop.
	/// </summary>
	public void RestUnneededEffect()
	{
		var containerEffects = EffectContainer.GetComponentsInChildren<Effect>( true );
		
		for( var count = 0; count < containerEffects.Count(); count++ )
		{
			if( ! _effectList.Contains( containerEffects[ count ] ) )
			{
				UnityEngine.Object.Destroy( containerEffects[ count ].gameObject );
			}
		}
	}
	
	/// <summary>
	/// Only unregisters the effect; its object stays in the scene until RestUnneededEffect or
	/// another Destroy removes it.
	/// </summary>
	public void RemoveEffectList( Effect effect )
	{
		_effectList.Remove( effect );
	}
	
	#endregion
	
	#region エフェクト呪文リストから表示
	public EffectBattle GetEffectBattle( string key )
	{
		// The dictionary indexer throws KeyNotFoundException for a missing key instead of
		// returning null.
		return _playerBattleEffect[ key ];
	}
	
	public EffectBattle GetEnemyEffectBattle( string key )
	{
		return _enemyBattleEffect[ key ];
	}
	#endregion
	
	private GameObject _effectContainer;
	private GameObject _battleEffectContainer;
	/// <summary>
	/// The pool that every scan walks in order. Earlier entries win, so among free copies of a type
	/// the one registered first is used. The field is public, so code outside the class can change
	/// it.
	/// </summary>
	public IList<Effect> _effectList;
	/// <summary>
	/// Created by its initializer, so it exists before the first battle load of InitCommonEffect
	/// adds to it.
	/// </summary>
	private IList<GameObject> _battleFieldEffectList = new List<GameObject>();
	private IDictionary<string, EffectBattle> _playerBattleEffect;
	private IDictionary<string, EffectBattle> _enemyBattleEffect;
}
