/*
 * Cycles through the child banners of this object. Init collects each child and its TweenAlpha,
 * fades in the first one, and schedules AutoBannerScroll every 7 seconds. Each call fades out the
 * current banner, advances with wraparound, fades in the next and centers it through
 * UICenterOnChild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrollBanner : MonoBehaviour
{
    private int BannerNum;

    private int CurrentBannerNum;

    private IList<Transform> BannerList = new List<Transform>();

    private IList<TweenAlpha> AlphaList = new List<TweenAlpha>();

    private UICenterOnChild m_CenterOn;

    public void Init()
    {
        m_CenterOn = GetComponent<UICenterOnChild>();

        BannerNum = transform.childCount;

        for( int i = 0; i < BannerNum; i++ )
        {
            Transform BannerObject = transform.GetChild(i);

            AlphaList.Add( BannerObject.GetComponent<TweenAlpha>() );

            BannerList.Add( BannerObject );
        }

        // Indexes entry 0, since CurrentBannerNum starts at 0, so Init expects at least one child.
        AlphaList[CurrentBannerNum].PlayForward();

        InvokeRepeating("AutoBannerScroll", 7, 7);
    }

    private void AutoBannerScroll()
    {
        AlphaList[CurrentBannerNum].PlayReverse();

        // Wraps after the last banner: with 3 banners, index 2 goes back to 0.
        if (CurrentBannerNum >= (BannerNum - 1))
        {
            CurrentBannerNum = 0;
        }
        else
        {
            CurrentBannerNum++;
        }

        AlphaList[CurrentBannerNum].PlayForward();

        m_CenterOn.CenterOn( BannerList[CurrentBannerNum] );
    }
}
