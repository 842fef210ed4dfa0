/**
 *  @file GetDeckDataFromCodeTask.cs
 *  @brief デッキコードからデッキ情報取得タスク
 */

using UnityEngine;
using LitJson;
using Cute;
using Wizard;

namespace Wizard
{
	/// デッキ情報取得クラス
	public class GetDeckDataFromCodeTask : BaseTask
	{
		public class GetDeckDataFromCodeTaskParam : BaseParam
		{
			public string deck_code;
		};

		public GetDeckDataFromCodeTask()
		{
			type = global::ApiType.Type.GetDeckInfoFromDeckCode;
		}

		/// URL文字列
		public override string Url
		{
			get
			{
				// Deck builder server URL plus this api's path, with no locale put into the path
				// as GenerateDeckImageTask does.
				string url = string.Format("{0}{1}", CustomPreference.GetDeckBuilderServerURL(), ApiType.ApiList[type]);

				return url;
			}
		}

		/// パラメータ設定
		public void SetParameter(string deck_code)
		{
			GetDeckDataFromCodeTaskParam param1 = new GetDeckDataFromCodeTaskParam();
			param1.deck_code = deck_code;
			Params = param1;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != (int)global::RequestCommands.Ret.Success)
			{
				return ret;
			}

			// Each successful parse replaces the shared Data.DeckDataFromDeckCode object.
			Data.DeckDataFromDeckCode = new DeckBuilder.GetDeckDataFromCode();

			var deckData = ResponseData["data"]["deck"];
			// clan is converted through its text with int.Parse, which throws if that text is not
			// an integer.
			int clan_id = int.Parse(deckData["clan"].ToString());
			Data.DeckDataFromDeckCode.clan_id = clan_id;

			// カードを保存する
			var arr = deckData["cardID"];
			int c = arr.Count;
			// The array is sized to the cardID count, so an empty list gives an empty array; ids
			// keep response order, duplicates included.
			Data.DeckDataFromDeckCode.card_ids = new int[c];
			for (int i = 0; i < c; i++)
			{
				Data.DeckDataFromDeckCode.card_ids[i] = arr[i].ToInt();
			}
			return ret;
		}
	}
}
