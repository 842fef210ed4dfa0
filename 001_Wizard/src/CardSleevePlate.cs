/*
 * Displays one sleeve product on a shop plate. SetData stores the product and fills the name and
 * cost labels. It has CardSleeveRewardView create the reward images under _rewardParent, then
 * arranges them with the preset layout that matches how many sleeve and emblem rewards the product
 * holds. The buy button and the sleeve-image tap are rewired on each call, so the same plate can
 * be refilled for a different product. ProductInfo is kept for the buy-button state and for
 * callers that need to know which product the plate shows.
 */
using System.Collections.Generic;
using Cute;
using Wizard;
using static Wizard.Data;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;
using UnityEngine;

/// <summary>
/// スリーブ画像を生成する機能を持つスクリプト.
/// 画像を１つ生成するスクリプトのアタッチされたオブジェクトを管理する.
/// </summary>
public class CardSleevePlate : MonoBehaviour
{
    /// <summary>
    /// スリーブを表示するテクスチャのdepth番号
    /// </summary>
    private const int SLEEVE_DEPTH_FRONT = 13;

    #region property
    [SerializeField]
    private UIEventListener _eventListenerSleeveImage;

    [SerializeField]
    private CardSleeveRewardView _cardSleeveRewardView;

    [SerializeField]
    private UILabel _labelFree;

    [SerializeField]
    private UILabel _labelCostCrystal;

    [SerializeField]
    private UILabel _labelCostRupy;

    /// <summary>
    /// The buy button and m_LabelPurchased are never shown together; _SetBuyButton toggles between
    /// them.
    /// </summary>
    [SerializeField]
    private UIButton m_BtnBuy;

    [SerializeField]
    private UILabel m_LabelBuy;

    [SerializeField]
    private UILabel m_LabelPurchased;

    [SerializeField]
    private UILabel _LabelProductName;

    [SerializeField]
    private GameObject _rewardParent;

    /// <summary>
    /// There are twenty preset arrangements, each tied to one sleeve count and one emblem count.
    /// SetRewardLayout picks the one whose two counts match the product, and every preset has a
    /// total of one to five rewards.
    /// </summary>
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem0;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve2_Emblem0;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve3_Emblem0;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve4_Emblem0;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve5_Emblem0;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem1;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem2;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem3;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem4;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem5;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem1;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem2;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem3;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem4;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve2_Emblem1;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve2_Emblem2;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve2_Emblem3;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve3_Emblem1;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve3_Emblem2;
    [SerializeField]
    private CardSleevePlateRewardLayout _layout_Sleeve4_Emblem1;

    /// <summary>
    /// SetData sets this before _SetBuyButton reads saleInfo.isFree from it, so that order must be
    /// kept.
    /// </summary>
    public SleeveProductInfo ProductInfo { get; private set; }
    #endregion property

    private void Start()
    {
        // The purchased label text is set once here; _SetBuyButton only changes whether it is
        // visible.
        m_LabelPurchased.text = Data.SystemText.Get("Shop_0100");
    }

    /// <summary>
    /// 商品データに紐付く画像テクスチャに
    /// 報酬テクスチャを貼る機能を持つメソッド.
    /// </summary>
    /// <param name="productInfo">商品データ</param>
    public void SetData(
        SleeveProductInfo productInfo,
        EventDelegate onPushBuyBtnCallback = null,
        System.Action onTapSleeveImage = null)
    {
        ProductInfo = productInfo;

        // 商品名データの設定.
        _LabelProductName.text = productInfo.saleInfo.name.TrimProductName();

        // 報酬画像データの設定.
        SetRewardLayout(_cardSleeveRewardView.SetRewardItems(productInfo.rewardInfoList, _rewardParent));

        // 購入ボタンにイベントをアタッチする.
        m_BtnBuy.onClick.Clear();
        m_BtnBuy.onClick.Add(onPushBuyBtnCallback);

        // 画面のスリーブ画像のイベントリスナーにイベントをアタッチする.
        _eventListenerSleeveImage.onClick = null;
        // The listener is replaced rather than added to, so only the tap action from the latest
        // SetData runs.
        _eventListenerSleeveImage.onClick = (g) =>
        {
            onTapSleeveImage.Call();
        };

        // 料金データの設定.
        productInfo.saleInfo.SetCostInfo(_labelCostCrystal, _labelCostRupy, _labelFree);

        // An already purchased product hides the buy button and shows the purchased label instead.
        _SetBuyButton(!productInfo.is_purchased);
    }

