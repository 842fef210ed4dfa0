namespace Wizard.Battle.UI
{
    /// <summary>
    /// Values follow declaration order: Null is 0 and Max is 5. Keep Max last so it stays the count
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
        /// 末尾
        /// </summary>
        Max,
    }
}
