/*
 * Holds the labels of one battle log info row. SetDescValue writes the description and value
 * texts, and the three GameObject fields are public for direct access.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogInfoItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel _description;

		[SerializeField]
		private UILabel _value;

		[SerializeField]
		public GameObject _widget;

		[SerializeField]
		public GameObject _summon;

		[SerializeField]
		public GameObject _normalSeparator;

		public void SetDescValue(string desc, string value)
		{
			this._description.text = desc;
			this._value.text = value;
		}
	}
}
