/*
 * A setting row whose value is shown as a label on a clickable button sprite. Awake blanks the
 * label and hides the separator, so each row starts empty until a caller sets its text and
 * sprites. Callers register a change callback, which is run on the button's click; the value is
 * the label text itself, with no separate state.
 */
using UnityEngine;

namespace Wizard.Dialog.Setting
{
	//******************************************
	//
	// ボタン付きアイテム
	//
	//******************************************
	public class ItemButton : Item
	{
		[SerializeField] private UISprite _sprite;
		[SerializeField] private UIButton _button;
		[SerializeField] private UILabel _label;
		[SerializeField] private UISprite _spriteOnButton; // ボタン上に表示されるスプライト
		[SerializeField] private BoxCollider _collider;
        [SerializeField] private GameObject _separatorLineObj;

		void Awake()
		{
			_label.text = string.Empty;
            _separatorLineObj.SetActive(false);
		}

		// ラベルの位置をセットする
		public void SetLabelPos( Vector3 localPos )
		{
			_label.transform.localPosition = localPos;
		}

		// それぞれの値をセット

		public void SetValue( string text )
		{
			_label.text = text;
		}

		public string GetValue()
		{
			return _label.text;
		}

		public void SetSpriteName( string spriteName, bool isMakePixelPerfect, bool isCollisionResize )
		{
			// Setting the button's normal sprite as well keeps the button's state swapping from
			// restoring an older sprite after hover or press.
			_sprite.spriteName = spriteName;
			_button.normalSprite = spriteName;
			
			if( isMakePixelPerfect )
				_sprite.MakePixelPerfect();

			// The collider is fitted after MakePixelPerfect so it matches the sprite's final width
			// and height.
			if( isCollisionResize )
				_collider.size = new Vector3( _sprite.width, _sprite.height );
		}

		public void SetSpriteNameOnPress( string spriteName )
		{
			_button.pressedSprite = spriteName;
		}

		public void SetSpriteOnButtonName( string spriteName, bool isMakePixelPerfect = false )
		{
			_spriteOnButton.spriteName = spriteName;

			if( isMakePixelPerfect )
				_spriteOnButton.MakePixelPerfect();
		}

		public void SetSpriteOnButtonPos( Vector3 localPos )
		{
			_spriteOnButton.transform.localPosition = localPos;
		}

		public void SetActive_SpriteOnButton( bool isActive )
		{
			// SetActive is only called when the state actually changes.
			if( _spriteOnButton.gameObject.activeSelf != isActive )
				_spriteOnButton.gameObject.SetActive( isActive );
		}

		//******************************************
		//
		// Item
		//
		//******************************************

		public override void AddChangeCallback( EventDelegate.Callback callback )
		{
			// Adds to the click list rather than replacing it, so repeated calls stack callbacks.
			EventDelegate.Add( _button.onClick, callback );
		}

        public override void SetActive_SeparatorLine( bool isActive )
        {
            _separatorLineObj.SetActive( isActive );
        }
    }
}