    /// <summary>
    /// Counts the sleeve and emblem rewards and stacks the sleeve textures front to back. It then
    /// hands the whole reward list to the layout preset that matches those two counts.
    /// </summary>
    private void SetRewardLayout(List<CardSleeveRewardItem> rewardList)
    {
        List<CardSleeveRewardItem> sleeveList = rewardList.FindAll(a => (a.Info.Type == (int)UserGoods.Type.Sleeve));
        int sleeveCount = sleeveList.Count;

        int emblemCount = rewardList.FindAll(a => (a.Info.Type == (int)UserGoods.Type.Emblem)).Count;

        // Sleeves get falling depths in list order, starting from SLEEVE_DEPTH_FRONT. For example,
        // three sleeves get 13, 12 and 11, so the first sleeve in the list draws on top.
        int depth = SLEEVE_DEPTH_FRONT;
        for (int i = 0; i < sleeveCount; i++)
        {
            sleeveList[i].RewardTexture.depth = depth;
            --depth;
        }

        // The row is the sleeve count and the column is the emblem count. For example, 2 sleeves
        // and 3 emblems select _layout_Sleeve2_Emblem3, while 3 sleeves and 3 emblems land on a
        // null slot.
        var layout = new[] {
            new [] { null                 , _layout_Sleeve0_Emblem1, _layout_Sleeve0_Emblem2, _layout_Sleeve0_Emblem3, _layout_Sleeve0_Emblem4, _layout_Sleeve0_Emblem5 },
            new [] { _layout_Sleeve1_Emblem0, _layout_Sleeve1_Emblem1, _layout_Sleeve1_Emblem2, _layout_Sleeve1_Emblem3, _layout_Sleeve1_Emblem4, null                 },
            new [] { _layout_Sleeve2_Emblem0, _layout_Sleeve2_Emblem1, _layout_Sleeve2_Emblem2, _layout_Sleeve2_Emblem3, null                 , null                 },
            new [] { _layout_Sleeve3_Emblem0, _layout_Sleeve3_Emblem1, _layout_Sleeve3_Emblem2, null                 , null                 , null                 },
            new [] { _layout_Sleeve4_Emblem0, _layout_Sleeve4_Emblem1, null                 , null                 , null                 , null                 },
            new [] { _layout_Sleeve5_Emblem0, null                 , null                 , null                 , null                 , null                 },
        };

        // A null slot, which includes zero sleeves with zero emblems, leaves the rewards
        // unarranged.
        if (layout[sleeveCount][emblemCount] != null)
        {
            // The full reward list is passed, not only the sleeves and emblems. The preset
            // therefore applies only if its anchor count equals the total number of rewards.
            layout[sleeveCount][emblemCount].SetRewardObjs(rewardList);
        }
    }

    /// <summary>
    /// 実体化したスリーブプレートに購入ボタンがついているか
    /// trueであればボタンを設置していることとする
    /// </summary>
    private void _SetBuyButton(bool isEnable)
    {
        if (isEnable)
        {
            m_BtnBuy.gameObject.SetActive(true);
            m_BtnBuy.isEnabled = true;
            m_LabelPurchased.gameObject.SetActive(false);

            // Free products label the button with Shop_0099 and priced ones with Shop_0095.
            if (ProductInfo.saleInfo.isFree)
            {
                m_LabelBuy.text = Data.SystemText.Get("Shop_0099");
            }
            else
            {
                m_LabelBuy.text = Data.SystemText.Get("Shop_0095");
            }
        }
        else
        {
            m_BtnBuy.gameObject.SetActive(false);
            m_LabelPurchased.gameObject.SetActive(true);
        }
    }
}
