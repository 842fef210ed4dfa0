/*
 * Keeps one card ID on its game object: SetCardId stores it and GetCardId returns it.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>カードのオブジェクトに付けて、どのカードかを持つ</summary>
	public class CharIdx : MonoBehaviour
	{
		private int _cardId;

		public void SetCardId(int cardId)
		{
			_cardId = cardId;
		}

		public int GetCardId()
		{
			return _cardId;
		}
	}
}
