/*
 * Shows, on the shop entry, the shortest remaining sale time among crystal products that end
 * within two days, and toggles a new icon. Initialize is a coroutine. It subscribes to the payment
 * product-list events and yields each frame until one of the handlers moves the state out of INIT,
 * then unsubscribes. On failure it stops without touching the label or the icon. Otherwise it
 * skips products already at their purchase limit and keeps the smallest positive remaining time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyPageShopCrystalApeal : MonoBehaviour 
{
	/// <summary>
	/// Two days in seconds: 2*24*60*60 = 172800.
	/// </summary>
	private const int TIME_LIMIT_BORDER_SECOND = 2 * 24 * 60 * 60;
	
	[SerializeField]
	private UILabel _timeLimit;
	
	[SerializeField]
	private GameObject _newIcon;
	
	private State _state;
	
	public IEnumerator Initialize(double serverTime)
	{
		this._state = State.INIT;
		
		var paymentImpl = PaymentPC.GetInstance();
		paymentImpl.initialize();
		paymentImpl.ProductListSucceeded += OnSuccessGetProductList;
		paymentImpl.ProductListFailed += OnFailedGetProductList;
		
		while (this._state == State.INIT)
		{
			yield return null;
		}
		
		ClearPaymentHandler();
		
		if ( this._state == State.ERROR )
		{
			yield break;
		}
		
		Wizard.RemainTime mostShortTime = null;
		foreach (var productId in paymentImpl.ProductIdList)
		{
			// A product with no current-count entry is treated as still purchasable.
			if (paymentImpl.ProductCurrentPurchaseCount.ContainsKey(productId))
			{
				int currentCount = paymentImpl.ProductCurrentPurchaseCount[productId];
				int limitCount = paymentImpl.ProductPurchaseLimitCount[productId];
				if(currentCount >= limitCount)
				{
					continue;
				}
			}
			
			Wizard.RemainTime remainTime = new Wizard.RemainTime(paymentImpl.ProductEndTime[productId], serverTime);
			
			// Products ending more than 172800 seconds out, and products already ended (0 or
			// less), are not counted.
			if(remainTime.Second > TIME_LIMIT_BORDER_SECOND)
			{
				continue;
			}
			
			if (remainTime.Second <= 0)
			{
				continue;
			}
			
			if (mostShortTime == null)
			{
				mostShortTime = remainTime;
			}
			else
			{
				// Strict less-than keeps the first product found when two remaining times are
				// equal.
				if (remainTime.Second < mostShortTime.Second)
				{
					mostShortTime = remainTime;
				}
			}
		}
		
		if (mostShortTime != null)
		{
			this._timeLimit.gameObject.SetActive(true);
			this._timeLimit.text = mostShortTime.GetShowText();
		}
		else
		{
			this._timeLimit.gameObject.SetActive(false);
		}
		
		this._newIcon.SetActive(Wizard.Data.Load.data.user_crystal_count.NeedNewIcon);
	}
	
    private void OnSuccessGetProductList()
	{
		this._state = State.SUCCESS;
	}
	
    private void OnFailedGetProductList()
	{
		this._state = State.ERROR;
	}
	
	private void ClearPaymentHandler()
	{
		var paymentImpl = PaymentPC.GetInstance();
		paymentImpl.ProductListSucceeded -= OnSuccessGetProductList;
		paymentImpl.ProductListFailed -= OnFailedGetProductList;
	}

	private enum State
	{
		INIT,
		SUCCESS,
		ERROR
	}
}
