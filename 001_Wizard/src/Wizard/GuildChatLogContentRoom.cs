/*
 * Renders a guild chat entry that shares a match room: when the message carries room data it fills
 * in rule labels and join buttons, and otherwise it shows only a closed-room notice. SetData
 * passes the room data to SetRoomDisplay, which caches it for the button handlers. GetSize reports
 * a fixed width and a rule-dependent height, so the owning layout can size its frame. The buttons
 * are wired in OnInit, and each click starts a connection coroutine that switches to the room
 * scene on success.
 */
using static Wizard.Data;
using UnityEngine;
using Wizard.RoomMatch;

namespace Wizard
{
	/*--------------------------------------------------------------
	 * Class宣言
	--------------------------------------------------------------*/
	public class GuildChatLogContentRoom : GuildChatLogContentBase
	{
		#region Const
		private const int WIDTH_ROOM_CONTENT = 514;
		/// <summary>
		/// HEIGHT_S applies only to two-pick rooms that do not allow watching, and every other room
		/// uses HEIGHT_L. The same height also sets how far down the button grid is placed.
		/// </summary>
		private const int HEIGHT_S = 128;
		private const int HEIGHT_L = 165;
		#endregion

		/*--------------------------------------------------------------
		 * Inspector attributes
		--------------------------------------------------------------*/
		[SerializeField]
		private GameObject _rootRoomUI;
		[SerializeField]
		private UIGrid _gridBtnRoot;
		[SerializeField]
		private UIButton _btnJoinRoomVisitor;
		[SerializeField]
		private UIButton _btnJoinRoomWatcher;
		[SerializeField]
		private UIGrid _gridRuluInfo;
		[SerializeField]
		private UILabel _labelBaseRule;
		[SerializeField]
		private UILabel _labelWinType;
		[SerializeField]
		private UILabel _labelBattleFormat;
		[SerializeField]
		private GuildChatLogPartsNotice _noticeUI;

		/*--------------------------------------------------------------
		 * Variable
		--------------------------------------------------------------*/
		private Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.RoomMatchData _roomData;


		/*--------------------------------------------------------------
		 * Override
		--------------------------------------------------------------*/
		public override void SetData(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			SetRoomDisplay(messageInfo.RoomData);
		}

		public override Vector2 GetSize(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			// A missing room is sized as the end notice, which matches what SetRoomDisplay shows
			// when roomData is null.
			return messageInfo.RoomData != null
						? new Vector2(WIDTH_ROOM_CONTENT, GetHeightContent(messageInfo.RoomData))
						: _noticeUI.GetSize(GetNoticeText(isEnd: true), isEnd: true);
		}


		/*--------------------------------------------------------------
		 * Protected
		--------------------------------------------------------------*/
		protected override void OnInit()
		{
			if (_btnJoinRoomVisitor != null) {
				// Clearing first stops a repeated OnInit from adding a second handler to the same
				// button.
				_btnJoinRoomVisitor.onClick.Clear();
				_btnJoinRoomVisitor.onClick.Add(new EventDelegate(() =>
				{
					OnClickBtnJoinRoomVisitor();
				}));
			}

			if (_btnJoinRoomWatcher != null) {
				_btnJoinRoomWatcher.onClick.Clear();
				_btnJoinRoomWatcher.onClick.Add(new EventDelegate(() =>
				{
					OnClickBtnJoinRoomWatcher();
				}));
			}
		}

		/*--------------------------------------------------------------
		 * Private method
		--------------------------------------------------------------*/
		private float GetHeightContent(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.RoomMatchData roomData)
		{
			// Two-pick rooms hide the win type row, so they get the short height unless the
			// watcher button needs the space. Example: two-pick with watching off gives 128, while
			// two-pick with watching on, or any other rule, gives 165.
			var height = (roomData.IsWatchEnabled || !RoomConnectController.IsTwoPickRule(roomData.Rule)) ? HEIGHT_L : HEIGHT_S;
			return height;
		}

