/*
 * Searches for a guild by typed ID and offers to join it. Opening clears the input, wires the
 * input and button handlers and greys the button; each edit re-greys it while the text is shorter
 * than nine characters. Pressing the button parses the text as an int, fetches that guild's info
 * and, by its join condition, opens a join dialog for free or approval guilds or a cannot-join
 * notice for invite-only ones. A join dialog's callback asks the shared GuildManager to refresh
 * guild info.
 */
using System;
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	using static Cute.Toolbox;
	/// <summary>
	/// ギルドID検索
	/// </summary>
	public class GuildIdSearch : GuildCategoryBase
	{
		/// <summary>
		/// ギルドIDのプレースホルダーの文字数
		/// </summary>
		private const int GUILD_ID_LENGTH = 9;

		/// <summary>
		/// 入力フィールド
		/// </summary>
		[SerializeField] private UIInput _inputId;

		/// <summary>
		/// ギルドID検索ボタン
		/// </summary>
		[SerializeField] private UIButton _btnIdSearch;

		/// <summary>
		/// 見つかったギルドの参加ダイアログ
		/// </summary>
		[SerializeField] private GameObject _joinGuildDialogPrefab;

		/// <summary>
		/// ギルドID検索メニューを開く
		/// </summary>
		/// <param name="onOpenFinCallBack"></param>
		public override void OpenCategory(Action onOpenFinCallBack)
		{
			// The input is emptied before the button is greyed, so the category always opens blank
			// with a grey button.
			InitInput();
			InitButton();
			
			// No server call is needed here, so opening finishes at once.
			onOpenFinCallBack.Call();
		}

        /// <summary>
        /// カテゴリを閉じる前の前処理を呼び出します
        /// </summary>
        public override void ReadyCloseCategory()
        {
        }

		/// <summary>
		/// メニューを閉じる
		/// </summary>
		public override void CloseCategory()
		{
			Destroy(gameObject);
		}

		/// <summary>
		/// 入力の初期化
		/// </summary>
		private void InitInput() 
		{
			ResetInput ();

			// Clearing keeps repeated opens from stacking change handlers on the field.
			_inputId.onChange.Clear ();
			_inputId.onChange.Add(new EventDelegate(() => 
			{
				OnChangeIdSearchInput ();
			}));
		}

        /// <summary>
        /// ボタンの初期化
        /// </summary>
        private void InitButton()
		{
			_btnIdSearch.onClick.Clear ();
			_btnIdSearch.onClick.Add (new EventDelegate(() => 
			{
				ClickIdSearchBtn ();
			}));

			// IDが9文字以下の場合ボタンはグレイのまま
			UIManager.SetObjectToGrey (_btnIdSearch.gameObject, true);
		}

        /// <summary>
        /// ボタンを押す
        /// </summary>
		private void ClickIdSearchBtn()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Non-numeric input or values outside the int range are ignored. Length only decides
			// the button's grey state.
			int guildId;
			if (!int.TryParse (_inputId.value, out guildId))
			{
				return;
			}

			var task = new GuildOthersInfoTask();
			task.SetParameter(guildId);

			// Only a success handler is given; the task's GuildInfo is read inside it once the
			// response has arrived.
			StartCoroutine(NetworkManager.Connect(task, /* onSuccess */code =>
			{
				SuccessOthersInfoTask(task.GuildInfo);
			}
			));
		}

		/// <summary>
		/// 入力クリア
		/// </summary>
		private void ResetInput()
		{
			_inputId.value = string.Empty;
		}

        /// <summary>
        /// 入力内容が変わった時
        /// </summary>
		private void OnChangeIdSearchInput()
		{
			// Grey while fewer than nine characters: eight typed digits stay grey, nine or more
			// lift the grey look.
			UIManager.SetObjectToGrey (_btnIdSearch.gameObject, _inputId.value.Length < GUILD_ID_LENGTH);
		}

        /// <summary>
        /// タスク成功時に表示
        /// </summary>
        /// <param name="guildInfo">ギルド情報</param>
        private void SuccessOthersInfoTask(GuildDetailInfo guildInfo)
        {
            var SystemText = Data.SystemText;

            // A join condition other than the three handled here opens no dialog.
            switch (guildInfo.JoinCondition)
            {
                case GuildDetailInfo.JoinConditionType.FREE:
                    {
                        // 入力したギルドIDが見つかった
                        var dialog = NGUITools.AddChild(gameObject, _joinGuildDialogPrefab).GetComponent<GuildJoinDialog>();
                        // Added as a child of this category, so Destroy in CloseCategory removes
                        // it as well.
                        dialog.Create(
                            guildInfo,
                            false,
                            SystemText.Get("Guild_Find_List_0017"),
                            SystemText.Get("Guild_Find_List_0018", guildInfo.GuildName),
                            Data.SystemText.Get("Guild_Find_List_0019"), () => {
                                // Refreshing after the dialog's callback lets the guild page
                                // follow the result of the join.
                                _guildManager.RefreshGuildInfo();
                            });
                    }
                    break;

                // 承認制ギルド
                case GuildDetailInfo.JoinConditionType.APPROVAL:
                    {
                        var dialog = NGUITools.AddChild(gameObject, _joinGuildDialogPrefab).GetComponent<GuildJoinDialog>();
                        // Same dialog as the free case, with the approval-request texts instead.
                        dialog.Create(
                            guildInfo,
                            false,
                            SystemText.Get("Guild_Find_List_0020"),
                            SystemText.Get("Guild_Find_List_0021", guildInfo.GuildName),
                            SystemText.Get("Guild_Find_List_0022"), () => {
                                _guildManager.RefreshGuildInfo();
                            });
                    }
                    break;

                // 招待制
                case GuildDetailInfo.JoinConditionType.ONLY_INVITE:
                    {
                        // Invite-only guilds cannot be joined from a search, so only a notice is
                        // shown.
                        ShowNotJoinGuildDialog();
                    }
                    break;
            }
        }

		/// <summary>
		/// ギルドに加入できないダイアログ
		/// </summary>
		private void ShowNotJoinGuildDialog()
		{
			// A small dialog with a single close button and no follow-up action.
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("Guild_Find_List_0017"));
			dialog.SetText(Data.SystemText.Get("Guild_Find_List_0023"), false);
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		}

	}
}
