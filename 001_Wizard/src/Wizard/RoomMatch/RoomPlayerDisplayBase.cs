using Cute;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Cute.NetworkTask;

using static Wizard.Data;
using Wizard.ErrorDialog;
using static Cute.ResourcesManager;

namespace Wizard.RoomMatch {
	using static Cute.Toolbox;

	/// <summary>
	/// RoomPlayerDisplayの基底クラス
	/// </summary>
	public class RoomPlayerDisplayBase : MonoBehaviour {

		#region [SerializeField] Values

		//==SerializeField=============
		[SerializeField]
		private UILabel _playerName;
		[SerializeField]
		private bool _isEnemy;
		[SerializeField]
		private UISprite _friendMark;
		[SerializeField]
		private UISprite _sameGuildIcon;
		[SerializeField]
		private UITexture _emblem;
		[SerializeField]
		private UITexture _degree;
		[SerializeField]
		private UITexture _rank;
		[SerializeField]
        private UITexture _country;
		[SerializeField]
		private GameObject _aliveObject;
		[SerializeField]
		private UILabel _emoteMessage;
		[SerializeField]
		private UIButton _emoteButton;
		[SerializeField]
		private UIButton _enemyKickButton;
		[SerializeField]
		private UIButton _friendInviteButton;
		[SerializeField]
		private UIButton _friendAddButton;
		[SerializeField]
		private UILabel _ownerOrGuestLabel;
		[SerializeField]
		private UILabel _winCount;
		[SerializeField]
		protected UILabel _readyLabel;
		[SerializeField]
		private GameObject _readyLine;
		[SerializeField]
		private UIButton _friendInviteCancelButton;
		[SerializeField]
		private UIButton _stageButton;
		[SerializeField]
		private UIButton _stageButton2;
		[SerializeField]
		private GameObject _inviteGreyRoot;
		private UIWidget[] _inviteGreyList;
		private Color[] _inviteGreyOriginalColor;
		[SerializeField]
		private UIButton _inviteGuildAndFriendButton;

		#endregion

		#region [Private Values]

		/// <summary>
		/// Multiplier applied to the RGB channels of each widget under the invite grey root while
		/// an invite is pending; 0.33 turns a white widget (1,1,1) into roughly (0.33,0.33,0.33).
		/// </summary>
		private const float GLAY_SCALE = 0.33f;

		#endregion

		//==Variables==================

		protected RoomBase parent;

		//=============================

		public bool IsEnemy { get { return _isEnemy; } }
		public bool IsLoading { get; private set; }

		public bool KickButtonEnable {
			set {
				if (_enemyKickButton != null) {
					UIManager.SetObjectToGrey(_enemyKickButton.gameObject, !value);
				}
			}
		}

		//==Methods====================

