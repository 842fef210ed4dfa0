/*
 * Shows one stage-clear reward in one of three layouts: a card taken from a shared pool, a sprite
 * for currency types, or a texture for the other goods types. ShowReward hides every layout, calls
 * the matching Show method and records the type that GetRewardTransform uses to return the
 * displayed object. Items the player has acquired are drawn greyed or gray-tinted. A card that is
 * replaced is moved back under the spare root rather than destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard
{
  internal class AreaSelectClearReward : MonoBehaviour
  {
    /// <summary>
    /// Size, position and rotation that ShowTexture applies to the goods texture for one goods
    /// type.
    /// </summary>
    private class TextureTransformParam
    {
      public TextureTransformParam(int width, int height, Vector3 position, Quaternion rotation)
      {
        Width = width;
        Height = height;
        Position = position;
        Rotation = rotation;
      }

      public int      Width    { get; private set; }
      public int      Height   { get; private set; }
      public Vector3  Position { get; private set; }
      public Quaternion Rotation { get; private set; }
    }
    #region Constants
    /// <summary>
    /// Depths are relative to the card frame: with frame depth 10 the acquired mask gets 9 and the
    /// card picture 8.
    /// </summary>
    private const int MASK_DEPTHOFFSET_FROM_FRAME = -1;
    private const int CARD_DEPTHOFFSET_FROM_FRAME = -2;
    #endregion
    #region SerializeFields
    [SerializeField]
    private GameObject  _objLayoutCard    = null;
    [SerializeField]
    private GameObject  _objAttachCard    = null;
    [SerializeField]
    private UISprite    _spriteCardAcquiredMask = null;

    [SerializeField]
    private GameObject  _objLayoutSprite  = null;
    [SerializeField]
    private UISprite    _spriteGoods      = null;
    [SerializeField]
    private GameObject  _objLayoutTexture = null;
    [SerializeField]
    private UITexture   _textureGoods = null;
    [SerializeField]
    private UILabel     _labelNum         = null;
    #endregion
    #region Variables
    /// <summary>
    /// Shared pool of card objects; cards are moved between parents, never created or destroyed
    /// here.
    /// </summary>
    private List<UIBase_CardManager.CardObjData>  _cardObjList            = null;
    private GameObject                            _cardObjEvacuationRoot  = null;
    private GameObject                            _displayedCardObj       = null;
    #endregion

    /// <summary>
    /// Lookup used by ShowTexture; it has an entry for each of the five types ShowReward routes to
    /// that method, so the indexer finds a key for every type it is given.
    /// </summary>
    private readonly Dictionary<UserGoods.Type, TextureTransformParam> USERGOODS_TEXTURE_LAYOUT_DICT = new Dictionary<UserGoods.Type, TextureTransformParam>()
    {
      // 現在、報酬アイテムの種類としてMaterialはない
      { UserGoods.Type.Item, new TextureTransformParam(width: 80, height: 80, position: Vector3.zero, rotation: Quaternion.identity) },
      // 現在、報酬アイテムの種類としてCardは専用のUIが使われている
      // 現在、報酬アイテムの種類としてRedEtherは状態が影響を受けない
      // 現在、報酬アイテムの種類としてRupyは状態が影響を受けない
      { UserGoods.Type.Sleeve, new TextureTransformParam(80, 108, new Vector3(12, 12), Quaternion.Euler(0, 0, -15)) },
      { UserGoods.Type.Emblem, new TextureTransformParam(80, 80, Vector3.zero, Quaternion.identity) },
      { UserGoods.Type.Degree, new TextureTransformParam(169, 43, new Vector3(44, -10), Quaternion.identity) },
      { UserGoods.Type.Skin,   new TextureTransformParam(100, 80, Vector3.zero, Quaternion.identity) },
    };

    private readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion(0f, 0f, 0f, 0f);

    /// <summary>
    /// Tint used for sprites and textures of acquired rewards; unacquired ones are drawn white.
    /// </summary>
    private readonly Color32 ACQUIRED_GRAY_COLOR = new Color32(144, 144, 144, 255);
    /// <summary>
    /// Count label positions: cards use a position further right than the other layouts.
    /// </summary>
    private readonly Vector3 DEFAULT_NUM_POSITION = new Vector3(48f, -25f, 0f);
    private readonly Vector3 CARD_NUM_POSITION = new Vector3(66f, -25f, 0f);

    #region Properties
    /// <summary>
    /// Set after the layouts are shown, including for types no layout handles, in which case
    /// nothing stays visible.
    /// </summary>
    public UserGoods.Type RewardGoodsType { get; private set; }
    #endregion
    #region PublicMethods
    /// <summary>
    /// The list and spare root are kept as references and used by every later ShowCard call.
    /// </summary>
    public void Init(List<UIBase_CardManager.CardObjData> cardObjList, GameObject cardObjEvacuationRoot)
    {
      _cardObjList = cardObjList;
      _cardObjEvacuationRoot = cardObjEvacuationRoot;

      HideAllLayout();
    }

    public void ShowReward(UserGoods.Type goodsType, long goodsId, int goodsCount, bool isAcquired)
    {
      HideAllLayout();

      switch (goodsType)
      {
      case UserGoods.Type.Card:
        ShowCard((int)goodsId, goodsCount, isAcquired);
        break;
      case UserGoods.Type.RedEther:
      case UserGoods.Type.Rupy:
        ShowSprite(goodsType, goodsCount, isAcquired);
        break;
      case UserGoods.Type.Item:
      case UserGoods.Type.Sleeve:
      case UserGoods.Type.Emblem:
      case UserGoods.Type.Degree:
      case UserGoods.Type.Skin:
        ShowTexture(goodsType, goodsId, goodsCount, isAcquired);
        break;
      }
      RewardGoodsType = goodsType;
    }

    /// <summary>
    /// Returns the object that shows the current reward, or null for types without one.
    /// </summary>
    public Transform GetRewardTransform()
    {
      switch (RewardGoodsType)
      {
      case UserGoods.Type.Card:
        return _objAttachCard.transform;
      case UserGoods.Type.RedEther:
      case UserGoods.Type.Rupy:
      case UserGoods.Type.SpotCardPoint:
        return _spriteGoods.transform;
      case UserGoods.Type.Item:
      case UserGoods.Type.Sleeve:
      case UserGoods.Type.Emblem:
      case UserGoods.Type.Degree:
      case UserGoods.Type.Skin:
        return _textureGoods.transform;
      default:
        return null ;
      }
    }
    #endregion
    #region PrivateMethods
    private void HideAllLayout()
    {
      _objLayoutCard.SetActive(false);
      _objLayoutSprite.SetActive(false);
      _objLayoutTexture.SetActive(false);
    }

    /// <summary>
    /// Any previously shown card is first hidden and returned to the spare root, so a pooled card
    /// has only one parent at a time.
    /// </summary>
    private void ShowCard(int cardId, int cardCount, bool isAcquired)
    {
      if (_displayedCardObj != null)
      {
        _displayedCardObj.SetActive(false);
        _displayedCardObj.transform.SetParent(_cardObjEvacuationRoot.transform);
      }

      _objLayoutCard.SetActive(true);

      UIBase_CardManager.CardObjData cardObjData = GetCardObjData(cardId);
      // With no pooled card for this id, the card layout is hidden again and nothing else is
      // changed.
      if (cardObjData == null)
      {
        _objLayoutCard.SetActive(false);
        return;
      }

      _displayedCardObj = cardObjData.CardObj;

      _displayedCardObj.transform.SetParent(_objAttachCard.transform);
      _displayedCardObj.transform.localPosition = Vector3.zero;
      _displayedCardObj.transform.localScale = Vector3.one;

      _displayedCardObj.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;

      _displayedCardObj.SetActive(true);

      CardListTemplate cardListTemplate = _displayedCardObj.GetComponent<CardListTemplate>();

      // The list template's "new" label is turned off for reward display.
      cardListTemplate._newLabel.gameObject.SetActive(false);

      _labelNum.text = Data.SystemText.Get("Common_0040", new string[] { cardCount.ToString() });
      _labelNum.transform.localPosition = CARD_NUM_POSITION;
      _labelNum.gameObject.SetActive(true);

      _spriteCardAcquiredMask.gameObject.SetActive(isAcquired);

      // Greys the card object when the reward is acquired.
      UIManager.SetObjectToGrey(_displayedCardObj, isAcquired);

      // Placing the mask and card picture below the frame puts the mask between them.
      if (isAcquired)
      {
        _spriteCardAcquiredMask.depth = cardListTemplate._frameSprite.depth + MASK_DEPTHOFFSET_FROM_FRAME;
        cardListTemplate._cardTexture.depth = cardListTemplate._frameSprite.depth + CARD_DEPTHOFFSET_FROM_FRAME;

        BoxCollider cardBoxCollider = _displayedCardObj.GetComponent<BoxCollider>();
        cardBoxCollider.enabled = true;
      }
    }
    /// <summary>
    /// Linear search that skips null entries and returns the first object whose id matches, or null
    /// if none does.
    /// </summary>
    private UIBase_CardManager.CardObjData GetCardObjData(int cardId)
    {
      for (int i = 0; i < _cardObjList.Count; i++)
      {
        UIBase_CardManager.CardObjData cardObjData = _cardObjList[i];
        if (cardObjData == null)
        {
          continue;
        }

        if (cardObjData.ids == cardId)
        {
          return cardObjData;
        }
      }

      return null;
    }

    private void ShowSprite(UserGoods.Type goodsType, int goodsCount, bool isAcquired)
    {
      _objLayoutSprite.SetActive(true);

      // The sprite name is looked up from the goods type number.
      _spriteGoods.spriteName = AreaSelInfo.GetPresentItemSpriteName((int)goodsType);
      _spriteGoods.gameObject.SetActive(true);

      _labelNum.text = Data.SystemText.Get("Common_0040", new string[] { goodsCount.ToString() });
      _labelNum.transform.localPosition = DEFAULT_NUM_POSITION;
      _labelNum.gameObject.SetActive(true);

      _spriteGoods.color = GetAcquiredColor(isAcquired);
    }

    private void ShowTexture(UserGoods.Type goodsType, long goodsId, int goodsCount, bool isAcquired)
    {
      _objLayoutTexture.SetActive(true);

      _textureGoods.mainTexture = GetGoodsTexture(goodsType, goodsId);
      // NonPremiumのDegreeフレーム使用用Material削除
      _textureGoods.material = null;
      _textureGoods.gameObject.SetActive(true);

      if (goodsType == UserGoods.Type.Sleeve)
      {
        // For a premium sleeve, the card manager sets its texture on this widget after the plain
        // one has been assigned.
        long sleeve_id = ResourcesManager.GetExistingSleeveId(goodsId);
        Sleeve item = Data.Master.SleeveMgr.Get(sleeve_id);
        if (item.IsPremiumSleeve)
        {
          // PremiumSleeve
          UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(_textureGoods, item.sleeve_id);
        }
      }
      TextureTransformParam textureTransformParam = USERGOODS_TEXTURE_LAYOUT_DICT[goodsType];
      _textureGoods.width = textureTransformParam.Width;
      _textureGoods.height = textureTransformParam.Height;
      _textureGoods.transform.localPosition = textureTransformParam.Position;
      _textureGoods.transform.localRotation = textureTransformParam.Rotation;

      // Only Item shows a count; sleeves, emblems, titles and skins hide the label.
      if (goodsType == UserGoods.Type.Item)
      {
        _labelNum.text = Data.SystemText.Get("Common_0040", new string[] { goodsCount.ToString() });
        _labelNum.transform.localPosition = DEFAULT_NUM_POSITION;
        _labelNum.gameObject.SetActive(true);
      }
      else
      {
        _labelNum.gameObject.SetActive(false);
      }

      _textureGoods.color = GetAcquiredColor(isAcquired);
    }

    /// <summary>
    /// Builds an asset path by goods type and loads the texture. An Item is found by its goods id
    /// in the master item list and uses its thumbnail; a missing item or an unhandled type gives
    /// null.
    /// </summary>
    private Texture GetGoodsTexture(UserGoods.Type goodsType, long goodsId)
    {
      string assetTypePath = string.Empty;

      switch (goodsType)
      {
      case UserGoods.Type.Sleeve:
        // The goods id is mapped to an existing sleeve id before the path is built, as ShowTexture
        // also does.
        long sleeve_id = ResourcesManager.GetExistingSleeveId(goodsId);
        assetTypePath = ResourcesManager.GetAssetTypePath(sleeve_id.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true);
        break;
      case UserGoods.Type.Emblem:
        assetTypePath = ResourcesManager.GetAssetTypePath(goodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true);
        break;
      case UserGoods.Type.Degree:
        assetTypePath = ResourcesManager.GetAssetTypePath(goodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Degree_S, true);
        break;
      case UserGoods.Type.Skin:
        assetTypePath = ResourcesManager.GetAssetTypePath(goodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, true);
        break;
      case UserGoods.Type.Item:
        Item item = Data.Master.ItemList.Find((Item data) => { return data.UserGoodsId == goodsId; });
        if (item == null)
        {
          return null;
        }
        assetTypePath = ResourcesManager.GetAssetTypePath(item.thumbnail, Cute.ResourcesManager.AssetLoadPathType.Item, true);
        break;
      default:
        return null;
      }

      return ResourcesManager.LoadObject<Texture>(assetTypePath, true);
    }

    private Color32 GetAcquiredColor(bool isAcquired)
    {
      if (isAcquired)
      {
        return ACQUIRED_GRAY_COLOR;
      }
      return (Color32)Color.white;
    }
    #endregion
  }
}
