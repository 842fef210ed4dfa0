/**
 *  @file	StoryDeckListTask.cs
 *  @brief	ストーリー用デッキ一覧取得
 */

using LitJson;
using UnityEngine;
using System.Collections.Generic;
using Wizard;

namespace Wizard
{
	/// ストーリー用デッキ一覧取得クラス
	public class StoryDeckListTask : BaseTask
	{
		/// <summary>
		/// Nested in this class, so it is a separate type from DeckInfoTask.DeckInfoTaskParam
		/// despite the shared name.
		/// </summary>
		public class DeckInfoTaskParam : BaseParam
		{
			public int story_id;
		};

		public StoryDeckListTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.StoryGetDeckList;
		}

		/// Taskパラメータの設定関数
		public void SetParameter(int story_id)
		{
			DeckInfoTaskParam param = new DeckInfoTaskParam();
			param.story_id = story_id;
			Params = param;
		}

		/// <summary>
		/// Builds a new list with one DeckData per json element, each given the same format and
		/// prebuilt flag; an empty array yields an empty list.
		/// </summary>
		public List<DeckData> ParseDeckListJson(JsonData userDeck, Format format, bool isPreBuildDeck)
		{
			var deckList = new List<DeckData>();
			for (int i = 0; i < userDeck.Count; i++)
			{
				JsonData data = userDeck[i];
				DeckData deck = new DeckData(format, isPreBuildDeck);
				deck.Initialize(data);
				deckList.Add(deck);
			}
			return deckList;
		}

		/// <summary>
		/// All three lists are null until a successful Parse.
		/// </summary>
		public List<DeckData> RotationDeckList { get; private set; }
		public List<DeckData> UnlimitedDeckList { get; private set; }
		public List<DeckData> BuildDeckList { get; private set; }
		
		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != (int)global::RequestCommands.Ret.Success)
			{
				return ret;
			}
			
			RotationDeckList = ParseDeckListJson(ResponseData["data"]["user_deck_rotation"], Format.Rotation, false);
			UnlimitedDeckList = ParseDeckListJson(ResponseData["data"]["user_deck_unlimited"], Format.Unlimited, false);
			// build_deck_list decks use Format.Max and are marked prebuilt, unlike the two user
			// lists; maintenance card ids then go to the data manager, not to this task.
			BuildDeckList = ParseDeckListJson(ResponseData["data"]["build_deck_list"], Format.Max, true);
			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);
			return ret;
		}
	}
}
