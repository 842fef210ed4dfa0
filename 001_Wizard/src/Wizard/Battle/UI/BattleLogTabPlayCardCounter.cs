/*
 * Keeps separate unit, spell and field play counts, each starting at zero, and writes a count to
 * its label right after each increment; no method lowers or resets them.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogTabPlayCardCounter : MonoBehaviour
	{
		private int _unitCount;
		private int _spellCount;
		private int _fieldCount;

		[SerializeField]
		private UILabel _unitCountLabel;

		[SerializeField]
		private UILabel _spellCountLabel;

		[SerializeField]
		private UILabel _fieldCountLabel;

		public void AddUnitCount() {
			_unitCount += 1;
			_unitCountLabel.text = _unitCount.ToString();
		}

		public void AddSpellCount() {
			_spellCount += 1;
			_spellCountLabel.text = _spellCount.ToString();
		}

		public void AddFieldCount() {
			_fieldCount += 1;
			_fieldCountLabel.text = _fieldCount.ToString();
		}
	}
}
