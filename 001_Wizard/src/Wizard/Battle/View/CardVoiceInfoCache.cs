/*
 * Keeps one static dictionary from card ID to read-only voice info, so each ID's info is built at
 * most once until ClearCardVoiceInfo empties it. CacheCardVoiceInfo fills it ahead of time from a
 * list of IDs. GetCardVoiceInfo returns the stored entry, or builds, stores and returns a new one
 * when the ID is missing. The ForBattle variants only supply CardMaster.BatttleCardMasterUseType.
 * The key is the card ID alone, so an entry built with one use type is also returned for later
 * requests that pass another use type.
 */
using System.Collections.Generic;
using Wizard.Battle;

namespace Wizard.Battle.View
{
    /// <summary>
    /// カードのボイスデータを効率的に管理するためのパック
    /// 戦闘中のみキャッシュを残しておく
    /// キャッシュの削除は、戦闘直前に"ClearCardVoiceInfo"で行う
    /// </summary>
    public static class CardVoiceInfoCache
    {
        /// <summary>
        /// キャッシュ容量
        /// </summary>
        private const int CAP_VOICE_DIC = 32;

        /// <summary>
        /// キャッシュ数の警告サイズ
        /// </summary>
        private const int WARNING_SIZE = 100;

        /// <summary>
        /// 保持しているカードボイス情報
        /// </summary>
        private static Dictionary<int, IReadOnlyVoiceInfo> _voiceInfoDic = new Dictionary<int, IReadOnlyVoiceInfo>(CAP_VOICE_DIC);

        /// <summary>
        /// カードボイス情報をクリア
        /// </summary>
        public static void ClearCardVoiceInfo()
        {
            // After clearing, the next lookup or cache call for any ID builds a fresh
            // ReadOnlyVoiceInfo.
            _voiceInfoDic.Clear();
        }

        /// <summary>
        /// カードのボイス情報をキャッシュする
        /// </summary>
        /// <param name="cardID">カードIDリスト</param>
        public static void CacheCardVoiceInfoForBattle(IList<int> cardID)
        {
            CacheCardVoiceInfo(cardID, CardMaster.BatttleCardMasterUseType);
        }

        /// <summary>
        /// カードのボイス情報をキャッシュする
        /// </summary>
        /// <param name="cardID">カードIDリスト</param>
        /// <param name="cardMasterUseType">カードマスターの外向け取得型</param>
        public static void CacheCardVoiceInfo(IList<int> cardID, CardMaster.UseType cardMasterUseType)
        {
            // The count is read once before the loop, so the list must not change while it runs.
            for (int i = 0, imax = cardID.Count; i < imax; ++i)
            {
                // This check lets the list hold duplicates without Add throwing; for [10, 10, 20]
                // only two entries are built.
                if (_voiceInfoDic.ContainsKey(cardID[i])) { continue; }
                _voiceInfoDic.Add(cardID[i], new ReadOnlyVoiceInfo(cardID[i], cardMasterUseType));
            }
        }

        /// <summary>
        /// キャッシュされているカードのボイス情報を取得する
        /// </summary>
        /// <param name="cardID">カードID</param>
        /// <returns>ボイス情報</returns>
        public static IReadOnlyVoiceInfo GetCardVoiceInfoForBattle(int cardID)
        {
            return GetCardVoiceInfo(cardID, CardMaster.BatttleCardMasterUseType);
        }

        /// <summary>
        /// キャッシュされているカードのボイス情報を取得する
        /// </summary>
        /// <param name="cardID">カードID</param>
        /// <param name="cardMasterUseType">カードマスターの外向け取得型</param>
        /// <returns>ボイス情報</returns>
        public static IReadOnlyVoiceInfo GetCardVoiceInfo(int cardID, CardMaster.UseType cardMasterUseType)
        {
            IReadOnlyVoiceInfo result = null;
            // Cache hit: the existing entry is returned, whatever use type was requested.
            if (_voiceInfoDic.TryGetValue(cardID, out result)) { return result; }

            // 見つからなかった
            result = new ReadOnlyVoiceInfo(cardID, cardMasterUseType);
            // Add cannot collide here, because TryGetValue has just reported the key as absent.
            _voiceInfoDic.Add(cardID, result);
            return result;
        }
    }

}
