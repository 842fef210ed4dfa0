/*
 * Shows the device battery state using charge values read from the WizardNative singleton, which
 * must exist before Awake runs. Awake registers the object there and hides it. After that,
 * UpdateIcon is called from Start, from OnEnable, and from any outside caller. It shows or hides
 * the charging sprite, picks a level sprite, and writes the percentage label. OnDestroy
 * unregisters the object from WizardNative.
 */
using UnityEngine;

public class UIBattery : MonoBehaviour 
{	
	[SerializeField] private UISprite BatterySprite;
	[SerializeField] private UISprite ChargingSprite;
	[SerializeField] private UILabel BatteryLevelLabel;
	
	void Awake()
	{
		WizardNative.Instance.AddList(this.gameObject);
		// The object starts hidden, so each later activation runs OnEnable and refreshes the icon.
		this.gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start () 
	{		
		// This replaces any sprite assigned in the inspector with the UISprite on this same
		// object.
		BatterySprite = GetComponent<UISprite>();
		
		UpdateIcon();
	}
	
	
	public void UpdateIcon()
	{
		if (WizardNative.Instance.m_IsCharging)
		{
			ChargingSprite.gameObject.SetActive(true);
		}
		else
		{
			ChargingSprite.gameObject.SetActive(false);
		}
		
		
		// 일단 현재 배터리 값을 int형이아니라 float형으로 만들어서 처리 해야함
		float fBattery = (float)WizardNative.Instance.m_BatteryLevel / (float)WizardNative.Instance.m_BatteryScale;
		
		/* 이미지표시;
		icon_battery_01.png 1%~10%
		icon_battery_02.png 11%~20%
		icon_battery_03.png 21%~30%
		icon_battery_04.png 31%~50%
		icon_battery_05.png 51%~80%
		icon_battery_06.png 81%~100%*/
		
		
		string strImage = null;
		// Each lower bound is inclusive. For example, level 45 with scale 100 gives 0.45. That
		// fails 0.5 but passes 0.3, so the icon is icon_battery_04.
		if ( 0.8f <= fBattery )
		{
			strImage = "icon_battery_06";
		}
		else if ( 0.5f <= fBattery )
		{
			strImage = "icon_battery_05";
		}
		else if ( 0.3f <= fBattery )
		{
			strImage = "icon_battery_04";
		}
		else if ( 0.2f <= fBattery )
		{
			strImage = "icon_battery_03";
		}
		else if ( 0.1f <= fBattery )
		{
			strImage = "icon_battery_02";
		}
		else
		{
			strImage = "icon_battery_01";
		}
		
		// The label shows the unrounded percentage number with no percent sign.
		BatteryLevelLabel.text = string.Format ("{0}", (fBattery*100));
		BatterySprite.spriteName = strImage;
		
		
	}
	void OnEnable()
	{
		UpdateIcon();
	}
	
	void OnDestroy()
	{
		// Matches the AddList call in Awake.
		WizardNative.Instance.RemoveList(this.gameObject);
	}
}
