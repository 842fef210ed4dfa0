/*
 * Builds the room-match screen by adding one room prefab, chosen from the connect controller's
 * rule, under this object and passing lifecycle calls on to it. Awake picks and adds the prefab
 * and calls InitializeRoot; onFirstStart then calls Initialize, and onClose calls onClose and
 * destroys the RoomBase component. If no connect controller exists, Awake only shows an error
 * dialog that leads to MyPage, and _childRoom stays null. It also serves the two invite prefabs to
 * the player slots.
 */
using Cute;
using UnityEngine;
using static Cute.NetworkTask;

using static Wizard.Data;
using Wizard.RoomMatch;
using static Cute.Toolbox;
using Wizard.ErrorDialog;

namespace Wizard.RoomMatch {
	/// <summary>
	/// ルーム画面のルートクラス.
	/// </summary>
	public class RoomRoot : UIBase {

		[SerializeField]
		UnityEngine.GameObject _roomSingleDeckPrefab;
		[SerializeField]
		UnityEngine.GameObject _roomTwoPickPrefab;
		[SerializeField]
		UnityEngine.GameObject _roomTwoPickDraftPrefab;
		[SerializeField]
		UnityEngine.GameObject _roomMultiDeckPrefab;
		[SerializeField]
		UnityEngine.GameObject _roomTournamentPrefab;
		[SerializeField]
		UnityEngine.GameObject _guildInvitePrefab;
		[SerializeField]
		UnityEngine.GameObject _guildAndFriendInvitePrefab;

		public UnityEngine.GameObject GuildInvitePrefab { get { return _guildInvitePrefab;} }

		public UnityEngine.GameObject GuildAndFriendInvitePrefab { get { return _guildAndFriendInvitePrefab;} }

		//==変数==========

		private RoomBase _childRoom;

		//================

		//==Unity Events===============

		/// <summary>
		/// 起動時の処理
		/// </summary>
		void Awake() {
			//コネクトコントローラがない時はエラーダイアログ表示して
			//ゲームに戻る
			if (RoomBase.ConnectController == null) {
				// Returning here leaves _childRoom null, which onFirstStart and onClose both check
				// for.
				DialogBase dialog = Wizard.ErrorDialog.Dialog.Create ("1764");
				dialog.SetButtonText (Data.SystemText.Get("System_0010"),null,null);
				dialog.onPushButton1 = () => {
					UIManager.GetInstance ().ChangeViewScene (UIManager.ViewScene.MyPage);
				};
				return;
			}

			GameObject obj = null;

			//ルールで分岐
			if ( RoomBase.ConnectController.IsMultiDeckRule ) {
				// Among multi-deck rules, conventions get the tournament room and all others get
				// the multi-deck room.
				if (RoomBase.ConnectController.IsConvention) {
					obj = NGUITools.AddChild (gameObject,_roomTournamentPrefab);
				} else {
					obj = NGUITools.AddChild (gameObject, _roomMultiDeckPrefab);
				}
			}
			else {
				switch (RoomBase.ConnectController.Rule) {
				case RoomConnectController.eRule.Normal:
					obj = NGUITools.AddChild(gameObject,_roomSingleDeckPrefab);
					break;
				case RoomConnectController.eRule.TwoPick:
				// Both two-pick variants share the same room prefab.
				case RoomConnectController.eRule.TwoPickQube:
					obj = NGUITools.AddChild(gameObject,_roomTwoPickPrefab);
					break;
				case RoomConnectController.eRule.TwoPickBackDraft:
					obj = NGUITools.AddChild(gameObject,_roomTwoPickDraftPrefab);
					break;
				}
			}

			_childRoom = obj.GetComponent<RoomBase>();
			// Gives the room a link back to this root before onFirstStart calls Initialize.
			_childRoom.InitializeRoot(this);
		}

		/// <summary>
		/// 初回起動時の処理
		/// </summary>
		public override void onFirstStart() {

			// k_フッターメニュー表示
			IsShowFooterMenu = true;

			base.onFirstStart ();

			// Null when Awake returned early because no connect controller existed.
			if (_childRoom != null) {
				_childRoom.Initialize();

			}
		}


		//=============================
		//==UIBase Functions============

		/// <summary>
		/// On open.
		/// </summary>
		protected override void onOpen() {
			base.onOpen();
		}

		/// <summary>
		/// On close.
		/// </summary>
		protected override void onClose(){
			base.onClose();
			if(_childRoom != null) {
				_childRoom.onClose();
				Destroy(_childRoom);
			}
		}
		//=============================
		//==Methods====================

		/// <summary>
		/// 遷移の確認ダイアログを表示する.
		/// </summary>
		/// <param name="nextScene">Next scene.</param>
		public void CreateChangeSceneDialog(UIManager.ViewScene nextScene,UIManager.ChangeViewSceneParam param = null,System.Action moveCallBack = null) {
			// Relies on Awake having created the child room; there is no null check here.
			_childRoom.CreateChangeSceneDialog(nextScene,param,moveCallBack);
		}

		//=============================
	}
}
