/*
 * Provides the confirmation content shown inside the destruct dialog: the list of cards, current
 * red ether, the total after destruction, and a button that starts it. Init must run first. It
 * stores the card maker, dialog and format, copies the incoming id-to-count map while skipping
 * IsNotCraftDestruct cards, and initialises the card list, whose completion fills the labels and
 * runs the caller's callback. The dialog button then shows a loading overlay, sets
 * CardMake.OnCardSell to notify the caller and close the overlay, and calls StartDestructAll.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
namespace Wizard
{
	/// <summary>
	/// カード破壊画面の、確認ビューの実装クラス。
	/// カードの破壊に責を負う。
	/// </summary>
	public class DestructCardConfirmView : UIBase 
	{
		[SerializeField]
		private CardSelectListConfirmPagerView _cardListView;
		
		/// <summary>説明分その１</summary>
		[SerializeField] private UILabel _labelExplain_1;
		/// <summary>説明分その２</summary>
		[SerializeField] private UILabel _labelExplain_2;
		[SerializeField] protected UILabel _labelBeforeRedetherNum;
		[SerializeField] protected UILabel _labelAfterRedetherNum;
		
		private Action _onDestructCardAllCallback;
		
		/// <summary>
		/// Card id to copy count for the destructible cards only; both the totals and
		/// StartDestructAll read it.
		/// </summary>
		private Dictionary<int, int> _dictDestructCardIdNum = new Dictionary<int, int>(); 
		
		/// <summary>「破壊」確認ダイアログの親ダイアログ</summary>
		protected DialogBase _dialog;
		
		private CardMake _cardMake;
		
		private IFormatBehavior _formatBehavior;

		public void Init(CardMake cardMake, Dictionary<int, int> cardIdDict, CardDetailUI cardDetailUI, DialogBase dialog, Action callback, Action onDestructALL, IFormatBehavior formatBehavior)
		{
			this._cardMake = cardMake;
			this._dialog = dialog;
			this._formatBehavior = formatBehavior;
			
			this._dialog.SetButtonDelegate(this.StartDestructAllCard);
			this._onDestructCardAllCallback = onDestructALL;
			
			// 破壊リストの作成
			foreach(var pair in cardIdDict)
			{
				CardParameter card = CardMaster.GetInstance(this._formatBehavior.CardMasterUseType).GetCardParameterFromId(pair.Key);
				if (!card.IsNotCraftDestruct)
				{
					this._dictDestructCardIdNum.Add(pair.Key, pair.Value);
				}
			}
			
			// カードリストの作成
			this._cardListView.Init(cardIdDict, cardDetailUI, () => 
			{
				this.UpdateExplainText();
				
				// The dialog's OnClose is wired only after the list finishes initialising.
				this._dialog.OnClose = this._cardListView.OnCloseView;
				callback.Call();
			}, CardMaster.UseType.Default);
		}
		
		private void UpdateExplainText()
		{
			var totalGetRedetherNum = CalculateTotalGetRedetherNum();
			var currentRedetherNum = PlayerStaticData.UserRedEtherCount;
			var systemText = Data.SystemText;
			
			this._labelExplain_1.text = systemText.Get("Dia_DestructMode_002_Body1", new string[] { totalGetRedetherNum.ToString() });
			this._labelExplain_2.text = systemText.Get("Dia_DestructMode_002_Body2");
			this._labelBeforeRedetherNum.text = currentRedetherNum.ToString();
			this._labelAfterRedetherNum.text = systemText.Get("Shop_0045", new string[] {(currentRedetherNum + totalGetRedetherNum).ToString()});
		}

		/// <summary>
		/// Example: three copies of a card worth 10 and one worth 40 give 70.
		/// </summary>
		private int CalculateTotalGetRedetherNum()
		{
			var redetherSum = 0;
			foreach (var pair in this._dictDestructCardIdNum)
			{
				var key = pair.Key;
				var value = pair.Value;
				var redether = CardMaster.GetInstance(this._formatBehavior.CardMasterUseType).GetCardParameterFromId(key).GetRedEther;
				redetherSum += redether * value;
			}
			return redetherSum;
		}

		/// <summary>
		/// カード一括カード処理
		/// </summary>
		private void StartDestructAllCard()
		{
			UIManager.GetInstance().createInSceneCenterLoading(false);
			// The handler is assigned before StartDestructAll, so the completion is already in
			// place when destruction starts, and it replaces any earlier handler.
			this._cardMake.OnCardSell = () =>
			{
				this._onDestructCardAllCallback.Call();
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			};
			
			this._cardMake.StartDestructAll(this._dictDestructCardIdNum);
		}
	}
}
