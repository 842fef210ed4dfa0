using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helpers of the network battle protocol: cards are named by their index and side
/// ("p3" is the player's card 3, "e3" the opponent's).
/// </summary>
public static class NetworkBattleGenericTool
{
	static readonly NetworkBattleDefine.NetworkBattleURI[] LOG_URIS =
	{
		NetworkBattleDefine.NetworkBattleURI.Touch,
		NetworkBattleDefine.NetworkBattleURI.Gungnir,
		NetworkBattleDefine.NetworkBattleURI.ChatStamp,
	};

	/// <summary>
	/// Whether messages of this URI are only logged, not played.
	/// </summary>
	public static bool IsLogURI(string uri)
	{
		NetworkBattleDefine.NetworkBattleURI parsed;
		return System.Enum.TryParse(uri, out parsed) && IsLogURI(parsed);
	}

	public static bool IsLogURI(NetworkBattleDefine.NetworkBattleURI uri)
	{
		return LOG_URIS.Contains(uri);
	}

	/// <summary>
	/// The URI of a message's data.
	/// </summary>
	public static string FindDictionaryURI(Dictionary<string, object> data)
	{
		object uri;
		return data != null && data.TryGetValue(NetworkBattleDefine.NetworkParameter.uri, out uri) && uri != null ? uri.ToString() : string.Empty;
	}

	/// <summary>
	/// The card of the side with the index (the leader included), or null.
	/// </summary>
	public static BattleCardBase GetIndexToCardBase(BattleMgrBase battleMgr, BattlePlayerBase battlePlayer, int index)
	{
		return battlePlayer.AllCards.FirstOrDefault(c => c.Index == index);
	}

	/// <summary>
	/// Whether the skill is a burial rite (it puts a card of the hand into play to destroy it).
	/// </summary>
	public static bool IsBurialRite(SkillBase skill)
	{
		return skill.IsBurialRite;
	}

	public static string CardToIndexText(BattleCardBase card)
	{
		return (card.IsPlayer ? "p" : "e") + card.Index;
	}

	public static BattleCardBase IndexTextToCard(BattleMgrBase battleMgr, string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		int index;
		if (!int.TryParse(text.Substring(1), out index))
		{
			return null;
		}
		return GetIndexToCardBase(battleMgr, battleMgr.GetBattlePlayer(text[0] == 'p'), index);
	}
}
