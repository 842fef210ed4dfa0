/*
 * Each time this UI element opens, it runs the base open logic and then starts the assetSetting
 * coroutine.
 */
using UnityEngine;
using Cute;

public class UIAtlasSet : UIBase
{
	[SerializeField]
	private UIManager.ViewScene ViewScene;

	//----------------------------------
	// UIBase
	//----------------------------------
	public override void onFirstStart()
	{
		base.onFirstStart();
	}

	protected override void onOpen()
	{
		base.onOpen();
		StartCoroutine(assetSetting());
	}
}
