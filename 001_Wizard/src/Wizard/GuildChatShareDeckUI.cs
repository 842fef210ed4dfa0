/*
 * Lets guild chat members browse, open and delete decks shared to the guild. Init wires the deck
 * log button; pressing it fetches per-format deck log lists through the guild chat's connection
 * helper, stores them in _deckLogDataListFormatDict and opens a list dialog on a chosen default
 * format, with a format switch that rebuilds the dialog. Choosing a deck loads its card images,
 * hides the list dialog and shows a card-list view created on first use; closing the view releases
 * the images and shows the list again. Deleting a deck closes the view, calls the server, updates
 * the chat log and rebuilds the list from the lists returned by the delete request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using static Wizard.Scripts.Network.Data.TaskData.Guild.ChatMessageInfo;

namespace Wizard
{
    /// <summary>
    /// ギルドチャットシェアデッキUI
    /// </summary>
    public class GuildChatShareDeckUI : MonoBehaviour
    {
        /// <summary>
        /// Panel depth given to both the delete confirmation and the delete completion dialogs.
        /// </summary>
        private const int DEPTH_CONFIRM_DIALOG = 100;
        /// <summary>
        /// Local position of the format switch after it is attached to the list dialog's title.
        /// </summary>
        private static readonly Vector3 POS_FORMAT_CHANGE_UI = new Vector3(-480, 65);

        /// <summary>
        /// デッキログボタン
        /// </summary>
        [SerializeField] private UIButton _btnDeckLogList;

        [SerializeField] private FormatChangeUI _prefabFormatChangeUI;

        /// <summary>
        /// デッキカード表示プレハブ
        /// </summary>
        [SerializeField] private GameObject _deckViewPrefab;

        /// <summary>
        /// カード詳細用プレハブ
        /// </summary>
        [SerializeField] private GameObject _cardDetailPrefab;
        
        /// <summary>
        /// デッキカード表示オブジェクト
        /// </summary>
        private GameObject _deckViewObj;
        
        /// <summary>
        /// デッキカード一覧
        /// </summary>
        private UICardList _uiCardList;

        /// <summary>
        /// カードの詳細
        /// </summary>
        private GameObject _cardDetailObj;

        /// <summary>
        /// カードの詳細
        /// </summary>
        private CardDetailUI _cardDetail;
        
        /// <summary>
        /// カードロード
        /// </summary>
        private List<string> _loadCardAssetList;

        /// <summary>
        /// デッキログ一覧ダイアログ
        /// </summary>
        private DialogBase _dialogDeckList;

        /// <summary>
        /// ギルドチャットログUI
        /// </summary>
        private GuildChatLogUI _logUI;
        
        /// <summary>
        /// Deck logs per format, filled by UpdateDeckLogListAndCreateDialog; the list dialog, the
        /// format switch and the deck lookup all read from it, so a format key must be present
        /// before a dialog for it is built.
        /// </summary>
        private Dictionary<Format, List<DeckLogData>> _deckLogDataListFormatDict = new Dictionary<Format, List<DeckLogData>>();

        /// <summary>
        /// False until ShowDeckView has created the deck view; after that, its active state.
        /// </summary>
        public bool IsShowDeckCardView()
        {
            if (_deckViewObj == null)
            {
                return false;
            }
            
            return _deckViewObj.activeSelf;
        }

        /// <summary>
        /// デッキログ一覧ボタンの初期化イベント設定
        /// </summary>
        public void Init(GuildChatLogUI logUi)
        {
            _logUI = logUi;
            
            // Clearing keeps repeated Init calls from stacking handlers on the button.
            _btnDeckLogList.onClick.Clear();
            _btnDeckLogList.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

                ShowDeckLogList();
            }));
        }
        
        /// <summary>
        /// デッキログ一覧の表示
        /// </summary>
        private void ShowDeckLogList()
        {
            var task = new GuildDeckLogTask();
            // The dialog is built only inside the success callback of this request.
            _logUI.GuildChat.StartConnectCommon(task, /* onSuccess */ r =>
            {
                // Default tab: Rotation when it has decks. If Rotation is empty, Unlimited when it
                // has decks, else PreRotation when a prerelease period is active and it has decks;
                // with all empty it stays Rotation.
                var defaultFormat = Format.Rotation;
                if (task.DeckLogListRotation.Count <= 0)
                {
                    if (task.DeckLogListUnlimited.Count > 0)
                    {
                        // レガシー
                        defaultFormat = Format.Unlimited;
                    }
                    else if (Prerelease.Status != Prerelease.eStatus.NONE && task.DeckLogListPreRotation.Count > 0)
                    {
                        // プレローテーション
                        defaultFormat = Format.PreRotation;
                    }
                }
                
                // デッキログリストを保存し、ダイアログ生成
                UpdateDeckLogListAndCreateDialog(task.DeckLogListRotation, task.DeckLogListUnlimited, task.DeckLogListPreRotation, defaultFormat);
            });
        }

        private void OnClickChangeFormatBtn(Format format)
        {
            // The current dialog is closed before one for the new format is built, so
            // _dialogDeckList tracks a single dialog.
            if (_dialogDeckList != null)
            {
                _dialogDeckList.Close();
            }

            CreateDialogDeckList(format);
        }

        private void CreateDialogDeckList(Format format)
        {
            // The dictionary indexer throws for a format never stored; the lists come from the
            // most recent fetch or delete.
            var deckDataList = DeckLogData.ConvertDeckDataList(_deckLogDataListFormatDict[format]);
            var isEmpty = deckDataList.Count <= 0;

            var dataList = new List<DeckData>(deckDataList);
            
            // Pads the list to a multiple of nine with placeholder decks: 20 decks leave a
            // remainder of 2, so 7 placeholders make 27 entries; an exact multiple or an empty
            // list gets none.
            var mod = dataList.Count % 9;
            if (mod > 0)
            {
                var lack = 9 - mod;
                for (int i = 0; i < lack; i++)
                {
                    dataList.Add(new DeckData(Format.Rotation, false));
                }
            }
            
            // isEmpty was computed before padding, so an empty format is still reported as empty
            // through the final argument.
            _dialogDeckList = UIManager.GetInstance().CreateDeckDialogDeckList_FormatHead(
                    Data.SystemText.Get("Guild_Chat_0013"), dataList, false, string.Empty, ShowDeckViewFromDeckLog, false, true, true, null, null, true, format, false, !isEmpty);
            
            // A new format switch is made for each dialog; its handler is OnClickChangeFormatBtn,
            // which closes this dialog and builds another.
            var formatChangeUI = GameObject.Instantiate(_prefabFormatChangeUI.gameObject);
            formatChangeUI.SetActive(true);
            formatChangeUI.GetComponent<FormatChangeUI>().Init(format, OnClickChangeFormatBtn);

            // Once attached, the callback sets the switch to POS_FORMAT_CHANGE_UI at unit scale.
            _dialogDeckList.AttachObjToTitleLabel(formatChangeUI, label => {
                formatChangeUI.transform.localPosition = POS_FORMAT_CHANGE_UI;
                formatChangeUI.transform.localScale = Vector3.one;
            });
        }

        /// <summary>
        /// デッキログからデッキを表示
        /// </summary>
        private void ShowDeckViewFromDeckLog(DeckData deck)
        {
            // Maps the selected DeckData back to its log entry through the stored list for its
            // format and its deck ID.
            var deckLogData = DeckLogData.GetDeckLogDataByDeckId(_deckLogDataListFormatDict[deck.Format], deck.GetDeckID());
            ShowDeckView(deckLogData);
        }
        
        /// <summary>
        /// デッキデータを表示
        /// </summary>
        public void ShowDeckView(DeckLogData deckLogData)
        {
            string detailLayerName = "Detail";
            // The card detail is created once and must exist before the deck view, because the
            // view's Init receives _cardDetail.
            if (_cardDetailObj == null)
            {
                _cardDetailObj = NGUITools.AddChild(gameObject, _cardDetailPrefab);

                var layerId = LayerMask.NameToLayer(detailLayerName);

                _cardDetail = _cardDetailObj.GetComponent<CardDetailUI>();
                _cardDetail.Initialize(layerId);
                _cardDetailObj.SetActive(false);
            }

            if (_deckViewObj == null)
            {
                // Created once and reused for later decks; both objects start inactive until a
                // deck finishes loading.
                _deckViewObj = GameObject.Instantiate(_deckViewPrefab);
                _uiCardList = _deckViewObj.GetComponent<UICardList>();
                _uiCardList.Init(gameObject, _cardDetail, null, OnCloseDeckView, detailLayerName, true);
                _deckViewObj.SetActive(false);
            }

            // The red delete button is enabled only when the log entry allows deletion, and its
            // click handler is set anew each time.
            _uiCardList.SetEnableRedButton(deckLogData.IsAbleDeleteDeck);
            if (deckLogData.IsAbleDeleteDeck)
            {
                _uiCardList.SetRedButtonOnClickCallBack(Data.SystemText.Get("Guild_Chat_0034"), () =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

                    CreateConfirmDialogDeleteDeckLog(deckLogData);
                });
            }
            
            // The loading overlay is closed at the end of CardLoadCoroutine, after the view is
            // shown.
            UIManager.GetInstance().createInSceneCenterLoading(false);
            StartCoroutine(CardLoadCoroutine(deckLogData.DeckData));
        }

        /// <summary>
        /// カード画像のロード
        /// </summary>
        private IEnumerator CardLoadCoroutine(DeckData deck)
        {
            var deckList = deck.GetCardIdList();

            // 切り替え時はカード情報を消しておく
            _uiCardList.RemoveData();

            // Paths for this deck's card assets are kept in _loadCardAssetList so OnCloseDeckView
            // can release them.
            _loadCardAssetList = _uiCardList.GetLoadFileList(deckList as List<int>);
            yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList));
            // The card list is filled only after all its card assets have loaded.
            _uiCardList.SetDeck(deck);
            _uiCardList.UpdateShortageRedEther();
            _uiCardList.SetShortageCardVisible(_uiCardList.IsEnableShortageCardVisible);
            _uiCardList.SetEnableDeckIntroductionObj();
            
            // Waits one frame after setting up the card list before swapping the list dialog for
            // the deck view.
            yield return null;
            
            // The list dialog is only hidden, not closed, so closing the view can show it again.
            if (_dialogDeckList != null)
            {
                _dialogDeckList.SetDisp(false);
            }
            
            _deckViewObj.SetActive(true);
            UIManager.GetInstance().closeInSceneCenterLoading(true);
        }

        /// <summary>
        /// カリのデッキ表示を戻る
        /// </summary>
        private void OnCloseDeckView()
        {
            _deckViewObj.SetActive(false);
            // Null before any deck has loaded; clearing after release keeps a second close from
            // releasing the same group again.
            if (_loadCardAssetList != null)
            {
                ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                _loadCardAssetList.Clear();
            }

            if (_dialogDeckList != null)
            {
                _dialogDeckList.SetDisp(true);
            }
        }

        /// <summary>
        /// デッキログ削除の確認ダイアログ生成
        /// </summary>
        /// <param name="deckLogData">デッキログ</param>
        private void CreateConfirmDialogDeleteDeckLog(DeckLogData deckLogData)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetTitleLabel(Data.SystemText.Get("Guild_Chat_0035"));
            dialog.SetText(Data.SystemText.Get("Guild_Chat_0036"), false);
            dialog.SetButtonText(Data.SystemText.Get("Guild_Chat_0037"));
            dialog.SetPanelDepth(DEPTH_CONFIRM_DIALOG);
            // The deck's format and message ID are captured now, since confirming may happen
            // later.
            dialog.onPushButton1 = () => { DeleteDeckLog(deckLogData.DeckData.Format, deckLogData.MessageId); };
        }
        
        /// <summary>
        /// デッキのログ削除（APIリクエスト）
        /// </summary>
        /// <param name="format">フォーマット</param>
        /// <param name="messageId">メッセージID</param>
        private void DeleteDeckLog(Format format, int messageId)
        {
            // Closing the view first releases its card assets and shows the list dialog again
            // before the request starts.
            OnCloseDeckView();
            
            var task = new GuildChatDeleteGuildDeck();
            task.SetParameter(Data.FormatConvertApi(format), messageId);
            _logUI.GuildChat.StartConnectCommon(task, /* onSuccess */ r =>
            {
                CreateCompleteDialogDeleteDeckLog();
                // Removes the deleted deck from the chat log by its message ID.
                _logUI.UpdateChatLogDeleteDeck(messageId);

                // The list is rebuilt only if a list dialog was opened earlier, using the fresh
                // lists from the delete response and staying on the deleted deck's format.
                if (_dialogDeckList != null)
                {
                    // 再開
                    _dialogDeckList.Close();
                    UpdateDeckLogListAndCreateDialog(task.DeckLogListRotation, task.DeckLogListUnlimited, task.DeckLogListPreRotation, format);
                }
            });
        }

        /// <summary>
        /// デッキログ削除の完了ダイアログ生成
        /// </summary>
        private void CreateCompleteDialogDeleteDeckLog()
        {
            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetText(Data.SystemText.Get("Guild_Chat_0038"), false);
            dialog.SetPanelDepth(DEPTH_CONFIRM_DIALOG);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }
        
        /// <summary>
        /// デッキログ一覧ダイアログを生成
        /// </summary>
        private void UpdateDeckLogListAndCreateDialog(List<DeckLogData> deckLogListRotation, List<DeckLogData> deckLogListUnlimited, List<DeckLogData> deckLogListPreRotation, Format defaultFormat)
        {
            // All three entries are replaced together so every format key is present for
            // CreateDialogDeckList and the format switch.
            _deckLogDataListFormatDict[Format.Rotation] = deckLogListRotation;
            _deckLogDataListFormatDict[Format.Unlimited] = deckLogListUnlimited;
            _deckLogDataListFormatDict[Format.PreRotation] = deckLogListPreRotation;

            CreateDialogDeckList(defaultFormat);
        }
    }
}
