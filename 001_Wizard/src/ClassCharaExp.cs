/// <summary>
/// ClassCharaMaster
/// </summary>
public class ClassCharaExp : HeaderData
{
	/// <summary>
	/// レベル
	/// </summary>
	public int level;

	/// <summary>
	/// 必要経験値
	/// </summary>
	public int necessary_exp;

    /// <summary>
    /// 累積経験値
    /// </summary>
	public int accumulate_exp;

    /// <summary>
    /// Fields stay at zero until the response is mapped onto them.
    /// </summary>
    public ClassCharaExp()
	{
	}
}
