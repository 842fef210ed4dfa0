/*
 * Starts the assetSetting coroutine after the base asset-bundle-end handling runs.
 */
using UnityEngine;


public class BattleAtlasSet : UIBase {

	public override void onFirstStart()
	{
		base.onFirstStart();
	}

	public override void assetBundleEnd()
	{
		base.assetBundleEnd();

		StartCoroutine(assetSetting());
	}
}
