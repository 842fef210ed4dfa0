namespace Wizard.Battle.UI
{
    /// <summary>
    /// Values run in declaration order from Null at 0 to Max at 65, so Max equals the number of
    /// members before it. Add new members above Max to keep that true. Inserting a member in the
    /// middle renumbers everything after it.
    /// </summary>
    public enum SkillGainType
    {
        /// <summary>
        /// Zero and the default for any field of this type that was never assigned.
        /// </summary>
        Null,
        /// <summary>
        /// ドレイン
        /// </summary>
        Drain,
        /// <summary>
        /// 護衛
        /// </summary>
        Guard,
        /// <summary>
        /// 無視護衛
        /// </summary>
        IgnoreGuard,
        /// <summary>
        /// キラーユニット
        /// </summary>
        Killer,
        /// <summary>
        /// 狙われない
        /// </summary>
        NotBeAttacked,
        /// <summary>
        /// 疾走
        /// </summary>
        Quick,
        /// <summary>
        /// 強襲
        /// </summary>
        Rush,
        /// <summary>
        /// 潜伏
        /// </summary>
        Sneak,
        /// <summary>
        /// ダメージ増やす
        /// </summary>
        AddDamage,
        /// <summary>
        /// スキル・アタック無効
        /// </summary>
        ShieldAll,
        /// <summary>
        /// スキル無効
        /// </summary>
        ShieldSkill,
        /// <summary>
        /// スキル無効・アタック(ターン制バフ)
        /// </summary>
        ShieldSpell,
        /// <summary>
        /// アタック無効
        /// </summary>
        ShieldAttack,
        /// <summary>
        /// アンタッチャブル
        /// </summary>
        Untouchable,
        /// <summary>
        /// アタック数増やす
        /// </summary>
        AttackCount,
        /// <summary>
        /// 破壊されたら除外
        /// </summary>
        RemoveByDestroy,
        /// <summary>
        /// 破壊不可
        /// </summary>
        Indestructible,
        /// <summary>
        /// ファンファーレの効果発動不能
        /// </summary>
        CantActivateFanfare,
        /// <summary>
        /// 親交の蓬火
        /// </summary>
        DontConsumeNecromance,
        /// <summary>
        /// 強制アタック
        /// </summary>
        ForceAttack,
        /// <summary>
        /// スキルの強制アタック
        /// </summary>
        ForceSkillTarget,
        /// <summary>
        /// 独立した存在
        /// </summary>
        Independent,
        /// <summary>
        /// ダメージ上限クリッピング
        /// </summary>
        DamageMaxClipping,
        /// <summary>
        /// 体力下限
        /// </summary>
        LifeLowerLimit,
        /// <summary>
        /// ターン開始時に元素副を固定値にする
        /// </summary>
        TurnStartFixedPP,
        /// <summary>
        /// ターン内行動力減少
        /// </summary>
        DecreaseTurnPP,
        /// <summary>
        /// プレイ不可
        /// </summary>
        CantPlayUnit,
        /// <summary>
        /// ファンファーレの効果発動可能回数
        /// </summary>
        RepeatFanfare,
        /// <summary>
        /// ラストワードの効果発動回数
        /// </summary>
        RepeatLastWord,
        /// <summary>
        /// ダメージ減少
        /// </summary>
        DamageCut,
        /// <summary>
        /// アタック可能的体力
        /// </summary>
        AttackByLife,
        /// <summary>
        /// ダメージ反射
        /// </summary>
        Reflection,

        /// <summary>
        /// These three are 33 to 35. RobLastWords (34) and ShortageDeckWin (35)
        /// differ from their LogType namesakes (66 and 64).
        /// </summary>
        DontConsumeEp,
        /// <summary>
        /// 遺言を盗む
        /// </summary>
        RobLastWords,
        /// <summary>
        /// デッキ切れ勝利
        /// </summary>
        ShortageDeckWin,

        /// <summary>
        /// Gains that the battle log names (BattleLogUtility): values 36 to 64.
        /// </summary>
        Unknown,
        AbsoluteGuard,
        Weaponized,
        AttackUp,
        Retaliation,
        Virulent,
        DestroyAttackCountUp,
        DestroyAttackCountReset,
        CantGuard,
        AbsoluteIgnoreGuard,
        Protection,
        Longevity,
        CantAttack,
        CantAttackToPlayer,
        CantBeAttacked,
        CantBeTargeted,
        CantPlay,
        ChangePlayCount,
        SetLife,
        MakeDisappear,
        AddDamageToPlayer,
        CantPlayByPlayerAbility,
        CantPlayOpponentSpell,
        CantChangeClan,
        FixCostUp,
        NotGetDamageBySpell,
        CharacteristicNoStack,
        LoseLastWords,
        CantCostUpByPoison,

        /// <summary>
        /// 65; count of the real members including Null.
        /// </summary>
        Max
    };
}
