/*
 * Fills one member row. InitCommon sets the role, name and four user textures and clears every
 * button's click list, InitSelf or InitOther then sets the row's buttons, and the public Set
 * methods finish with the leave or manage button. Each public method shows or hides every button,
 * so a plate reused for another member keeps no stale button.
 */
using System;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard {
	public class GuildMemberListPlate : MonoBehaviour {

		[SerializeField] UILabel _labelRole;
		[SerializeField] UITexture _textureEmblem;
		[SerializeField] UITexture _textureCountry;
		[SerializeField] UITexture _textureRank;
		[SerializeField] UILabel _labelMemberName;
		[SerializeField] UITexture _textureDegree;

		[SerializeField] UIButton _btnManageMember;
		[SerializeField] UIButton _btnApplyFriend;
		[SerializeField] GameObject _objectIsFriend;
		[SerializeField] UILabel _labelIsFriendApply;
		[SerializeField] UIButton _btnLeave;
		

		/// <summary>
		/// 自分がリーダー時の自分のメンバー初期化
		/// </summary>
		/// <param name="memberInfo">ギルドメンバー情報</param>
		public void SetSelfPlate_OwnLeader(GuildMemberInfo memberInfo){
			InitSelf (memberInfo);
			_btnLeave.gameObject.SetActive (false);
		}

		/// <summary>
		/// 自分のメンバー初期化
		/// </summary>
		/// <param name="memberInfo">ギルド情報</param>
		/// <param name="onClickLeave">脱退ボタン押下時の処理</param>
		public void SetSelfPlate(GuildMemberInfo memberInfo,Action onClickLeave){
			InitSelf (memberInfo);
			_btnLeave.gameObject.SetActive (true);
			// The handler is added after InitSelf has cleared the list, so the leave button ends
			// up with exactly this one handler.
			_btnLeave.onClick.Add(new EventDelegate(() => {
				onClickLeave.Call();
			}));
		}


		/// <summary>
		/// 自分がリーダー時の他メンバー初期化
		/// </summary>
		/// <param name="memberInfo">ギルド情報</param>
		/// <param name="onClickManageMember">メンバー管理 押下処理</param>
		/// <param name="onClickApplyFriend">フレンド申請 押下時処理</param>
		public void SetOtherPlate_OwnLeader(GuildMemberInfo memberInfo, Action<GuildMemberInfo> onClickManageMember,Action<GuildMemberInfo> onClickApplyFriend){
			InitOther (memberInfo,onClickApplyFriend);
			_btnManageMember.gameObject.SetActive (true);
			// The handler passes this plate's own memberInfo back, so the caller knows which
			// member's management dialog to open.
			_btnManageMember.onClick.Add (new EventDelegate (() => {
				onClickManageMember.Call(memberInfo);
			}));
		}

		/// <summary>
		/// 他メンバー初期化
		/// </summary>
		/// <param name="memberInfo">ギルド情報</param>
		/// <param name="onClickApplyFriend">フレンド申請ボタン押下処理</param>
		public void SetOtherPlate( GuildMemberInfo memberInfo, Action<GuildMemberInfo> onClickApplyFriend){
			InitOther (memberInfo, onClickApplyFriend);
			_btnManageMember.gameObject.SetActive (false);
		}

		/// <summary>
		///　自分メンバーの初期化
		/// </summary>
		void InitSelf(GuildMemberInfo memberInfo){
			InitCommon (memberInfo);
			_btnManageMember.gameObject.SetActive (false);
			_btnApplyFriend.gameObject.SetActive (false);
			_objectIsFriend.gameObject.SetActive (false);
			_labelIsFriendApply.gameObject.SetActive (false);
		}

		/// <summary>
		/// 他人メンバーの初期化
		/// </summary>
		void InitOther(GuildMemberInfo memberInfo, Action<GuildMemberInfo> onClickApplyFriend){
			InitCommon (memberInfo);

			_btnLeave.gameObject.SetActive (false);

			// The request button is shown only when the member is neither a friend nor already
			// asked; for example, IsFriend false and IsFriendApply true shows just the pending
			// label.
			_objectIsFriend.gameObject.SetActive (memberInfo.IsFriend);
			_labelIsFriendApply.gameObject.SetActive (memberInfo.IsFriendApply);
			_btnApplyFriend.gameObject.SetActive(!memberInfo.IsFriend && !memberInfo.IsFriendApply);
			// The handler is attached even when the button is hidden.
			_btnApplyFriend.onClick.Add(new EventDelegate(() => {
				onClickApplyFriend.Call(memberInfo);
			}));
		}

		/// <summary>
		/// プレートの初期化
		/// </summary>
		/// <param name="memberInfo">ギルド情報</param>
		void InitCommon(GuildMemberInfo memberInfo){
			// Besides text and textures, this clears all three click lists; every Set method adds
			// its handlers after this step, so a reused plate never fires the previous member's
			// callbacks.
			SetText (memberInfo);
			SetTexture (memberInfo.UserData);

			// EVEList clear
			_btnManageMember.onClick.Clear();
			_btnApplyFriend.onClick.Clear();
			_btnLeave.onClick.Clear();
		}

		/// <summary>
		/// 文字の設定
		/// </summary>
		void SetText(GuildMemberInfo memberInfo){
			_labelRole.text = memberInfo.GetRoleText ();
			_labelMemberName.text = memberInfo.UserData.Name;
		}

		/// <summary>
		/// テクスチャの設定
		/// </summary>
		void SetTexture(GuildUserInfo userInfo){
			_textureEmblem.mainTexture = userInfo.GetUserEmblemTexture ();
			_textureRank.mainTexture = userInfo.GetUserRankTexture ();
			_textureDegree.mainTexture = userInfo.GetUserDegreeTexture ();
			_textureCountry.mainTexture = userInfo.GetUserCountryTexture ();
		}
	}
}
