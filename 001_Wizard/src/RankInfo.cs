using LitJson;
using UnityEngine;

/// <summary>
/// ランク情報クラス.
/// </summary>
public class RankInfo : HeaderData
{
	/// <summary>
	/// ランクID
	/// </summary>
	public int RankId;

	/// <summary>
	/// ランク名
	/// </summary>
	public string rank_name;

	/// <summary>
	/// 必要ポイント
	/// </summary>
	public int necessary_point;

	/// <summary>
	/// 累積P
	/// </summary>
	public int accumulate_point;

	/// <summary>
	/// 最低試合数
	/// </summary>
	public int match_count;

	/// <summary>
	/// 昇格条件勝利数
	/// </summary>
	public int necessary_win;

	/// <summary>
	/// 敗北ポイントリセットランク
	/// </summary>
	public int reset_lose;
}
