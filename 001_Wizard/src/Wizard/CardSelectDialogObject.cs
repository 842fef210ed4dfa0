/*
 * Holds the serialized references of a card selection entry, namely the root for the card object,
 * the possession count label and the decision button, and exposes each read-only.
 */
using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// カード選択ダイアログの、カードを所持する GameObject
	/// </summary>
	/// <remarks>Instantiate できなかったので仕方なくこのクラスを継承（本当は java の匿名クラスみたいにしたかった）</remarks>
	public class CardSelectDialogObject : MonoBehaviour
	{
		[SerializeField]
		GameObject _cardObjectRoot = null;

		[SerializeField]
		UILabel _possessionNumLabel = null;

		[SerializeField]
		UIButton _decisionButton = null;

		public GameObject CardObjectRoot { get { return _cardObjectRoot; } }
		public UILabel PossessionNumLabel { get { return _possessionNumLabel; } }
		public UIButton DecisionButton { get { return _decisionButton; } }
	}
}
