/*
 * Shows one friend in the invite-from-friends list: the name, an invite button that appears only
 * when the friend is not already in a guild, and four textures that are set once all of the
 * friend's asset paths are in a shared loaded-path list. If SetFriendData is called again with
 * another friend while the textures are still waiting, the older texture coroutine stops without
 * setting anything.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using UnityEngine;
using Cute;
using static Cute.Toolbox;

namespace Wizard
{
	/// <summary>
	/// ФЃБИИЎНКЦЎПЁМ­КИПЉСжДТ ЧСЗЙРЬЦЎ
	/// </summary>
	public class GuildInviteFriendPlate : MonoBehaviour
	{
		[SerializeField]
		private UITexture		_textureEmblem		= null;

		[SerializeField]
		private UITexture		_textureCountry		= null;

		[SerializeField]
		private UITexture		_textureRank		= null;

		[SerializeField]
		private UITexture		_textureDegree		= null;

		[SerializeField]
		private UILabel		_labelFriendName		= null;

		[SerializeField]
		private UIButton		_btnInviteFriend	= null;

		[SerializeField]
		private GameObject	_underLineObject		= null;

		/// <summary>
		/// Holds the friend currently shown; SetFriendTexture compares against it to detect that
		/// the plate has been given another friend.
		/// </summary>
		private GuildFriendListTask.InviteFriendData _friendData;


		public void SetFriendData(GuildFriendListTask.InviteFriendData friendData, List<string> loadedList, Action onClickInviteButton)
		{
			_friendData				= friendData;
			_labelFriendName.text	= friendData.UserInfo.Name;
			SetInviteFriendButton(onClickInviteButton);
			StartCoroutine(SetFriendTexture(friendData.UserInfo, loadedList));
		}

		private void SetInviteFriendButton(Action onClick)
		{
			// Old handlers are cleared first, so a plate that is set up again does not invoke a
			// previous friend's callback.
			_btnInviteFriend.onClick.Clear();
			// Friends who have already joined a guild get no invite button at all.
			if (_friendData.IsJoinedGuild == false)
			{
				_btnInviteFriend.gameObject.SetActive(true);
				_btnInviteFriend.onClick.Add(new EventDelegate(() =>
				{
					onClick.Call();
				}));
			}
			else
			{
				_btnInviteFriend.gameObject.SetActive(false);
			}
		}

		public void SetUnderLine(bool isVisible)
		{
			_underLineObject.SetActive(isVisible);
		}

		private IEnumerator SetFriendTexture(GuildUserInfo friendData, List<string> loadedList)
		{
			// Textures are cleared first, so a reused plate does not show the previous friend's
			// images while it waits.
			_textureEmblem.mainTexture  = null;
			_textureRank.mainTexture    = null;
			_textureDegree.mainTexture  = null;
			_textureCountry.mainTexture = null;

			List<string> pathList = friendData.GetUserAssetPathList();
			for (int i = 0; i < pathList.Count; i++)
			{
				// loadedList is the caller's list, which background loads keep appending to, so
				// polling once per frame sees paths as they arrive.
				while (!loadedList.Contains(pathList[i]))
				{
					yield return null;

					// If the plate now shows a different friend (the viewer id differs), this
					// coroutine quits, leaving the textures to the newer coroutine.
					if (friendData.ViewerId != _friendData.UserInfo.ViewerId)
					{
						yield break;
					}
				}
			}

			_textureEmblem.mainTexture  = friendData.GetUserEmblemTexture();
			_textureRank.mainTexture    = friendData.GetUserRankTexture();
			_textureDegree.mainTexture  = friendData.GetUserDegreeTexture();
			_textureCountry.mainTexture = friendData.GetUserCountryTexture();
		}
	}
}
