/// <summary>
/// ユーザ設定データ構造
/// </summary>
public class UserConfig : HeaderData
{
	/// <summary>
	/// Timestamps and row count stay raw strings; nothing here parses or validates them.
	/// </summary>
	public string create_time; // データ作成日時
	public string update_time; // 更新日時
	public string delete_time; // 削除日時
	public string affected_rows; // 変化した行

	// 招待を受け取るか
	public bool ReceivedInvite { get; set; }

	// 対戦中に招待を受け取るか
	public bool ReceivedInviteInBattle { get; set; }

	// オフライン時に招待を受け取るか
	public bool ReceivedInviteInOffline { get; set; }
}
