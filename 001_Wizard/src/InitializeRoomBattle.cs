/*
 * Data holder derived from HeaderData for starting a room battle: the first lottery draw made in
 * the room, plus nested result maps for the player and the opponent.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard.RoomMatch;

public class InitializeRoomBattle : HeaderData
{
	// ルームの一番最初に引いた抽選情報
	public LotteryDataInRoom LotteyDataInRoom { get; set; } = new LotteryDataInRoom();

	public class LotteryDataInRoom
	{
		/// <summary>
		/// Defaults to an empty string, so the property is never null on a new instance.
		/// </summary>
		public string BannerNameOnTweetDialog { get; set; } = String.Empty;
		public bool IsShowTweetDialog { get; set; }
	}
	public InitializeRoomBattle()
	{
	}

	public Dictionary<int, Dictionary<int, EventBattleResult>> MyResultMap
	{
		get;
		set;
	}

	public Dictionary<int, Dictionary<int, EventBattleResult>> OppoResultMap
	{
		get;
		set;
	}

}
