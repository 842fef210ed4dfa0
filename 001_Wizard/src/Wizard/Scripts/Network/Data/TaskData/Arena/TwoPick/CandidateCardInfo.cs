using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickのカード候補 (candidate_card_list: [[id1, id2], ...])
	/// </summary>
	public class CandidateCardInfo
	{
		public List<CandidateCard> candidateCards = new List<CandidateCard>();

		public CandidateCardInfo()
		{
		}

		public CandidateCardInfo(JsonData candidateCardList)
		{
			for (int i = 0; candidateCardList != null && i < candidateCardList.Count; i++)
			{
				var pair = new CandidateCard();
				pair.cardId1 = candidateCardList[i][0].ToInt();
				pair.cardId2 = candidateCardList[i][1].ToInt();
				candidateCards.Add(pair);
			}
		}
	}
}
