/*
 * Holds one tournament, made either from an id alone or from a server entry. From a server entry
 * only the id is required; every other key may be absent, leaving an empty name and deadline,
 * status None, Rotation format, Normal rule and no turn choice.
 */
using System;
using LitJson;
using Wizard;
using Wizard.RoomMatch;

/// <summary>
/// 大会1件 (tournament_list の1件: tournament_id, tournament_name, status, deck_format, rule,
/// deck_entry_end_time, is_selectable_turn)
/// </summary>
public class ConventionInfo
{
	/// <summary>
	/// 大会の段階
	/// </summary>
	public enum ConventionStatus
	{
		None = 0,
		DeckEntry = 1,
		GameStart = 2,
		Finished = 3,
	}

	public string Id { get; private set; }
	public string Name { get; private set; }
	public ConventionStatus Status { get; private set; }
	public Format Format { get; private set; }
	public RoomConnectController.eRule Rule { get; private set; }
	public bool IsSelectableTurn { get; private set; }

	/// <summary>
	/// デッキ登録の締め切り (表示用)
	/// </summary>
	public string DeckEntryLimitText { get; private set; }

	/// <summary>
	/// 番号だけの大会 (観戦で大会の番号を入れた時)
	/// </summary>
	public ConventionInfo(string id)
	{
		Id = id;
		Name = string.Empty;
		DeckEntryLimitText = string.Empty;
	}

	public ConventionInfo(JsonData data)
	{
		var keys = data.Keys;
		// tournament_id is read without a key check, so every entry must carry it.
		Id = data["tournament_id"].ToString();
		Name = keys.Contains("tournament_name") ? data["tournament_name"].ToString() : string.Empty;
		Status = keys.Contains("status") ? (ConventionStatus)data["status"].ToInt() : ConventionStatus.None;
		Format = keys.Contains("deck_format") ? Data.ParseApiFormat(data["deck_format"].ToInt()) : Format.Rotation;
		Rule = keys.Contains("rule") ? (RoomConnectController.eRule)data["rule"].ToInt() : RoomConnectController.eRule.Normal;
		IsSelectableTurn = keys.Contains("is_selectable_turn") && data["is_selectable_turn"].ToBoolean();
		// The deadline is parsed, converted to local time and formatted in the long time-and-date
		// form; DateTime.Parse throws on text it cannot parse.
		DeckEntryLimitText = keys.Contains("deck_entry_end_time")
			? ConvertTime.ToLocal(DateTime.Parse(data["deck_entry_end_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG)
			: string.Empty;
	}
}
