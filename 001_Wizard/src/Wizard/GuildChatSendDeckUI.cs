/*
 * Lets a guild chat member choose one of their decks and share it. The share button first fetches
 * deck info through the GuildChat connection. It then opens a tabbed deck list of Rotation and
 * Unlimited decks, plus PreRotation decks when Prerelease exists. Picking a deck opens a
 * confirmation dialog, and its first button passes the deck to the callback stored by Init and
 * closes the deck list.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using UnityEngine.UI;

namespace Wizard
{
	public class GuildChatSendDeckUI : MonoBehaviour
	{
		private const int DEPTH_DECK_SHARE_CONFIRM_DIALOG = 15;
		
		[SerializeField]
		private UIButton		_buttonDeckShare;
		[SerializeField]
		private DeckDecisionUI _prefabDeckDecisionUI;

		private DialogBase _dialogDeckList;
		private GuildChat _guildChat;
		/// <summary>
		/// Set in Init and invoked from the confirmation dialog, not directly from the deck list.
		/// </summary>
		private System.Action<DeckData> _eventOnDeckShareSelect;		// デッキシェアするデッキを選択したイベント


		public void Init(System.Action<DeckData> onDeckShareSelect, GuildChat guildChat)
		{
			_guildChat = guildChat;
			_eventOnDeckShareSelect = onDeckShareSelect;
			_buttonDeckShare.onClick.Clear();
			_buttonDeckShare.onClick.Add(new EventDelegate(() =>
			{
				CreateDeckListDialog(onDeckShareSelect);
			}));
		}

		private void CreateDeckListDialog(System.Action<DeckData> callback)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

			var task = new DeckInfoTask();
			task.SetParameter(0, Format.All);
			
			// The deck lists are read from the data manager only inside this callback, after the
			// request has finished.
			_guildChat.StartConnectCommon(task, result =>
			{
				// 通常のデッキを取得
				var decksRotation = GameMgr.GetIns().GetDataMgr().GetDeckList(Format.Rotation);
				var decksUnlimited = GameMgr.GetIns().GetDataMgr().GetDeckList(Format.Unlimited);
				var tabDecks = new List<List<DeckData>>{decksRotation, decksUnlimited};
				// Counts decks that contain cards across every tab. For example, Rotation with two
				// filled decks and one empty deck, plus Unlimited with one filled deck, gives 3.
				int validDeckNum = 0;
				validDeckNum += decksRotation.Count(deck => !deck.IsNoCard());
				validDeckNum += decksUnlimited.Count(deck => !deck.IsNoCard());
				
				// プレリリースが解放していた
				if (Prerelease.Instance != null)
				{
					var decksPrerelease = GameMgr.GetIns().GetDataMgr().GetDeckList(Format.PreRotation);
					tabDecks.Add(decksPrerelease);
					validDeckNum += decksPrerelease.Count(deck => !deck.IsNoCard());
				}

				_dialogDeckList = UIManager.GetInstance().CreateDeckDialogDeckList(tabDecks, false, null, deckData =>
					{
						CreateDeckSelectConfirmDialog(deckData);
					}, false, true, true, null, null, true,
					Format.Max, false, validDeckNum > 0, null, true, (deckList, dialog) =>
					{
						deckList.IsEnablePageSelectLoop = true;
					}, null, true, false);
				
				// A count of 0 skips the format selector. When it runs, the selector receives only
				// the Rotation and Unlimited lists, not PreRotation.
				if (validDeckNum > 0)
				{
					UIManager.GetInstance().InitializeDeckSelectFormatObj(decksRotation, decksUnlimited, _dialogDeckList, Data.SystemText.Get("Guild_Chat_0011"));
				}
			}, false);
			
			
		}		
		
		private void CreateDeckSelectConfirmDialog(DeckData deckData)
		{
			var systemText = Data.SystemText;

			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetButtonText(systemText.Get("Common_0004"), systemText.Get("Card_0083"), null);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
			
			// Uses a fixed panel depth, the same value the replay confirmation dialog uses.
			dialog.SetPanelDepth(DEPTH_DECK_SHARE_CONFIRM_DIALOG);

			var deckDecisionUI = Instantiate(_prefabDeckDecisionUI);
			deckDecisionUI.SetText(systemText.Get("Guild_Chat_0012", deckData.GetDeckName()));
			deckDecisionUI.Initialize(deckData, null);

			dialog.SetObj(deckDecisionUI.gameObject);
			// The second button goes to the decision UI's card list handler rather than sharing
			// the deck.
			dialog.onPushButton2 = deckDecisionUI.OnClickCreateCardList;
			dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
			dialog.isNotCloseWindowButton2 = true;

			deckDecisionUI.DeckName = deckData.GetDeckName();

			// Sharing calls the callback stored by Init, then closes the deck list dialog most
			// recently opened by CreateDeckListDialog.
			dialog.onPushButton1 = () =>
			{
				// デッキをシェアさせて送信画面に戻る
				_eventOnDeckShareSelect.Call(deckData);
				_dialogDeckList.Close();
				return;
			};
		}

	}
}
