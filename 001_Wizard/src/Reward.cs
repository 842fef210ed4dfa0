/// <summary>
/// Reward
/// </summary>
public class Reward : HeaderData
{
	/// <summary>
	/// 手に入れたクリスタル/HE
	/// </summary>
	public int crystal;
	
	/// <summary>
	/// 手に入れた赤エーテル
	/// </summary>
	public int red_ether;

	/// <summary>
	/// 作成時間
	/// </summary>
	public string create_time;

	/// <summary>
	/// 更新時間
	/// </summary>
	public string update_time;

	/// <summary>
	/// 削除時間
	/// </summary>
	public string delete_time;
}
