/// <summary>
/// DefaultDeckクラス.
/// </summary>
public class DefaultDeck : HeaderData
{
	/// <summary>
	/// メイン兵士ID
	/// </summary>
	public int class_chara_id;
	
	/// <summary>
	/// 先発兵士個別ID
	/// </summary>
	public int[] card_id_array;

	/// <summary>
	/// デッキ情報フラグ
	/// 0：デッキに兵士不足　1：デッキ条件を満たした 2：未使用 3:デッキ削除
	/// </summary>
	public int is_complete_deck;

	/// <summary>
	/// デッキ可・不可情報フラグ
	/// 0：デッキ登録不可　1：デッキ登録可 
	/// ※戦闘終了時の報酬ランク条件により登録不可なデッキがある。
	/// </summary>
	public int is_available_deck;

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

	/// <summary>
	/// 影響を受けた行数
	/// </summary>
	public string affected_rows;
}
