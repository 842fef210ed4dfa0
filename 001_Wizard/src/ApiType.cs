/*
 * Enumerates kinds of API call in ApiType.Type and maps most of them to relative endpoint paths in
 * the static ApiList table. ResultType names the result code that answers are checked against. A
 * path is found by indexing ApiList with a Type member. The paths are grouped by a feature prefix
 * such as deck/, guild/, open_room/ or arena_colosseum/, and a few carry a query string or a
 * format placeholder. Some members have no ApiList entry, so lookups that may receive them need a
 * guard.
 */
using System.Collections.Generic;

/// <summary>
/// Serves only as a container for the two nested enums and the ApiList table; it declares no
/// instance members, so constructing it gains nothing.
/// </summary>
public class ApiType
{
	/// <summary>
	/// Result code of an answer that the tasks compare with; the server answers 1 on success.
	/// </summary>
	public enum ResultType
	{
		/// <summary>
		/// Set explicitly to 1, so default(ResultType) and any zero code are 0, which matches no
		/// named member; an integer cast to ResultType equals Success only when it is exactly 1.
		/// </summary>
		Success = 1,
	}

	/// <summary>
	/// Members take implicit values from 0 in declaration order, e.g. SignUp is 0, Load is 1 and
	/// Mypage is 2, so inserting or removing a member shifts the value of every member after it;
	/// ApiList keys on the members themselves and is unaffected by that shift.
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// Has no entry in ApiList, so ApiList[ApiType.Type.SignUp] throws KeyNotFoundException;
		/// TryGetValue or ContainsKey avoids that where such a member can reach the lookup.
		/// </summary>
		SignUp,						// 初回アクセス
		/// <summary>
		/// Maps to load/index, the only path under load/.
		/// </summary>
		Load,						// 起動アクセス
		/// <summary>
		/// Maps to mypage/index; MypageFinishBattle, MypageRefresh and SpecialCrystalInfo also sit
		/// under mypage/.
		/// </summary>
		Mypage,						// マイページ
		MypageFinishBattle,			// マイページ：対戦完了エフェクト
		MypageRefresh,              // マイページ更新
		/// <summary>
		/// Despite the group it sits in, maps to campaign/regist_serial_code rather than a mypage/
		/// path.
		/// </summary>
		MyPageCodeInput,			// マイページシリアルコード入力
		SpecialCrystalInfo,			// マイページ：スペシャルクリスタル情報
		/// <summary>
		/// Both tutorial members map under tutorial/, to update and update_action; other tutorial
		/// variants such as MailTopTutorial and PackInfoTutorial also use tutorial/ paths.
		/// </summary>
		TutorialUpdate,				// チュートリアル更新
		TutorialUpdateAction,		// チュートリアル更新
		/// <summary>
		/// DownloadStart and DownloadFinish map to download_time/start and download_time/end.
		/// </summary>
		DownloadStart,              // ダウンロード開始
		DownloadFinish,             // ダウンロード完了

		/// <summary>
		/// Card members map under card/; PremiumCardConversion's path is card/create_foil_card.
		/// </summary>
		CardDestruct,				// カード破棄
		CardCreate,					// カード作成
		PremiumCardConversion,		// プレミアムカード変換
		CardProtect,				// カード保護

		/// <summary>
		/// Deck members map under deck/, except DeckIntroduction and IntroduceDeckSeries, which use
		/// introduce_deck/info and introduce_deck/series_list.
		/// </summary>
		DeckInfo,					// デッキ情報
		DeckUpdate,					// デッキ編成
		DeckNameUpdate,				// デッキ名変更
		/// <summary>
		/// Its path is a deck/ path distinct from the room set_deck paths used by
		/// OpenRoomBattleSetDeck and EventRoomBattleSetDeck.
		/// </summary>
		DeckSet,					// デッキ編成セット
		/// <summary>
		/// Maps to deck/get_empty_deck_number.
		/// </summary>
		EmptyDeckInfo,				// 空きデッキ確認
		DeckOrder,					// デッキ並び替え
		DeckUpdateSleeve, 			// スリーブ変更
		DeckLeaderSkinUpdate,		// リーダースキン変更
		DeckIntroduction,			// デッキ
		IntroduceDeckSeries,		// おすすめデッキ_シリーズ情報一覧
		/// <summary>
		/// Maps to deck/delete_deck_list; ConventionDeckDelete uses the same last segment under
		/// offline_event/.
		/// </summary>
		DeckDelete,					// デッキ削除

		// オフライン公認対戦
		ConventionDeckDelete,		// オフライン公認対戦デッキ削除
		/// <summary>
		/// Convention deck edits mirror the plain deck members under offline_event/, e.g.
		/// DeckUpdateConvention maps to offline_event/deck_update where DeckUpdate maps to
		/// deck/update.
		/// </summary>
		DeckUpdateConvention,		// オフライン公認対戦デッキ編成
		DeckNameUpdateConvention,	// オフライン公認対戦デッキ名変更
		DeckUpdateSleeveConvention,	// オフライン公認対戦スリーブ変更
		DeckLeaderSkinUpdateConvention,  // オフライン公認対戦リーダースキン変更
		ConventionDeckOrder,		// オフライン公認対戦デッキ並び替え
		/// <summary>
		/// Maps to open_room_offline_event/do_watch, the room prefix the EventRoom members use, not
		/// offline_event/.
		/// </summary>
		ConventionDoWatch,          // オフライン公認対戦観戦参加
		/// <summary>
		/// ConventionInfo maps to offline_event/info, while ConventionRoomGetHistory maps to
		/// open_room_offline_event/get_score, the same last segment OpenRoomMultiGetHistory uses
		/// under open_room/.
		/// </summary>
		ConventionInfo,				// オフライン公認対戦トーナメント情報
		ConventionRoomGetHistory,	// オフライン公認対戦トーナメント結果取得
		DeckInfoConvention,			// オフライン公認対戦デッキ情報

		/// <summary>
		/// Story members map under story/ with the last segment matching the member suffix in snake
		/// case, e.g. StoryLeaderSelect to story/leader_select.
		/// </summary>
		StoryInfo,					// ストーリー情報

		StoryStart,					// ストーリー開始
		StoryFinish,				// ストーリー終了
		StorySection,				// ストーリー開始と終了兼ねた総合
		StoryLeaderSelect,          // ストーリー選択したデッキのリーダー

		/// <summary>
		/// Maps to story/get_deck_list, although its ApiList entry sits among the offline event
		/// entries.
		/// </summary>
		StoryGetDeckList,           // チュートリアル用デッキ情報一覧

		/// <summary>
		/// Friend members map under friend/; FriendApplyCancelAll and FriendApplyRejectAll append
		/// _all to the single-item paths cancel_apply and reject_apply.
		/// </summary>
		FriendInfo,					// フレンド申請確認   
		SendFriendApplyInfo,		// 送信フレンド申請確認   
		ReceiveFriendApplyInfo,		// 受信フレンド申請確認  
		FriendApplySend,			// フレンド申請送信処理
		FriendApplyApprove,			// フレンド申請承認処理
		FriendApplyCancel,			// フレンド申請取消処理
		FriendApplyCancelAll,		// フレンド申請取消一括処理
		FriendApplyReject,			// フレンド申請拒否処理
		FriendApplyRejectAll,		// フレンド申請拒否一括処理
		/// <summary>
		/// Maps to friend/reject_friend, a different path from FriendApplyReject's
		/// friend/reject_apply.
		/// </summary>
		FriendReject,               // フレンド解除

		FriendUserSearch,			// フレンド候補ユーザ検索
		/// <summary>
		/// Maps to friend/played_together_info.
		/// </summary>
		PlayedTogetherInfo,			// フレンド申請確認   

		/// <summary>
		/// Guild members map under guild/, some with words reordered from the member name, e.g.
		/// GuildJoinRequestReject to guild/reject_join_request and GuildSearch to
		/// guild/search_guild.
		/// </summary>
		GuildInfo,					// ギルド情報確認
		GuildCreate,				// ギルド作成
		GuildUpdate,				// ギルド情報更新
		GuildUpdateDescription,		// ギルド情報更新（紹介文）
		GuildEmblemList,			// 獲得済みオリジナルエンブレム一覧確認
		GuildEmblemUpdate,			// 獲得済みオリジナルエンブレム変更
		GuildSearch,				// ギルド名検索
		GuildOthersInfo,			// ギルド情報確認（他ギルド用）
		GuildJoin,					// ギルド参加
		GuildJoinRequestCancel,		// ギルド加入申請キャンセル
		GuildJoinRequestList,		// ギルド加入申請一覧
		GuildJoinRequestAccept,		// ギルド加入申請受諾処理
		GuildJoinRequestReject,		// ギルド加入申請拒否処理
		GuildInvite,				// 加入依頼送信
		GuildCancelInvite,          // 加入依頼取消
		GuildInviteUserList,        // 加入依頼送信ユーザー情報
		GuildFriendList,			// 加入依頼送信済みフレンド情報
		GuildInvitedList,			// 招待されたギルド一覧情報
		GuildRejectInvite,          // 加入依頼を拒否する
		GuildChangeRole,			// 役職交代
		GuildLeave,					// ギルド脱退
		GuildBreakup,				// ギルド解散
		GuildRemove,				// ギルドメンバー解雇


