/*
 * Retrieves hall-of-fame decks for room battles. After a successful response, Parse builds one
 * DeckData per data array element, created with Format.HoFOnlyMenu and filled by Initialize, and
 * appends it to DeckList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// ルームバトル若メタ殿堂デッキ取得のタスククラス.
	/// </summary>
	public class OpenRoomGetHoFDeck : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OpenRoomGetHoFDeck()
		{
			this.type = ApiType.Type.OpenRoomGetDeckHof;

			// Created once here and only appended to, so the list is never null. Parsing the same
			// task again would add decks after the earlier ones.
			this.DeckList = new List<DeckData>();
		}

		// ルームバトルのデッキリスト
		public List<DeckData> DeckList { get; private set; }

		/// <summary>
		/// データの解析時に呼ばれる
		/// </summary>
		protected override int Parse()
		{
			int error_code = base.Parse();
			if (error_code != 1)
			{
				return error_code;
			}

			JsonData data = this.ResponseData["data"];

			for (int i = 0; i < data.Count; i++)
			{
				JsonData deck = data[i];
				DeckData search_deck = new DeckData(Format.HoFOnlyMenu, false);
				search_deck.Initialize(deck);

				this.DeckList.Add(search_deck);
			}

			return error_code;
		}
	}
}
