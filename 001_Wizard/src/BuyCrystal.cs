/*
 * Passes the credit-card purchase button press to UIManager.createBuyCrystal with fixed arguments.
 */
using UnityEngine;
using Wizard;

public class BuyCrystal : MonoBehaviour
{
	public BuyCrystal()
	{
	}

	/// <summary>
	/// クレジットカード購入ボタンが押された
	/// </summary>
	public void OnClickCredit()
	{
		UIManager.GetInstance().createBuyCrystal(true, null, false, null, null, false);
	}
}
