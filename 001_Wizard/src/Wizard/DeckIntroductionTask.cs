/**
 *	@file	DeckIntroductionTask.cs
 *	@brief	デッキ紹介リクエスト
 */

using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Wizard;

namespace Wizard
{
	/// デッキ紹介HTTPリクエスト
	public class DeckIntroductionTask : BaseTask
	{
		/// デッキ紹介データ
		public class IntroductionData
		{
			/// <summary>
			/// Read-only record of one introduced deck: the parsed deck, the poster's name, the
			/// introduction text and the card id used as its thumbnail.
			/// </summary>
			public IntroductionData(DeckData deck, string playerName, string detail, int topCardId)
			{
				Deck = deck;
				PlayerName = playerName;
				Detail = detail;
				TopCardId = topCardId;
			}

			public DeckData Deck
			{
				get; private set;
			}

			public string PlayerName
			{
				get; private set;
			}

			public string Detail
			{
				get; private set;
			}

			public int TopCardId
			{
				get; private set;
			}
		}

		public class IntroductionDataTaskParam : BaseParam
		{
			public int series_id;
		};

		/// <summary>
		/// Parse fills this in response order and appends without clearing, so entries accumulate
		/// if one instance parses more than once; IsExistClass and IsExistFormat scan it.
		/// </summary>
		public List<IntroductionData> _result = new List<IntroductionData>();

		public DeckIntroductionTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.DeckIntroduction;
		}

		/// <summary>
		/// Null until a successful Parse; the id and name lists are parallel, so index i of each
		/// describes the same entry of series_list.
		/// </summary>
		public List<int> ResultDeckSeriesIdList { get; private set; }
		public List<string> ResultDeckSeriesNameList { get; private set; }
		public int DisplaySeriesId { get; private set; }
		public Format DisplayFormat { get; private set; }

		public void SetParameter(int series_id)
		{
			// リクエストパラメータ情報を保持しておく
			var param = new IntroductionDataTaskParam();
			param.series_id = series_id;
			Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if(ret != (int)global::RequestCommands.Ret.Success)
			{
				return ret;
			}

			// 結果を解析し、変数に格納する
			JsonData data = ResponseData["data"];

			DisplaySeriesId = data["series_id"].ToInt();
			// The format comes back as an API integer and is turned into the Format enum here.
			DisplayFormat = global::Wizard.Data.ParseApiFormat(data["display_format"].ToInt());
			JsonData allDeckData = data["display_deck_list"];
			for (int i = 0; i < allDeckData.Count; i++)
			{
				var denkData = allDeckData[i];
				// Each deck is built with Format.Max and not marked prebuilt before Initialize
				// reads its json.
				DeckData deck = new DeckData(global::Wizard.Format.Max, false);
				deck.Initialize(denkData);
				string playerName = denkData["player_name"].ToString();
				string detail = denkData["introduction"].ToString();
				// thumbnail_card_id becomes TopCardId.
				int topCardId = denkData["thumbnail_card_id"].ToInt();

				IntroductionData introduction = new IntroductionData(deck, playerName, detail, topCardId);

				_result.Add(introduction);
			}

			// New lists on each parse, so series from an earlier parse are dropped, unlike
			// _result.
			ResultDeckSeriesIdList = new List<int>();
			ResultDeckSeriesNameList = new List<string>();

			JsonData seriesData = data["series_list"];
			for (int i = 0; i < seriesData.Count; i++)
			{
				var series = seriesData[i];
				int id = series["series_id"].ToInt();
				string name = series["series_name"].ToString();

				ResultDeckSeriesIdList.Add(id);
				ResultDeckSeriesNameList.Add(name);
			}

			return ret;
		}

		/// @brief 指定のクラスが含まれているかどうか
		public bool IsExistClass(CardBasePrm.ClanType classType, Format format)
		{
			// Linear scan that returns on the first deck whose class id and format both match; an
			// empty result gives false.
			for(int i = 0; i < _result.Count; i++)
			{
				if(_result[i].Deck.GetDeckClassID()  == (int)classType
					&& _result[i].Deck.Format == format)
				{
					return true;
				}
			}

			return false;
		}

		/// @brief 指定したフォーマットのデッキがあるかどうか
		public bool IsExistFormat(Format format)
		{
			// Same scan as IsExistClass but on format alone.
			for (int i = 0; i < _result.Count; i++)
			{
				if (_result[i].Deck.Format == format)
				{
					return true;
				}
			}

			return false;
		}
	}
}