		/// <summary>
		/// Chat members map under guild_chat/, including GuildDeckLog and GuildReplayDetail;
		/// GuildChatInfoList maps to guild_chat/messages.
		/// </summary>
		GuildChat,					// ギルドチャット投稿
		GuildChatDeck,				// ギルドチャット登録デッキ
		GuildChatReplay,			// ギルドチャット投稿（リプレイ）
		GuildChatInfoList,			// ギルドチャット登録デッキ
		GuildDeckLog,				// ギルドチャット履歴
		GuildChatDeleteGuildDeck,	// ギルドチャット用デッキ削除
		GuildReplayDetail,			// ギルドリプレイ詳細情報

		/// <summary>
		/// These map under total_bp_reward/, with TotalBpInfo at period_info.
		/// </summary>
		TotalBpInfo,				// 累計BP報酬情報
		TotalBpRewardReceive,       // 累計BP報酬報酬受領
		TotalBpRewardReceiveAll,    // 累計BP報酬報酬一括受領

		/// <summary>
		/// InformationTop maps to information/top.
		/// </summary>
		InformationTop,             // お知らせ情報取得
		/// <summary>
		/// Maps to information/detail/1, a path whose final segment is already fixed in the table.
		/// </summary>
		InformationDetail,          // お知らせ詳細情報取得

		/// <summary>
		/// MailTop and MailRead map under gift/, to top and receive_gift, while the tutorial
		/// variants use tutorial/gift_top and tutorial/gift_receive.
		/// </summary>
		MailTop,					// SiteTopに移行
		MailTopTutorial, 			// チュートリアルでのSiteTop
		MailRead,					// 受信BOXに入っているプレゼントを受け取る
		MailReadTutorial,			// チュートリアル用

		/// <summary>
		/// RankMatchSetParam and RankMatchStart have no ApiList entry; the finish members map to
		/// rotation_rank_battle/finish and unlimited_rank_battle/finish.
		/// </summary>
		RankMatchSetParam,			// ランクマッチマッチング開始（パラメータ作成：旧式）
		RankMatchStart,				// ランクマッチマッチング開始（旧式）
		RankMatchFinishRotation,	// CC：ローテーションフォーマット
		RankMatchFinishUnlimited,	// CC：アンリミテッドフォーマット

		/// <summary>
		/// FreeMatchSetParam and FreeMatchStart have no ApiList entry; the finish members map under
		/// rotation_free_battle/ and unlimited_free_battle/.
		/// </summary>
		FreeMatchSetParam,			// フリーマッチマッチング開始（パラメータ作成：旧式）
		FreeMatchStart,				// フリーマッチマッチング開始（旧式）
		FreeMatchFinishRotation,	// CC：ローテーションフォーマット
		FreeMatchFinishUnlimited,	// CC：アンリミテッドフォーマット

		/// <summary>
		/// The format word leads the path prefix, so Rotation members use rotation_rank_battle/ and
		/// Unlimited members use unlimited_rank_battle/, with do_matching and finish_load as last
		/// segments.
		/// </summary>
		RankBattleDoMatchingRotation,	// ランクマッチ対戦開始（マッチング開始：ローテーション）
		RankBattleDoMatchingUnlimited,	// ランクマッチ対戦開始（マッチング開始：アンリミテッド）

		RankBattleFinishLoadRotation,	// ランクマッチ対戦開始（マッチング終了：ローテーション）
		RankBattleFinishLoadUnlimited,	// ランクマッチ対戦開始（マッチング終了：アンリミテッド）

		/// <summary>
		/// Maps to rank_battle/force_finish, one path for both formats.
		/// </summary>
		RankBattleForceFinish,			// ランクマッチ強制終了
		/// <summary>
		/// Follows the rank pattern under rotation_free_battle/ and unlimited_free_battle/.
		/// </summary>
		FreeBattleDoMatchingRotation,	// フリーマッチ対戦開始（マッチング開始：ローテーション）
		FreeBattleDoMatchingUnlimited,	// フリーマッチ対戦開始（マッチング開始：アンリミテッド）

		FreeBattleFinishLoadRotation,	// フリーマッチ対戦開始（マッチング終了：ローテーション）
		FreeBattleFinishLoadUnlimited,	// フリーマッチ対戦開始（マッチング終了：アンリミテッド）

		/// <summary>
		/// Maps to free_battle/force_finish, shared by both formats.
		/// </summary>
		FreeBattleForceFinish,		// フリーマッチ強制終了

		/// <summary>
		/// Room battle steps map under open_room_battle/ (finish, do_matching, finish_load,
		/// force_finish), not under the open_room/ prefix that room operations use.
		/// </summary>
		OpenRoomMatchFinish,		// 公開型対戦：対戦シーケンス終了処理
		OpenRoomBattleBattleDoMatching,		// 公開型対戦：対戦開始（新）終了準備
		OpenRoomBattleFinishLoad,			// 公開型対戦：対戦開始（新）終了処理
		OpenRoomBattleForceFinish,			// 公開型対戦：強制終了

		/// <summary>
		/// Two-pick room battle steps map under open_room_two_pick_battle/ with the same finish,
		/// do_matching and finish_load segments.
		/// </summary>
		OpenRoom2PickMatchFinish,		// 公開型（2パス）対戦：対戦シーケンス終了処理
		OpenRoomBattle2PickBattleDoMatching,	// 公開型（2パス）対戦：対戦開始（新）終了準備
		OpenRoomBattle2PickFinishLoad,			// 公開型（2パス）対戦：対戦開始（新）終了処理

		/// <summary>
		/// Offline event battle steps map under open_room_offline_event_battle/;
		/// EventRoomMatchFinish also maps there, to finish.
		/// </summary>
		EventRoomBattleBattleDoMatching,	// 公開型オフライン公認対戦：対戦開始（新）終了準備
		EventRoomBattleFinishLoad,			// 公開型オフライン公認対戦：対戦開始（新）終了処理

		/// <summary>
		/// BattleRecovery and AbortRecovery map under battle/, to get_recovery_params and
		/// abort_recovery.
		/// </summary>
		BattleRecovery,				// 対戦リカバリ情報取得	
		AbortRecovery,				// 対戦中止

		EventRoomMatchFinish,		// 公開型オフライン公認対戦：終了処理

		/// <summary>
		/// Room operations map under open_room/, except OpenRoomBattleSetDeck, which uses
		/// open_room_battle/set_deck.
		/// </summary>
		OpenRoomBattleCreateRoom,			// 公開型対戦：部屋作成
		OpenRoomBattleCloseRoom,            // 公開型対戦：部屋を閉じる
		OpenRoomBattleKickRoom,				// 公開型対戦：対戦Kick
		/// <summary>
		/// Maps to open_room/force_kick_room, beside the plain kick_room path of
		/// OpenRoomBattleKickRoom.
		/// </summary>
		OpenRoomBattleForceKickRoom,		// 公開型対戦：対戦連打対策
		OpenRoomBattleSetDeck,				// 公開型対戦：デッキセット
		OpenRoomBattleEnterRoom,			// 公開型対戦：対戦に入る
		OpenRoomBattleLeaveRoom,			// 公開型対戦：部屋から出る
		OpenRoomBattleWatch,				// 公開型対戦：観戦
		OpenRoomInitializeRoomBattle,		// 公開型対戦：部屋情報取得
		OpenRoomDoWatch,					// 公開型対戦：観戦再参加
		/// <summary>
		/// Maps to open_room/force_release_room.
		/// </summary>
		OpenRoomForceClose,					// 公開型対戦：強制対戦部屋解除
		/// <summary>
		/// EventRoom room operations map under open_room_offline_event/, except
		/// EventRoomBattleSetDeck, which uses open_room_offline_event_battle/set_deck.
		/// </summary>
		EventRoomBattleCreateRoom,			// オフライン公認部屋作成
		EventRoomBattleEnterRoom,			// オフライン公認部屋入室
		EventRoomBattleSetDeck,				// オフライン公認デッキセット
		EventRoomInitializeRoomBattle,		// オフライン公認遷移待ち部屋情報取得
		EventRoomBattleLeaveRoom,			// オフライン公認部屋情報取得
		EventRoomBattleCloseRoom,			// オフライン公認部屋を閉じる
		EventRoomBattleKickRoom,			// オフライン公認キック
		EventRoomBattleForceKickRoom,		// オフライン公認強制キック
		EventRoomForceClose,				// オフライン公認強制部屋解除
		EventRoomBattleWatch,				// オフライン公認観戦
		/// <summary>
		/// Maps to open_room/get_recovery_params, the same last segment BattleRecovery uses under
		/// battle/.
		/// </summary>
		OpenRoomGetRecoverParam,			// 公開型対戦：対戦部屋リカバリー情報取得
		/// <summary>
		/// Maps to open_room_hof_battle/do_matching, the prefix shared with OpenRoomGetDeckHof,
		/// OpenRoomSetDeckHof and OpenRoomMatchFinishHof.
		/// </summary>
		OpenRoomBattleBattleDoMatchingHOF,	// HOF公開型対戦：対戦開始（新）終了準備


