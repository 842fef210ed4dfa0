/*
 * Shows the player's and opponent's names of a shared replay and forwards presses of its play
 * button to the action given in SetData. Each label and the button are optional and are skipped
 * when not wired.
 */
using System;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	/// <summary>
	/// The replay shared in the guild chat: who fought whom, and a button
	/// that plays the replay.
	/// </summary>
	public class GuildChatReplayInfoView : MonoBehaviour
	{
		[SerializeField]
		UILabel _playerNameLabel;

		[SerializeField]
		UILabel _opponentNameLabel;

		[SerializeField]
		UIButton _playButton;

		Action _onClickPlay;

		public ChatUserInfo UserInfo { get; private set; }
		public ReplayInfoItem ReplayInfo { get; private set; }

		public void SetData(ChatUserInfo userInfo, ReplayInfoItem replayInfo, Action onClickPlay)
		{
			UserInfo = userInfo;
			ReplayInfo = replayInfo;
			_onClickPlay = onClickPlay;
			if (_playerNameLabel != null)
			{
				// A null user or null replay leaves the matching label blank instead of throwing.
				_playerNameLabel.text = userInfo != null ? userInfo.Name : string.Empty;
			}
			if (_opponentNameLabel != null)
			{
				_opponentNameLabel.text = replayInfo != null ? replayInfo.opponent_name : string.Empty;
			}
			if (_playButton != null)
			{
				// Set replaces the button's handlers, so calling SetData again on a reused view
				// leaves a single OnClickPlay handler.
				EventDelegate.Set(_playButton.onClick, OnClickPlay);
			}
		}

		public void OnClickPlay()
		{
			if (_onClickPlay != null)
			{
				_onClickPlay();
			}
		}
	}
}
