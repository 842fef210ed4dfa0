/// <summary>
/// ユーザーカード所持情報データ構造
/// </summary>
public class UserCard : HeaderData
{
    public int card_id; // カードID
    public int number; // カード枚数
    /// <summary>
    /// Kept as a raw string; nothing here parses it as a date.
    /// </summary>
    public string last_got_time; // カード最終獲得日時
    public string create_time; // データ作成日時
    public string update_time; // 更新日時
    public string delete_time; // 削除日時
    public string affected_rows; // 変化した行数
}