		/// <summary>
		/// The plain two-pick members map under open_room_two_pick_battle/ and the Draft members
		/// under open_room_two_pick_backdraft_battle/, with matching last segments reset_deck,
		/// begin_create_deck, select_class and select_card_set.
		/// </summary>
		OpenRoom2PickBattleDeckReset,			// 公開型（2パス）対戦：ピックリセット
		OpenRoom2PickBattleBeginCreateDeck,		// 公開型（2パス）対戦：ドラフト用ピック開始
		OpenRoom2PickBattleSelectClass,			// 公開型（2パス）対戦：クラス選択
		/// <summary>
		/// Maps to select_card_set rather than a select_card segment.
		/// </summary>
		OpenRoom2PickBattleSelectCard,			// 公開型（2パス）対戦：カード選択
		OpenRoom2PickDraftBattleDeckReset,		// 公開型（2パス）対戦：ピックリセット
		OpenRoom2PickDraftBattleBeginCreateDeck,// 公開型（2パス）対戦：ドラフト用ピック開始
		OpenRoom2PickDraftBattleSelectClass,	// 公開型（2パス）対戦：クラス選択
		OpenRoom2PickDraftBattleSelectCard,		// 公開型（2パス）対戦：カード選択
		/// <summary>
		/// Draft matching and finishing map to do_matching, finish and finish_load under the Draft
		/// prefix.
		/// </summary>
		OpenRoomBattle2PickDraftBattleDoMatching,// 公開型（2パス）対戦：対戦開始（新）終了準備
		OpenRoom2PickDraftMatchFinish,			// 公開型（2パス）対戦：対戦シーケンス終了処理
		OpenRoomBattle2PickDraftFinishLoad,		// 公開型（2パス）対戦：対戦開始（新）終了処理

		/// <summary>
		/// Maps to deck/deck_entry, outside the open_room/ prefix the other two multi members use.
		/// </summary>
		OpenRoomMultiDeckSet,		// 複数戦：対戦デッキセット
		/// <summary>
		/// OpenRoomMultiResetHistory maps to open_room/initialize_room_battle_history and
		/// OpenRoomMultiGetHistory to open_room/get_score.
		/// </summary>
		OpenRoomMultiResetHistory,	// 複数戦：対戦戦績リセット
		OpenRoomMultiGetHistory,	// 複数戦：対戦戦績取得

		/// <summary>
		/// EventRoomMultiDeckSet maps to offline_event/deck_entry and EventRoomMultiResetHistory to
		/// open_room_offline_event/initialize_room_battle_history.
		/// </summary>
		EventRoomMultiDeckSet,		// オフライン公認：対戦デッキセット
		EventRoomMultiResetHistory,	// オフライン公認：対戦戦績リセット

		/// <summary>
		/// Maps to open_room_offline_event/retire.
		/// </summary>
		EventRoomRetire,			// オフライン公認対戦：リタイア

		/// <summary>
		/// HOF members map under open_room_hof_battle/, to get_hof_deck_list, set_deck and finish.
		/// </summary>
		OpenRoomGetDeckHof,			// HOFデッキリスト取得	
		OpenRoomSetDeckHof,			// HOFデッキセット	
		OpenRoomMatchFinishHof,		// HOFバトル終了

		/// <summary>
		/// Setup steps map under arena_two_pick/, with ArenaTwoPickClassCharaChoose at
		/// class_choose.
		/// </summary>
		ArenaTwoPickTop, // 2パスアリーナのアリーナトップページ
		ArenaTwoPickEntry, // 2パスアリーナのプレリミナリーバトルの申込み
		ArenaTwoPickClassCharaChoose, // 2パスアリーナのクラス、キャラ選択
		ArenaTwoPickCardChoose, // 2パスアリーナのカード選択
		ArenaTwoPickFinish, // 2パスアリーナの終了
		ArenaTwoPickRewardInfo, // 2パスアリーナの報酬取得
		ArenaTwoPickRetire, // 2パスアリーナのリタイア

		/// <summary>
		/// Battle steps map under arena_two_pick_battle/ rather than arena_two_pick/.
		/// </summary>
		ArenaTwoPickDoMatching, // 2パスアリーナの対戦開始
		ArenaTwoPickFinishLoad, // 2パスアリーナの読み込み完了
		ArenaTwoPickFinishBattle, // 2パスアリーナの対戦終了

		/// <summary>
		/// Setup steps map under arena_sealed/; ArenaSealedGetCardPackInfo is at pack_info and
		/// ArenaSealedGetCardInfo at get_card_list.
		/// </summary>
		ArenaSealedTop, // 構築戦のトップページ
		ArenaSealedEntry, // 構築戦のプレリミナリーバトルの申込み
		ArenaSealedSelectClass, // 構築戦の主人公クラスの選択
		ArenaSealedGetCardPackInfo, // 構築戦のカードパック情報取得
		ArenaSealedGetCardInfo, // 構築戦のカード情報取得
		ArenaSealedUpdateDeck, // 構築戦のデッキ編成更新
		/// <summary>
		/// Maps to arena_sealed/get_card_maintenance_list.
		/// </summary>
		ArenaSealedGetMaintCardList, // 構築戦のメンテ用にカード情報取得
		ArenaSealedRetire, // 構築戦のリタイア
		/// <summary>
		/// Maps to arena_sealed/finish; ArenaSealedBattleFinish is the member at
		/// arena_sealed_battle/finish.
		/// </summary>
		ArenaSealedFinish, // 構築戦の終了
		ArenaSealedSelectPhantomCard, // 構築戦の幻影カード選択

		/// <summary>
		/// Battle steps map under arena_sealed_battle/.
		/// </summary>
		ArenaSealedBattleDoMatching, // 構築戦の対戦開始
		ArenaSealedBattleFinish, // 構築戦の終了

		/// <summary>
		/// Setup members map under arena_colosseum/, with ColosseumEntryInfo at get_fee_info and
		/// ColosseumDetail at event_info.
		/// </summary>
		ColosseumTop, // コロッセオイベントの告知用TOP
		ColosseumEntry, // コロッセオイベントのエントリー
		ColosseumEntryInfo, // コロッセオイベントのエントリー情報

		/// <summary>
		/// Maps to arena_colosseum/register_deck.
		/// </summary>
		ColosseumDeckEntry, // コロッセオイベントのデッキ登録
		ColosseumDetail, // コロッセオイベントの詳細情報

		/// <summary>
		/// Maps to arena_colosseum/retire.
		/// </summary>
		ColosseumRetireNormalRound, // コロッセオイベントの通常ラウンド戦でのリタイア
		/// <summary>
		/// Maps to arena_colosseum/finish.
		/// </summary>
		ColosseumFinishAttachedReward, // コロッセオイベントのボーナス報酬受取
		/// <summary>
		/// Draft members pair a candidate fetch with a choice under arena_colosseum/:
		/// get_candidate_classes with class_choose, and get_candidate_cards with card_choose.
		/// </summary>
		ColosseumTwoPickClassInit, // コロッセオイベントのドラフト用ランダムクラス選択肢の取得
		ColosseumTwoPickClassSet, // コロッセオイベントのドラフト用ランダムクラス選択
		ColosseumTwoPickCardGet, // コロッセオイベントのドラフト用ランダムカードセット取得
		ColosseumTwoPickCardSet, // コロッセオイベントのドラフト用カード選択

		/// <summary>
		/// Map under arena_colosseum/ to get_hof_deck_list, register_hof_deck,
		/// get_windfall_deck_list and register_windfall_deck.
		/// </summary>
		ColosseumHOFDeckInfo, 			// HOFバトルに参加できるデッキ一覧を取得
		ColosseumHOFDeckEntry,			// コロッセイベントHOFバトルのデッキ登録
		ColosseumWindFallDeckInfo, 		// 棚から牡丹餅バトルに参加できるデッキ一覧を取得
		ColosseumWindFallDeckEntry,		// コロッセイベント棚から牡丹餅バトルのデッキ登録

		/// <summary>
		/// Round battle steps map under colosseum_battle/.
		/// </summary>
		ColosseumDoMatching, 		// コロッセオイベントのラウンドバトル用マッチング開始
		ColosseumBattleFinishLoad, 	// コロッセオイベントのラウンドバトル対戦開始処理
		ColosseumBattleFinish, 		// コロッセオイベントのラウンドバトル対戦終了処理

		/// <summary>
		/// Rank match steps map under colosseum_rank_battle/, with the same do_matching,
		/// finish_load and finish segments as the round battles.
		/// </summary>
		ColosseumDoMatchingRankMatch, 		// コロッセオイベントのランクマッチ用マッチング開始
		ColosseumBattleFinishLoadRankMatch, // コロッセオイベントのランクマッチ対戦開始処理
		ColosseumBattleFinishRankMatch, 		// コロッセオイベントのランクマッチ対戦終了処理

