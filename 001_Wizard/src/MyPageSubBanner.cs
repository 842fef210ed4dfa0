/*
 * Builds the vertical stack of my-page sub-banners from the server banner list and hides itself
 * when the list is empty. After the base class loads the banner images, it waits until the object
 * is active in the hierarchy. It then creates one banner per entry, stepping each one down, and
 * adds a copy of the campaign badge to banners that need it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyPageSubBanner : MyPageBannerBase
{
	private const int BANNER_VERTICAL_SPACING = 73;
	
	[SerializeField]
	private GameObject _bannerRoot;
	
	[SerializeField]
	private GameObject _roomCampaignBadge;
	
	protected override IEnumerator CreateBannerImage()
	{
		// The template badge is hidden so that only the per-banner copies are visible.
		this._roomCampaignBadge.SetActive(false);
		
		if (Wizard.Data.MyPage.data._subBannerInfoList != null)
		{
			this._bannerList = new List<BannerInfo>(Wizard.Data.MyPage.data._subBannerInfoList);
		}
		
		if (this._bannerList == null || this._bannerList.Count <= 0)
		{
			this.gameObject.SetActive( false );
			yield break;
		}
		
		yield return this.LoadBannerImage();
		
		while(!this.gameObject.activeInHierarchy)
		{
			yield return null;
		}
		
		// バナー達を生成
		for ( int i = 0; i < this._bannerList.Count; ++i )
		{
			var banner = NGUITools.AddChild( this._bannerRoot, this._bannerImagePrefab ) as GameObject;
			
			InitializeEventHandler(banner, this._bannerList[i]);
			
			// 位置調整
			Vector3 vect = banner.transform.localPosition;
			// Banner i sits 73*i units below the prefab position; for example, the third banner
			// (i=2) sits 146 units lower.
			vect += Vector3.down * i * BANNER_VERTICAL_SPACING;
			
			banner.transform.localPosition = vect;
			
            if (this._bannerList[i].NeedBadge)
            {
                var badge = NGUITools.AddChild(banner, this._roomCampaignBadge) as GameObject;
                badge.transform.localPosition = this._roomCampaignBadge.transform.localPosition;
                badge.SetActive(true);
            }
		}
	}
}
