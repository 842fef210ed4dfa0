/*
 * A single tab that swaps between an on and an off sprite and tweens vertically between two Y
 * positions when its selection changes; Init must run before SetSelected so the sprite names and
 * positions are set.
 */
using UnityEngine;

namespace Wizard.UI.Common
{
	/// <summary>
	/// タブ
	/// </summary>
	public class Tab : MonoBehaviour
	{
		#region serializeFields
		[SerializeField]
		private UISprite _sprite;

		[SerializeField]
		private TweenPosition _tweenPos;
		#endregion

		#region fields
		private string _offSpriteName;
		private string _onSpriteName;
		private float _posY_tabOff;
		private float _posY_tabOn;
		#endregion

		#region properties
		public bool IsSelected { get; private set; }
		#endregion

		#region methods
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="onClick">コールバック</param>
		/// <param name="spriteBaseName">スプライト名の元になる名前</param>
		/// <param name="posY_tabOff">非選択状態の時のタブのY座標</param>
		/// <param name="posY_tabOn">選択状態の時のタブのY座標</param>
		public void Init(UIEventListener.VoidDelegate onClick, string spriteBaseName, float posY_tabOff, float posY_tabOn)
		{
			UIEventListener.Get(gameObject).onClick = onClick;

			// For example, a base name of tab_a gives tab_a_off and tab_a_on, so the atlas must
			// hold both.
			_offSpriteName = spriteBaseName + "_off";
			_onSpriteName = spriteBaseName + "_on";
			_posY_tabOff = posY_tabOff;
			_posY_tabOn = posY_tabOn;
		}

		/// <summary>
		/// 選択状態を設定
		/// </summary>
		/// <param name="isSelected">選択しか</param>
		/// <param name="isForceSet">強制的に設定するか</param>
		public void SetSelected(bool isSelected, bool isForceSet)
		{
			// Unforced calls that would not change the state do nothing, so selecting the already
			// selected tab again restarts no animation.
			if (!isForceSet && IsSelected == isSelected)
			{
				return;
			}

			IsSelected = isSelected;

			// スプライトを変える
			_sprite.spriteName = isSelected ? _onSpriteName : _offSpriteName;

			// アニメーションさせる
			TweenPosition tp = _tweenPos;
			Vector3 initLocalPos = transform.localPosition;

			// Only Y changes; X and Z are kept from the tab's current local position.
			Vector3 posTabOn = initLocalPos;
			posTabOn.y = _posY_tabOn;
			Vector3 posTabOff = initLocalPos;
			posTabOff.y = _posY_tabOff;

			if (isForceSet)
			{
				// When forced, from and to are equal, so the tab jumps straight to its final
				// position without visible motion.
				tp.from = tp.to = isSelected ? posTabOn : posTabOff;
			}
			else
			{
				tp.from = isSelected ? posTabOff : posTabOn;
				tp.to = isSelected ? posTabOn : posTabOff;
			}

			tp.ResetToBeginning();	// from に指定した場所へ移動させておく.
			tp.PlayForward();
		}
		#endregion
	}
}
