/*
 * Handles the in-battle buttons: turn end, the keyword and buff panels, the battle menu, and its
 * retire and setting dialogs. Open dialogs register a CanNotTouchCardVfx that blocks card touches
 * until they close. Closing the retire or setting dialog reopens the battle menu unless the battle
 * has ended or retire was confirmed. Start must run before any press handler, because the handlers
 * use the battle manager and player view that it caches.
 */
using System;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
	public class BattleButtonControl : MonoBehaviour
	{
		private bool _isBattleMenuOpen;

		private bool _isRetireMenuOpen;

		private bool _isSettingMenuOpen;

		/// <summary>
		/// Set by RetireConfirm. Once true, the menu button is ignored and closing a sub-dialog no
		/// longer reopens the battle menu.
		/// </summary>
		private bool IsRetire;

		private BattleMgrBase _battleMgr;

		private Wizard.Battle.View.BattlePlayerView _battlePlayerView;

		private DialogBase _battleMenu;

		private DialogBase _retireDialog;

		private DialogBase _settingDialog;

		private DialogBase _keyWordDialog;

		/// <summary>
		/// When false, ShowBattleMenu disables the first button of the menu dialog.
		/// </summary>
		public bool _isBattleMenuOptionsButtonPressable = true;

		/// <summary>
		/// The touch block held while the battle menu is open, or null when there is none.
		/// Reopening the menu reuses it instead of registering a second one.
		/// </summary>
		private CanNotTouchCardVfx _canNotTouchCardVfx;

		public bool IsBattleMenuOpen
		{
			get
			{
				return this._isBattleMenuOpen;
			}
		}

		public DialogBase BattleMenu
		{
			get
			{
				return this._battleMenu;
			}
		}

		public bool IsRetireMenuOpen
		{
			get
			{
				return this._isRetireMenuOpen;
			}
		}

		public DialogBase RetireMenu
		{
			get
			{
				return this._retireDialog;
			}
		}

		public bool IsSettingMenuOpen
		{
			get
			{
				return this._isSettingMenuOpen;
			}
		}

		public DialogBase SettingMenu
		{
			get
			{
				return this._settingDialog;
			}
		}

		public void Start()
		{
			this._battleMgr = BattleMgrBase.GetIns();
			this._battlePlayerView = this._battleMgr.BattlePlayer.PlayerBattleView;
		}

		public void OnPressTurnEnd()
		{
			// While a touch processor is active, the press does not end the turn; it only pauses
			// and at once resumes the battle manager.
			if (this._battleMgr.TouchControl.HasTouchProcessor)
			{
				this._battleMgr.Pause();
				this._battleMgr.Resume();
			}
			else
			{
				// The confirm dialog is skipped when the view allows an immediate turn end or when
				// the CONFIRM_TURN_END preference is off.
				bool @bool = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_TURN_END);
				if (this._battlePlayerView.CanPlayerEndTurnImmediately || !@bool)
				{
					this.TurnEndConfirm();
				}
				else
				{
					this._battlePlayerView.ShowTurnEndDialoge(base.gameObject);
				}
			}
		}

		private void TurnEndConfirm()
		{
			// Hands the effect returned by PlayerTurnEnd(false) to the sequential queue of the
			// VfxMgr.
			this._battleMgr.VfxMgr.RegisterSequentialVfx<VfxBase>(this._battleMgr.OperateMgr.PlayerTurnEnd(false));
		}

		public void OnPressKeyBtn(BattleCardBase card, GameObject labelObject)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// The dialog is kept so that HideKeyWordDialog can close it.
			this._keyWordDialog = this._battlePlayerView.CreateKeyPanel(card, labelObject.GetComponent<UILabel>(), CardMaster.BatttleCardMasterUseType);
			this.InitializeKeywordDialog(this._keyWordDialog);
		}

		public void InitializeKeywordDialog(DialogBase dialog)
		{
			// A null dialog gets no touch block. Each other dialog gets its own
			// CanNotTouchCardVfx, which its OnClose handler captures and ends.
			if (dialog != null)
			{
				CanNotTouchCardVfx canNotTouchVfx = new CanNotTouchCardVfx();
				VfxMgr vfxMgr = BattleMgrBase.GetIns().VfxMgr;
				vfxMgr.RegisterImmediateVfx<CanNotTouchCardVfx>(canNotTouchVfx);
				dialog.OnClose += delegate
				{
					canNotTouchVfx.End();
				};
			}
		}

		public void OnPressBuffBtn()
		{
			this._battlePlayerView.ShowKeyPanel(2);
		}

		public void KeyPanelCancel()
		{
			this._battlePlayerView.HideKeyPanel();
		}

		public void OnPressMenuBtn()
		{
			// Ignored while a menu is open, after the battle ends, or once retire is confirmed.
			if (!this._battlePlayerView.IsMenuOpen && !this._battleMgr.IsBattleEnd && !this.IsRetire)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				this.ShowBattleMenu();
			}
		}

		public void ShowBattleMenu()
		{
			this._battleMgr.Pause();
			this._battleMgr.Resume();
			if (this._canNotTouchCardVfx == null)
			{
				this._canNotTouchCardVfx = new CanNotTouchCardVfx();
				VfxMgr vfxMgr = BattleMgrBase.GetIns().VfxMgr;
				vfxMgr.RegisterImmediateVfx<CanNotTouchCardVfx>(this._canNotTouchCardVfx);
			}
			this._battlePlayerView.IsMenuOpen = true;
			this._battlePlayerView.RearrangeHand();
			DialogBase dialogBase = this._battlePlayerView.CreateBattleMenu();
			// Points the dialog's returns at this object with "Setting" and "Retire", the names of
			// the methods below.
			dialogBase.SetReturnMsg(base.gameObject, "Setting", "Retire", string.Empty, string.Empty);
			// On close, this drops the touch block. It resets touchability unless
			// IsMenuCloseEscape was set, and clears that flag for the next close. It shows the
			// turn-end button only on the player's turn, once the turn-start effect has finished.
			dialogBase.OnClose += delegate
			{
				this._battlePlayerView.IsMenuOpen = false;
				if (this._canNotTouchCardVfx != null)
				{
					this._canNotTouchCardVfx.End();
					this._canNotTouchCardVfx = null;
				}
				if (!this._battlePlayerView.IsMenuCloseEscape)
				{
					this._battlePlayerView.ResetTouchable();
				}
				this._battlePlayerView.IsMenuCloseEscape = false;
				this._battlePlayerView.RearrangeHand();
				if (this._battleMgr.BattlePlayer.IsSelfTurn && !this._battleMgr.BattlePlayer.IsTurnStartEffectNotFinished)
				{
					this._battlePlayerView.ForceShowTurnEndButton();
				}
			};
			if (!this._isBattleMenuOptionsButtonPressable)
			{
				dialogBase.SetButtonDisable(true, false, false, false);
			}
			// Instantiates the BattleMenu prefab under this object and attaches it to the dialog.
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/UI/Menu/BattleMenu"));
			gameObject.transform.parent = base.transform;
			dialogBase.SetObj(gameObject);
			gameObject.GetComponent<BattleMenuMgr>().DisplayBattleMenu();
			this._battleMenu = dialogBase;
		}

		public void HideBattleMenu(bool isWithoutSE = false)
		{
			if (this._battleMenu != null)
			{
				// HideAllMenu passes isWithoutSE so the menu can close without the cancel sound.
				if (!isWithoutSE)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
				}
				this._battleMenu.Close();
				this._battleMenu = null;
			}
		}

		public void Retire()
		{
			// Refused while the retire or setting dialog is open, so at most one of the two exists
			// at a time.
			if (!this._isRetireMenuOpen && !this._isSettingMenuOpen)
			{
				this._isRetireMenuOpen = true;
				DialogBase dialogBase = this._battlePlayerView.ShowRetireConfirmPanel();
				dialogBase.OnClose += delegate
				{
					if (!this._battleMgr.IsBattleEnd && !this.IsRetire)
					{
						this.ShowBattleMenu();
					}
					this._isRetireMenuOpen = false;
				};
				dialogBase.SetReturnMsg(base.gameObject, "RetireConfirm", string.Empty, string.Empty, string.Empty);
				this._retireDialog = dialogBase;
			}
		}

		public void HideRetireMenu()
		{
			if (this._retireDialog != null)
			{
				this._retireDialog.Close();
				this._retireDialog = null;
			}
		}

		public void RetireConfirm()
		{
			// Retire counts only while both classes are alive. In a watched battle the flag is
			// set, but the menu button stays and PlayRetire is not called.
			if (!BattleMgrBase.GetIns().BattlePlayer.Class.IsDead && !BattleMgrBase.GetIns().BattleEnemy.Class.IsDead)
			{
				this.IsRetire = true;
				if (!GameMgr.GetIns().IsWatchBattle)
				{
					BattleMgrBase.GetIns().MenuButtonObject.SetActive(false);
					BattleMgrBase.GetIns().PlayRetire();
				}
			}
		}

		public void Recording()
		{
		}

		public void Setting()
		{
			if (!this._isRetireMenuOpen && !this._isSettingMenuOpen)
			{
				this._isSettingMenuOpen = true;
				DialogBase dialogBase = this._battlePlayerView.CreateBattleSetting();
				dialogBase.OnClose += delegate
				{
					if (!this._battleMgr.IsBattleEnd && !this.IsRetire)
					{
						this.ShowBattleMenu();
					}
					this._isSettingMenuOpen = false;
				};
				dialogBase.SetReturnMsg(base.gameObject, string.Empty, string.Empty, string.Empty, string.Empty);
				this._settingDialog = dialogBase;
			}
		}

		public void HideSettingMenu()
		{
			if (this._settingDialog != null)
			{
				this._settingDialog.Close();
				this._settingDialog = null;
			}
		}

		public void HideKeyWordDialog()
		{
			if (this._keyWordDialog != null)
			{
				this._keyWordDialog.Close();
			}
		}

		public void HideAllMenu(bool isWithoutSE = false)
		{
			// Closing the retire or setting dialog here runs its OnClose handler, which can reopen
			// the battle menu after it was just hidden, unless the battle ended or retire was
			// confirmed.
			this.HideBattleMenu(isWithoutSE);
			this.HideRetireMenu();
			this.HideSettingMenu();
			this.HideKeyWordDialog();
		}

		public void OnPressMulliganSubmit()
		{
			this._battleMgr.MulliganSubmit();
		}
	}
}
