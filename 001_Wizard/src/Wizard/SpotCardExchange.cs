/*
 * Runs the spot card exchange screen. It first loads the profile atlas, then builds one tab per
 * class and fetches the exchangeable card list from the server, grouped by class. Picking a class
 * loads card objects for that class's entries in list order, and each scroll plate pairs entry i
 * with card object i. Tapping a card opens a shared detail view that can be swiped to neighbouring
 * cards. Confirming an exchange sends a request, then refetches the list and redraws the current
 * class. Card objects and their asset paths are released before each new load and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class SpotCardExchange : MonoBehaviour
    {
        /// <summary>
        /// Sprite name for the NONE class tab; every other class uses a two-digit numbered name.
        /// </summary>
        private const string SPRITE_CLASS_TAB_NEUTRAL = "class_tab_neutral";
        private const int CONFIRM_DIALOG_DEPTH = 100;   // 確認ダイアログのデプス
        private const int CARD_OBJECT_DEPTH = 20;       // カードオブジェクトのデプス
        private const float CARD_OBJECT_SCALE = 0.36f;
        /// <summary>
        /// Scale handed to AddColliderToFrame, so each card's tap area is sized from its frame.
        /// </summary>
        private const float CARD_OBJECT_COLLIDER_SCALE = 0.9f;

        [SerializeField]
        private UILabel _labelSpotCardPoint;                // スポットカードポイント
        [SerializeField]
        private GuildScrollViewUI _spotCardScrollView;     // スポットカードリストスクロールビュー
        [SerializeField]
        private UILabel _labelNoSpotCardList;               // スポットカードがないメッセージラベル
        [SerializeField]
        private UI.Common.TabList _tabListClass;            // クラス表示タブリスト
        [SerializeField]
        private UISprite _spriteClassTab;                   // クラス表示タブのスプライト
        [SerializeField]
        private PurchaseConfirm _purchaseConfirmDialog;     // 購入確認用画面

        private UIAtlas _atlasProfile;                      // プロフィール画面のアトラス
        /// <summary>
        /// Built in the same order as the displayed class's card list, because InitializePlate and
        /// detail swiping both assume index i means the same card in each. It stays null until the
        /// first load.
        /// </summary>
        private List<UIBase_CardManager.CardObjData> _cardObjectList;  // カードオブジェクトのリスト

        [SerializeField]
        private GameObject _cardObjectRoot;                 // カード置き場
        [SerializeField]
        private GameObject _cardDetailRoot;                 // カード詳細画面置き場
        private CardDetailUI _cardDetail;                   // カード詳細画面
        private int _cardDetailIndex;                       // カード詳細画面に表示されているカードのインデックス
        private CardBasePrm.ClanType _displayClassType;                   // 表示しているクラス
        /// <summary>
        /// Atlas paths are kept apart from card paths so that reloading cards for another class
        /// never releases the tab atlas.
        /// </summary>
        private List<string> _loadedResourceList = new List<string>();    // ロードしているリソースのイメージデータのパスリスト
        private List<string> _loadedCardResourceList = new List<string>();// カードオブジェクトのロードしているリソースパスのリスト
        /// <summary>
        /// The whole dictionary is replaced by each server response. ShowExchangeableSpotCardList
        /// and InitializePlate index it directly, so the displayed class must be one of its keys.
        /// </summary>
        private Dictionary<CardBasePrm.ClanType, List<SpotCardExchangeInfo>> _spotCardListInClassDict    // クラスごとのスポットカードリスト 
            = new Dictionary<CardBasePrm.ClanType, List<SpotCardExchangeInfo>>();                        // (キーはCardBasePrm.ClanType)


        // スポットカード交換所画面の初期化
        public void Init()
        {
            // The point label stays hidden until the first server response has filled it in.
            _labelSpotCardPoint.gameObject.SetActive(false);
            // The detail dialog is created before any card objects exist, so their click handlers
            // always have a target.
            InitCardDetail();
            // Tabs need _atlasProfile, so InitClassTab runs only in this callback, after the atlas
            // has loaded.
            StartCoroutine(LoadInitialResources(() =>
            {
                InitClassTab();
                // 全クラスのスポットカード交換リストを表示
                UpdateExchangeableSpotCardList(CardBasePrm.ClanType.ALL);
            }));
        }

        // 最初にロードしておきたいリソース
        private System.Collections.IEnumerator LoadInitialResources(System.Action onFinish)
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
            yield return StartCoroutine(LoadProfileAtlas());
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            Cute.EventExtension.Call(onFinish);
        }

        // プロフィール画面のアトラスファイルをロードする
        private System.Collections.IEnumerator LoadProfileAtlas()
        {
            // The path from the default call is the one loaded and recorded for unloading. The
            // path from the call with extra arguments is used to fetch the loaded GameObject that
            // carries the UIAtlas.
            string profileAtlasName = UIManager.GetInstance().GetSceneAssetPath(UIManager.AssetBundleNames.Profile);
            // アトラスファイルのロードが終わるまで待つ
            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(profileAtlasName));
            _loadedResourceList.Add(profileAtlasName);

            profileAtlasName = UIManager.GetInstance().GetSceneAssetPath(UIManager.AssetBundleNames.Profile, null, true);
            // アトラスファイルのオブジェクトデータをロードする
            _atlasProfile = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(profileAtlasName).GetComponent<UIAtlas>();
        }

        // ロードしたリソースをアンロードする
        private void UnloadResources()
        {
            // The list is cleared after removal, so a second call removes nothing twice.
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
            _loadedResourceList.Clear();
        }

        private void OnDestroy()
        {
            // Both the atlas group and the card objects with their asset paths are released when
            // the screen goes away.
            UnloadResources();
            UnloadCardObject();
        }

        // カード詳細画面の初期化
        private void InitCardDetail()
        {
            // The drag and update callbacks route back here, so swiping and arrow visibility
            // follow _cardObjectList and _cardDetailIndex.
            _cardDetail = DialogCreator.CreateCardDetailDialog(_cardDetailRoot, "Detail");
            _cardDetail.OnDragCard = CardDetailDragCallback;
            _cardDetail.OnDetailCardUpdate = UpdateCardDetailArrowButtonVisible;
            _cardDetail.gameObject.SetActive(false);
        }

        // 交換可能スポットカードのカードオブジェクトの初期化
        private System.Collections.IEnumerator LoadCardObject(List<int> cardIdList, System.Action onFinish)
        {
            // An empty list returns before unloading, so the current card objects remain. The only
            // caller passes a non-empty list.
            if (cardIdList.Count == 0)
            {
                Cute.EventExtension.Call(onFinish);
                yield break;
            }
            // The previous class's card objects are destroyed and their asset paths released
            // before the new ones load.
            UnloadCardObject();

            UIManager uiMgr = UIManager.GetInstance();
            uiMgr.createInSceneCenterLoading(false, false, true);

            // CardLoadSelect reports completion only through its callback, so the coroutine polls
            // this flag once per frame.
            bool isLoaded = false;
            uiMgr.CardLoadSelect(null, cardIdList, gameObject.layer, true,
                () => { isLoaded = true; },
                false,
                CardMaster.UseType.Default);
            while (!isLoaded)
            {
                yield return null;
            }

            InitCardObject();

            uiMgr.closeInSceneCenterLoading(true, false);

            Cute.EventExtension.Call(onFinish);
        }

        // カードオブジェクトテンプレートをカードIDリスト順に並べる
        private void InitCardObject()
        {
            // Copies the manager's card objects and asset paths, then clears the manager's lists.
            // From then on this screen holds them, and UnloadCardObject destroys and releases
            // them.
            var cardList = UIManager.GetInstance().getCardList2DObjs();
            _cardObjectList = new List<UIBase_CardManager.CardObjData>(cardList);
            cardList.Clear();

            List<string> loadedResourceList = Cute.Toolbox.ResourcesManager.CardListAssetPathList;
            _loadedCardResourceList.AddRange(new List<string>(loadedResourceList));
            loadedResourceList.Clear();

            if (_cardObjectList == null)
            {
                return;
            }

            for (int i = 0; i < _cardObjectList.Count; i++)
            {
                var cardObject = _cardObjectList[i].CardObj;
                // Each card starts hidden; SpotCardExchangePlate.SetCardObject activates it when
                // it is placed on a plate.
                cardObject.SetActive(false);

                // 子オブジェクトにカード画像があれば
                foreach (var texture in cardObject.GetComponentsInChildren<UITexture>())
                {
                    // For children named with CardTexture, the material's texture moves into
                    // mainTexture and the material is cleared, so the UITexture draws the texture
                    // directly.
                    if (texture.name.Contains("CardTexture"))
                    {
                        UITexture tex = texture.GetComponent<UITexture>();
                        var mat = tex.material;
                        tex.mainTexture = mat.mainTexture;
                        tex.material = null;
                    }
                }

                // Cards are parked under _cardObjectRoot until a plate borrows one.
                cardObject.transform.parent = _cardObjectRoot.transform;

                var card = cardObject.GetComponent<CardListTemplate>();
                card.HideNum();
                card._newLabel.gameObject.SetActive(false);

                card.SetId(_cardObjectList[i].ids);
                card.SetScale(CARD_OBJECT_SCALE);
                card.AddDepth(CARD_OBJECT_DEPTH);

                // A for-loop variable is shared across iterations, so i is copied. Without the
                // copy every click handler would see the final value of i.
                int tempIndex = i;
                var collider = card.AddColliderToFrame(CARD_OBJECT_COLLIDER_SCALE);
                collider.onClick = g =>
                {
                    // Records the tapped index, so swiping and arrow visibility start from this
                    // card.
                    _cardDetailIndex = tempIndex;
                    _cardDetail.OnPushCardDetailOn(cardObject);
                };
            }
        }

        // カード詳細画面をドラッグしたときに呼出される
        private void CardDetailDragCallback(Vector2 vec)
        {
            if (!_cardDetail.IsEnableShowDetail)
            {
                return;
            }

            float positionX = vec.x;
            // 移動量が小さい時は反応無し
            if (Mathf.Abs(positionX) < 70f)
            {
                return;
            }
            // Dragging right (positive x) moves to the previous card, and dragging left moves to
            // the next. From index 3, x = +90 gives 2 and x = -90 gives 4.
            int nextIndex = (positionX > 0f) ? _cardDetailIndex - 1 : _cardDetailIndex + 1;
            // Stops at both ends. With 5 cards at index 4, a left drag gives 5, which is rejected
            // without a sound.
            if (nextIndex < 0 || _cardObjectList.Count <= nextIndex)
            {
                return;
            }

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

            // The current detail is closed before the neighbour is shown, and the index is updated
            // only after the switch.
            _cardDetail.CloseDefault(false);
            _cardDetail.ShowCardDetail(_cardObjectList[nextIndex].CardObj);
            _cardDetailIndex = nextIndex;
            UpdateCardDetailArrowButtonVisible();
        }

        // 矢印オブジェクトの表示判断
        private void UpdateCardDetailArrowButtonVisible()
        {
            // The left arrow shows only if a previous card exists, and the right arrow only if a
            // next one exists. With a single card at index 0, neither shows.
            _cardDetail.LeftButtonVisible = _cardDetailIndex > 0;
            _cardDetail.RightButtonVisible = _cardDetailIndex < _cardObjectList.Count - 1;
        }

        // カードオブジェクトテンプレートのアンロード
        private void UnloadCardObject()
        {
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedCardResourceList);
            _loadedCardResourceList.Clear();
            
            if (_cardObjectList != null)
            {
                for (int i = 0; i < _cardObjectList.Count; i++)
                {
                    Destroy(_cardObjectList[i].CardObj.gameObject);
                }
                _cardObjectList.Clear();
            }
        }

        // クラスタブを生成
        private void InitClassTab()
        {
            _spriteClassTab.atlas = _atlasProfile;
            // Adds one tab for each ClanType value whose integer is below ALL; ALL itself gets no
            // tab.
            for (int i = 0; i < (int)CardBasePrm.ClanType.ALL; i++)
            {
                // Declared inside the loop, so each tab's click handler captures its own class.
                CardBasePrm.ClanType classType = (CardBasePrm.ClanType)i;

                string className;
                if (classType == CardBasePrm.ClanType.NONE)
                {
                    className = SPRITE_CLASS_TAB_NEUTRAL;
                }
                else
                {
                    // For example, i = 3 gives "class_tab_03".
                    className = "class_tab_" + i.ToString("00");
                }
                var tab = _tabListClass.AddTab((g) =>
                {
                    // Tapping the class already shown does nothing, which avoids a needless reload
                    // of card objects.
                    if (classType != _displayClassType)
                    {
                        ShowExchangeableSpotCardList(classType);
                    }
                }, className);
                // For example, i = 3 names the tab "Class_3(Clone)".
                tab.name = "Class_" + i.ToString() + "(Clone)";
            }
            _tabListClass.Reset();
        }

        // 表示しているスポットカードポイントを更新
        private void UpdateDisplaySpotCardPoint()
        {
           _labelSpotCardPoint.text = GetHaveSpotCardPoint().ToString();
        }

        // 現在所持しているスポットカードポイント
        private int GetHaveSpotCardPoint()
        {
            // Reads the cached player value; there is no network request here.
            return PlayerStaticData.UserSpotCardPointCount;
        }

        // 交換可能なスポットカード情報を更新
        private void UpdateExchangeableSpotCardList(CardBasePrm.ClanType displayClassType)
        {
            // The request returns every class's list. displayClassType only picks which one to
            // show once the response arrives.
            var task = new Wizard.Scripts.Network.Data.TaskData.SpotCardExchange.SpotCardExchangeInfoTask();
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (code) =>
            {
                // Replaces the whole dictionary and refreshes the point label before drawing the
                // chosen class.
                _spotCardListInClassDict = task.ExchangeableSpotCardListInClassDict;
                UpdateDisplaySpotCardPoint();
                _labelSpotCardPoint.gameObject.SetActive(true);
                ShowExchangeableSpotCardList(displayClassType);
            }));
        }

        // 交換可能なスポットカードリストを表示
        private void ShowExchangeableSpotCardList(CardBasePrm.ClanType classType)
        {
            // Set before the asynchronous load, so tab taps compare against the new class while
            // loading is still under way.
            _displayClassType = classType;
            var cardList = _spotCardListInClassDict[_displayClassType];
            // Hidden during loading and shown again in the load callback.
            _spotCardScrollView.SetVisiable(false);

            if (cardList.Count > 0)
            {
                // Each entry's CardId is mapped to the master data's ResourceCardId, which is what
                // card objects are loaded by. Order is kept, so index i matches in both lists.
                var cardIdList = new List<int>(cardList.Count);
                var master = CardMaster.GetInstance(CardMaster.UseType.Default);
                for (int i = 0; i < cardList.Count; i++)
                {
                    var prm = master.GetCardParameterFromId(cardList[i].CardId);
                    cardIdList.Add(prm.ResourceCardId);
                }

                StartCoroutine(LoadCardObject(cardIdList, () =>
                {
                    _spotCardScrollView.SetVisiable(true);
                    // One plate per entry; InitializePlate fills each plate by index.
                    _spotCardScrollView.CreateScrollView(cardList.Count, InitializePlate);
                    _labelNoSpotCardList.gameObject.SetActive(false);
                }));
            }
            else
            {
                // An empty class shows the message and leaves the scroll view hidden. Card objects
                // from the previous class are not unloaded here.
                _labelNoSpotCardList.gameObject.SetActive(true);
            }
        }

        // スポットカード交換スクロールプレート初期化
        private void InitializePlate(int index, GameObject plate)
        {
            var cardList = _spotCardListInClassDict[_displayClassType];
            // Plates past the end of the list are hidden.
            if (index >= cardList.Count)
            {
                plate.SetActive(false);
                return;
            }

            var exchangePlate = plate.GetComponent<SpotCardExchangePlate>();
            // The current point total goes to the plate so it can grey out the button when points
            // fall short.
            exchangePlate.SetData(cardList[index], GetHaveSpotCardPoint(), OnClickConfirmExchangeButton);
            // Lends the card object at the same index, and gives _cardObjectRoot as the place to
            // return the plate's previous card.
            exchangePlate.SetCardObject(_cardObjectList[index].CardObj, _cardObjectRoot);
        }

        // 交換確認ボタン押下時
        private void OnClickConfirmExchangeButton(SpotCardExchangeInfo spotCardExchangeInfo)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            ShowConfirmExchangeDialog(spotCardExchangeInfo);
        }

        // 確認ダイアログ表示
        private void ShowConfirmExchangeDialog(SpotCardExchangeInfo spotCardExchangeInfo)
        {
            var systemText = Data.SystemText;

            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetTitleLabel(systemText.Get("Shop_0153"));
            dialog.SetButtonText(systemText.Get("Shop_0154"), null, null);
            dialog.SetPanelDepth(CONFIRM_DIALOG_DEPTH);
            // Only button 1 sends the exchange request.
            dialog.onPushButton1 += () =>
            {
                OnClickExchangeButton(spotCardExchangeInfo);
            };

            // A copy of the PurchaseConfirm template becomes the dialog body and shows the cost,
            // the card text and the current points.
            var confirmObj = Instantiate(_purchaseConfirmDialog);
            dialog.SetObj(confirmObj.gameObject);
            confirmObj.SetSpotCardPointConfirmDialog(spotCardExchangeInfo.ExchangePoint,
                systemText.Get("Shop_0152", new string[] { spotCardExchangeInfo.GetExchangeCardText() }),
                GetHaveSpotCardPoint()
                );
        }

        // 交換ボタン押下時
        private void OnClickExchangeButton(SpotCardExchangeInfo spotCardExchangeInfo)
        {
            var task = new Wizard.Scripts.Network.Data.TaskData.SpotCardExchange.SpotCardExchangeTask();
            // The request carries the card ID and the point cost taken from the entry.
            task.SetParameter(spotCardExchangeInfo.CardId, spotCardExchangeInfo.ExchangePoint);
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (code) =>
            {
                // After the response, the success dialog opens and the label refreshes. The list
                // is then refetched for the current class, which reloads card objects and
                // refreshes the label again.
                ShowSuccessExchangeDialog(spotCardExchangeInfo.GetExchangeCardText());
                UpdateDisplaySpotCardPoint();
                UpdateExchangeableSpotCardList(_displayClassType);
            }));
        }

        // スポットカード交換完了ダイアログを表示
        private void ShowSuccessExchangeDialog(string exchangedCardName)
        {
            string text = Data.SystemText.Get("Shop_0155", new string[] { exchangedCardName });
            var dialog = UIManager.GetInstance().CreateConfirmationDialog(text);
            dialog.SetPanelDepth(CONFIRM_DIALOG_DEPTH);
        }
    }
}
