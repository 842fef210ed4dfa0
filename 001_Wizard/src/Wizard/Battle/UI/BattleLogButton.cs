/*
 * Wires a button that opens the battle log window. Before the log is shown, any card selection the
 * local player has in progress is cancelled, except while watching a battle. The other methods let
 * callers enable, disable, show or hide the button.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogButton : MonoBehaviour
	{
		[SerializeField]
		private UIButton _button;

		private void Start()
		{
			this._button.onClick.Add(new EventDelegate(delegate()
			{
				this.CancelUserSelect();
				BattleLogManager.GetInstance().ShowLog(BattleLogWindow.BattleLogType.Battle, true);
			}));
			UIManager.GetInstance().AttachAtlas(base.gameObject, true);
		}

		/// <summary>
		/// Each guard returns early, so cancellation happens only when a manager and a player exist
		/// and a selection is active.
		/// </summary>
		private void CancelUserSelect()
		{
			if (GameMgr.GetIns().IsWatchBattle)
			{
				return;
			}
			BattleMgrBase battleMgrBase = BattleMgrBase.GetIns();
			if (battleMgrBase == null)
			{
				return;
			}
			BattlePlayer battlePlayer = battleMgrBase.BattlePlayer;
			if (battlePlayer == null)
			{
				return;
			}
			if (!battlePlayer.PlayerBattleView.IsSelecting)
			{
				return;
			}
			battleMgrBase.TouchControl.SelectCancelActCard();
		}

		public void EnableButton()
		{
			this._button.isEnabled = true;
		}

		public void DisableButton()
		{
			this._button.isEnabled = false;
		}

		public void SetActive(bool isActive)
		{
			this._button.gameObject.SetActive(isActive);
		}
	}
}
