/// <summary>
/// ユーザー所持称号データ構造
/// </summary>
public class UserDegree : HeaderData
{
	public int degree_id; // ユーザー称号ID
	/// <summary>
	/// Integer flag, not bool; only 0 and 1 are given meaning.
	/// </summary>
	public int is_get; // 取得(0:未獲得,1:獲得済み)
	public string create_time; // データ作成日時
	public string update_time; // 更新日時
	public string delete_time; // 削除日時
	public string affected_rows; // 変化した行
}
