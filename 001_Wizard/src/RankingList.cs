/// <summary>
/// ランキングリストクラス.
/// </summary>
public class RankingList : HeaderData
{
	/// <summary>
	/// 順位
	/// </summary>
	public int ranking_id;

	/// <summary>
	/// 称号ID
	/// </summary>
	public int degree_id;

	/// <summary>
	/// エンブレムID
	/// </summary>
	public int emblem_id;

	/// <summary>
	/// ランクポイント
	/// </summary>
	public int rank;

	/// <summary>
	/// 勝数
	/// </summary>
	public int win;

	/// <summary>
	/// プレイヤー名
	/// </summary>
	public string name;

	/// <summary>
	/// 国コード
	/// </summary>
	public string country_code;
}
