/*
 * Turns the candidate_card_list array into CandidateCard pairs, each with its pair id and two card
 * ids.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickのカード候補 (candidate_card_list: { id, card_id_1, card_id_2 } の配列)
	/// </summary>
	public class CandidateCardInfo
	{
		public List<CandidateCard> candidateCards = new List<CandidateCard>();

		public CandidateCardInfo()
		{
		}

		public CandidateCardInfo(JsonData candidateCardList)
		{
			// A null list leaves candidateCards empty, the same as the parameterless constructor.
			for (int i = 0; candidateCardList != null && i < candidateCardList.Count; i++)
			{
				var pair = new CandidateCard();
				pair.id = candidateCardList[i]["id"].ToInt();
				pair.cardId1 = candidateCardList[i]["card_id_1"].ToInt();
				pair.cardId2 = candidateCardList[i]["card_id_2"].ToInt();
				candidateCards.Add(pair);
			}
		}
	}
}
