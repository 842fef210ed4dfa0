/// <summary>
/// プレイヤーアリーナカードのデータ構造
/// </summary>
public class UserArenaCard : HeaderData
{
	public int mode; // ゲームモード
	public int turn; // ターン(先攻:1, 後攻:2)
	public int card_id_1; // カード1
	public int card_id_2; // カード2
	public int card_id_3; // カード3
	public int card_id_4; // カード4
	public string create_time; // データ作成日時
	public string update_time; // 更新日時
	public string delete_time; // 削除日時
	/// <summary>
	/// Row count kept as a string, like the time fields; parse before arithmetic.
	/// </summary>
	public string affected_rows; // 変化した行
}
