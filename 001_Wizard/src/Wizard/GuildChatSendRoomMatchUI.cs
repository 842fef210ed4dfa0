/*
 * Creates a room match from guild chat. The button first checks maintenance codes, then restores
 * the last rule (and the format, for normal rooms) from preferences and opens the room rule
 * dialog. When the player decides, a room is created in owner mode with guild chat posting
 * enabled. The stored callback fires only if creation succeeds.
 */
using System.Collections;
using Cute;
using UnityEngine;

namespace Wizard
{
	public class GuildChatSendRoomMatchUI : MonoBehaviour
	{
		[SerializeField] private UIButton _buttonRoomMatch;

		private System.Action _eventOnCreateRoom;
		
		public void SetEventOnRoomMatchSettingDecide(System.Action callback)
		{
			_eventOnCreateRoom = callback;
			_buttonRoomMatch.onClick.Clear();
			_buttonRoomMatch.onClick.Add(new EventDelegate(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				// Blocked when all rooms are under maintenance, or when both normal-battle and
				// two-pick rooms are. For example, two-pick maintenance alone passes, and
				// IsTwoPickFirstSelect then returns false.
				if(Data.MyPage.data.maintenance_code_list.Contains( NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE ) ||
				   ( Data.MyPage.data.maintenance_code_list.Contains( NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE ) &&
				     Data.MyPage.data.maintenance_code_list.Contains( NetworkDefine.MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE ) ) )
				{
					ErrorDialog.Dialog.Create(2030);
					return;
				}
				
				RoomMatch.RoomRuleSetting setting = new RoomMatch.RoomRuleSetting();
				// For two-pick only the rule is read from preferences; Format is not set here.
				bool isTwoPick = IsTwoPickFirstSelect();
				if( isTwoPick ){
					setting.Rule = RoomMatch.RoomRuleSelectDialog.GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK,RoomMatch.RoomConnectController.eRule.TwoPick);
				}else{
					setting.Format	= (Wizard.Format)PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.ROOM_MATCH_FORMAT );
					setting.Rule	= RoomMatch.RoomRuleSelectDialog.GetLastRule( PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE, RoomMatch.RoomConnectController.eRule.Normal );
				}
				RoomMatch.RoomRuleSelectDialog dialog;
				RoomMatch.RoomRuleSelectDialog.Create( setting, out dialog , isTwoPick,true);
				// Assigned after the dialog is created; it builds the owner-mode parameters from
				// the setting's values when it runs.
				setting.OnDecide = ()=>
				{
					var roomParam = new RoomMatch.RoomConnectController.InitializeParameter( RoomMatch.RoomConnectController.eMODE.OWNER, setting.Rule, string.Empty, setting.Format );
					roomParam.IsPermitFriendWatch = setting.EnableFriendWatch;
					roomParam.IsPermitGuildWatch = setting.EnableGuildWatch;
					roomParam.IsGuildChatPost = true;
					// The coroutine runs on UIManager, so it keeps running if this component's
					// GameObject is disabled or destroyed.
					UIManager.GetInstance().StartCoroutine( CreateRoom( roomParam ) );
				};
			}));												
		}
		
		private IEnumerator CreateRoom( RoomMatch.RoomConnectController.InitializeParameter param ){
			UIManager.GetInstance().createInSceneCenterLoading(true, false, true, null);
			var controller = new RoomMatch.RoomConnectController( param );
			// Waits for the controller's Create coroutine to finish before checking the result.
			yield return UIManager.GetInstance().StartCoroutine( controller.Create() );
			if( controller.Result == RoomMatch.RoomConnectController.eRESULT.SUCCESS )
			{
				_eventOnCreateRoom.Call();
			}
			// The loading indicator closes whether creation succeeded or not.
			UIManager.GetInstance().closeInSceneCenterLoading(true);
		}
		
		/// <summary>
		/// Normal-room maintenance forces two-pick and two-pick maintenance forces normal.
		/// Otherwise a saved base rule of 1 selects two-pick; for example, no maintenance and a
		/// saved value of 0 returns false.
		/// </summary>
		private bool IsTwoPickFirstSelect()
		{
			// 通常ルームがメンテ中なら
			if(Data.MyPage.data.maintenance_code_list.Contains( NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE ) )
			{
				return true;
			}
			if(Data.MyPage.data.maintenance_code_list.Contains( NetworkDefine.MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE ) )
			{
				return false;
			}
			return PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_BASE_RULE) == 1;
		}
	}
}