		/// <summary>
		/// Pack members map under pack/, and the tutorial variants to tutorial/pack_info and
		/// tutorial/pack_open.
		/// </summary>
		PackInfo,					// 購入パック情報
		PackInfoTutorial,			// 購入パック情報（チュートリアル用）
		PackOpen,					// パック開封
		PackOpenTutorial,			// パック開封（チュートリアル用）
		/// <summary>
		/// Map to pack/get_gacha_point_rewards and pack/exchange_gacha_point.
		/// </summary>
		GachaPointInfo,				// デラックスパックガチャボーナスポイント情報取得
		GachaPointExchange,			// デラックスパックガチャポイント交換

		/// <summary>
		/// Build deck members map under build_deck/.
		/// </summary>
		BuildDeckInfo,				// 購入デッキ情報
		BuildDeckBuy,				// 購入デッキ購入

		BuildDeckGetPurchaseCount,	// デッキ購入回数取得

		/// <summary>
		/// Shop members map under leader_skin/, to products, buy, buy_set and buy_set_item;
		/// LeaderSkinInfo and LeaderSkinUpdate share that prefix.
		/// </summary>
		SkinInfo,					// スキン（一覧）情報取得
		SkinBuySingle,				// スキン（単体）購入
		SkinBuyMulti,				// スキン（複数）購入
		SkinBuyMultiReward,			// スキン（複数）報酬取得

		/// <summary>
		/// Sleeve members map under sleeve/, with SleeveList at sleeve_list.
		/// </summary>
		SleeveInfo,					// スリーブ情報取得
		SleeveBuy,					// スリーブ購入
		SleeveList,					// スリーブ確認

		/// <summary>
		/// Map to item_purchase/info and item_purchase/purchase.
		/// </summary>
		ItemPurchaseInfo,			// アイテム販売情報取得
		ItemPurchaseBuy,			// アイテム購入

		/// <summary>
		/// Map to spot_card_exchange/top and spot_card_exchange/exchange.
		/// </summary>
		SpotCardInfo,				// スポットカード交換情報取得
		SpotCardExchange,			// スポットカード交換

		/// <summary>
		/// Mission members map under mission/ with segments matching the member suffix in snake
		/// case, e.g. MissionBuyAdditionalRight to buy_additional_right.
		/// </summary>
		MissionInfo,				// ミッション情報
		MissionReceiveReward,		// ミッション報酬受け取り
		MissionRetire,				// ミッション破棄
		MissionBuyAdditionalRight,	// ミッション報酬受け取り権購入
		MissionChangeReceiveSetting,// ミッション報酬受け取り設定変更

		/// <summary>
		/// Map under beginner_mission/, to info and send_apply.
		/// </summary>
		BeginnerMissionInfo,			// ビギナーミッション情報
		BeginnerMissionSendApply,		// ビギナーミッションを受ける

		/// <summary>
		/// Maps to achievement/receive_reward.
		/// </summary>
		AchievementReceiveReward,	// 実績受領

		/// <summary>
		/// NameUpdate and RegionCodeUpdate map under account/, while OfficialMarkDisplay maps to
		/// profile/update_official_mark_display.
		/// </summary>
		NameUpdate,					// 名前変更
		RegionCodeUpdate,           // 地方コード変更
		OfficialMarkDisplay,        // 大会実績マーク表示設定更新

		/// <summary>
		/// Maps to config/update; CountryCodeSet and InviteConfigUpdate also use config/ paths.
		/// </summary>
		ConfigUpdate,				// コンフィグ更新

		/// <summary>
		/// Debug members map under debug/, this one to debug/memcache_flush, except
		/// DebugAddBattlePoint and DebugTutorialUpdate.
		/// </summary>
		DebugCacheClear,			// メモリキャッシュクリア
		DebugPlusRupy,				// ルピー加算
		DebugPlusFrupy,				// フルーピー加算
		DebugResetRupy,				// ルピーをリセットする
		DebugResetFrupy,			// フルーピーをリセットする
		DebugUpdateCard,			// パック購入不要でカード獲得
		DebugUpdateCard1,			// パック購入不要でカード獲得
		DebugUpdateCard2,			// パック購入不要でカード獲得
		DebugResetCard,				// カード情報をリセットする
		DebugResetSleeve,			// スリーブをリセットする
		DebugReleaseClassChara,		// クラスキャラ即全開放
		/// <summary>
		/// Maps to rank_match/add_battle_point rather than a debug/ path.
		/// </summary>
		DebugAddBattlePoint,		// バトルポイント即時獲得
		/// <summary>
		/// Maps to tutorial/debug_update.
		/// </summary>
		DebugTutorialUpdate,		// チュートリアル情報更新

		/// <summary>
		/// PaymentItemList, PaymentStart, PaymentCancel and PaymentFinish have no ApiList entry, so
		/// indexing ApiList with them throws KeyNotFoundException.
		/// </summary>
		PaymentItemList,			// 商品情報取得
		PaymentStart,				// 決済開始
		PaymentCancel,				// 決済キャンセル
		PaymentFinish,				// 決済終了

		/// <summary>
		/// Has no ApiList entry either, so it needs the same guard before a lookup.
		/// </summary>
		BirthUpdate,                // 誕生日更新

		/// <summary>
		/// Map to emblem/emblem_list, emblem/update_emblem, degree/degree_list and
		/// degree/update_degree.
		/// </summary>
		EmblemInfo,					// エンブレム情報取得
		EmblemUpdate,				// エンブレム編成
		DegreeInfo,					// 勲章情報取得
		DegreeUpdate,				// 勲章編成

		/// <summary>
		/// Map to leader_skin/ids and leader_skin/set, the prefix the Skin shop members also use.
		/// </summary>
		LeaderSkinInfo,				// リーダースキン情報取得
		LeaderSkinUpdate,			// リーダースキン選択

		/// <summary>
		/// Ranking members map under ranking/; RankingPeriodList is at
		/// get_viewable_ranking_period_list.
		/// </summary>
		RankingPeriodList,			// ランキング期間一覧取得
		RankingRankMatchClassInfoRotation,		// ランクマッチクラス別勝利ランキング情報（ローテーション）
		RankingRankMatchClassInfoUnlimited,		// ランクマッチクラス別勝利ランキング情報（アンリミテッド）
		RankingMasterInfoRotation,				// 最高マスター情報（ローテーション）
		RankingMasterInfoUnlimited,				// 最高マスター情報（アンリミテッド）
		RankingTwoPickInfo,						// 2パス勝利ランキング情報
		/// <summary>
		/// Maps to ranking/sealed_all_win_info.
		/// </summary>
		RankingSealedInfo,							// 構築戦勝利ランキング情報

		/// <summary>
		/// Maps to ranking/my_master_point_histories.
		/// </summary>
		RankingMasterMyHistories,					// 自分のマスターポイント履歴取得

		/// <summary>
		/// Maps to item_acquire_history/info.
		/// </summary>
		ItemAcquireHistoryInfo,						// アイテム獲得情報

		/// <summary>
		/// Map under practice/ to info, start and finish.
		/// </summary>
		PracticeInfo,				// 練習対戦情報取得
		PracticeStart,				// 練習対戦開始
		PracticeFinish,				// 練習対戦終了

		/// <summary>
		/// Maps to config/update_country_code.
		/// </summary>
		CountryCodeSet,				// 国コード登録

		/// <summary>
		/// The three trace log members map under rank_battle/, to add_all_client_log,
		/// add_client_log and add_last_turn_log.
		/// </summary>
		SendAllTraceLog,			// 全ログ送信
		SendTraceLog,				// 途中経過送信
		SendLastTraceLog,			// 最終経過送信
		/// <summary>
		/// Maps to deck_code?format=msgpack, which already holds a query string, so any further
		/// query parameter has to be joined with an ampersand rather than a question mark.
		/// </summary>
		GenerateDeckCode,			// デッキコード生成
		/// <summary>
		/// Maps to deck?format=msgpack, a path separate from the deck/ prefix the other deck
		/// members use.
		/// </summary>
		GetDeckInfoFromDeckCode,	// デッキコード登録後、デッキ情報を生成する

		/// <summary>
		/// Maps to deck_image?lang={0}&amp;format=msgpack; the {0} is a composite format
		/// placeholder, so string.Format with the language as first argument fills the lang value,
		/// and an unformatted string keeps the literal braces.
		/// </summary>
		GenerateDeckImage,			// デッキ画像生成
		/// <summary>
		/// Maps to deck/image, with no query string or placeholder.
		/// </summary>
		GenerateDeckImageMaintenance,// デッキ画像生成（メンテ用）

		/// <summary>
		/// Invite members map under friend_battle/, except InviteConfigUpdate, which uses a config/
		/// path.
		/// </summary>
		InviteGetFriendList,		// 友達招待：友達リスト取得
		InviteFriend,				// 友達招待：招待する
		InviteGetList,				// 友達招待：招待メール一覧取得
		InviteCancel,				// 友達招待：招待メールキャンセル
		InviteAccept,				// 友達招待：招待メール承諾
		InviteConfigUpdate,			// 友達招待：通知設定

