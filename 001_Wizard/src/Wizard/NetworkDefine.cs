/*
 * Holds client-side network constants: a table of server result codes whose errors use a
 * close-only dialog, and the numbering of maintenance types. IsCloseOnlyDialogError answers
 * whether a code is in that table by checking for a non-empty stored name.
 * NetworkUI.isCloseDialogGroupError forwards to it, so adding or removing an entry changes which
 * dialog group a result code falls into.
 */
using System.Collections.Generic;

namespace Wizard
{
    public static class NetworkDefine
    {
        /// <summary>
        /// Maps each close-only result code to its constant name. Only the keys and the
        /// non-emptiness of the names matter to IsCloseOnlyDialogError, so an entry added with an
        /// empty name would count as absent. The codes come in groups by their own comments: card
        /// destruction and creation in the 1400s, friend requests from 1551 to 1562, presents and
        /// items in the 1600s and 2000s, payments from 300 to 308, transfer codes from 513 to 515
        /// and email from 530 to 531, with 207 and 1026 standing alone. A duplicate key would throw
        /// when the static initializer runs.
        /// </summary>
        private static Dictionary<int, string> closeDialogErrorCode = new Dictionary<int, string>() {
            { 1401, "RC_CARD_NUMBER_DESTRUCT_ERROR" }, //分解する枚数を超えています
            { 1402, "RC_CARD_NOT_DESTRUCT_ERROR" },    //デッキに登録されているカードは分解できません
            { 1403, "RC_CARD_NOT_CREATE_ERROR" },      //カードを作成できませんでした
            { 1026, "RC_RED_ETHER_NOT_ENOUGH_ERROR" }, //RedEtherが足りません
            { 1551, "RC_FRINED_COUNT_OVER_ERROR" },    //フレンドの上限登録数を超えています
            { 1552, "RC_PARTNER_FRIEND_COUNT_OVER_ERROR" }, //相手のフレンドの最大登録数を超えているため申請出来ません。
            { 1553, "RC_IS_FRIEND_ERROR" },            //すでにフレンドリストに追加されています
            { 1554, "RC_REQUEST_MAX_ERROR" },          //申請可能回数を超えました
            { 1555, "RC_IS_FRIEND_APPLY_ERROR" },      //申請相手がすでにフレンド申請中です
            { 1556, "RC_GET_UNREAD_FRIEND_REQUEST" },  //申請者が未読のフレンドのリスト数を超えています
            { 1557, "RC_SEARCH_USER_NOT_FOUND" },  //フレンドを見つけられません
            { 1558, "RC_FRIEND_UNREAD_REQUEST_MAX_ERROR" },  //フレンド登録済み未読受信数が上限に達しています(古い順でフレンド596登録済み未読受信されるフレンドが削除されます)
            { 1559, "RC_FRIEND_APPLY_NOT_FOUND_ERROR" },  //フレンド申請がありません
            { 1560, "RC_FRIEND_DENY_NOT_FOUND_ERROR" },  //拒否出来るフレンド申請がありません
            { 1561, "RC_FRIEND_CANSEL_NOT_FOUND_ERROR" },  //キャンセル出来るフレンド申請がありません
            { 1562, "RC_FRIEND_ACCEPT_NOT_FOUND_ERROR" },  //相手からのフレンド申請が見つかりません

            { 1601, "RC_NG_PRESENT_INVALID_ACCESS" },  //プレゼントに不正アクセス(不正な値)
            { 207, "RC_NG_WORD_ERROR" },  //NGワードがふくまれています
            { 2001, "RC_PRESENT_RECEIVE_ERROR_NO_PRESRNT" },  //受取対象のプレゼントが存在しなかった

            { 2051, "RC_NOT_ENOUGH_ERROR" },  //差分アイテムデータ登録失敗、必要ﾊﾟﾗﾒｰﾀ不足
            { 2102, "RC_STAMINA_MAX_ERROR" },  //リテイク権付与数が最大を超えるリテイク権付与した
            { 2103, "RC_USER_STATUS_ERROR" },  //BANユーザー

            { 300, "RC_PAYMENT_HISTORY_ERROR" },  //せっかく購入できたのにアプリ操作で引き換えなかった
            { 301, "RC_PAYMENT_ALREADY_ERROR" },  //すでに同じ商品を購入した
            { 302, "RC_PRODUCT_DATA_CSV_ERROR" },  //プロダクトデータテーブルにない商品Idで通信が来た
            { 303, "RC_PAYMENT_RECEIPT_ERROR" },  //レシート取得不可。iPhone上で通報ボタンが必要
            { 304, "RC_PAYMENT_LIMIT_ERROR" },  //課金上限額に達しました
            { 305, "RC_PAYMENT_TIMEOUT_ERROR" },  //決済デリゲートタイムアウト
            { 306, "RC_PAYMENT_RESPONSE_ERROR" },  //決済デリゲート不明
            { 307, "RC_PAYMENT_AGE_GROUP_ERROR" },  //年齢確認できない場合
            { 308, "RC_PAYMENT_VALIDATION_ERROR" },  //課金審査で課金額異常
            { 513, "RC_TRANSITION_CODE_NODATA_ERROR" },  //存在しない引き継ぎコード
            { 514, "RC_TRANSITION_CODE_PUBLIC_ERROR" },  //すでに公開済みの引き継ぎコード
            { 515, "RC_TRANSITION_CODE_EXPIRE_ERROR" },  //無効な引き継ぎコード
            { 530, "RC_EMAIL_VALIDATION_ERROR" },       //Eメール検証コードエラー発生
            { 531, "RC_EMAIL_SEND_ERROR" },  //Eメール送信エラー発生
        };

