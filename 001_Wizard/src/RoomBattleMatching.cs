public class RoomBattleMatching : HeaderData
{
    public RoomBattleMatchingDetail data;
}

/// <summary>
/// A matching_state of 0 means completed, so an unset default already reads as completed.
/// </summary>
public class RoomBattleMatchingDetail
{
    /// <summary>
    /// 1:対戦開始可(マッチング中)
    /// 2:対戦開始不可(ホストの試合終了待ち)
    /// 3:対策開始可(ホストの試合終了後、抜ける試合結果のリスト)
    /// </summary>
    public int battle_state;
    /// <summary>
    /// 0:マッチング完了
    /// 1:マッチング待ち
    /// </summary>
    public int matching_state;
}
