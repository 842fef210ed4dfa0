using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Crafts and liquefies cards through the server. The server's answer sets the cards and red
	/// ether held (the task's reward_list) before the callbacks run, so they can read the new counts.
	/// </summary>
	public class CardMake : MonoBehaviour
	{
		public Action OnCardBuy;

		public Action OnCardSell;

		/// <summary>
		/// Called for each card liquefied, with its id.
		/// </summary>
		public Action<int> OnCardSellId;

		/// <summary>
		/// Called last, after all the cards of a bulk liquefaction.
		/// </summary>
		public Action OnClose;

		public void StartCardCraft(int cardId)
		{
			var task = new CardCreateTask();
			task.SetParameter(ToParameter(new Dictionary<int, int> { { cardId, 1 } }));
			StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
			{
				OnCardBuy.Call();
			}));
		}

		public void StartCardDestruct(int cardId)
		{
			var task = new CardDestructTask();
			task.SetParameter(ToParameter(new Dictionary<int, int> { { cardId, 1 } }));
			StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
			{
				OnCardSellId.Call(cardId);
				OnCardSell.Call();
			}));
		}

		/// <summary>
		/// Liquefies the given number of each card at once.
		/// </summary>
		public void StartDestructAll(Dictionary<int, int> cardIdNumDict, Action onFinish = null)
		{
			var cards = cardIdNumDict.Where(pair => pair.Value > 0).ToDictionary(pair => pair.Key, pair => pair.Value);
			var task = new CardDestructTask();
			task.SetParameter(ToParameter(cards));
			StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
			{
				foreach (var pair in cards)
				{
					OnCardSellId.Call(pair.Key);
				}
				OnCardSell.Call();
				onFinish.Call();
				OnClose.Call();
			}));
		}

		/// <summary>
		/// Liquefies the cards of a request's parameters: card id to number, both as text.
		/// </summary>
		public void StartDestructAll(IDictionary<string, string> cardIdNumDict, Action onFinish = null)
		{
			StartDestructAll(cardIdNumDict.ToDictionary(pair => int.Parse(pair.Key), pair => int.Parse(pair.Value)), onFinish);
		}

		private static IDictionary<string, string> ToParameter(Dictionary<int, int> cardIdNumDict)
		{
			return cardIdNumDict.ToDictionary(pair => pair.Key.ToString(), pair => pair.Value.ToString());
		}
	}
}
