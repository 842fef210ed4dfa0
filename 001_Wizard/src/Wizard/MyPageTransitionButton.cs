/*
 * Base for my-page buttons that play a sound and run a subclass action when clicked. It is shown
 * as under maintenance when the my-page data lists any of the configured maintenance types. Awake
 * hooks the click, and each OnEnable rechecks maintenance, passing the earlier plate back so it
 * can be handed over again.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ボタン押下後にメニュー画面に遷移して各メニューを開くボタンのクラス
	/// </summary>
	public abstract class MyPageTransitionButton : MonoBehaviour 
	{
		[SerializeField]
		private Se.TYPE _buttonClickSe = Se.TYPE.SYS_BTN_DECIDE_TRANS;
		
		[SerializeField]
		private UIButton _button;
		
		[SerializeField]
		private NetworkDefine.MAINTENANCE_TYPE[] _maintenanceTypeList;
		
		[SerializeField]
		private int _maintenancePlateDepth = 10;
		
		private CardPanelMaintenancePlate _maintenancePlate;
		
		protected abstract void ButtonClickCallback();
		
		protected virtual void Awake()
		{
			// Subclasses that override Awake must call base, or the click is never hooked.
			UIEventListener.Get(this._button.gameObject).onClick = OnClickButton;
		}
		
		protected virtual void OnEnable()
		{
			CheckMaintenance();
		}
		
		private void CheckMaintenance()
		{
			bool isMaintenance = false;
			// With no my-page data loaded, the button counts as not under maintenance. The first
			// matching type stops the search.
			if (Data.MyPage.data != null)
			{
				for (int index = 0; index < this._maintenanceTypeList.Length; ++index)
				{
					if (Data.MyPage.data.maintenance_code_list.Contains(this._maintenanceTypeList[index]))
					{
						isMaintenance = true;
						break;
					}
				}
			}
			
			this._maintenancePlate = MyPageItem.SetMaintenanceVisible(isMaintenance, this._button, this._maintenancePlate, this._maintenancePlateDepth);
		}
		
		private void OnClickButton( GameObject clickedObject )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(this._buttonClickSe);
			
			this.ButtonClickCallback();
		}
	}
}
