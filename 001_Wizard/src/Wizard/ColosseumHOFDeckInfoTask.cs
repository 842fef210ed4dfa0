/*
 * Fetches the arena hall-of-fame decks. After a successful response, Parse turns each element of
 * the data array into a DeckData created with Format.Max and filled by Initialize, and collects
 * them in DeckList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 闘技場殿堂デッキ情報取得のタスククラス.
	/// </summary>
	public class ColosseumHOFDeckInfoTask : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ColosseumHOFDeckInfoTask()
		{
			this.type = ApiType.Type.ColosseumHOFDeckInfo;
		}
		
		// 闘技場のデッキリスト
		public List<DeckData> DeckList { get; private set; }
		
		/// <summary>
		/// データの解析時に呼ばれる
		/// </summary>
		protected override int Parse()
		{
			int error_code = base.Parse();
			if ( error_code != 1 )
			{
				return error_code;
			}
			
			// A fresh list is built on each successful parse, so DeckList stays null until one
			// succeeds.
			this.DeckList = new List<DeckData>();
			
			JsonData data = this.ResponseData["data"];
			for ( int i = 0; i < data.Count; i++ )
			{
				JsonData deck = data[i];
				DeckData search_deck = new DeckData(Format.Max, false);
				search_deck.Initialize(deck);
				
				this.DeckList.Add( search_deck );
			}
			
			return error_code;
		}
	}
}
