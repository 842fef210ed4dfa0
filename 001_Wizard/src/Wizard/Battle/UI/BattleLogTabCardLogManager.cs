/*
 * Switches a card log view between the player and enemy sides. SetUp resets the selection to the
 * player side, fills the labels and empty-log texts, rebinds both toggle buttons and finds the
 * BattleLogTabCardLog on each panel. Show and ChangePlayer then show the chosen side's tab and
 * hide the other panel. _isPlayer is the shared selection state, and SetUp must run before Show or
 * a click because it stores the log window and the tab references.
 */
using UnityEngine;
using UnityEngine.UI;
using static Wizard.Data;
using Wizard;

namespace Wizard.Battle.UI
{
	public class BattleLogTabCardLogManager : MonoBehaviour
	{
		[SerializeField]
		private UIButton _playerButton;
		[SerializeField]
		private UIButton _enemyButton;
		[SerializeField]
		private UIPanel _playerPanel;
		[SerializeField]
		private UIPanel _enemyPanel;
		[SerializeField]
		private UILabel _playerLabel;
		[SerializeField]
		private UILabel _enemyLabel;
		[SerializeField]
		public UILabel EmptyLogPlayer;
		[SerializeField]
		public UILabel EmptyLogEnemy;

		private UISprite _playerSprite;
		private UISprite _enemySprite;

		private BattleLogTabCardLog _cardLogPlayer;
		private BattleLogTabCardLog _cardLogEnemy;

		private BattleLogWindow _logWindow;

		/// <summary>
		/// True while the player side is selected; each click handler returns early when its side
		/// is already selected.
		/// </summary>
		private bool _isPlayer = true;

		public void SetUp(BattleLogWindow logWindow, BattleLogWindow.BattleLogType type)
		{
			_isPlayer = true;
			_logWindow = logWindow;
			var gameMgr = GameMgr.GetIns();
			// Watching a battle that is not a replay picks one label pair; a normal battle or a
			// replay picks the other.
			_playerLabel.text =
				(!gameMgr.IsWatchBattle || gameMgr.IsReplayBattle) ? Data.SystemText.Get("BattleLog_0140") : Data.SystemText.Get("RoomBattle_0031");
			_enemyLabel.text =
				(!gameMgr.IsWatchBattle || gameMgr.IsReplayBattle) ? Data.SystemText.Get("BattleLog_0137") : Data.SystemText.Get("RoomBattle_0032");
			var emptyLogText = string.Empty;
			// Only Destruction and PlayCardLog pick a text; any other type leaves emptyLogText as
			// string.Empty for both labels.
			switch (type) {
				case BattleLogWindow.BattleLogType.Destruction:
					emptyLogText = Data.SystemText.Get("BattleLog_0143");
					break;
				case BattleLogWindow.BattleLogType.PlayCardLog:
					emptyLogText = Data.SystemText.Get("Battle_0499");
					break;
			}

			EmptyLogPlayer.text = emptyLogText;
			EmptyLogPlayer.gameObject.SetActive(true);

			EmptyLogEnemy.text = emptyLogText;
			EmptyLogEnemy.gameObject.SetActive(true);

			this._playerSprite = this._playerButton.GetComponent<UISprite>();
			// Clearing first keeps repeated SetUp calls from stacking click handlers on the same
			// button.
			this._playerButton.onClick.Clear();
			this._playerButton.onClick.Add(new EventDelegate(delegate()
			{
				if (this._isPlayer) return;
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
				this.ChangePlayer(true);
			}));

			this._enemySprite = this._enemyButton.GetComponent<UISprite> ();
			this._enemyButton.onClick.Clear ();
			this._enemyButton.onClick.Add (new EventDelegate (delegate() {
				if (!this._isPlayer) return;
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
				this.ChangePlayer (false);
			}));

			// The selected button shows its pressed sprite and the other its disabled sprite;
			// normalSprite is set to the same name so that look persists when the button returns
			// to its normal state.
			this._playerSprite.spriteName = this._playerButton.pressedSprite;
			this._playerButton.normalSprite = this._playerSprite.spriteName;
			this._enemySprite.spriteName = this._enemyButton.disabledSprite;
			this._enemyButton.normalSprite = this._enemySprite.spriteName;

			_cardLogPlayer = _playerPanel.gameObject.GetComponent<BattleLogTabCardLog>();
			_cardLogEnemy = _enemyPanel.gameObject.GetComponent<BattleLogTabCardLog>();
		}

		public void Show()
		{
			_logWindow.SetSwipeEvent();
			if (_isPlayer) {
				_cardLogPlayer.Show();
			} else {
				_cardLogEnemy.Show();
			}
			SetActiveLogPlayer(_isPlayer);
		}

		private void ChangePlayer(bool isPlayer)
		{
			// Choosing the side that is already selected does nothing, so the sprites and tab are
			// not shown again.
			if (isPlayer == _isPlayer) {
				return;
			}
			_isPlayer = isPlayer;
			var logManager = BattleLogManager.GetInstance();
			// A log item that is currently clicked gets OnUnClickLog before the side changes.
			if (logManager._clickLogItem != null) {
				logManager._clickLogItem.OnUnClickLog();
			}

			if (isPlayer) {
				this._playerSprite.spriteName = this._playerButton.pressedSprite;
				this._playerButton.normalSprite = this._playerSprite.spriteName;
				this._enemySprite.spriteName = this._enemyButton.disabledSprite;
				this._enemyButton.normalSprite = this._enemySprite.spriteName;

				_cardLogPlayer.Show();
			} else {
				this._enemySprite.spriteName = this._enemyButton.pressedSprite;
				this._enemyButton.normalSprite = this._enemySprite.spriteName;
				this._playerSprite.spriteName = this._playerButton.disabledSprite;
				this._playerButton.normalSprite = this._playerSprite.spriteName;

				_cardLogEnemy.Show();
			}
			SetActiveLogPlayer(isPlayer);
		}

		private void SetActiveLogPlayer(bool isPlayer)
		{
			// The hidden panel gets both zero alpha and a disabled state, so only the selected
			// side draws.
			if (isPlayer) {
				this._playerPanel.alpha = 1.0f;
				this._playerPanel.enabled = true;
				this._enemyPanel.alpha = 0.0f;
				this._enemyPanel.enabled = false;
			} else {
				this._playerPanel.alpha = 0.0f;
				this._playerPanel.enabled = false;
				this._enemyPanel.alpha = 1.0f;
				this._enemyPanel.enabled = true;
			}
		}
	}
}