		/// <summary>
		/// Map to replay/info and replay/detail.
		/// </summary>
		ReplayInfo,					// リプレイギルドタブ情報
		ReplayDetail,					// リプレイギルドタブ情報

		/// <summary>
		/// Maps to profile/get_grand_master_data.
		/// </summary>
		GrandMaster,				// 歴代グランドマスター

		/// <summary>
		/// Maps to rank_battle/get_latest_master_point.
		/// </summary>
		MasterResetMonth,			// 年末恒例マスター到達月のリセット記録
		/// <summary>
		/// Maps to report/battle_report.
		/// </summary>
		BattleReport,				// 不正報告システム

		/// <summary>
		/// Vote maps to vote/execute and VoteData to vote/info.
		/// </summary>
		Vote,						// アンケート回答
		VoteData,					// アンケートデータ

		/// <summary>
		/// Maps to check/accept_agreement; CheckSpecialTitle uses check/special_title.
		/// </summary>
		AcceptAgreement,			// 同意確認チェック呼び出し

		CheckSpecialTitle,			// 称号付与チェック

		/// <summary>
		/// Lottery members map under lottery/; LotteryReceiveTweetData's path ends in
		/// receive_tweet_reward.
		/// </summary>
		LotteryInfo,				// 超闘龍闘福引情報取得API
		LotteryReceive,				// 超闘龍闘福引ガチャAPI
		LotteryReceiveDoubleChance,  // 超闘龍闘福引ダブルチャンスAPI
		LotteryReceiveTweetData,	// 超闘龍闘福引ツイートデータAPI
	}

	/// <summary>
	/// Built once by a collection initializer that calls Add for each pair, so a repeated key would
	/// throw during type initialization and any access to ApiList would then throw
	/// TypeInitializationException. Values are relative paths without a leading slash. Indexing
	/// with a member that has no entry throws KeyNotFoundException, while TryGetValue returns false
	/// instead. The field is public, static and not readonly, so any code can reassign it or change
	/// its entries.
	/// </summary>
	public static Dictionary<ApiType.Type,string> ApiList = new Dictionary<ApiType.Type,string>() {
		{ApiType.Type.Load,"load/index"},
		{ApiType.Type.Mypage,"mypage/index"},
		{ApiType.Type.MypageFinishBattle,"mypage/finish_battle"},
		{ApiType.Type.MypageRefresh,"mypage/refresh"},
		{ApiType.Type.MyPageCodeInput,"campaign/regist_serial_code"},
		{ApiType.Type.SpecialCrystalInfo,"mypage/get_special_crystal_info"},
		{ApiType.Type.TutorialUpdate,"tutorial/update"},
		{ApiType.Type.TutorialUpdateAction,"tutorial/update_action"},
		{ApiType.Type.DownloadStart,"download_time/start"},
		{ApiType.Type.DownloadFinish,"download_time/end"},
		{ApiType.Type.CardDestruct,"card/destruct"},
		{ApiType.Type.CardCreate,"card/create"},
		{ApiType.Type.PremiumCardConversion,"card/create_foil_card"},
		{ApiType.Type.CardProtect,"card/protect"},
		{ApiType.Type.DeckInfo,"deck/info"},
		{ApiType.Type.DeckUpdate,"deck/update"},
		{ApiType.Type.DeckNameUpdate,"deck/update_name"},
		{ApiType.Type.DeckSet,"deck/set_deck_redis"},
		{ApiType.Type.EmptyDeckInfo,"deck/get_empty_deck_number"},
		{ApiType.Type.DeckOrder,"deck/update_order"},
		{ApiType.Type.DeckUpdateSleeve,"deck/update_sleeve"},
		{ApiType.Type.DeckLeaderSkinUpdate,"deck/update_leader_skin"},
		{ApiType.Type.DeckIntroduction,"introduce_deck/info"},
		{ApiType.Type.IntroduceDeckSeries,"introduce_deck/series_list"},
		{ApiType.Type.DeckDelete,"deck/delete_deck_list"},

		// オフライン公認対戦
		{ApiType.Type.StoryGetDeckList,"story/get_deck_list"},
		{ApiType.Type.DeckInfoConvention,"offline_event/deck_info"},
		{ApiType.Type.DeckUpdateConvention,"offline_event/deck_update"},
		{ApiType.Type.DeckNameUpdateConvention,"offline_event/update_deck_name"},
		{ApiType.Type.DeckUpdateSleeveConvention,"offline_event/update_sleeve"},
		{ApiType.Type.DeckLeaderSkinUpdateConvention,"offline_event/update_leader_skin"},
		{ApiType.Type.ConventionInfo,"offline_event/info"},
		{ApiType.Type.ConventionRoomGetHistory,"open_room_offline_event/get_score"},
		{ApiType.Type.ConventionDeckOrder,"offline_event/update_order"},
		{ApiType.Type.ConventionDeckDelete,"offline_event/delete_deck_list"},

		{ApiType.Type.ConventionDoWatch,"open_room_offline_event/do_watch"},

		{ApiType.Type.StoryInfo,"story/info"},
		{ApiType.Type.StoryStart,"story/start"},
		{ApiType.Type.StoryFinish,"story/finish"},
		{ApiType.Type.StorySection,"story/section"},
		{ApiType.Type.StoryLeaderSelect,"story/leader_select"},
		{ApiType.Type.FriendInfo,"friend/info"},
		{ApiType.Type.SendFriendApplyInfo,"friend/send_apply_info"},
		{ApiType.Type.ReceiveFriendApplyInfo,"friend/receive_apply_info"},
		{ApiType.Type.FriendApplySend,"friend/send_apply"},
		{ApiType.Type.FriendApplyApprove,"friend/approve_apply"},
		{ApiType.Type.FriendApplyCancel,"friend/cancel_apply"},
		{ApiType.Type.FriendApplyCancelAll,"friend/cancel_apply_all"},
		{ApiType.Type.FriendApplyReject,"friend/reject_apply"},
		{ApiType.Type.FriendApplyRejectAll,"friend/reject_apply_all"},
		{ApiType.Type.FriendReject,"friend/reject_friend"},
		{ApiType.Type.FriendUserSearch,"friend/search_user"},
		{ApiType.Type.PlayedTogetherInfo,"friend/played_together_info"},
		{ApiType.Type.GuildInfo,"guild/info"},
		{ApiType.Type.GuildCreate,"guild/create"},
		{ApiType.Type.GuildUpdate,"guild/update"},
		{ApiType.Type.GuildUpdateDescription,"guild/update_description"},
		{ApiType.Type.GuildEmblemList,"guild/emblem_list"},
		{ApiType.Type.GuildEmblemUpdate,"guild/update_emblem"},
		{ApiType.Type.GuildSearch,"guild/search_guild"},
		{ApiType.Type.GuildOthersInfo,"guild/others_info"},
		{ApiType.Type.GuildJoin,"guild/join"},
		{ApiType.Type.GuildJoinRequestCancel,"guild/cancel_join_request"},
		{ApiType.Type.GuildJoinRequestList,"guild/join_request_list"},
		{ApiType.Type.GuildJoinRequestAccept,"guild/join_request_accept"},
		{ApiType.Type.GuildJoinRequestReject,"guild/reject_join_request"},
		{ApiType.Type.GuildInvite,"guild/invite"},
		{ApiType.Type.GuildCancelInvite,"guild/cancel_invite"},
		{ApiType.Type.GuildInviteUserList,"guild/invite_user_list"},
		{ApiType.Type.GuildFriendList,"guild/friend_list"},
		{ApiType.Type.GuildInvitedList,"guild/invited_guild_list"},
		{ApiType.Type.GuildRejectInvite,"guild/reject_invite"},
		{ApiType.Type.GuildChangeRole,"guild/change_role"},
		{ApiType.Type.GuildLeave,"guild/leave"},
		{ApiType.Type.GuildBreakup,"guild/breakup"},
		{ApiType.Type.GuildRemove,"guild/remove"},
		{ApiType.Type.GuildChat,"guild_chat/post"},
		{ApiType.Type.GuildChatDeck,"guild_chat/add_deck"},
		{ApiType.Type.GuildChatReplay,"guild_chat/add_replay"},
		{ApiType.Type.GuildChatInfoList,"guild_chat/messages"},
		{ApiType.Type.GuildDeckLog,"guild_chat/deck_log"},
		{ApiType.Type.GuildChatDeleteGuildDeck,"guild_chat/delete_guild_deck"},
		{ApiType.Type.GuildReplayDetail,"guild_chat/replay_detail"},
		{ApiType.Type.TotalBpInfo,"total_bp_reward/period_info"},
		{ApiType.Type.TotalBpRewardReceive,"total_bp_reward/receive"},
		{ApiType.Type.TotalBpRewardReceiveAll,"total_bp_reward/receive_all"},
		{ApiType.Type.InformationTop,"information/top"},					// お知らせ情報取得
		{ApiType.Type.InformationDetail,"information/detail/1"},					// お知らせ情報取得
		{ApiType.Type.MailTop,"gift/top"},
		{ApiType.Type.MailTopTutorial,"tutorial/gift_top"},
		{ApiType.Type.MailRead,"gift/receive_gift"},
		{ApiType.Type.MailReadTutorial,"tutorial/gift_receive"},

		{ApiType.Type.BattleRecovery,"battle/get_recovery_params"},			// 対戦リカバリ情報	
		{ApiType.Type.AbortRecovery,"battle/abort_recovery"},				// 対戦リカバリ情報

		{ApiType.Type.RankMatchFinishRotation,"rotation_rank_battle/finish"},			// ランクマッチ終了（ローテーション）
		{ApiType.Type.RankMatchFinishUnlimited,"unlimited_rank_battle/finish"},			// ランクマッチ終了（アンリミテッド）

		{ApiType.Type.RankBattleDoMatchingRotation,"rotation_rank_battle/do_matching"},		// ランクマッチ対戦開始
		{ApiType.Type.RankBattleDoMatchingUnlimited,"unlimited_rank_battle/do_matching"},	// ランクマッチ対戦開始

		{ApiType.Type.RankBattleFinishLoadRotation,"rotation_rank_battle/finish_load"},		// ランクマッチ対戦終了処理
		{ApiType.Type.RankBattleFinishLoadUnlimited,"unlimited_rank_battle/finish_load"},	// ランクマッチ対戦終了処理

		{ApiType.Type.RankBattleForceFinish,"rank_battle/force_finish"},					// ランクマッチ強制終了

		{ApiType.Type.FreeBattleDoMatchingRotation,"rotation_free_battle/do_matching"},		// フリーマッチ対戦開始（ローテーション）
		{ApiType.Type.FreeBattleDoMatchingUnlimited,"unlimited_free_battle/do_matching"},	// フリーマッチ対戦開始（アンリミテッド）

		{ApiType.Type.FreeBattleFinishLoadRotation,"rotation_free_battle/finish_load"},		// フリーマッチ対戦終了処理
		{ApiType.Type.FreeBattleFinishLoadUnlimited,"unlimited_free_battle/finish_load"},	// フリーマッチ対戦終了処理

		{ApiType.Type.FreeMatchFinishRotation,"rotation_free_battle/finish"},				// フリーマッチ終了（ローテーション）
		{ApiType.Type.FreeMatchFinishUnlimited,"unlimited_free_battle/finish"},				// フリーマッチ終了（アンリミテッド）

		{ApiType.Type.FreeBattleForceFinish,"free_battle/force_finish"},					// フリーマッチ強制終了

		{ApiType.Type.OpenRoomBattleBattleDoMatching,"open_room_battle/do_matching"},		// 公開型対戦：対戦開始終了準備
		{ApiType.Type.OpenRoomBattleBattleDoMatchingHOF,"open_room_hof_battle/do_matching"},// 公開型対戦：HOF対戦開始終了準備
		{ApiType.Type.OpenRoomBattleFinishLoad,"open_room_battle/finish_load"},				// 公開型対戦：対戦開始終了処理
		{ApiType.Type.OpenRoomMatchFinish,"open_room_battle/finish"},						// 公開型対戦：対戦シーケンス終了処理
		{ApiType.Type.OpenRoomBattleForceFinish,"open_room_battle/force_finish"},			// 公開型対戦：強制終了

		{ApiType.Type.EventRoomMatchFinish,"open_room_offline_event_battle/finish"},		// 公開型公認対戦：対戦シーケンス終了処理


		{ApiType.Type.OpenRoomBattle2PickBattleDoMatching,"open_room_two_pick_battle/do_matching"},			// 公開型（2パス）対戦：対戦開始終了準備
		{ApiType.Type.OpenRoomBattle2PickFinishLoad,"open_room_two_pick_battle/finish_load"},				// 公開型（2パス）対戦：対戦開始終了処理
		{ApiType.Type.OpenRoom2PickMatchFinish,"open_room_two_pick_battle/finish"},						// 公開型（2パス）対戦：対戦シーケンス終了処理

		{ApiType.Type.EventRoomBattleBattleDoMatching,"open_room_offline_event_battle/do_matching"},			// 公開型オフライン公認対戦：対戦開始終了準備
		{ApiType.Type.EventRoomBattleFinishLoad,"open_room_offline_event_battle/finish_load"},					// 公開型オフライン公認対戦：対戦開始終了処理

		{ApiType.Type.OpenRoomBattleCreateRoom,"open_room/create_room"},					// 公開型対戦：部屋作成
		{ApiType.Type.OpenRoomBattleCloseRoom,"open_room/close_room"},						// 公開型対戦：部屋を閉じる
		{ApiType.Type.OpenRoomBattleKickRoom,"open_room/kick_room"},						// 公開型対戦：対戦Kick
		{ApiType.Type.OpenRoomBattleForceKickRoom,"open_room/force_kick_room"},				// 公開型対戦：対戦連打対策
		{ApiType.Type.OpenRoomBattleSetDeck,"open_room_battle/set_deck"},				// 公開型対戦：デッキセット
		{ApiType.Type.OpenRoomBattleEnterRoom,"open_room/enter_room"},						// 公開型対戦：対戦に入る
		{ApiType.Type.OpenRoomBattleLeaveRoom,"open_room/leave_room"},						// 公開型対戦：部屋から出る
		{ApiType.Type.OpenRoomBattleWatch,"open_room/watch_room"},							// 公開型対戦：観戦
		{ApiType.Type.OpenRoomInitializeRoomBattle,"open_room/initialize_room_battle"},		// 公開型対戦：部屋情報取得
		{ApiType.Type.OpenRoomDoWatch,"open_room/do_watch"},								// 公開型対戦：観戦再参加
		{ApiType.Type.OpenRoomForceClose,"open_room/force_release_room"},					// 公開型対戦：強制対戦部屋解除
		{ApiType.Type.OpenRoomGetRecoverParam,"open_room/get_recovery_params"},				// 公開型対戦：対戦部屋リカバリー情報取得


		{ApiType.Type.EventRoomBattleCreateRoom,"open_room_offline_event/create_room"},					// オフライン公認部屋作成
		{ApiType.Type.EventRoomBattleEnterRoom,"open_room_offline_event/enter_room"},						// オフライン公認部屋入室
		{ApiType.Type.EventRoomBattleSetDeck,"open_room_offline_event_battle/set_deck"},				// オフライン公認デッキセット
		{ApiType.Type.EventRoomInitializeRoomBattle,"open_room_offline_event/initialize_room_battle"},		// オフライン公認遷移待ち部屋情報取得
		{ApiType.Type.EventRoomBattleLeaveRoom,"open_room_offline_event/leave_room"},						// オフライン公認部屋情報取得
		{ApiType.Type.EventRoomBattleCloseRoom,"open_room_offline_event/close_room"},						// オフライン公認部屋を閉じる
		{ApiType.Type.EventRoomBattleKickRoom,"open_room_offline_event/kick_room"},							// オフライン公認キック
		{ApiType.Type.EventRoomBattleForceKickRoom,"open_room_offline_event/force_kick_room"},				// オフライン公認強制キック
		{ApiType.Type.EventRoomForceClose,"open_room_offline_event/force_release_room"},					// オフライン公認強制部屋解除
		{ApiType.Type.EventRoomBattleWatch,"open_room_offline_event/watch_room"},							// オフライン公認観戦
		{ApiType.Type.EventRoomRetire,"open_room_offline_event/retire"},								// オフライン公認対戦：リタイア


		{ApiType.Type.OpenRoom2PickBattleDeckReset,"open_room_two_pick_battle/reset_deck"},					// 公開型（2パス）対戦：ピックリセット
		{ApiType.Type.OpenRoom2PickBattleBeginCreateDeck,"open_room_two_pick_battle/begin_create_deck"},	// 公開型（2パス）対戦：ドラフト用ピック開始
		{ApiType.Type.OpenRoom2PickBattleSelectClass,"open_room_two_pick_battle/select_class"},			// 公開型（2パス）対戦：クラス選択
		{ApiType.Type.OpenRoom2PickBattleSelectCard,"open_room_two_pick_battle/select_card_set"},			// 公開型（2パス）対戦：カード選択
		{ApiType.Type.OpenRoom2PickDraftBattleDeckReset,"open_room_two_pick_backdraft_battle/reset_deck"},					// 公開型（2パス）対戦：ピックリセット
		{ApiType.Type.OpenRoom2PickDraftBattleBeginCreateDeck,"open_room_two_pick_backdraft_battle/begin_create_deck"},	// 公開型（2パス）対戦：ドラフト用ピック開始
		{ApiType.Type.OpenRoom2PickDraftBattleSelectClass,"open_room_two_pick_backdraft_battle/select_class"},			// 公開型（2パス）対戦：クラス選択
		{ApiType.Type.OpenRoom2PickDraftBattleSelectCard,"open_room_two_pick_backdraft_battle/select_card_set"},			// 公開型（2パス）対戦：カード選択
		{ApiType.Type.OpenRoomBattle2PickDraftBattleDoMatching,"open_room_two_pick_backdraft_battle/do_matching"},			// 公開型（2パス）対戦：対戦開始（新）終了準備
		{ApiType.Type.OpenRoom2PickDraftMatchFinish,"open_room_two_pick_backdraft_battle/finish"},							// 公開型（2パス）対戦：対戦シーケンス終了処理
		{ApiType.Type.OpenRoomBattle2PickDraftFinishLoad,"open_room_two_pick_backdraft_battle/finish_load"},				// 公開型（2パス）対戦：対戦開始（新）終了処理

		{ApiType.Type.OpenRoomMultiDeckSet,"deck/deck_entry"},						// 複数戦
		{ApiType.Type.OpenRoomMultiResetHistory,"open_room/initialize_room_battle_history"},	// 複数戦
		{ApiType.Type.OpenRoomMultiGetHistory,"open_room/get_score"},					// 複数戦：対戦戦績取得

		{ApiType.Type.EventRoomMultiDeckSet,"offline_event/deck_entry"},						// オフライン公認
		{ApiType.Type.EventRoomMultiResetHistory,"open_room_offline_event/initialize_room_battle_history"},	// オフライン公認
		{ApiType.Type.OpenRoomGetDeckHof,"open_room_hof_battle/get_hof_deck_list"},		// HOFデッキリスト取得
		{ApiType.Type.OpenRoomSetDeckHof,"open_room_hof_battle/set_deck"},				// HOFデッキセット
		{ApiType.Type.OpenRoomMatchFinishHof,"open_room_hof_battle/finish"},				// HOFバトル終了

		{ApiType.Type.ArenaTwoPickTop,"arena_two_pick/top"},				// 2パスアリーナのアリーナトップページ
		{ApiType.Type.ArenaTwoPickEntry,"arena_two_pick/entry"},				// 2パスアリーナのプレリミナリーバトルの申込み
		{ApiType.Type.ArenaTwoPickClassCharaChoose,"arena_two_pick/class_choose"},				// 2パスアリーナのクラス、キャラ選択
		{ApiType.Type.ArenaTwoPickCardChoose,"arena_two_pick/card_choose"},				// 2パスアリーナのカード選択
		{ApiType.Type.ArenaTwoPickFinish,"arena_two_pick/finish"},				// 2パスアリーナの終了
		{ApiType.Type.ArenaTwoPickRewardInfo,"arena_two_pick/reward_info"},				// 2パスアリーナの報酬取得
		{ApiType.Type.ArenaTwoPickRetire,"arena_two_pick/retire"},				// 2パスアリーナのリタイア
		
		{ApiType.Type.ArenaTwoPickDoMatching,"arena_two_pick_battle/do_matching"},			// 2パスアリーナの対戦開始
		{ApiType.Type.ArenaTwoPickFinishLoad,"arena_two_pick_battle/finish_load"},			// 2パスアリーナの読み込み完了
		{ApiType.Type.ArenaTwoPickFinishBattle,"arena_two_pick_battle/finish"},				// 2パスアリーナの対戦終了

		{ApiType.Type.ArenaSealedTop,"arena_sealed/top"},				// 構築戦のトップページ
		{ApiType.Type.ArenaSealedEntry,"arena_sealed/entry"},				// 構築戦のプレリミナリーバトルの申込み
		{ApiType.Type.ArenaSealedSelectClass,"arena_sealed/select_class"},				// 構築戦の主人公クラスの選択
		{ApiType.Type.ArenaSealedGetCardPackInfo,"arena_sealed/pack_info"},	// 構築戦のカードパック情報取得
		{ApiType.Type.ArenaSealedGetCardInfo,"arena_sealed/get_card_list"},				// 構築戦のカード情報取得
		{ApiType.Type.ArenaSealedUpdateDeck,"arena_sealed/update_deck"},				// 構築戦のデッキ編成更新
		{ApiType.Type.ArenaSealedGetMaintCardList,"arena_sealed/get_card_maintenance_list"},				// 構築戦のメンテ用にカード情報取得
		{ApiType.Type.ArenaSealedRetire,"arena_sealed/retire"},				// 構築戦のリタイア
		{ApiType.Type.ArenaSealedFinish,"arena_sealed/finish"},				// 構築戦の終了
		{ApiType.Type.ArenaSealedSelectPhantomCard,"arena_sealed/select_phantom_card"},				// 構築戦の幻影カード選択
		
		{ApiType.Type.ArenaSealedBattleDoMatching,"arena_sealed_battle/do_matching"},			// 構築戦の対戦開始
		{ApiType.Type.ArenaSealedBattleFinish,"arena_sealed_battle/finish"},				// 構築戦の終了

		{ApiType.Type.ColosseumTop,"arena_colosseum/top"},				// コロッセオイベントのトップページ
		{ApiType.Type.ColosseumEntry,"arena_colosseum/entry"},				// コロッセオイベントのエントリー
		{ApiType.Type.ColosseumEntryInfo,"arena_colosseum/get_fee_info"},				// コロッセオイベントのエントリー情報

		{ApiType.Type.ColosseumDeckEntry,"arena_colosseum/register_deck"},				// コロッセオイベントのデッキ登録
		{ApiType.Type.ColosseumDetail,"arena_colosseum/event_info"},				// コロッセオイベントの詳細情報

		{ApiType.Type.ColosseumRetireNormalRound,"arena_colosseum/retire"},				// コロッセオイベントの通常ラウンド戦でのリタイア
		{ApiType.Type.ColosseumFinishAttachedReward,"arena_colosseum/finish"},				// コロッセオイベントのボーナス報酬受取
		{ApiType.Type.ColosseumTwoPickClassInit,"arena_colosseum/get_candidate_classes"},	// コロッセオイベントのドラフト用ランダムクラス選択肢の取得
		{ApiType.Type.ColosseumTwoPickClassSet,"arena_colosseum/class_choose"},			// コロッセオイベントのドラフト用ランダムクラス選択
		{ApiType.Type.ColosseumTwoPickCardGet,"arena_colosseum/get_candidate_cards"},		// コロッセオイベントのドラフト用ランダムカードセット取得
		{ApiType.Type.ColosseumTwoPickCardSet,"arena_colosseum/card_choose"},			// コロッセオイベントのドラフト用カード選択

		{ApiType.Type.ColosseumHOFDeckInfo, "arena_colosseum/get_hof_deck_list"},				// HOFバトルに参加できるデッキ一覧を取得
		{ApiType.Type.ColosseumHOFDeckEntry, "arena_colosseum/register_hof_deck"},					// コロッセイベントHOFバトルのデッキ登録
		{ApiType.Type.ColosseumWindFallDeckInfo, "arena_colosseum/get_windfall_deck_list"},			// 棚から牡丹餅バトルに参加できるデッキ一覧を取得
		{ApiType.Type.ColosseumWindFallDeckEntry, "arena_colosseum/register_windfall_deck"},			// コロッセイベント棚から牡丹餅バトルのデッキ登録

		{ApiType.Type.ColosseumDoMatching,"colosseum_battle/do_matching"},			// コロッセオイベントのラウンドバトル用マッチング開始
		{ApiType.Type.ColosseumBattleFinishLoad,"colosseum_battle/finish_load"},			// コロッセオイベントのラウンドバトル対戦開始処理
		{ApiType.Type.ColosseumBattleFinish,"colosseum_battle/finish"},				// コロッセオイベントのラウンドバトル対戦終了処理

		{ApiType.Type.ColosseumDoMatchingRankMatch,"colosseum_rank_battle/do_matching"},				// コロッセオイベントのランクマッチ用マッチング開始
		{ApiType.Type.ColosseumBattleFinishLoadRankMatch,"colosseum_rank_battle/finish_load"},			// コロッセオイベントのランクマッチ対戦開始処理
		{ApiType.Type.ColosseumBattleFinishRankMatch,"colosseum_rank_battle/finish"},				// コロッセオイベントのランクマッチ対戦終了処理

		{ApiType.Type.PackInfo,"pack/info"},
		{ApiType.Type.PackInfoTutorial,"tutorial/pack_info"},
		{ApiType.Type.PackOpen,"pack/open"},
		{ApiType.Type.PackOpenTutorial,"tutorial/pack_open"},
		{ApiType.Type.GachaPointInfo,"pack/get_gacha_point_rewards"},		// デラックスパックガチャボーナスポイント情報取得
		{ApiType.Type.GachaPointExchange,"pack/exchange_gacha_point"},	// デラックスパックガチャポイント交換
		{ApiType.Type.BuildDeckInfo,"build_deck/info"},
		{ApiType.Type.BuildDeckBuy,"build_deck/buy"},
		{ApiType.Type.BuildDeckGetPurchaseCount,"build_deck/get_purchase_count"},
		{ApiType.Type.SkinInfo,"leader_skin/products"},				// スキン情報取得
		{ApiType.Type.SkinBuySingle,"leader_skin/buy"},				// スキン（単体）購入
		{ApiType.Type.SkinBuyMulti,"leader_skin/buy_set"},			// スキン（複数）購入
		{ApiType.Type.SkinBuyMultiReward,"leader_skin/buy_set_item"},		// スキン（複数）報酬取得
		{ApiType.Type.SleeveInfo,"sleeve/info"},						// スリーブ情報取得
		{ApiType.Type.SleeveBuy,"sleeve/buy"},						// スリーブ購入
		{ApiType.Type.SleeveList,"sleeve/sleeve_list"},				// スリーブ確認
		{ApiType.Type.ItemPurchaseInfo,"item_purchase/info"},
		{ApiType.Type.ItemPurchaseBuy,"item_purchase/purchase"},
		{ApiType.Type.SpotCardInfo,"spot_card_exchange/top"},					// スポットカード交換情報取得
		{ApiType.Type.SpotCardExchange,"spot_card_exchange/exchange"},			// スポットカード交換
		{ApiType.Type.MissionInfo,"mission/info"},							// ミッション情報
		{ApiType.Type.MissionReceiveReward,"mission/receive_reward"},			// ミッション報酬受け取り
		{ApiType.Type.MissionRetire,"mission/retire"},						// ミッション破棄
		{ApiType.Type.MissionBuyAdditionalRight,"mission/buy_additional_right"},		// ミッション報酬受け取り権購入
		{ApiType.Type.MissionChangeReceiveSetting,"mission/change_receive_setting"},	// ミッション報酬受け取り設定変更

		{ApiType.Type.BeginnerMissionInfo,"beginner_mission/info"},				// ビギナーミッション情報
		{ApiType.Type.BeginnerMissionSendApply,"beginner_mission/send_apply"},	// ビギナーミッションを受ける

		{ApiType.Type.AchievementReceiveReward,"achievement/receive_reward"},		// 実績受領
		{ApiType.Type.NameUpdate,"account/update_name"},							// 名前変更
		{ApiType.Type.RegionCodeUpdate,"account/update_region_code"},				// 地方コード変更
		{ApiType.Type.OfficialMarkDisplay,"profile/update_official_mark_display"},	// 大会実績マーク表示設定更新
		{ApiType.Type.ConfigUpdate,"config/update"},									// コンフィグ更新
		{ApiType.Type.DebugCacheClear,"debug/memcache_flush"},						// メモリキャッシュクリア
		{ApiType.Type.DebugPlusRupy,"debug/plus_rupy"},								// ルピー加算
		{ApiType.Type.DebugPlusFrupy,"debug/plus_frupy"},							// フルーピー加算
		{ApiType.Type.DebugResetRupy,"debug/reset_rupy"},							// ルピーをリセットする
		{ApiType.Type.DebugResetFrupy,"debug/reset_frupy"},							// フルーピーをリセットする
		{ApiType.Type.DebugUpdateCard,"debug/update_card"},							// カードを取得する
		{ApiType.Type.DebugUpdateCard1,"debug/update_card_1"},						// カードを取得する(パック1)
		{ApiType.Type.DebugUpdateCard2,"debug/update_card_2"},						// カードを取得する(パック2)
		{ApiType.Type.DebugResetCard,"debug/reset_card"},							// カード情報をリセットする
		{ApiType.Type.DebugResetSleeve,"debug/reset_sleeve"},						// スリーブをリセットする
		{ApiType.Type.DebugReleaseClassChara,"debug/release_class_chara"},			// クラスキャラ即全開放
		{ApiType.Type.DebugAddBattlePoint,"rank_match/add_battle_point"},			// バトルポイント即時獲得
		{ApiType.Type.DebugTutorialUpdate,"tutorial/debug_update"},					// チュートリアル情報更新

		{ApiType.Type.EmblemInfo,"emblem/emblem_list"},								// エンブレム情報取得
		{ApiType.Type.EmblemUpdate,"emblem/update_emblem"},							// エンブレム編成
		{ApiType.Type.DegreeInfo,"degree/degree_list"},								// 勲章情報取得
		{ApiType.Type.DegreeUpdate,"degree/update_degree"},							// 勲章編成

		{ApiType.Type.LeaderSkinInfo,"leader_skin/ids"},							// リーダースキン情報取得
		{ApiType.Type.LeaderSkinUpdate,"leader_skin/set"},							// リーダースキン選択

		{ApiType.Type.RankingPeriodList,"ranking/get_viewable_ranking_period_list"},	// ランキング期間一覧取得
		{ApiType.Type.RankingRankMatchClassInfoRotation,"ranking/rank_match_class_win_rotation_info"},     // ランクマッチクラス別勝利ランキング情報（ローテーション）
		{ApiType.Type.RankingRankMatchClassInfoUnlimited,"ranking/rank_match_class_win_unlimited_info"},    // ランクマッチクラス別勝利ランキング情報（アンリミテッド）
		{ApiType.Type.RankingMasterInfoRotation,"ranking/master_point_rotation_info"},                      // 最高マスター情報（ローテーション）
		{ApiType.Type.RankingMasterInfoUnlimited,"ranking/master_point_unlimited_info"},                    // 最高マスター情報（アンリミテッド）
		{ApiType.Type.RankingTwoPickInfo,"ranking/two_pick_win_info"},                  // 2パス勝利ランキング情報
		{ApiType.Type.RankingSealedInfo,"ranking/sealed_all_win_info"},                      // 構築戦勝利ランキング情報

		{ApiType.Type.RankingMasterMyHistories,"ranking/my_master_point_histories"},		// 自分のマスターポイント履歴取得

		{ApiType.Type.ItemAcquireHistoryInfo,"item_acquire_history/info"},		// アイテム獲得情報

		{ApiType.Type.PracticeInfo,"practice/info"},								// 練習対戦情報取得
		{ApiType.Type.PracticeStart,"practice/start"},							// 練習対戦開始
		{ApiType.Type.PracticeFinish,"practice/finish"},							// 練習対戦終了

		{ApiType.Type.CountryCodeSet,"config/update_country_code"},				// 国コード登録

		// 全ログ送信
		{ApiType.Type.SendAllTraceLog,"rank_battle/add_all_client_log"},
		// 途中経過送信
		{ApiType.Type.SendTraceLog,"rank_battle/add_client_log"},
		// 最終ターン送信
		{ApiType.Type.SendLastTraceLog,"rank_battle/add_last_turn_log"},

		{ApiType.Type.GetDeckInfoFromDeckCode,"deck?format=msgpack"},
		{ApiType.Type.GenerateDeckCode,"deck_code?format=msgpack"},

		{ApiType.Type.GenerateDeckImage,"deck_image?lang={0}&format=msgpack"},
		{ApiType.Type.GenerateDeckImageMaintenance,"deck/image"},

		{ApiType.Type.InviteGetFriendList,"friend_battle/friend_list"},			// 友達招待：友達リスト取得
		{ApiType.Type.InviteFriend,"friend_battle/invite"},						// 友達招待：招待する
		{ApiType.Type.InviteGetList,"friend_battle/invitation_list"},				// 友達招待：招待メール一覧取得
		{ApiType.Type.InviteCancel,"friend_battle/cancel"},						// 友達招待：招待メールキャンセル
		{ApiType.Type.InviteAccept,"friend_battle/accept"},						// 友達招待：招待メール承諾
		{ApiType.Type.InviteConfigUpdate,"config/update_frind_battle_config"},		// 友達招待：通知設定

		{ApiType.Type.ReplayInfo,"replay/info"},			// リプレイ情報
		{ApiType.Type.ReplayDetail,"replay/detail"},			// リプレイ情報

		{ApiType.Type.GrandMaster,"profile/get_grand_master_data"},			// 歴代グランドマスター

		{ApiType.Type.MasterResetMonth,"rank_battle/get_latest_master_point"},			// 年末恒例マスター到達月のリセット記録

		{ApiType.Type.BattleReport,"report/battle_report"},			// 不正報告システム
		{ApiType.Type.Vote,"vote/execute"},			// アンケート回答
		{ApiType.Type.VoteData,"vote/info"},			// アンケートデータ

		{ApiType.Type.AcceptAgreement,"check/accept_agreement"},			// 同意確認チェック呼び出し

		{ApiType.Type.CheckSpecialTitle,"check/special_title"}, 			// 称号付与チェック

		// 福引
		{ApiType.Type.LotteryInfo,"lottery/info"}, 			// 超闘龍闘福引情報取得API
		{ApiType.Type.LotteryReceive,"lottery/Receive"}, 			// 超闘龍闘福引ガチャAPI
		{ApiType.Type.LotteryReceiveDoubleChance,"lottery/receive_double_chance"}, 			// 超闘龍闘福引ダブルチャンスAPI
		{ApiType.Type.LotteryReceiveTweetData,"lottery/receive_tweet_reward"}, 			// 超闘龍闘福引ツイートデータAPI
	};
}
