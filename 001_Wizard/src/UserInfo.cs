/// <summary>
/// ユーザ情報データ構造
/// </summary>
public class UserInfo : HeaderData
{
	public string name; // ユーザー名
	public long selected_emblem_id; // 選択中のエンブレムID
	public int selected_degree_id; // 選択中の称号ID
	public string country_code; // 国コード
	/// <summary>
	/// Raw string; no date format is parsed or checked here.
	/// </summary>
	public string birth_day; // 誕生日
	public int RankMatchTotalWinCount { get; set; }
}
