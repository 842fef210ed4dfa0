/*
 * Footer menu of seven buttons whose indexes are MyPage menu indexes. A press switches MyPage to
 * that menu in place. From any other scene the press goes to MyPage with that index, once the
 * current UI allows leaving. Awake builds missing buttons, labels, marks and badges as children,
 * then wires every button's click.
 */
using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// マイページ下部のメニュー。ボタンの並びはマイページのメニュー番号
	/// (ホーム、ストーリー、バトル、アリーナ、カード、ショップ、その他)と同じ。
	/// 押されたボタンのメニューへマイページを切り替える。
	/// </summary>
	public class Footer : MonoBehaviour
	{
		/// <summary>
		/// Arena, battle and other are the buttons that carry the arena, invite and other badges.
		/// </summary>
		private const int BUTTON_NUM = 7;
		private const int ARENA_INDEX = 3;
		private const int BATTLE_INDEX = 2;
		private const int OTHER_INDEX = 6;
		private static readonly Color DISABLE_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

		public GameObject _footerMenuObj;
		public UIButton[] _underButtons;
		[SerializeField] private UILabel[] _underButtonLabels;
		[SerializeField] private GameObject[] _currentMarks;
		[SerializeField] private GameObject _arenaIcon;
		[SerializeField] private GameObject _inviteIcon;
		[SerializeField] private GameObject _otherIcon;

		public UILabel[] UnderButtonLabels { get { return _underButtonLabels; } }

		private void Awake()
		{
			if (_footerMenuObj == null)
			{
				_footerMenuObj = NGUITools.AddChild(gameObject);
				_footerMenuObj.name = "FooterMenu";
			}
			// Labels and marks are built only together with the buttons. Buttons set in the
			// inspector need their labels and marks set there as well.
			if (_underButtons == null || _underButtons.Length == 0)
			{
				_underButtons = new UIButton[BUTTON_NUM];
				_underButtonLabels = new UILabel[BUTTON_NUM];
				_currentMarks = new GameObject[BUTTON_NUM];
				for (int i = 0; i < BUTTON_NUM; i++)
				{
					GameObject button = NGUITools.AddChild(_footerMenuObj);
					button.name = "Button" + i;
					_underButtons[i] = button.AddComponent<UIButton>();
					_underButtonLabels[i] = NGUITools.AddChild(button).AddComponent<UILabel>();
					_currentMarks[i] = NGUITools.AddChild(button);
					_currentMarks[i].SetActive(false);
				}
			}
			if (_arenaIcon == null)
			{
				// Badges are parented under buttons 3, 2 and 6, so _underButtons needs at least
				// seven entries.
				_arenaIcon = NGUITools.AddChild(_underButtons[ARENA_INDEX].gameObject);
				_arenaIcon.SetActive(false);
			}
			if (_inviteIcon == null)
			{
				_inviteIcon = NGUITools.AddChild(_underButtons[BATTLE_INDEX].gameObject);
				_inviteIcon.SetActive(false);
			}
			if (_otherIcon == null)
			{
				_otherIcon = NGUITools.AddChild(_underButtons[OTHER_INDEX].gameObject);
				_otherIcon.SetActive(false);
			}
			for (int i = 0; i < _underButtons.Length; i++)
			{
				// Copying i gives each closure its own index instead of the loop's final value.
				int index = i;
				EventDelegate.Add(_underButtons[i].onClick, () => OnClickButton(index));
			}
		}

		/// <summary>押されたメニューへ切り替える。マイページ以外からは画面を出てよいか確かめてマイページへ</summary>
		private void OnClickButton(int index)
		{
			UIManager manager = UIManager.GetInstance();
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SWITCH_MENU);
			// On MyPage with a live menu, the menu changes directly and the scene does not change.
			if (manager.IsCurrentScene(UIManager.ViewScene.MyPage) && MyPageMenu.Instance != null)
			{
				MyPageMenu.Instance.ChangeMenu(index);
				return;
			}
			Action exec = () =>
			{
				manager.ChangeViewScene(UIManager.ViewScene.MyPage, new UIManager.ChangeViewSceneParam { MyPageMenuIndex = index });
			};
			UIBase ui = manager.GetUiBaseOfCurrentScene();
			// With no UI the move happens at once. Otherwise exec runs here only when
			// IsGetOutOfScene returns true.
			if (ui == null || ui.IsGetOutOfScene(exec))
			{
				exec();
			}
		}

		public void ShowFooterMenu(bool isShow)
		{
			_footerMenuObj.SetActive(isShow);
		}

		/// <summary>選択中のメニューを示す</summary>
		public void UpdateCurrentIndex(int index)
		{
			for (int i = 0; i < _currentMarks.Length; i++)
			{
				// Exactly one mark shows; an index outside the range, such as -1, hides them all.
				_currentMarks[i].SetActive(i == index);
			}
		}

		public void SetButtonEnable(int index, bool isEnable)
		{
			// Switches only the component's enabled flag and leaves the label color as it is.
			_underButtons[index].enabled = isEnable;
		}

		/// <summary>押せるかどうかを色も変えて設定する</summary>
		public void SetButtonEnableColorChange(int index, bool isEnable)
		{
			_underButtons[index].isEnabled = isEnable;
			// Unlike SetButtonEnable, this uses isEnabled and grays the label with DISABLE_COLOR.
			_underButtonLabels[index].color = isEnable ? Color.white : DISABLE_COLOR;
		}

		/// <summary>アリーナのバッジ(無料入場)</summary>
		public void ArenaIconDisp(bool isDisp)
		{
			_arenaIcon.SetActive(isDisp);
		}

		public void UpdateArenaBadgeIcon()
		{
			ArenaIconDisp(Data.ArenaData.ColosseumData.IsFreeEntry);
		}

		/// <summary>その他のバッジ(届いたフレンド申請)</summary>
		public void UpdateOtherBadgeIcon()
		{
			var myPage = Data.MyPage.data;
			// Hidden while the MyPage data is null or no friend requests have arrived.
			_otherIcon.SetActive(myPage != null && myPage.ReceiveFriendApplyCount > 0);
		}

		/// <summary>ルーム招待のバッジ</summary>
		public void InviteIconDisp(bool isDisp)
		{
			_inviteIcon.SetActive(isDisp);
		}
	}
}
