/*
 * Holds the battle screen's button control and battery object, creating either one on first access
 * if the inspector did not set it. It also turns every UIButton under it on or off together.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// バトルの画面のUI(メニューやターン終了などのボタン)をまとめる。カードを動かしている間などは
	/// ボタンを押せなくする。
	/// </summary>
	public class BattleUIContainer : MonoBehaviour
	{
		[SerializeField] private BattleButtonControl _buttonControl;
		[SerializeField] private GameObject _battery;

		private bool _isEnableMenu = true;

		/// <summary>メニューのボタン</summary>
		public BattleButtonControl ButtonControl
		{
			get
			{
				if (_buttonControl == null)
				{
					// Searches inactive children as well, and adds a new child with the component
					// when none is found, so the getter does not return null.
					_buttonControl = GetComponentInChildren<BattleButtonControl>(true);
					if (_buttonControl == null)
					{
						_buttonControl = NGUITools.AddChild(gameObject).AddComponent<BattleButtonControl>();
					}
				}
				return _buttonControl;
			}
		}

		/// <summary>端末のバッテリーの表示。マリガンが終わるまでは隠しておく</summary>
		public GameObject Battery
		{
			get
			{
				if (_battery == null)
				{
					_battery = NGUITools.AddChild(gameObject);
					_battery.name = "Battery";
					_battery.SetActive(false);
				}
				return _battery;
			}
		}

		public bool IsEnableMenu()
		{
			return _isEnableMenu;
		}

		public void EnableMenu()
		{
			SetMenuEnable(true);
		}

		public void DisableMenu()
		{
			SetMenuEnable(false);
		}

		private void SetMenuEnable(bool isEnable)
		{
			_isEnableMenu = isEnable;
			// Passing true includes inactive buttons, so buttons that are shown later keep the
			// state set here.
			foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
			{
				button.isEnabled = isEnable;
			}
		}
	}
}
