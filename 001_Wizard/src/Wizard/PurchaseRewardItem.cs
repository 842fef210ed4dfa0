/*
 * Fills one reward entry in the purchase reward dialog. It sets the purchase-count label, then
 * picks a layout from the reward's entries. A single card, sleeve, emblem or item entry gets its
 * own layout. A sleeve-and-emblem pair, in either order, gets the combined layout. Textures are
 * loaded from paths the dialog has already loaded, and acquired rewards are greyed and labelled.
 * Any other shape of entries only gets the label.
 */
using Cute;
using static Wizard.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
  /// <summary>購入報酬のアイテム</summary>
  public class PurchaseRewardItem : MonoBehaviour
  {
    readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion(0, 0, 0, 0);

    //購入回数表示用
    [SerializeField] private UILabel _labelPurchaseNth;

    //カード組立レイアウト
    [SerializeField] private GameObject _objCardLayout;
    /// <summary>
    /// SetCardLayout reparents the dialog's card object under this root.
    /// </summary>
    [SerializeField] private GameObject _objCardRoot;

    //スリーブ組立レイアウト
    [SerializeField] private GameObject _objSleeveLayout;
    [SerializeField] private UITexture _textureSleeve;

    //Emblem組立レイアウト
    [SerializeField] private GameObject _objEmblemLayout;
    [SerializeField] private UITexture _textureEmblem;

    //スリーブ&Emblemの組み合わせ報酬
    [SerializeField] private GameObject _objComboSleeveEmblemLayout;
    [SerializeField] private UITexture _textureComboSleeve;
    [SerializeField] private UITexture _textureComboEmblem;

    //Item組立レイアウト
    [SerializeField] private GameObject _objItemLayout;
    [SerializeField] private UITexture _textureItem;

    //報酬獲得済みテキスト
    [SerializeField] private UILabel _labelAcquired;
    /// <summary>
    /// This mask is shown over a card reward only once it is acquired.
    /// </summary>
    [SerializeField] private UISprite _spriteAcquiredCardMask;

    [SerializeField] private GameObject _objItemNum;
    [SerializeField] private UILabel _labelItemNum;

    /// <summary>
    /// cardObj must be non-null for card rewards, since SetCardLayout dereferences it. The dialog
    /// passes it only when the first entry is a card.
    /// </summary>
    public void SetUserGoods(PurchaseRewardInfo purchaseReward, GameObject cardObj =null)
    {
      SetPurchaseNthLabel(purchaseReward.PurchaseNthText);

      //報酬情報リストをチェック
      List<ShopCommonRewardInfo> rewardInfoList = purchaseReward.RewardInfoList;

      // Only one or two entries are handled. A single entry of a type outside the four cases
      // leaves every layout untouched.
      if (rewardInfoList.Count == 1)
      {
        ShopCommonRewardInfo rewardInfo = rewardInfoList[0];

        switch ((UserGoods.Type)rewardInfo.Type)
        {
          // カード
          case UserGoods.Type.Card:
            SetCardLayout(rewardInfo, cardObj);
            // Cards and items show the count label, while sleeves, emblems and the combo hide it.
            ItemNumVisiable(true);
            SetItemNum(rewardInfo);
            SetAcquired(_objCardLayout, purchaseReward.IsGet);
            // For an acquired card, the mask is shown and the collider SetCardObj added is
            // enabled.
            if (purchaseReward.IsGet)
            {
              _spriteAcquiredCardMask.gameObject.SetActive(true);
              BoxCollider boxCollider = cardObj.GetComponent<BoxCollider>();
              boxCollider.enabled = true;
            }
            _objCardLayout.gameObject.SetActive(true);
            break;

          // スリーブ
          case UserGoods.Type.Sleeve:
            SetTexture(rewardInfo, _textureSleeve);
            ItemNumVisiable(false);
            SetAcquired(_objSleeveLayout, purchaseReward.IsGet);
            _objSleeveLayout.gameObject.SetActive(true);
            break;

          // Emblem
          case UserGoods.Type.Emblem:
            SetTexture(rewardInfo, _textureEmblem);
            ItemNumVisiable(false);
            SetAcquired(_objEmblemLayout, purchaseReward.IsGet);
            _objEmblemLayout.gameObject.SetActive(true);
            break;

          // Item
          case UserGoods.Type.Item:
            SetTexture(rewardInfo, _textureItem);
            ItemNumVisiable(true);
            SetItemNum(rewardInfo);
            SetAcquired(_objItemLayout, purchaseReward.IsGet);
            _objItemLayout.gameObject.SetActive(true);
            break;
        }
      }
      else if (rewardInfoList.Count == 2)
      {
        ShopCommonRewardInfo rewardInfo1 = rewardInfoList[0];
        ShopCommonRewardInfo rewardInfo2 = rewardInfoList[1];
        // Either order of the pair is accepted. The branch below sends each texture to the slot
        // matching its type. A pair of any other types shows no layout.
        if ((rewardInfo1.Type == (int)UserGoods.Type.Sleeve && rewardInfo2.Type == (int)UserGoods.Type.Emblem) ||
            (rewardInfo1.Type == (int)UserGoods.Type.Emblem && rewardInfo2.Type == (int)UserGoods.Type.Sleeve))
        {
          if (rewardInfo1.Type == (int)UserGoods.Type.Sleeve)
          {
            SetTexture(rewardInfo1, _textureComboSleeve);
            SetTexture(rewardInfo2, _textureComboEmblem);
          }
          else
          {
            SetTexture(rewardInfo1, _textureComboEmblem);
            SetTexture(rewardInfo2, _textureComboSleeve);
          }
          ItemNumVisiable(false);
          SetAcquired(_objComboSleeveEmblemLayout, purchaseReward.IsGet);
          _objComboSleeveEmblemLayout.gameObject.SetActive(true);
        }
      }
    }

    // 購入回数表示
    private void SetPurchaseNthLabel(string purchaseNthText)
    {
      _labelPurchaseNth.text = purchaseNthText;
    }

    // カード作成
    private void SetCardLayout(ShopCommonRewardInfo rewardCardInfo, GameObject cardObj)
    {
      // The card is reparented and reset to local origin and unit scale, so it fits the card root
      // regardless of where it was created.
      cardObj.transform.parent = _objCardRoot.transform;
      cardObj.transform.localPosition = Vector3.zero;
      cardObj.transform.localScale = Vector3.one;
      cardObj.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;
      cardObj.SetActive(true);
    }

    // スリーブ・Emblem作成
    private void SetTexture(ShopCommonRewardInfo rewardInfo, UITexture uiTexture)
    {
      string texturePath = string.Empty;
      // This initial value is overwritten in the Sleeve case before its only read, the premium
      // check below, which also runs only for sleeves.
      long sleeveID = 3000011L;

      switch ((UserGoods.Type)rewardInfo.Type)
      {
        case UserGoods.Type.Sleeve:

          //ユーザが所有しているスリーブにイベントスリーブが含まれている場合、それに置き換え
          sleeveID = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(rewardInfo.UserGoodsId);
          texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveID.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true);
          break;

        case UserGoods.Type.Emblem:
          texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(rewardInfo.UserGoodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true);
          break;

        case UserGoods.Type.Item:
          // The item's thumbnail name is found in master data. If no item matches, the method
          // returns and the texture is left as it was.
          Item item = Data.Master.ItemList.Find( data => data.UserGoodsId == rewardInfo.UserGoodsId);
          if (item == null)
          {
            return;
          }
          texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.thumbnail, Cute.ResourcesManager.AssetLoadPathType.Item, true);
          break;

        // Card and any other type get no texture here.
        default:
          return;
      }

      // The texture is read from a path the dialog's LoadResources already loaded, and the
      // material is cleared so the texture is drawn directly.
      Texture texture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(texturePath);
      uiTexture.mainTexture = texture;
      uiTexture.material = null;

      // プレミアムスリーブの場合、スリーブのUVを自動生成してセットする
      if(rewardInfo.Type == (int)UserGoods.Type.Sleeve)
      {
        Sleeve sleeve = Data.Master.SleeveMgr.Get(sleeveID);
        if (sleeve.IsPremiumSleeve)
        {
          // For a premium sleeve, the card manager re-sets the texture on this widget using the
          // sleeve id.
          UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(uiTexture, sleeve.sleeve_id);
        }
      }
    }

    // 個数表示の有無
    private void ItemNumVisiable(bool visiable)
    {
      _objItemNum.gameObject.SetActive(visiable);
    }

    // アイテム個数表示
    private void SetItemNum(ShopCommonRewardInfo rewardInfo)
    {
      _labelItemNum.text = rewardInfo.Num.ToString();
    }

    // 報酬獲得済みでグレーアウトと獲得済みラベル表示
    private void SetAcquired(GameObject layout, bool isAcquired)
    {
      // Passing false hides the acquired label and removes the grey from both the layout and the
      // count display.
      _labelAcquired.gameObject.SetActive(isAcquired);
      UIManager.SetObjectToGrey(layout, isAcquired);
      UIManager.SetObjectToGrey(_objItemNum, isAcquired);
    }
  }
}
