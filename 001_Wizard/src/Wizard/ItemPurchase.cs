/*
 * Controls a shop list of items bought with other goods. Init requests the purchase list from the
 * server, then CreateItemView loads the item images, plus card pack icons for card-pack-ticket
 * costs, and builds the scroll view. With several items, at most five plate objects are reused by
 * the wrap content, which maps each realIndex to a data index through OnInitializeItem; a single
 * item gets one plate outside the wrap. A plate's buy button opens a confirmation dialog, and
 * confirming it sends the buy request. On success the currency displays are refreshed and the list
 * is fetched again; plates are rebuilt if the item count or the order of purchase ids changed,
 * otherwise they are only redrawn.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;

namespace Wizard
{
    /// <summary>
    /// アイテム取引のコントローラー
    /// </summary>
    public class ItemPurchase : MonoBehaviour
    {
        /// <summary>
        /// スクロールのオブジェクト量
        /// </summary>
        private const int PRODUCT_SCROLL_OBJECT_NUM = 5;

        /// <summary>
        /// Panel depth given to the purchase success dialog.
        /// </summary>
        private const int DEPTH_PURCHASE_SUCCESS_DIALOG = 100;

        #region inspec

        [SerializeField] private UILabel _redEtherLabel;
        [SerializeField] private UILabel _premierOrbOrbPieceLabel;

        /// <summary>
        /// スクロールビュー
        /// </summary>
        [SerializeField] private UIScrollView _scrollView;

        /// <summary>
        /// ラップコンテンツ
        /// </summary>
        [SerializeField] private UIWrapContent _wrapContent;

        /// <summary>
        /// ラップコンテンツスクロールバー
        /// </summary>
        [SerializeField] private UIScrollBarWrapContent _scrollBarWrapContent;

        /// <summary>
        /// ラップコンテンツスクロールバーサイズ
        /// </summary>
        [SerializeField] private WrapContentsScrollBarSize _wrapContentScrollBarSize;

        /// <summary>
        /// アイテムカードプレートのオリジナルオブジェクト
        /// </summary>
        [SerializeField] private GameObject _itemPlateOriginal;

        /// <summary>
        /// 購買確認ダイアログのプレハブ
        /// </summary>
        [SerializeField] private PurchaseConfirm _prefabConfirmDialog;

        [SerializeField] private UILabel _labelNoItem;

        #endregion

        /// <summary>
        /// アイテムカードプレート
        /// </summary>
        private List<ItemPurchasePlate> _plateList = new List<ItemPurchasePlate>();

        /// <summary>
        /// スクロールビューのアイテムデータリスト
        /// </summary>
        private List<ItemPurchaseData> _itemDataList;

        private ItemPurchaseData _purchaseItemData;

        /// <summary>
        /// Asset paths already loaded; LoadImages skips them, and UnloadImages releases them all on
        /// destroy.
        /// </summary>
        private List<string> _loadedResourceList = new List<string>();

        #region 基本動作

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(System.Action onInitFinCallBack)
        {
            _labelNoItem.gameObject.SetActive(false);
            // The original plate is only a template for cloning, so it stays hidden.
            _itemPlateOriginal.gameObject.SetActive(false);
            _scrollBarWrapContent.m_WrapContents = _wrapContent;

            // The handler reads the list from Wizard.Data.ItemPurchaseInfo, not from the task, and
            // builds the view only after the response arrives.
            StartConnectItemPurchaseInfo(code => {
                _itemDataList = Wizard.Data.ItemPurchaseInfo.itemPurchaseList;
                CreateItemView(onInitFinCallBack);
            });

            // The item counts are shown right away from the current player data, before the server
            // responds.
            UserItemCountUpdate();
        }

        private void CreateItemView(System.Action onFinCallBack = null)
        {
            // An empty list shows the no-item label and hides the scroll view and bar, but the
            // callback is still invoked so the caller's initialization finishes.
            if (_itemDataList.Count <= 0)
            {
                // データがなければ受け皿だけ作って終了
                _labelNoItem.gameObject.SetActive(true);
                _scrollView.gameObject.SetActive(false);
                _scrollBarWrapContent.gameObject.SetActive(false);

                onFinCallBack.Call();
                return;
            }

            _labelNoItem.gameObject.SetActive(false);
            _scrollView.gameObject.SetActive(true);
            _scrollBarWrapContent.gameObject.SetActive(true);

            // 画像の読み込みと、スクロールビューの設定
            StartCoroutine(LoadImages(() => {
                // The plates are built only after the image load has finished, so the textures
                // they request are already loaded.
                StartCoroutine(CreateScrollView(onFinCallBack));
            }));
        }

        private void StartConnectItemPurchaseInfo(System.Action<NetworkTask.ResultCode> callbackOnSuccess)
        {
            var task = new ItemPurchaseInfoTask();
            StartCoroutine(Toolbox.NetworkManager.Connect(task, callbackOnSuccess, null, null, true, false, true));
        }

        /// <summary>
        /// 商品アイテムの画像を読み込み
        /// </summary>
        /// <param name="callBack"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator LoadImages(System.Action callBack = null)
        {
            var resMgr = Toolbox.ResourcesManager;

            // ロード対象アセットリスト
            var assetList = new List<string>();
            for (int i = 0; i < _itemDataList.Count; i++)
            {
                var idata = _itemDataList[i];

                // アイテム画像
                var filePath = resMgr.GetAssetTypePath(idata.textureName, Cute.ResourcesManager.AssetLoadPathType.Item, false);
                // ロード済みでなければ
                if (!assetList.Contains(filePath) && !_loadedResourceList.Contains(filePath))
                {
                    assetList.Add(filePath);
                }

                // カードパック商品券の場合
                if (IsCardPackTicket(idata.require_item_type, idata.RequireUserGoodsId))
                {
                    var item_icon = resMgr.GetAssetTypePath(
                        string.Format("card_pack_{0}_icon", idata.RequireUserGoodsId),
                        Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, false);
                    // ロード済みでなければ
                    if (!assetList.Contains(item_icon) && !_loadedResourceList.Contains(item_icon))
                    {
                        assetList.Add(item_icon);
                    }
                }
            }

            if (0 < assetList.Count)
            {
                yield return StartCoroutine(resMgr.LoadAssetGroupAsync(assetList, null, true));
                // The paths are recorded only after the group load completes.
                _loadedResourceList.AddRange(assetList);
            }

            // 読み込み終了
            callBack.Call();
        }

        private void UnloadImages()
        {
            if ((_loadedResourceList != null))
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
                // Setting the list to null makes a second call do nothing.
                _loadedResourceList = null;
            }
        }

        private System.Collections.IEnumerator CreateScrollView(System.Action onFinishCallback = null)
        {
            _wrapContent.gameObject.SetActive(false);
            // A rebuild destroys the old plates first, so the plate list never mixes old and new
            // objects.
            if (_plateList.Count > 0)
            {
                for (int i = 0; i < _plateList.Count; i++)
                {
                    Destroy(_plateList[i].gameObject);
                }
                _plateList.Clear();
            }

            // With one item the wrap content is disabled and a single plate is placed directly
            // under the scroll view with data index 0.
            if (_itemDataList.Count == 1)
            {
                // アイテムが１個だったら、ラップに頼らず１つだけ作る
                _wrapContent.enabled = false;
                var go = NGUITools.AddChild(_scrollView.gameObject, _itemPlateOriginal).GetComponent<ItemPurchasePlate>();
                go._buyBtnCallBack = OnPushBuyButton;
                go.SetData(0);
                _plateList.Add(go);
            }
            else
            {
                _wrapContent.enabled = true;
                for (int i = 0; i < _itemDataList.Count; i++)
                {
                    // オブジェクト量超えたら読み込みしない
                    if (PRODUCT_SCROLL_OBJECT_NUM <= i)
                    {
                        break;
                    }
                    var go = NGUITools.AddChild(_wrapContent.gameObject, _itemPlateOriginal).GetComponent<ItemPurchasePlate>();
                    go._buyBtnCallBack = OnPushBuyButton;
                    _plateList.Add(go);
                }
            }

            // 初期化待ち
            yield return null;

            // The plates are activated one frame after creation.
            for (var i = 0; i < _plateList.Count; i++)
            {
                _plateList[i].gameObject.SetActive(true);
            }

            // Real indices run from 0 down to -(Count-1); for 3 items, minIndex is -2, and
            // realIndex 0, -1, -2 maps to data 0, 1, 2 in OnInitializeItem.
            _wrapContent.minIndex = -(_itemDataList.Count - 1);
            _wrapContent.maxIndex = 0;

            // 取引アイテムの初期化
            _wrapContent.onInitializeItem = OnInitializeItem;

            _wrapContent.gameObject.SetActive(true);

            ResetScrollView();

            onFinishCallback.Call();
        }

        private void ResetScrollView()
        {
            // ラップ系のUpdateメソッド処理をしないことで、_depBegin変数を、作りたいアイテムに関係付け、
            // onInitializeItem処理時に、みたいところだけ書き替わっている状態になり、スクロールバー動かしても例外処理されない
            _wrapContentScrollBarSize.ContentUpdate();
            // The scroll bar size is updated first, then the plates are sorted, the position is
            // reset, and WrapContent assigns each plate its data.
            _wrapContent.SortBasedOnScrollMovement();
            _scrollView.ResetPosition();
            _wrapContent.WrapContent();
        }

        /// <summary>
        /// 取引アイテムの初期化
        /// </summary>
        /// <param name="go"></param>
        /// <param name="wrapIndex"></param>
        /// <param name="realIndex"></param>
        private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            // Real indices are negative, so negating gives the data index; plates outside the data
            // range are hidden.
            var idx = -realIndex;
            if ((idx >= _itemDataList.Count) || (idx < 0))
            {
                go.SetActive(false);
                return;
            }

            go.SetActive(true);

            // アイテムカード設置
            var item = go.GetComponent<ItemPurchasePlate>();
            item.SetData(idx);
        }

        private void OnDestroy()
        {
            UnloadImages();
        }
        #endregion

        #region アイテムカード押下処理

        private void OnPushBuyButton(ItemPurchaseData itemData)
        {
            // A plate without data does nothing when its button is pressed.
            if (itemData == null)
            {
                return;
            }

            var baseDialog = ShopCommonUtility.CreateBasePopupPurchaseConfirm(new EventDelegate(() =>
            {
                // This runs only when the purchase is confirmed; the item is stored so the success
                // handler can show its name.
                _purchaseItemData = itemData;
                var task = new ItemPurchaseBuyTask();
                // The request carries the purchase id and the remaining stock shown on the plate.
                task.SetParameter(itemData.purchase_id, itemData.rest);
                StartCoroutine(Toolbox.NetworkManager.Connect(task, OnSuccessItemPurchaseBuy, null, null, true, false, true));
            }));

            // The dialog body is instantiated from the prefab and placed inside the shared confirm
            // popup.
            var pc = Instantiate(_prefabConfirmDialog);
            baseDialog.SetObj(pc.gameObject);
            baseDialog.SetTitleLabel(Wizard.Data.SystemText.Get("Shop_0135"));

            // アイテムの名称表示
            var text = Wizard.Data.SystemText.Get("Shop_0101", itemData.purchase_name);
            var numHave = PlayerStaticData.GetHaveUserGoods(itemData.require_item_type, itemData.RequireUserGoodsId);
            // カードパック商品券の場合
            if (IsCardPackTicket(itemData.require_item_type, itemData.RequireUserGoodsId))
            {
                Texture tex;
                // 画像読み込み
                tex = Toolbox.ResourcesManager.LoadObject(
                    Toolbox.ResourcesManager.GetAssetTypePath(
                        string.Format("card_pack_{0}_icon", itemData.RequireUserGoodsId),
                        Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, true), true, false) as Texture;
                // For a card pack ticket the dialog also gets the pack icon; other costs pass a
                // null texture.
                pc.SetConfirmDialog(itemData.require_item_num, text, numHave,itemData.require_item_type, itemData.RequireUserGoodsId, tex);
            }
            else
            {
                pc.SetConfirmDialog(itemData.require_item_num, text, numHave, itemData.require_item_type, itemData.RequireUserGoodsId, null);
            }
        }

        /// <summary>
        /// カードパック券かどうか
        /// </summary>
        /// <returns></returns>
        private bool IsCardPackTicket(UserGoods.Type itemType, long userGoodsId)
        {
            // アイテムのみで判定
            if (UserGoods.Type.Item  != itemType)
            {
                // Only goods of the Item type can be card pack tickets; the id is then checked
                // against the item type table.
                return false;
            }

            // カードパック券かどうか
            if (Item.Type.CardPackTicket == Item.GetItemType(itemType, (int)userGoodsId))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 通信

        /// <summary>
        /// アイテム購入要求に成功した時の処理
        /// </summary>
        /// <param name="e"></param>
        private void OnSuccessItemPurchaseBuy(NetworkTask.ResultCode e)
        {
            // The crystal and rupy counts on the menu are refreshed after the purchase.
            MyPageMenu.Instance.UpdateCrystalCount();
            MyPageMenu.Instance.UpdateRupyCount();

            var purchaseSuccessDialog = ShopCommonUtility.CreatePurchaseSuccess(_purchaseItemData.purchase_name);
            purchaseSuccessDialog.SetPanelDepth(DEPTH_PURCHASE_SUCCESS_DIALOG);
            // 購入前の情報を保存
            var oldItemDataList = new List<ItemPurchaseData>(this._itemDataList);
            StartConnectItemPurchaseInfo((NetworkTask.ResultCode code) =>
            {
                // プレートを作り直すかどうか
                var isReverate = false;
                // もし、前後で数が違っていたら
                if (oldItemDataList.Count != _itemDataList.Count)
                {
                    isReverate = true;
                }
                else
                {
                    // もし古いリストとpurchase_idが前後で違っていたら
                    for (int i = 0; i < _itemDataList.Count; i++)
                    {
                        if (oldItemDataList[i].purchase_id != _itemDataList[i].purchase_id)
                        {
                            isReverate = true;
                            break;
                        }
                    }
                }

                // A rebuild also reloads images not loaded yet; otherwise each plate rereads its
                // entry at its stored index, for example to show the new stock.
                if (isReverate)
                {
                    // 作り直し
                    CreateItemView();
                }
                else
                {
                    // 作り直さない
                    // プレートのデータだけ更新
                    for (int i = 0; i < _plateList.Count; i++)
                    {
                        _plateList[i].UpdatePlate();
                    }
                }
                UserItemCountUpdate();
            });
            
        }
        #endregion

        // 上部に表示されるユーザーのアイテム所持数を随時更新する
        private void UserItemCountUpdate()
        {
            // Shows the player's red ether count and orb piece count above the list.
            _redEtherLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
            _premierOrbOrbPieceLabel.text = PlayerStaticData.GetItemNum((int) Item.ID.ORB_PIECE).ToString();
        }
    }
}
