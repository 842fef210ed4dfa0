namespace Wizard.Battle.UI
{
    /// <summary>
    /// Values follow declaration order: Null is 0 and Max is 10. Keep Max last so it stays the count
    /// of the members before it.
    /// </summary>
    public enum CantAttackType
    {
        /// <summary>
        /// 無し
        /// </summary>
        Null,
        /// <summary>
        /// クラス or ユニット
        /// </summary>
        All,
        /// <summary>
        /// クラス
        /// </summary>
        Class,
        /// <summary>
        /// 護衛なし
        /// </summary>
        NotHasGuard,
        /// <summary>
        /// ユニット
        /// </summary>
        Unit,
        /// <summary>
        /// Reasons that the battle log names (BattleLogUtility): values 5 to 9.
        /// </summary>
        Unknown,
        Fatigue,
        NotBeAttacked,
        SelfEvoByOpponentSpell,
        SelfCountPlayer,
        /// <summary>
        /// 末尾
        /// </summary>
        Max,
    }
}
