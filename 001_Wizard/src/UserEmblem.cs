/// <summary>
/// ユーザー所持エンブレムデータ構造
/// </summary>
public class UserEmblem : HeaderData
{
	/// <summary>
	/// int here, while UserInfo and UserFriend hold emblem ids as long.
	/// </summary>
	public int emblem_id; // ユーザーエンブレムID
	public int is_get; // 取得(0:未獲得,1:獲得済み)
	public string create_time; // データ作成日時
	public string update_time; // 更新日時
	public string delete_time; // 削除日時
	public string affected_rows; // 変化した行
}
