/*
 * Each Set method fills the same labels through SetCost, which shows the cost and the holdings
 * before and after, colouring the after value red when it would go below zero. The ticket and
 * goods variants also show or hide an icon. Awake builds plain labels under this object when none
 * are wired in the inspector; it checks only the title label, so the labels are either all created
 * or all taken from the inspector.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 購入・作成・分解の確認ダイアログの中身。使う(得る)量と、使う前と後の所持量を出す。
	/// </summary>
	public class PurchaseConfirm : MonoBehaviour
	{
		[SerializeField] private UILabel _titleLabel;
		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private UILabel _costLabel;
		[SerializeField] private UILabel _haveBeforeLabel;
		[SerializeField] private UILabel _haveAfterLabel;
		[SerializeField] private UITexture _iconTexture;

		private void Awake()
		{
			if (_titleLabel == null)
			{
				_titleLabel = AddLabel();
				_nameLabel = AddLabel();
				_costLabel = AddLabel();
				_haveBeforeLabel = AddLabel();
				_haveAfterLabel = AddLabel();
			}
		}

		private UILabel AddLabel()
		{
			// AddChild makes a new child object under this one, and the label is attached to it.
			return NGUITools.AddChild(gameObject).AddComponent<UILabel>();
		}

		/// <summary>title(通貨の名前)をcost使う。所持haveからの残りを出す</summary>
		public void SetCost(string title, string name, int have, int cost)
		{
			_titleLabel.text = title;
			_nameLabel.text = name;
			_costLabel.text = cost.ToString();
			_haveBeforeLabel.text = have.ToString();
			_haveAfterLabel.text = (have - cost).ToString();
			// Example: have 100 and cost 150 gives -50 in red; have 100 and cost 30 gives 70 in
			// the normal colour.
			_haveAfterLabel.color = have - cost < 0 ? LabelDefine.TEXT_COLOR_RED : LabelDefine.TEXT_COLOR_NORMAL;
		}

		/// <summary>クリスタルをcost使う</summary>
		public void SetClystalConfirmDialog(int cost, string text, int have)
		{
			SetCost(Data.SystemText.Get("Common_0200"), text, have, cost);
		}

		/// <summary>ルピーをcost使う</summary>
		public void SetRupyConfirmDialog(int cost, string text, int have)
		{
			SetCost(Data.SystemText.Get("Common_0201"), text, have, cost);
		}

		/// <summary>スポットカードポイントをcost使う</summary>
		public void SetSpotCardPointConfirmDialog(int cost, string text, int have)
		{
			SetCost(UserGoods.getUserGoodsName(UserGoods.Type.SpotCardPoint, 0), text, have, cost);
		}

		/// <summary>チケットをcost枚使う。チケットの絵を出す</summary>
		public void SetTicketConfirmDialog(int cost, string text, int have, Texture icon)
		{
			// Tickets pass an empty title, so the title label is blank.
			SetCost(string.Empty, text, have, cost);
			SetIcon(icon);
		}

		/// <summary>所持品(種類とID)をcost使う。あればその絵を出す</summary>
		public void SetConfirmDialog(int cost, string text, int have, UserGoods.Type type, long userGoodsId, Texture icon)
		{
			SetCost(UserGoods.getUserGoodsName(type, userGoodsId), text, have, cost);
			SetIcon(icon);
		}

		private void SetIcon(Texture icon)
		{
			// Awake creates no icon texture, so without one set in the inspector the icon is
			// skipped.
			if (_iconTexture == null)
			{
				return;
			}
			_iconTexture.mainTexture = icon;
			// A null icon hides the texture object rather than showing it empty.
			_iconTexture.gameObject.SetActive(icon != null);
		}

		/// <summary>カードの作成。レッドエーテルをused使う</summary>
		public void SetCardBuy(string title, int haveRedEther, int usedRedEther, CardParameter card)
		{
			SetCost(title, card.CardName, haveRedEther, usedRedEther);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(_nameLabel, card.IsFoil);
		}

		/// <summary>カードの分解。レッドエーテルをget得る</summary>
		public void SetCardSell(string title, int haveRedEther, int getRedEther, string cardName, bool isFoil)
		{
			// The gain is passed as a negative cost, so after = have + gain; e.g. have 200 and get
			// 50 shows a cost of -50 and 250 after, in the normal colour.
			SetCost(title, cardName, haveRedEther, -getRedEther);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(_nameLabel, isFoil);
		}
	}
}
