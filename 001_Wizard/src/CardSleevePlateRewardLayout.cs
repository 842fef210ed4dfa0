/*
 * Moves each created reward object, by index, onto the matching anchor in _rewardLayoutObjs and
 * zeroes its local position and rotation so it sits on that anchor. Nothing moves unless the
 * anchor count and the reward count are equal.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;

public class CardSleevePlateRewardLayout : MonoBehaviour {

	#region Inspector configuration
	// 報酬テクスチャを表示する座標の設定
	[SerializeField]
	private GameObject[] _rewardLayoutObjs;
	#endregion Inspector configuration

	/// <summary>
    /// 生成した報酬テクスチャを配置されたオブジェクトに貼り付けていく.
    /// </summary>
	public void SetRewardObjs(List<CardSleeveRewardItem> rewardList)
    {
		if( _rewardLayoutObjs.Length != rewardList.Count ) {
			return;
		}
		for( int i = 0; i < rewardList.Count; ++i ) {
			rewardList[i].transform.parent        = _rewardLayoutObjs[i].transform;
			rewardList[i].transform.localEulerAngles = Vector3.zero;
			rewardList[i].transform.localPosition = Vector3.zero;
		}
	}
}
