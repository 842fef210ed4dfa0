/// <summary>
/// プレイヤーアリーナスキルキャラ秘匿情報データ構造
/// </summary>
public class UserArenaClassChara : HeaderData
{
	public int mode; // ゲームモード
	public int class_chara_id_1; // スキルキャラ1
	public int class_chara_id_2; // スキルキャラ2
	public string create_time; // データ作成日時
	public string update_time; // 更新日時
	public string delete_time; // 削除日時
	/// <summary>
	/// Row count is a string here too; parse it before comparing.
	/// </summary>
	public string affected_rows; // 変化した行
}
