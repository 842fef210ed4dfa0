/// <summary>
/// ユーザー昇級戦情報データ構造
/// </summary>
public class UserPromotionMatch : HeaderData
{
    /// <summary>
    /// Stored separately from is_promotion; neither is derived from the other.
    /// </summary>
    public int match_count; // 昇級戦権利数
    public int battle_result; // 直前の対戦結果
    public int win; // 勝利回数
    public int lose; // 敗北回数
    public bool is_promotion; // 昇級戦権利／資格の有無
    public string create_time; // データ作成日時
    public string update_time; // 更新日時
    public string delete_time; // 削除日時
    public string affected_rows; // 変化した行
}
