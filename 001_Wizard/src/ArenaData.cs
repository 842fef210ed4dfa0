using LitJson;
using Wizard;

/// <summary>
/// アリーナ (2Pick・コロシアム・シールド) の情報
/// Read from the arena_info of the load, my page and recovery answers: two_pick and colosseum
/// hold the entry conditions; the sealed part comes from sealed_info of the whole answer.
/// </summary>
public class ArenaData
{
	/// <summary>
	/// エントリーの支払い方法
	/// </summary>
	public enum eARENA_PAY
	{
		None = 0,
		Ticket,
		Rupy,
		Crystal,
		Free,
	}

	public ArenaTwoPickData TwoPickData { get; private set; }
	public ArenaColosseum ColosseumData { get; private set; }
	public SealedData SealedData { get; private set; }
	public SealedMyPageResponseData SealedMyPageResponseData { get; private set; }

	public ArenaData()
	{
		TwoPickData = new ArenaTwoPickData();
		ColosseumData = new ArenaColosseum();
		SealedData = new SealedData();
		SealedMyPageResponseData = new SealedMyPageResponseData();
	}

	public ArenaData(JsonData arenaInfo) : this()
	{
		if (arenaInfo == null || !arenaInfo.IsObject)
		{
			return;
		}
		if (arenaInfo.Keys.Contains("two_pick"))
		{
			TwoPickData.SetEntryData(arenaInfo["two_pick"]);
		}
		if (arenaInfo.Keys.Contains("colosseum"))
		{
			ColosseumData.SetEntryData(arenaInfo["colosseum"]);
		}
	}

	/// <summary>
	/// 応答の sealed_info からシールドの情報を作る (なければ空のまま)
	/// </summary>
	public void SetSealedMyPageResponseData(JsonData data)
	{
		SealedMyPageResponseData = data != null && data.IsObject && data.Keys.Contains("sealed_info")
			? new SealedMyPageResponseData(data["sealed_info"])
			: new SealedMyPageResponseData();
	}
}