        /// <summary>
        /// クローズダイアログエラーが存在するかをチェック
        /// </summary>
        /// <param name="ResultCode"></param>
        /// <returns></returns>
        public static bool IsCloseOnlyDialogError(int ResultCode)
        {
            // TryGetValue overwrites errorCode with null when the key is missing, and
            // IsNullOrEmpty then yields false. For example, 1553 returns true, while 200, which is
            // not in the table, returns false.
            string errorCode = string.Empty;
            closeDialogErrorCode.TryGetValue(ResultCode, out errorCode);
            return (!string.IsNullOrEmpty(errorCode));
        }

        /// <summary>
        /// Maintenance types are separate from result codes even where the numbers coincide. For
        /// example, 2001 is PROFILE_MAINTENANCE here but RC_PRESENT_RECEIVE_ERROR_NO_PRESRNT in the
        /// table above, and 2051 is COLOSSEUM_BATTLE here but RC_NOT_ENOUGH_ERROR there. Members
        /// are not in value order: the payment platforms 2025 and 2026 sit between 2006 and 2007.
        /// </summary>
        public enum MAINTENANCE_TYPE {
            NONE                              = 0,
            PROFILE_MAINTENANCE               = 2001,
            MYPAGE_MAINTENANCE                = 2002,
            GIFT_MAINTENANCE                  = 2003,
            SIGNUP_MAINTENANCE                = 2004,
            PAYMENT_MAINTENANCE_iOS           = 2005,
            PAYMENT_MAINTENANCE_ANDROID       = 2006,
            PAYMENT_MAINTENANCE_DMM           = 2025,
            PAYMENT_MAINTENANCE_STEAM         = 2026,
            SHOP_CARDPACK_MAINTENANCE         = 2007,
            SHOP_BUILDDECK_MAINTENANCE        = 2032,
            SHOP_SLEEVE_MAINTENANCE           = 2008,
            SHOP_SKIN_MAINTENANCE             = 2024,
            SHOP_ITEM_MAINTENANCE             = 2037,
            ACHIEVEMENT_MAINTENANCE           = 2009,
            MISSION_MAINTENANCE               = 2010,
            BP_POINT_MAINTENANCE              = 2011,
            FREEBATTLE_MAINTENANCE            = 2012,
            RANKBATTLE_MAINTENANCE            = 2013,
            ROOM_BATTLE_MAINTENANCE           = 2014,
            STORY_MAINTENANCE                 = 2015,
            PRACTICE_MAINTENANCE              = 2016,
            ARENA_TWOPICK_MAINTENANCE         = 2017,
            CARD_MAINTENANCE                  = 2018,
            DECK_MAINTENANCE                  = 2019,
            TUTORIAL_MAINTENANCE              = 2020,
            ACCOUNT_MAINTENANCE               = 2021,
            FRIEND_MAINTENANCE                = 2022,
            ARENA_TWOPICK_BATTLE_MAINTENANCE  = 2023,
            ROOM_TWOPICK_MAINTENANCE          = 2029,
            ROOM_ALL_MAINTENANCE              = 2030,
            ROOM_WATCHING_MAINTENANCE         = 2031,
            ROOM_RULE_BO1                     = 2038,
            ROOM_RULE_TWO_PICK                = 2039,
            ROOM_RULE_TWO_PICK_BACKDRAFT      = 2040,
            ROOM_RULE_BO3                     = 2041,
            ROOM_RULE_BO5                     = 2042,
            ARENA_CONVENTION                  = 2043,
            FREEBATTLE_UNLIMITED              = 2044,
            FREEBATTLE_ROTATION               = 2045,
            RANKBATTLE_UNLIMITED              = 2046,
            RANKBATTLE_ROTATION               = 2047,
            ROOM_UNLIMITED                    = 2048,
            ROOM_ROTATION                     = 2049,
            COLOSSEUM                         = 2050,
            COLOSSEUM_BATTLE                  = 2051,
            COLOSSEUM_RANK_MATCH_USER         = 2052,
            ROOM_RULE_TWO_PICK_QUBE           = 2053,
            GUILD_MAINTENANCE                 = 2054,
            ARENA_SEALED_MAINTENANCE          = 2055,
            ARENA_SEALED_BATTLE_MAINTENANCE   = 2056,
            ROOM_FORMAT_HOF                   = 2057,
            SEALED_DECK_CODE                  = 2059,
            SPOTCARD_EXCHANGE                 = 2060,
            ROOM_PRE_ROTATION                 = 2061,

            /// <summary>
            /// INVALID_VALUE shares 0 with NONE, so the two compare equal, and converting 0 to a
            /// name may give either.
            /// </summary>
            INVALID_VALUE                     = 0,
        }
    }
}
