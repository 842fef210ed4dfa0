/*
 * Builds the content of the gacha-point exchange dialog: class tabs, a scroll list of exchangeable
 * cards with their card art, a swipeable card detail view, and the confirm and exchange flow.
 * CreateCardList sets up the detail view, loads the profile atlas, builds the tabs, and then
 * requests the exchange data for the ALL class. Each tab switch reloads the card art for the
 * chosen class before the scroll view is rebuilt. Plates, detail navigation and tap handlers all
 * index into _cardObjectList in the same order as the displayed class's exchange list. Loaded
 * atlas and card assets are tracked in two lists so they can be released separately, the card
 * assets on each reload and both on destroy.
 */
using UnityEngine;
using Cute;
using Wizard.UI.Common;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GachaPointExchange : MonoBehaviour
    {
        const string SPRITE_CLASS_TAB_NEUTRAL = "class_tab_neutral";

        /// <summary>
        /// The confirm dialog sits at depth 600, and its inner reward panel at 610 so the reward
        /// list draws above it. Both share sorting order 2.
        /// </summary>
        const int CONFIRM_DIALOG_DEPTH = 600;
        const int CONFIRM_DIALOG_INNER_DEPTH = 610;
        const int SORTING_ORDER_REWARD_DIALOG = 2;

        const int CARD_OBJECT_DEPTH = 20;
        const float CARD_OBJECT_SCALE = 0.36f;
        const float CARD_OBJECT_COLLIDER_SCALE = 0.9f;

        [SerializeField]
        GuildScrollViewUI _gachaPointScrollView;
        [SerializeField]
        TabList _tabListClass;
        [SerializeField]
        UISprite _spriteClassTab;
        UIAtlas _atlasProfile;
        /// <summary>
        /// Holds the card objects for the currently displayed class. Entry i belongs to entry i of
        /// the exchange list, and it is null until the first card load.
        /// </summary>
        System.Collections.Generic.List<UIBase_CardManager.CardObjData> _cardObjectList;
        [SerializeField]
        GameObject _cardObjectRoot;
        [SerializeField]
        GameObject _cardDetailRoot;
        CardDetailUI _cardDetail;
        /// <summary>
        /// Position in _cardObjectList of the card shown in the detail view. It is set on tap and
        /// moved by swipes.
        /// </summary>
        int _cardDetailIndex;
        CardBasePrm.ClanType _displayClassType;
        [SerializeField]
        GameObject _prefabRewardConfirmDialog;
        [SerializeField]
        GameObject _prefabExchangeConfirmDialog;

        int _cardPackId;
        int _exchangeableGachaPoint;
        bool _isExchangeable;

        System.Action _closeDialogCallBack;
        System.Action _packInfoCallBack;

        /// <summary>
        /// Holds the atlas bundle paths, released only by UnloadResources.
        /// </summary>
        System.Collections.Generic.List<string> _loadedResourceList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Holds the card art asset paths taken over from ResourcesManager, released on every card
        /// reload and on destroy.
        /// </summary>
        System.Collections.Generic.List<string> _loadedCardResourceList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Maps each class to its exchangeable entries. It is replaced wholesale by each server
        /// response, and GrayOutUnnecessaryTab expects a key for every class from ALL up to
        /// CLAN_MAX.
        /// </summary>
        System.Collections.Generic.Dictionary<CardBasePrm.ClanType, System.Collections.Generic.List<GachaPointExchangeInfo>> _exchangableRewardListInClassDict =
            new System.Collections.Generic.Dictionary<CardBasePrm.ClanType, System.Collections.Generic.List<GachaPointExchangeInfo>>();

        /// <summary>
        /// Must be called before the exchange flow completes, because the success dialog and the
        /// exchange response invoke these callbacks. Both are null-checked.
        /// </summary>
        public void SetCallBack(System.Action closeDialogCallBack, System.Action packInfoCallBack)
        {
            _closeDialogCallBack = closeDialogCallBack;
            _packInfoCallBack = packInfoCallBack;
        }

        /// <summary>
        /// カード一覧の作成
        /// </summary>
        public void CreateCardList(int cardPackId, int exchangeableGachaPoint, bool isExchangeable)
        {
            _cardPackId = cardPackId;
            _exchangeableGachaPoint = exchangeableGachaPoint;
            _isExchangeable = isExchangeable;

            // The detail dialog must exist before any card object is created, because each card's
            // tap handler opens it.
            InitCardDetail();

            StartCoroutine(LoadInitialResources(() =>
            {
                // Tabs are built only after the atlas is loaded, because InitClassTab assigns
                // _atlasProfile to the tab sprite.
                InitClassTab();
                // ALLを表示
                UpdateExchangeableCardList(CardBasePrm.ClanType.ALL);
            }));
        }

        System.Collections.IEnumerator LoadInitialResources(System.Action onFinish)
        {
            var uiMgr = UIManager.GetInstance();
            // Shows a centred loading indicator for the duration of the atlas load.
            uiMgr.createInSceneCenterLoading(false, false, true);
            yield return StartCoroutine(LoadProfileAtlas());
            uiMgr.closeInSceneCenterLoading(true, false);

            Cute.EventExtension.Call(onFinish);
        }

        // ガチャタブのAtlasを読み込む
        System.Collections.IEnumerator LoadProfileAtlas()
        {
            string profileAtlasName = UIManager.GetInstance().GetSceneAssetPath(UIManager.AssetBundleNames.Profile);
            // Loads the asset bundle first and records its path for later unloading. The second
            // path lookup, with its third argument set to true, then names the atlas object inside
            // it.
            yield return StartCoroutine(ResourcesManager.LoadAssetAsync(profileAtlasName));
            _loadedResourceList.Add(profileAtlasName);
            profileAtlasName = UIManager.GetInstance().GetSceneAssetPath(UIManager.AssetBundleNames.Profile, null, true);
            _atlasProfile = ResourcesManager.LoadObject<GameObject>(profileAtlasName).GetComponent<UIAtlas>();
        }

        void UnloadResources()
        {
            ResourcesManager.RemoveAssetGroup(_loadedResourceList);
            _loadedResourceList.Clear();
        }

        private void OnDestroy()
        {
            UnloadResources();
            // Releases both the atlas bundle and the card art along with their card objects.
            UnloadCardObject();
        }

        void InitCardDetail()
        {
            // The detail dialog is created under _cardDetailRoot and kept hidden until a card is
            // tapped. Swipes go to CardDetailDragCallback, and detail updates refresh the arrow
            // buttons.
            _cardDetail = DialogCreator.CreateCardDetailDialog(_cardDetailRoot, "Detail");
            _cardDetail.OnDragCard = CardDetailDragCallback;
            _cardDetail.OnDetailCardUpdate = UpdateCardDetailArrowButtonVisible;
            _cardDetail.gameObject.SetActive(false);
        }

        //カード立ち絵ロード
        System.Collections.IEnumerator LoadCardObject(System.Collections.Generic.List<int> cardIdList, System.Action onFinish)
        {
            // With no cards to load, the callback runs at once and the previous card objects are
            // left as they were.
            if (cardIdList.Count == 0)
            {
                Cute.EventExtension.Call(onFinish);
                yield break;
            }

            // The previous class's card objects and assets are released before new art is
            // requested.
            UnloadCardObject();

            UIManager uiMgr = UIManager.GetInstance();
            uiMgr.createInSceneCenterLoading(false, false, true);
            bool isLoaded = false;
            uiMgr.CardLoadSelect(null, cardIdList, gameObject.layer, true, () =>
            {
                isLoaded = true;
            },false);
            // Polls once per frame until CardLoadSelect reports completion through its callback.
            while (!isLoaded)
            {
                yield return null;
            }
            InitCardObject();
            uiMgr.closeInSceneCenterLoading(true, false);

            Cute.EventExtension.Call(onFinish);
        }

        void InitCardObject()
        {
            var cardMgr = UIManager.GetInstance().getCardList2DObjs();
            // Takes ownership of the freshly loaded card objects by copying the manager's shared
            // list and then clearing it. The asset paths are copied and cleared the same way, so
            // this class is the one that later releases them.
            _cardObjectList = new System.Collections.Generic.List<UIBase_CardManager.CardObjData>(cardMgr);
            cardMgr.Clear();

            var cardAssetList = ResourcesManager.CardListAssetPathList;
            _loadedCardResourceList.AddRange(new System.Collections.Generic.List<string>(cardAssetList));
            cardAssetList.Clear();

            if (_cardObjectList == null)
            {
                return;
            }

            for (int i = 0; i < _cardObjectList.Count; i++)
            {
                GameObject obj = _cardObjectList[i].CardObj;
                obj.SetActive(false);

                // カードテクスチャのマスクを無効化
                var textures = obj.GetComponentsInChildren<UITexture>();
                // Only children whose name contains "CardTexture" are changed. Each one gets its
                // material's main texture and loses the masking material.
                foreach (var texture in textures)
                {
                    if (!texture.name.Contains("CardTexture")) continue;

                    var uiTexture = texture.GetComponent<UITexture>();
                    var mat = uiTexture.material;
                    uiTexture.mainTexture = mat.mainTexture;// メインテクスチャの移し替え
                    uiTexture.material = null;  // マスク用マテリアル情報を削除
                }

                // Cards are parked under _cardObjectRoot while hidden. Plates move them into place
                // and back again.
                obj.transform.parent = _cardObjectRoot.transform;
                var templa = obj.GetComponent<CardListTemplate>();
                templa.HideNum();
                templa._newLabel.gameObject.SetActive(false);
                templa.SetId(_cardObjectList[i].ids);
                templa.SetScale(CARD_OBJECT_SCALE);
                templa.AddDepth(CARD_OBJECT_DEPTH);
                // The loop variable is shared across iterations of a for loop, so it is copied
                // here to give each tap handler its own index.
                var tempIndex = i;
                var colliderFrame = templa.AddColliderToFrame(CARD_OBJECT_COLLIDER_SCALE);
                colliderFrame.onClick = go =>
                {
                    _cardDetailIndex = tempIndex;
                    _cardDetail.OnPushCardDetailOn(obj);
                };
            }
        }

        //カード詳細移動
        void CardDetailDragCallback(Vector2 vec)
        {
            // Swipes are ignored unless the detail view is actually showing a card.
            if (!_cardDetail.IsEnableShowDetail)
            {
                return;
            }

            float x = vec.x;
            // Horizontal drags shorter than 70 in either direction are ignored.
            if (Mathf.Abs(x) < 70)
            {
                return;
            }

            var nextIndex = _cardDetailIndex;
            // A rightward drag moves to the previous card and a leftward drag to the next. For
            // example, from index 3, an x of 120 gives 2 and an x of -120 gives 4.
            nextIndex += x > 0 ? -1 : 1;

            // Moves past either end are dropped without sound or any change.
            if (nextIndex < 0 || _cardObjectList.Count <= nextIndex)
            {
                return;
            }

            // スライド時のサウンド
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

            _cardDetail.CloseDefault(false);
            _cardDetail.ShowCardDetail(_cardObjectList[nextIndex].CardObj);
            _cardDetailIndex = nextIndex;

            UpdateCardDetailArrowButtonVisible();
        }

        //カード詳細矢印ボタン表示状態更新
        void UpdateCardDetailArrowButtonVisible()
        {
            // For example, with 5 cards, index 0 hides the left arrow and index 4 hides the right
            // arrow.
            _cardDetail.LeftButtonVisible = _cardDetailIndex > 0;
            _cardDetail.RightButtonVisible = _cardDetailIndex < _cardObjectList.Count - 1;
        }

        void UnloadCardObject()
        {
            ResourcesManager.RemoveAssetGroup(_loadedCardResourceList);
            _loadedCardResourceList.Clear();
            // Before the first load the list is null, so only the asset release runs.
            if (_cardObjectList != null)
            {
                for (int i = 0; i < _cardObjectList.Count; i++)
                {
                    Destroy(_cardObjectList[i].CardObj.gameObject);
                }
                _cardObjectList.Clear();
            }
        }
        void InitClassTab()
        {
            _spriteClassTab.atlas = _atlasProfile;
            // Adds one tab for every class value from 0 up to CLAN_MAX. GrayOutUnnecessaryTab
            // relies on each tab's index equalling its class's integer value.
            for (int i = 0; i < (int)CardBasePrm.ClanType.CLAN_MAX; i++)
            {
                // This is declared inside the loop, so each tab's handler captures its own class.
                CardBasePrm.ClanType classType = (CardBasePrm.ClanType)i;

                // Neutralはclass_tab_neutralを使う
                string classTabName = (classType == CardBasePrm.ClanType.NEUTRAL) ? SPRITE_CLASS_TAB_NEUTRAL :
                    "class_tab_" + i.ToString("00");
                var tab = _tabListClass.AddTab((_) =>
                {
                    // Tapping the tab of the class already shown does not reload it.
                    if (classType == _displayClassType)
                    {
                        return;
                    }
                    ShowExchangeableCardList(classType);
                }, classTabName);
                tab.name = "Class_" + i.ToString() + "(Clone)";
            }
            _tabListClass.Reset();
        }

        // 交換できるカードがない職をグレーアウトする
        void GrayOutUnnecessaryTab()
        {
            for (var clanType = CardBasePrm.ClanType.ALL; clanType < CardBasePrm.ClanType.CLAN_MAX; clanType += 1)
            {
                if (_exchangableRewardListInClassDict[clanType].Count == 0)
                {
                    // This only sets the gray state; tabs are never ungrayed here.
                    _tabListClass.SetTabToGrayByIndex((int)clanType, true);
                }
            }
        }

        // ガチャポイントで交換できるカード情報の取得と一覧表示
        void UpdateExchangeableCardList(CardBasePrm.ClanType displayClassType)
        {
            var task = new Scripts.Network.Data.TaskData.SpotCardExchange.GachaPointExchangeInfoTask();
            task.SetParameter(_cardPackId);
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (code) =>
            {
                // The code the server returns is not inspected. The dictionary is replaced, the
                // tabs are grayed, and the requested class is shown.
                _exchangableRewardListInClassDict = task.ExchangeableRewardListInClassDict;
                GrayOutUnnecessaryTab();
                ShowExchangeableCardList(displayClassType);
            }));
        }

        void ShowExchangeableCardList(CardBasePrm.ClanType classType)
        {
            // Set first so the tab guard and InitializePlate both see the class now being shown.
            _displayClassType = classType;
            var cardList = _exchangableRewardListInClassDict[_displayClassType];
            // Hidden while the card art loads, so plates are never built against a list of stale
            // card objects.
            _gachaPointScrollView.SetVisiable(false);

            var cardIdList = new System.Collections.Generic.List<int>(cardList.Count);
            CardMaster cardMaster = CardMaster.GetInstance();
            for (int i = 0; i < cardList.Count; i++)
            {
                var cardParameter = cardMaster.GetCardParameterFromId(cardList[i].CardId);
                // Art is loaded by each card's ResourceCardId, in the same order as the exchange
                // entries, so that index i keeps matching.
                cardIdList.Add(cardParameter.ResourceCardId);
            }

            StartCoroutine(LoadCardObject(cardIdList, () =>
            {
                _gachaPointScrollView.SetVisiable(true);
                // One plate is requested per exchange entry, and each plate is filled by
                // InitializePlate.
                _gachaPointScrollView.CreateScrollView(cardList.Count, InitializePlate);
            }));
        }

        // プレートの初期化(この関数に SimpleScrollViewUI 経由で渡す)
        void InitializePlate(int index, GameObject plate)
        {
            var headerInfo = _exchangableRewardListInClassDict[_displayClassType];
            // Plates beyond the number of entries are hidden rather than filled.
            if (index >= headerInfo.Count)
            {
                plate.SetActive(false);
                return;
            }

            // プレートに必要な情報を入れる
            var gachaPointExchangePlate = plate.GetComponent<GachaPointExchangePlate>();
            gachaPointExchangePlate.SetData(headerInfo[index], OnClickConfirmExchangeButton, _isExchangeable);
            // Moves this entry's card object onto the plate. _cardObjectRoot is passed so that any
            // card the plate held before is returned there.
            gachaPointExchangePlate.SetCardObject(_cardObjectList[index].CardObj, _cardObjectRoot);
        }

        void OnClickConfirmExchangeButton(GachaPointExchangeInfo gachaPointExchangeInfo)
        {
            // 決定音
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            ShowConfirmExchangeDialog(gachaPointExchangeInfo);
        }

        void ShowConfirmExchangeDialog(GachaPointExchangeInfo gachaPointExchangeInfo)
        {
            SystemText systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose(false);

            dialog.SetTitleLabel(Data.SystemText.Get("Shop_0173"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Shop_0154"), null, null);
            dialog.SetPanelSortingOrder(SORTING_ORDER_REWARD_DIALOG);
            dialog.SetPanelDepth(CONFIRM_DIALOG_DEPTH);
            // Only the first button starts the exchange. Cancel just closes the dialog.
            dialog.onPushButton1 += () => OnClickExchangeButton(gachaPointExchangeInfo);

            //ガチャポイントの交換確認
            string exchangeText = systemText.Get("Shop_0164", _exchangeableGachaPoint.ToString());
            // 「カード名」を交換しますか？
            string confirmMessage = systemText.Get("Shop_0174", gachaPointExchangeInfo.GetExchangeCardText());

            // 報酬がないパターン
            if (gachaPointExchangeInfo.RewardList.Count == 0)
            {
                dialog.SetSize(DialogBase.Size.S);

                var exchangeConfirmDialog = NGUITools.AddChild(dialog.gameObject, _prefabExchangeConfirmDialog).GetComponent<ExchangeConfirmDialog>();
                // 報酬説明文はなし
                string rewardExplainMessage = string.Empty;
                exchangeConfirmDialog.SetText(exchangeText, confirmMessage, rewardExplainMessage);
                return;
            }

            // 報酬が受け取り済みのパターン
            if (gachaPointExchangeInfo.IsReceived)
            {
                dialog.SetSize(DialogBase.Size.S);

                var exchangeConfirmDialog = NGUITools.AddChild(dialog.gameObject, _prefabExchangeConfirmDialog).GetComponent<ExchangeConfirmDialog>();
                string rewardExplainMessage = systemText.Get("Shop_0166");
                exchangeConfirmDialog.SetText(exchangeText, confirmMessage, rewardExplainMessage);
                return;
            }

            dialog.SetSize(DialogBase.Size.M);

            // ダイアログプレハブをNGUITools.AddChildで生成しRewardConfirmDialogクラスを参照
            var rewardConfirmDialog = NGUITools.AddChild(dialog.gameObject, _prefabRewardConfirmDialog).GetComponent<RewardConfirmDialog>();

            // RewardConfirmDialog にある rewardDialog に _rewardList に格納された報酬を追加し
            // ダイアログの下部に報酬がもらえることを通知する文章とそのダイアログを表示
            string comfirmRewardMessage = systemText.Get("Shop_0165");
            // Passes the inner depth and sorting order so the reward panel draws above this
            // dialog.
            rewardConfirmDialog.CreateRewardConfirmDialog(gachaPointExchangeInfo, CONFIRM_DIALOG_INNER_DEPTH, SORTING_ORDER_REWARD_DIALOG);
            rewardConfirmDialog.SetText(exchangeText, confirmMessage, comfirmRewardMessage);
        }

        void OnClickExchangeButton(GachaPointExchangeInfo gachaPointExchangeInfo)
        {
            var task = new Scripts.Network.Data.TaskData.SpotCardExchange.GachaPointExchangeTask();
            task.SetParameter(gachaPointExchangeInfo.CardId, _cardPackId);
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (code) =>
            {
                // After the exchange response, the pack is stored as the last purchased one, the
                // pack info owner is notified, and a success dialog is shown.
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, _cardPackId);
                _packInfoCallBack?.Call();
                ShowSuccessExchangeDialog(gachaPointExchangeInfo.GetExchangeCardText());
            }));
        }

        void ShowSuccessExchangeDialog(string exchangedCardName)
        {
            SystemText systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetTitleLabel(systemText.Get("Common_0021"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetText(systemText.Get("Shop_0155", exchangedCardName), true);
            dialog.SetPanelDepth(CONFIRM_DIALOG_DEPTH);
            // Closing the success dialog runs the close callback, which in
            // GachaPointExchangeDialog closes the whole exchange dialog.
            dialog.OnClose = () => { _closeDialogCallBack?.Call(); };
        }
    }
}