		private void SetRoomDisplay(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo.RoomMatchData roomData)
		{
			// The notice is shown in both cases: a null room gets the end text, and a live room
			// gets the other text alongside the room details.
			bool deleted = (roomData == null);
			_noticeUI.gameObject.SetActive(true);
			_noticeUI.SetText(GetNoticeText(deleted), deleted);

			// If there is no room UI root, only the notice is set and _roomData keeps its previous
			// value.
			if (_rootRoomUI == null) {
				return;
			}

			_rootRoomUI.SetActive(!deleted);

			if (!deleted) {
				_roomData = roomData;
				SetRoomInfoView();
			}
		}

		private string GetNoticeText(bool isEnd)
		{
			return isEnd ? Data.SystemText.Get("Guild_Chat_0017") : Data.SystemText.Get("Guild_Chat_0030");
		}

		private void SetRoomInfoView()
		{
			// Two-pick rooms show a battle type string and hide the whole win type row through the
			// label's parent. Other rooms show the win type and the deck format name.
			if (RoomConnectController.IsTwoPickRule(_roomData.Rule)) {
				_labelBaseRule.text = Data.SystemText.Get("RoomBattle_0057");
				_labelWinType.transform.parent.gameObject.SetActive(false);
				_labelBattleFormat.text = RoomRuleSetting.GetBattleTypeString(_roomData.Rule);
			} else {
				_labelBaseRule.text = Data.SystemText.Get("RoomBattle_0056");
				_labelWinType.transform.parent.gameObject.SetActive(true);
				_labelWinType.text = RoomRuleSetting.GetWinTypeString(_roomData.Rule);
				_labelBattleFormat.text = FormatBehaviorManager.GetFormatName(_roomData.DeckFormat);
			}

			var position = _gridBtnRoot.transform.localPosition;
			// The buttons sit just below the content, e.g. at y = -165 for a normal rule room, so
			// they follow the height that GetSize reports.
			position.y = GetHeightContent(_roomData) * -1f;
			_gridBtnRoot.transform.localPosition = position;

			_btnJoinRoomWatcher.gameObject.SetActive(_roomData.IsWatchEnabled);

			// Repositioning runs after the watcher button and the win type row are toggled, so the
			// grids lay out only the visible children.
			_gridBtnRoot.Reposition();
			_gridRuluInfo.Reposition();
		}

		/*--------------------------------------------------------------
		 * Button Event
		--------------------------------------------------------------*/
		private void OnClickBtnJoinRoomVisitor()
		{
			var param = new RoomConnectController.InitializeParameter(RoomConnectController.eMODE.VISITOR, RoomConnectController.eRule.None, _roomData.RoomId, Format.Max);
			// The coroutine runs on the UIManager rather than on this component, so disabling or
			// reusing this chat entry during the connection does not stop it.
			UIManager.GetInstance().StartCoroutine(JoinRoom(param));
		}

		private void OnClickBtnJoinRoomWatcher()
		{
			var param = new RoomConnectController.InitializeParameter(RoomConnectController.eMODE.WATCHER, RoomConnectController.eRule.None, _roomData.RoomId, Format.Max);
			UIManager.GetInstance().StartCoroutine(JoinRoom(param));
		}

		private System.Collections.IEnumerator JoinRoom(RoomConnectController.InitializeParameter param)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			UIManager.GetInstance().createInSceneCenterLoading(true, false, true);
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMBATTLE;

			var roomConnect = new RoomConnectController(param);
			yield return UIManager.GetInstance().StartCoroutine(roomConnect.Create());
			// Only a successful connection hides the footer invite icon and changes to the room
			// scene. The loading overlay opened above is closed after the attempt, whatever the
			// result.
			if (roomConnect.Result == RoomConnectController.eRESULT.SUCCESS) {
				UIManager.GetInstance()._Footer.InviteIconDisp(false);
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room, null);
			}
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		}
	}
}