		/// <summary>
		/// k_gameObject (enemyKickButton)を非アクティブにする
		/// </summary>
		public void HideKickButton() {
			if (_enemyKickButton != null)
			{
				_enemyKickButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		///  KickButtonGameObjectActive()を現在の状態から再度設定する
		/// </summary>
		/// ([]キーの処理でルーム情報が更新された時、強制的にキックボタンが非アクティブになる伴い、再表示させる
		public void RefreshKickButtonGameObjectActive() {
			if (_enemyKickButton == null || RoomBase.ConnectController == null) {
				return;
			}
			_enemyKickButton.gameObject.SetActive (RoomBase.ConnectController.Mode == RoomConnectController.eMODE.OWNER );
		}

		/// <summary>
		/// プレイヤー情報を設定し、表示を更新する
		/// </summary>
		/// <param name="player"></param>
		public virtual void SetPlayerData(Player player) {
			_playerName.text = player.Name;
			if (_isEnemy) {
				// Enemy names are replaced with the hidden form; the plain name set just above
				// only remains for the non-enemy display.
				_playerName.text = VideoHostingUtil.GetUserNameHidden(player.Name);
				_friendMark.gameObject.SetActive(player.IsFriend);
				if(_sameGuildIcon != null) {
					_sameGuildIcon.gameObject.SetActive(player.IsSameGuildMember);
				}

				if(_inviteGuildAndFriendButton != null) {
					// When the guild invite is offered, the separate friend-request button is
					// hidden and both actions go through the combined dialog instead.
					bool isEnableGuildInvite = RoomBase.ConnectController.IsEnableGuildInviteButton && !player.IsJoinGuild;
					if(isEnableGuildInvite) {
						_friendAddButton.gameObject.SetActive(false);
						_inviteGuildAndFriendButton.gameObject.SetActive(true);
					}
					else {
						_friendAddButton.gameObject.SetActive(!player.IsFriend);
						_inviteGuildAndFriendButton.gameObject.SetActive(false);
					}

					// 全部消しておかないと表示がいつまでも更新されないまま残る
					_inviteGuildAndFriendButton.onClick.Clear();
					// The lambda captures this player, which is why the handler list is cleared
					// first; otherwise clicks would fire once for every player ever set here.
					_inviteGuildAndFriendButton.onClick.Add(new EventDelegate(() => {
						OnClickGuildAndFriendInvite(player);
					}));
				}
			}
			// IsLoading stays true until the coroutine has assigned the textures, so callers can
			// wait on it before showing the panel.
			IsLoading = true;
			StartCoroutine(SetPlayerDataWithLoad(player));
			SetInviteListToGrey(false);
			if (_friendInviteCancelButton != null) {
				_friendInviteCancelButton.gameObject.SetActive(false);
			}
			// Re-applies kick button visibility from the current mode, since the caller may have
			// deactivated it while refreshing room info.
			RefreshKickButtonGameObjectActive();
		}

		/// <summary>
		/// プレイヤー情報を設定し、表示を更新する（読み込み終了後に表示を反映する為、コルーチンに移行）
		/// </summary>
		/// <param name="player"></param>
		private IEnumerator SetPlayerDataWithLoad(Player player) {
			// Load paths use zero-padded ids (emblem 6 digits, degree 4, rank 2; e.g. emblem 42
			// becomes "000042"), while the file names below use unpadded emblem and degree ids and
			// the same padded rank.
			string emblemPath = player.Emblem.ToString("000000");
			string degreePath = player.Degree.ToString("0000");
            string countryPath = player.Country;
			string rankPath = player.Rank.ToString("00");
			
			List<string> pathList = new List<string>() {
											ResourcesManager.GetAssetTypePath (emblemPath, AssetLoadPathType.Emblem_M),
											ResourcesManager.GetAssetTypePath (degreePath, AssetLoadPathType.Degree_S),
											ResourcesManager.GetAssetTypePath (countryPath, AssetLoadPathType.Country_S),
											ResourcesManager.GetAssetTypePath (rankPath, AssetLoadPathType.RankIcon_S),
										 };
			// Runs on the UIManager instance so the group load is not tied to this component's own
			// coroutine lifetime.
			yield return UIManager.GetInstance().StartCoroutine (ResourcesManager.LoadAssetGroupAsync (pathList));

			string emblemFileName = ResourcesManager.GetAssetTypePath (player.Emblem.ToString(), AssetLoadPathType.Emblem_M, true);
			string degreeFileName = ResourcesManager.GetAssetTypePath (player.Degree.ToString (), AssetLoadPathType.Degree_S, true);
			string rankFileName = ResourcesManager.GetAssetTypePath (player.Rank.ToString("00"), AssetLoadPathType.RankIcon_S, true);
		
			// Registered with the room so the loaded assets can be tracked with the room's other
			// resources.
			parent.RoomResourcePathList.AddRange (pathList);
			
			_emblem.mainTexture = ResourcesManager.LoadObject <Texture> (emblemFileName);
			_degree.mainTexture = ResourcesManager.LoadObject <Texture> (degreeFileName);
			// An empty country string means no country is shown; the country icon is hidden rather
			// than loading an empty path.
			if(player.Country != string.Empty){
				string countryFileName = ResourcesManager.GetAssetTypePath (player.Country, AssetLoadPathType.Country_S, true);
				_country.mainTexture = ResourcesManager.LoadObject <Texture> (countryFileName);
				_country.gameObject.SetActive(true);
			}else{
				_country.gameObject.SetActive(false);
			}
			// Rank icon is optional on some layouts; the texture is still loaded into the group
			// even when no widget displays it.
			if (_rank != null) {
				_rank.mainTexture = ResourcesManager.LoadObject <Texture> (rankFileName);
			}
			IsLoading = false;
		}

		/// <summary>
		/// 招待対象として表示する際の表示処理
		/// </summary>
		/// <param name="player"></param>
		public void SetInviteDisplay(Player player) {
			SetExistEnemy(true);
			// SetPlayerData resets the grey state and hides the cancel button, so the
			// invite-specific state must be applied after it.
			SetPlayerData(player);
			SetReadyLabel(Data.SystemText.Get("RoomBattle_0062"));
			SetInviteListToGrey(true);
			if(_friendInviteCancelButton != null) {
				_friendInviteCancelButton.gameObject.SetActive(true);
			}
			// The kick button is greyed, not hidden, while an invite is pending.
			KickButtonEnable = false;
			if(_friendAddButton != null) {
				_friendAddButton.gameObject.SetActive(false);
			}
			if(_inviteGuildAndFriendButton != null) {
				_inviteGuildAndFriendButton.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// 招待取り消し
		/// </summary>
		public void OnInviteFriendCancel() {
			SetExistEnemy(false);
			SetInviteListToGrey(false);
			if (_friendInviteCancelButton != null) {
				_friendInviteCancelButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 招待情報のリスト表示の切り替え
		/// </summary>
		/// <param name="grey">If set to <c>true</c> grey.</param>
		private void SetInviteListToGrey(bool grey) {
			SetInvitingDisplay(grey);
			// The grey list is only built in InitializeBase when an invite grey root is assigned,
			// so without one only the SetInvitingDisplay hook runs.
			if (_inviteGreyList == null) {
				return;
			}
			if (grey) {
				for (int i = 0; i < _inviteGreyList.Length; i++) {
					Color org = _inviteGreyOriginalColor[i];
					// Alpha is set to 255f rather than taken from the original colour, so any
					// widget that was partly transparent loses that transparency while greyed; the
					// original colour is restored when grey is turned off.
					_inviteGreyList[i].color = new Color (org.r * GLAY_SCALE, org.g * GLAY_SCALE, org.b * GLAY_SCALE, 255f);
				}
			}else {
				for (int i = 0; i < _inviteGreyList.Length; i++) {
					Color org = _inviteGreyOriginalColor[i];
					_inviteGreyList[i].color = org;
				}
			}
		}

		/// <summary>
		/// 招待中の表示をオーバーライドする用
		/// </summary>
		/// <param name="inviting"></param>
		protected virtual void SetInvitingDisplay(bool inviting) {

		}
		/// <summary>
		/// 相手が存在するかどうかを指定
		/// </summary>
		/// <param name="exist"></param>
		public virtual void SetExistEnemy(bool exist) {
			// Only the absence case is handled here; showing the alive indicator is left to the
			// caller or an override.
			if (!exist) {//存在しないなら生存表示を消しておく
				SetAliveCheckDisp (false);
			}
		}

		/// <summary>
		/// コメントを送る
		/// </summary>
		private void OnPushEmoteButton() {
			parent.OnBtnShowComments(null);
		}

		/// <summary>
		/// プレイヤー(相手)のキックボタンが押された時
		/// </summary>
		private void OnPushEnemyKickButton() {
			parent.KickButtonCallBack ();
		}

		/// <summary>
		/// 友達に送るボタンが押された時
		/// </summary>
		private void OnPushFriendInviteButton() {
			parent.OnPushInviteFriend ();
		}

		/// <summary>
		/// 友達に送る取り消しボタンが押された時
		/// </summary>
		private void OnPushInviteCancelButton() {
			parent.FriendInviteCancel ();
		}

		/// <summary>
		/// 友達申請が押された時
		/// </summary>
		private void OnPushFriendAddButton() {
			parent.FriendApplyButtonCallBack ();
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		protected void InitializeBase(RoomBase room) {
			parent = room;
			if (_friendInviteCancelButton != null) {
				_friendInviteCancelButton.gameObject.SetActive (false);
				_friendInviteCancelButton.onClick.Add (new EventDelegate (() => {
					OnPushInviteCancelButton ();
				}));
			}

			if (_inviteGreyRoot != null) {
				// Passing true includes inactive children, and the original colours are captured
				// once here; grey and restore both index this array, so it must stay the same
				// length as the widget list.
				_inviteGreyList = _inviteGreyRoot.transform.GetComponentsInChildren <UIWidget>(true);
				_inviteGreyOriginalColor = new Color[_inviteGreyList.Length];
				for (int i = 0; i < _inviteGreyList.Length; i++) {
					_inviteGreyOriginalColor[i] = _inviteGreyList[i].color;
				}
			}

			if (_enemyKickButton != null) {
				_enemyKickButton.onClick.Add (new EventDelegate (() => {
					OnPushEnemyKickButton ();
				}));
			}
			if (_emoteButton != null) {
				_emoteButton.onClick.Add (new EventDelegate (() => {
					OnPushEmoteButton ();
				}));
			}

			if (_friendInviteButton != null) {
				_friendInviteButton.onClick.Add (new EventDelegate (() => {
					OnPushFriendInviteButton ();
				}));
			}
			if (_friendAddButton != null) {
				_friendAddButton.onClick.Add (new EventDelegate (() => {
					OnPushFriendAddButton ();
				}));
			}
			if (_ownerOrGuestLabel != null) {
				// Watchers are labelled the same as the owner; the enemy slot shows the opposite
				// label, so the two slots always differ.
				bool isOwner = RoomBase.ConnectController.Mode == RoomConnectController.eMODE.OWNER || RoomBase.ConnectController.Mode == RoomConnectController.eMODE.WATCHER;
				if (IsEnemy) {
					isOwner = !isOwner;
				}
				if (isOwner) {
					_ownerOrGuestLabel.text = Data.SystemText.Get ("RoomBattle_0031");
				} else {
					_ownerOrGuestLabel.text = Data.SystemText.Get ("RoomBattle_0032");
				}
			}
			if (_stageButton != null) {
				_stageButton.onClick.Add (new EventDelegate (() => {
					OnClickStageSettingButton ();
				}));
			}
			if (_stageButton2 != null) {
				_stageButton2.onClick.Add (new EventDelegate (() => {
					OnClickStageSettingButton ();
				}));
			}
			SetAliveCheckDisp (false);
		}
		/// <summary>
		/// 生存チェックの表示ON/OFF
		/// </summary>
		/// <param name="disp"></param>
		public void SetAliveCheckDisp(bool disp) {
			if (_aliveObject == null) {
				return;
			}
			_aliveObject.SetActive (disp);
		}

		/// <summary>
		/// set emote message
		/// </summary>
		/// (		  RoomBaseで用いられる変数COMMENT(string[]) の何番目かを表すID番号
		/// <param name="id">Identifier.</param>
		public void ChangeComment(int id) {
			// -1 means no comment; other ids index RoomBase.COMMENT without a range check, so they
			// must be valid indexes.
			if (id != -1 && _emoteMessage != null) {
				_emoteMessage.text = RoomBase.COMMENT[id];
			}
		}

		/// <summary>
		/// Resets the chat message.
		/// </summary>
		public void ResetComment() {
			if (_emoteMessage != null) {
				_emoteMessage.text = string.Empty;
			}
		}

		/// <summary>
		/// Sets the win count.
		/// </summary>
		/// <param name="count">Count.</param>
		public void SetWinCount(int count) {
			if(_winCount != null) {
				_winCount.text = Data.SystemText.Get ("RoomBattle_0024",new string[]{ "" + count });
			}
		}

		/// <summary>
		/// Ready表示を指定したテキストに変える
		/// </summary>
		/// <param name="text"></param>
		public void SetReadyLabel(string text) {
			if (_readyLabel != null) {
				_readyLabel.text = text;
			}
		}

		/// <summary>
		/// ready表示をオン/オフ
		/// </summary>
		/// <param name="disp"></param>
		public void SetReadyLabelDisp(bool disp) {
			if (_readyLabel != null) {
				_readyLabel.gameObject.SetActive (disp);
			}
		}

		/// <summary>
		/// ready表示の下線をオン/オフ
		/// </summary>
		/// <param name="disp"></param>
		public void SetReadyLineDisp(bool disp) {
			if (_readyLine != null) {
				_readyLine.SetActive (disp);
			}
		}

		/// <summary>
		/// Ready表示の位置を変更する
		/// </summary>
		/// <param name="pos"></param>
		public void SetReadyLabelPosition(Vector3 pos) {
			if (_readyLabel != null) {
				_readyLabel.transform.position = pos;
			}
		}

		/// <summary>
		/// ステージ設定ボタンの表示/非表示を設定
		/// </summary>
		/// <param name="visible"></param>
		public void SetStageSettingButtonVisible(bool visible) {
			// Only the first stage button is toggled here; the second one keeps whatever
			// visibility the prefab gives it.
			if (_stageButton != null) {
				_stageButton.gameObject.SetActive(visible);
			}
		}

		//ステージ設定ボタンが押された際の処理
		private void OnClickStageSettingButton() {
			parent.OnBtnStageSelect(null);
		}

		//==============
		private void OnClickGuildInvite(Player player) {
			var inviteDialog = NGUITools
				.AddChild(this.gameObject, parent.RoomRoot.GuildInvitePrefab)
				.GetComponent<GuildInviteUserDialog>();

			var guildUserInfo = new GuildUserInfo(player);

			System.Action<ResultCode> onSucceed = errorCode => {
				// 閉じない仕様になったので成功ダイアログ表示
				DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_List_0012"));
				RoomConnectController.RoomDialog.SetAutoCloseDialog(dialog);
			};

			System.Action<int> onError = (int errorId) => {
				DialogBase dialog = Dialog.Create(errorId);
				// For these two error ids the dialog shows only an OK button that just closes it.
				if (errorId == 4468 || errorId == 4453) {
					dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					dialog.onPushButton1 = () => {
						dialog.Close();
					};
				}
				RoomConnectController.RoomDialog.SetAutoCloseDialog(dialog);
			};

			var dialogBase = inviteDialog.Create(guildUserInfo, onSucceed, onError, true);

			RoomConnectController.RoomDialog.SetAutoCloseDialog(dialogBase);
		}

		private void OnClickGuildAndFriendInvite(Player player) {
			DialogBase dialog = parent.CreateDialog(Data.SystemText.Get("RoomBattle_0119"), null);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			var obj = GameObject.Instantiate(parent.RoomRoot.GuildAndFriendInvitePrefab);
			dialog.SetObj(obj);
			var component = obj.GetComponent<RoomInviteGuildAndFriendDialog>();
			// Each action closes the chooser dialog before starting its own flow.
			component.FriendAddButton.onClick.Add(new EventDelegate(() => {
				dialog.Close();
				OnPushFriendAddButton();
			}));

			component.GuildInviteButton.onClick.Add(new EventDelegate(() => {
				dialog.Close();
				OnClickGuildInvite(player);
			}));
		}
	}
}
