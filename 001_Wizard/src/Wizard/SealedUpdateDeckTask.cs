/*
 * Sends an updated sealed deck, split into acquired and phantom groups by original card ID. On
 * success it refreshes card info and deck completion on SealedData.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / デッキ更新用Task
	/// </summary>
	public class SealedUpdateDeckTask : BaseTask
	{
		/// <summary>
		/// These members index the outer array sent as card_id_array, and Max sizes it at 2.
		/// </summary>
		private enum eArrayIndex
		{
			AcquiredCard,
			PhantomCard,
			Max,
		}

		public SealedUpdateDeckTask(List<int> cardList)
		{
			type = ApiType.Type.ArenaSealedUpdateDeck;

			List<int> acquiredCards = new List<int>();
			List<int> phantomCards  = new List<int>();
			
			SealedData sealedData   = Data.ArenaData.SealedData;
			for( int i=0; i<cardList.Count; i++ )
			{
				// Each cardList entry is looked up in SealedData, and the info's OriginalCardId is
				// what gets sent.
				SealedCardInfo info = sealedData.GetSealedCardInfo(cardList[i]);
				int cardId          = info.OriginalCardId;
				// Order within each group follows cardList. For entries A, phantom P, B, the
				// result is acquired [A, B] and phantom [P], using their original IDs.
				if( !info.IsPhantom ) acquiredCards.Add(cardId);
				else phantomCards.Add(cardId);
			}

			// The outer array is jagged, so the two groups may differ in length, for example
			// [[101, 102], []].
			int[][] cardIdArray = new int[(int)eArrayIndex.Max][];
			cardIdArray[(int)eArrayIndex.AcquiredCard] = acquiredCards.ToArray();
			cardIdArray[(int)eArrayIndex.PhantomCard]  = phantomCards.ToArray();
			Params = new Param(cardIdArray);
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData data     = ResponseData["data"];
			SealedData sealedData = Data.ArenaData.SealedData;

			// False is passed here, as in the get card info task.
			sealedData.SetSealedCardInfo(data, false);
			sealedData.SetDeckCompleted(data);
			return status;
		}

		public class Param : BaseParam
		{
			public int[][] card_id_array;

			public Param(int[][] cardIdArray)
			{
				card_id_array = cardIdArray;
			}
		}
	}
}
