/*
 * HeaderData subtype that holds a detail object with a list of played-together histories.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.RoomMatch;

public class PlayedTogetherInfo : HeaderData
{
	public PlayedTogetherInfoDetail data;

	public PlayedTogetherInfo()
	{
	}

	/// <summary>
	/// Replaces data with a fresh detail whose history list starts empty, so callers can read the
	/// list without null checks.
	/// </summary>
	public void Initialize()
	{
		data = new PlayedTogetherInfoDetail();
	}
}

public class PlayedTogetherInfoDetail
{
	public List<PlayedTogetherHistory> historyList = new List<PlayedTogetherHistory>();

	public PlayedTogetherInfoDetail()
	{
	}
}
