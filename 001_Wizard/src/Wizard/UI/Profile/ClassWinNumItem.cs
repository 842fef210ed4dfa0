/*
 * Shows one class's win count as text, a class sprite and a progress bar, with every value
 * supplied by the owning list.
 */
using UnityEngine;

namespace Wizard.UI.Profile {
	public class ClassWinNumItem : MonoBehaviour {
		[SerializeField]UILabel _label_winNum;
		[SerializeField]UISprite _sprite_class;
		[SerializeField]UIProgressBar _bar_winNum;

		public void SetWinNumLabel(int num) {
			this._label_winNum.text = num.ToString();
		}

		public void SetSprite(string spriteName) {
			this._sprite_class.spriteName = spriteName;
		}

		public void SetWinNumBar(float value) {
			this._bar_winNum.value = value;
		}
	}
}
