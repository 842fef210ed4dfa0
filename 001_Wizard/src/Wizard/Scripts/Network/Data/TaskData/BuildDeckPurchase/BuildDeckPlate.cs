/*
 * Fills one product plate in the add-deck popup from a BuildDeckProductInfo. SetData stores the
 * product, sets the trimmed, class-colored name, the thumbnail and the class icon, and rebinds the
 * buy and image-tap callbacks. It then sets the buy button state in _SetBuyButton. That method
 * chooses between the buy button and the purchased label and decides whether a remaining-count
 * label is shown. SetCostLabel places the crystal cost in either the centered or the left label
 * and hides the other.
 */
using Cute;
using static Cute.Toolbox;
using System;
using UnityEngine;
using static Wizard.Data;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// AddDeckポップアップの商品プレートの情報
	/// </summary>
	public class BuildDeckPlate : MonoBehaviour
	{

		public BuildDeckProductInfo ProductInfo { get; private set; }

		public Texture ImageTexture { get; private set; }

		[SerializeField]
		private UIEventListener _eventListenerDeckImage;
		[SerializeField]
		private UILabel _labelCostCrystalLeft;
		[SerializeField]
		private UILabel _labelCostCrystalCenter;

		/// <summary>
		/// 購入ボタンのButton
		/// </summary>
		[SerializeField]
		private UIButton m_BtnBuy;

		/// <summary>
		/// 購入ボタンのLabel
		/// </summary>
		[SerializeField]
		private UILabel m_LabelBuy;

		/// <summary>
		/// 購入済み
		/// </summary>
		[SerializeField]
		private UILabel m_LabelPurchased;

		/// <summary>
		/// 購入回数制限つき購入状況表示
		/// </summary>
		[SerializeField]
		private UILabel _LabelPurchaseNum;

		/// <summary>
		/// プロダクトの商品名ラベル
		/// </summary>
		[SerializeField]
		private UILabel _LabelProductName;
		
		[SerializeField]
		private UITexture _uiDeckTexture;

		/// <summary>
		/// クラス色アイコン
		/// </summary>
		[SerializeField]
		private UISprite _spriteClassColorIcon;

		// 商品名の表示文字数上限
		private const int MAX_LENGTH_VIEW_DECK_PRODUCT_NAME = 15;
		/// <summary>
		/// Alphabet languages get the longer 35-character limit; other languages use 15.
		/// </summary>
		private const int MAX_LENGTH_VIEW_DECK_PRODUCT_NAME_ALPHABET = 35;

		private readonly Vector3 POS_VIEW_SINGLE_PRODUCT_NAME = new Vector3(13, -52, 0);

		private void Start()
		{
			m_LabelPurchased.text = Wizard.Data.SystemText.Get("Shop_0100");
		}
		
		/// <summary>
		/// ビルドデッキの商品ブロック内容を設定する
		/// </summary>
		/// <param name="productInfo"></param>
		public void SetData(BuildDeckProductInfo productInfo, EventDelegate onPushBuyBtnCallback, Action onTapDeckImage)
		{
			ProductInfo = productInfo;

			// クラス色アイコン
			var charaPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(productInfo.leader_id);

			// 商品名、色設定
			_LabelProductName.transform.localPosition = POS_VIEW_SINGLE_PRODUCT_NAME;
			//プロダクトの名前の配置
			_LabelProductName.text = ShopCommonUtility.TrimProductName(productInfo.saleInfo.name, Global.IsAlphabetLanguage() ? MAX_LENGTH_VIEW_DECK_PRODUCT_NAME_ALPHABET : MAX_LENGTH_VIEW_DECK_PRODUCT_NAME);
			ClassCharaPrm.SetClassLabelSetting(_LabelProductName, charaPrm.ClassColorId);

			// サムネイル画像設定
			_uiDeckTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>
				(Cute.Toolbox.ResourcesManager.GetAssetTypePath(productInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));
			_spriteClassColorIcon.gameObject.SetActive(true);
			_spriteClassColorIcon.spriteName = ClassCharaPrm.GetIconSpriteName(charaPrm.clan);

			// ボタンイベント登録
			m_BtnBuy.onClick.Clear();
			// Clearing before adding means a reused plate fires only the latest buy callback, not
			// every one bound before.
			m_BtnBuy.onClick.Add(onPushBuyBtnCallback);
			// The image tap handler is replaced as a whole, so only the most recent onTapDeckImage
			// is invoked.
			_eventListenerDeckImage.onClick = null;
			_eventListenerDeckImage.onClick = delegate (GameObject g)
			{
				EventExtension.Call(onTapDeckImage);
			};

			_SetBuyButton(productInfo);
		}

		/// <summary>
		/// 購入ボタンの状態設定
		/// </summary>
		/// <param name="productInfo"></param>
		private void _SetBuyButton(BuildDeckProductInfo productInfo)
		{
			var costCrystal = productInfo.saleInfo.costCrystal.Value;
			// An unpurchased product shows an enabled buy button; a free one only changes the
			// button text and leaves the count and cost labels as they were.
			if (!productInfo.is_purchased)
			{
				m_BtnBuy.gameObject.SetActive(true);
				m_BtnBuy.isEnabled = true;
				m_LabelPurchased.gameObject.SetActive(false);

				if (productInfo.saleInfo.isFree)
				{
					m_LabelBuy.text = Wizard.Data.SystemText.Get("Shop_0099");
				}
				else
				{
					m_LabelBuy.text = Wizard.Data.SystemText.Get("Shop_0095");
					// Products limited to one purchase hide the count and center the cost.
					if (productInfo.purchase_num_max == 1)
					{
						// 購入回数は１回のみ
						_LabelPurchaseNum.gameObject.SetActive(false);
						SetCostLabel(costCrystal, true);
					}
					else if (productInfo.is_first_price && productInfo.purchase_num_current <= 0)
					{
						// 初回のみ割安
						_LabelPurchaseNum.gameObject.SetActive(true);
						// This notice appears only before any purchase; once purchase_num_current
						// is above 0, the remaining-count branch below runs instead.
						_LabelPurchaseNum.text = Wizard.Data.SystemText.Get("Shop_0122");
						SetCostLabel(costCrystal, false);
					}
					else
					{
						// 購入回数つき
						_LabelPurchaseNum.gameObject.SetActive(true);
						// Remaining purchases are max minus current: purchase_num_max 3 with
						// purchase_num_current 1 shows 2.
						int remain = productInfo.purchase_num_max - productInfo.purchase_num_current;
						_LabelPurchaseNum.text = Wizard.Data.SystemText.Get("Shop_0123", remain.ToString());
						SetCostLabel(costCrystal, false);
					}
				}
			}
			else
			{
				// 購入済みです
				m_BtnBuy.gameObject.SetActive(false);
				// In the purchased state the buy button and count are hidden, and the cost is
				// shown centered beside the purchased label.
				m_LabelPurchased.gameObject.SetActive(true);
				_LabelPurchaseNum.gameObject.SetActive(false);
				SetCostLabel(costCrystal, true);
			}
		}

		/// <summary>
		/// コスト表示ラベルの設定
		/// </summary>
		/// <param name="cost"></param>
		/// <param name="isCenter"></param>
		private void SetCostLabel(int cost, bool isCenter)
		{
			string labelText = Wizard.Data.SystemText.Get("Shop_0112", cost.ToString());
			// Exactly one of the two cost labels is active after each call, and it holds the
			// formatted text.
			if (isCenter)
			{
				_labelCostCrystalLeft.gameObject.SetActive(false);
				_labelCostCrystalCenter.gameObject.SetActive(true);
				_labelCostCrystalCenter.text = labelText;
			}
			else
			{
				_labelCostCrystalLeft.gameObject.SetActive(true); 
				_labelCostCrystalCenter.gameObject.SetActive(false);
				_labelCostCrystalLeft.text = labelText;
			}
		}
	}
}
