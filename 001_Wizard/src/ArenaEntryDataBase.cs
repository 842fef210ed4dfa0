using LitJson;
using Wizard;

/// <summary>
/// アリーナのエントリー条件 (参加中か、各支払い方法の費用: is_join, ticket_cost, rupy_cost, crystal_cost)
/// </summary>
public class ArenaEntryDataBase
{
	public bool isJoin;
	public int ticketCost;
	public int rupyCost;
	public int crystalCost;

	/// <summary>
	/// 規制の対象になるルートボックスの種類
	/// </summary>
	public virtual PlayerStaticData.LootBoxType LootBoxType
	{
		get { return PlayerStaticData.LootBoxType.TWOPICK; }
	}

	/// <summary>
	/// Keys the answer leaves out keep their value.
	/// </summary>
	public void SetEntryData(JsonData data)
	{
		if (data == null || !data.IsObject)
		{
			return;
		}
		var keys = data.Keys;
		if (keys.Contains("is_join")) { isJoin = data["is_join"].ToBoolean(); }
		if (keys.Contains("ticket_cost")) { ticketCost = data["ticket_cost"].ToInt(); }
		if (keys.Contains("rupy_cost")) { rupyCost = data["rupy_cost"].ToInt(); }
		if (keys.Contains("crystal_cost")) { crystalCost = data["crystal_cost"].ToInt(); }
	}
}
