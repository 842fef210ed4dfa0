/// <summary>
/// カードパックデータクラス
/// </summary>
public class CardPack : HeaderData
{
	public int card_id;
	public int base_card_id;
	public int rarity;
	public string create_time;
	public string update_time;
	public string delete_time;
	/// <summary>
	/// Kept as a string, not a number.
	/// </summary>
	public string affected_rows;
    /// <summary>
    /// Every new instance starts with this sleeve value unless a caller assigns another.
    /// </summary>
    public int SleeveId { get; set; } = 3000011;
    public CardPack() { }

    /// <summary>
    /// 特殊カード(SA・GA)のフラグ
    /// </summary>
    public bool IsSpecialCard { get; set; }
}
