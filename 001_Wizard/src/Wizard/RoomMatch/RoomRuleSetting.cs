/*
 * Holds a room's chosen rule, card format, spectator flags and decide/cancel callbacks, and maps
 * rules and formats to localized display strings. The constructor starts on the Normal rule in
 * Rotation format with friend watching off. CopyFrom carries state over from another instance, and
 * Is2Pick groups the three TwoPick rules. The three static helpers look up system-text keys by
 * rule, and the top-bar helper also looks them up by format. Each helper returns an empty string
 * for a rule it does not map.
 */
using System;

namespace Wizard.RoomMatch
{
    public class RoomRuleSetting
    {
        public RoomRuleSetting()
        {
            Rule = RoomConnectController.eRule.Normal;
            Format = Format.Rotation;
            EnableFriendWatch = false;
        }

        public RoomConnectController.eRule Rule { get; set; }
        public Format Format { get; set; }
        public bool EnableFriendWatch { get; set; }
        public bool EnableGuildWatch { get; set; }
        /// <summary>
        /// These are plain delegate fields rather than events, so CopyFrom can assign them directly
        /// and any holder can replace the whole invocation list.
        /// </summary>
        public System.Action OnDecide;
        public System.Action OnCancel;

        /// <summary>
        /// Copies the rule, format, friend-watch flag and both callback references from src; src
        /// must not be null.
        /// </summary>
        public void CopyFrom(RoomRuleSetting src)
        {
            Rule = src.Rule;
            EnableFriendWatch = src.EnableFriendWatch;
            Format = src.Format;
            OnDecide = src.OnDecide;
            OnCancel = src.OnCancel;
        }

        /// <summary>
        /// True for TwoPick, TwoPickBackDraft and TwoPickQube; the Normal, NormalBO3 and NormalBO5
        /// rules and any other value give false.
        /// </summary>
        public bool Is2Pick
        {
            get
            {
                switch (Rule)
                {
                    case RoomConnectController.eRule.TwoPick:
                    case RoomConnectController.eRule.TwoPickBackDraft:
                    case RoomConnectController.eRule.TwoPickQube:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Chooses a label by rule first, then by format for the Normal, NormalBO3 and NormalBO5
        /// rules; the TwoPick rules ignore format. Normal also accepts HoFOnlyMenu besides the
        /// three formats the BO3 and BO5 branches accept. So, for example, NormalBO3 with
        /// HoFOnlyMenu logs an error and returns an empty string.
        /// </summary>
        public static string GetTopBarString(RoomConnectController.eRule rule, Format format)
        {
            var st = Data.SystemText;
            switch (rule)
            {
                case RoomConnectController.eRule.Normal:
                    switch (format)
                    {
                        case Format.HoFOnlyMenu:
                            return st.Get("RoomBattle_0124"); // 公式大会用
                        case Format.Rotation:
                            return st.Get("RoomBattle_0108"); // ローテ
                        case Format.Unlimited:
                            return st.Get("RoomBattle_0109"); // 無制限
                        case Format.PreRotation:
                            return st.Get("RoomBattle_0125"); // リモ
                        default:
                            UnityEngine.Debug.LogError(string.Format("invalid format : {0}", format));
                            return string.Empty;
                    }
                case RoomConnectController.eRule.TwoPick:
                    return st.Get("RoomBattle_0054"); // ドラフト
                case RoomConnectController.eRule.TwoPickBackDraft:
                    return st.Get("RoomBattle_0081"); // シールド
                case RoomConnectController.eRule.NormalBO3:
                    switch (format)
                    {
                        case Format.Rotation:
                            return st.Get("RoomBattle_0082"); // ローテ BO3
                        case Format.Unlimited:
                            return st.Get("RoomBattle_0110"); // 無制限 BO3
                        case Format.PreRotation:
                            return st.Get("RoomBattle_0126"); // リモ BO3
                        default:
                            UnityEngine.Debug.LogError(string.Format("invalid format : {0}", format));
                            return string.Empty;
                    }
                case RoomConnectController.eRule.NormalBO5:
                    switch (format)
                    {
                        case Format.Rotation:
                            return st.Get("RoomBattle_0083"); // ローテ BO5
                        case Format.Unlimited:
                            return st.Get("RoomBattle_0111"); // 無制限 BO5
                        case Format.PreRotation:
                            return st.Get("RoomBattle_0127"); // リモ BO5
                        default:
                            UnityEngine.Debug.LogError(string.Format("invalid format : {0}", format));
                            return string.Empty;
                    }
                case RoomConnectController.eRule.TwoPickQube:
                    return st.Get("RoomBattle_0112"); // ドラフトキューブ
                // An unknown rule returns empty silently, whereas an unknown format inside a
                // Normal-family branch also logs an error.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps all three Normal-family rules onto one shared label; only the TwoPick rules get
        /// their own.
        /// </summary>
        public static string GetBattleTypeString(RoomConnectController.eRule rule)
        {
            var st = Data.SystemText;
            switch (rule)
            {
                case RoomConnectController.eRule.Normal:
                case RoomConnectController.eRule.NormalBO3:
                case RoomConnectController.eRule.NormalBO5:
                    return st.Get("Battle_0463"); // 通常
                case RoomConnectController.eRule.TwoPick:
                    return st.Get("RoomBattle_0093"); // ドラフト
                case RoomConnectController.eRule.TwoPickBackDraft:
                    return st.Get("RoomBattle_0080"); // シールドバトル
                case RoomConnectController.eRule.TwoPickQube:
                    return st.Get("RoomBattle_0113"); // ドラフトキューブ
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Unlike GetBattleTypeString, this gives each Normal-family rule its own key, while
        /// TwoPick and TwoPickBackDraft reuse the same keys that GetBattleTypeString uses.
        /// </summary>
        public static string GetWinTypeString(RoomConnectController.eRule rule)
        {
            var st = Data.SystemText;
            switch (rule)
            {
                case RoomConnectController.eRule.Normal:
                    return st.Get("RoomBattle_0079"); // 1本先取
                case RoomConnectController.eRule.NormalBO3:
                    return st.Get("RoomBattle_0077"); // 2本先取
                case RoomConnectController.eRule.NormalBO5:
                    return st.Get("RoomBattle_0078"); // 3本先取
                case RoomConnectController.eRule.TwoPick:
                    return st.Get("RoomBattle_0093"); // ドラフト
                case RoomConnectController.eRule.TwoPickBackDraft:
                    return st.Get("RoomBattle_0080"); // シールド
                case RoomConnectController.eRule.TwoPickQube:
                    return st.Get("RoomBattle_0114"); // ドラフトキューブ
                default:
                    return string.Empty;
            }
        }
    }
}
