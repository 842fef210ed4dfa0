/*
 * Slides the my page's secondary buttons into place and shows friend maintenance and friend
 * request counts. _Init, run from Start or the first FadeInOtherBtns, takes the enabled button
 * list from MyPageOtherButtons and records each button's resting local position once.
 * FadeInOtherBtns starts every button 100 units left and transparent, then moves it back and fades
 * it in with a delay that grows down the list. OnMyPageInfoReceive greys the friend button during
 * friend maintenance and sets its badge from Data.MyPage.data.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using static Wizard.Data;

public class MyPageOtherButtonMove : MonoBehaviour
{
    [SerializeField]
    MyPageOtherButtons _myPageOtherBtns;

    bool _isInit = false;

    List<UIButton> _otherBtns = new List<UIButton>();

    /// <summary>
    /// Same order as _otherBtns; entry i is the resting position of button i.
    /// </summary>
    IList<Vector3> OtherBtnPosList = new List<Vector3>();

    void Start()
    {
        _Init();
    }

    public void FadeInOtherBtns()
    {
        if (_isInit == false) _Init();

        UpdateMaintenance();

        // ボタンのスライド移動処理
        for (var i = 0; i < _otherBtns.Count; i++)
        {
            _otherBtns[i].gameObject.SetActive(true);
            // Each button starts 100 units left of its rest position, and button i waits i * 0.02
            // + 0.01 seconds, e.g. button 2 waits 0.05.
            _otherBtns[i].transform.localPosition = OtherBtnPosList[i] + (Vector3.left * 100);
            // Stops any earlier move, so repeated calls restart cleanly from the offset position.
            iTween.Stop(_otherBtns[i].gameObject);
            iTween.MoveTo(_otherBtns[i].gameObject,
                    iTween.Hash(
                            "position", OtherBtnPosList[i],
                            "time", 0.3f,
                            "delay", (i * 0.02f) + 0.01f,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutExpo
                    )
            );

            // A zero-length tween snaps alpha to 0 before the 0.2 second fade to 1.
            TweenAlpha.Begin(_otherBtns[i].gameObject, 0, 0);
            var tweenAlpha = TweenAlpha.Begin(_otherBtns[i].gameObject, 0.2f, 1f);
            tweenAlpha.delay = (i * 0.02f) + 0.01f;

            var targetObject = _otherBtns[i].gameObject; //delegateでは_otherBtns[i].gameObjectを使用出来ません
            tweenAlpha.onFinished.Add(new EventDelegate(() =>
            {
                // Once the fade ends, the button's default color is reset to opaque white.
                targetObject.GetComponent<UIButton>().defaultColor = Color.white;
            }));
        }

        //フレンドボタンだけ薄くしておく
        SetMaintenanceButtonAlpha(_myPageOtherBtns.FriendButton, 0);
    }


    /// <summary>
    ///     メンテナンス状態の更新
    /// </summary>
    private void UpdateMaintenance()
    {
        // Without page data or a maintenance list, the friend button keeps its current grey state.
        if (Data.MyPage.data == null || Data.MyPage.data.maintenance_code_list == null)
        {
            return;
        }
        var maintenanceList = Data.MyPage.data.maintenance_code_list;

        // フレンド
        var isFriendMaintenance = maintenanceList.Contains(NetworkDefine.MAINTENANCE_TYPE.FRIEND_MAINTENANCE);
        UIManager.SetObjectToGrey(_myPageOtherBtns.FriendButton.gameObject, isFriendMaintenance);
    }

    private void SetMaintenanceButtonAlpha(UIButton button, float alpha)
    {
        // Alpha is written to the default color, disabled color and sprite color, so the button
        // keeps this alpha in every state; the button must have a UISprite.
        var color = button.defaultColor;
        color.a = alpha;
        button.defaultColor = color;
        var color2 = button.disabledColor;
        color2.a = alpha;
        button.disabledColor = color2;

        var uiSprite = button.GetComponent<UISprite>();
        var uiSpriteColor = uiSprite.color;
        uiSpriteColor.a = alpha;
        uiSprite.color = uiSpriteColor;
    }

    private void _Init()
    {
        if (_isInit) return;

        // リリース画面では渡されない
        if (_myPageOtherBtns != null)
        {
            _myPageOtherBtns.Init();

            // Holds the same list object, while the positions below are copied once here, so the
            // two stay aligned only as long as that list does not change.
            _otherBtns = _myPageOtherBtns._enableOtherButtons;

            for (var i = 0; i < _otherBtns.Count; i++)
            {
                OtherBtnPosList.Add(_otherBtns[i].transform.localPosition);
            }
        }

        _isInit = true;
    }

    public void OnMyPageInfoReceive()
    {
        UpdateMaintenance();
        UpdateFriendBadge();
    }

    private void UpdateFriendBadge()
    {
        // Unlike UpdateMaintenance, there is no null check here, so page data must be present.
        var count = Data.MyPage.data.ReceiveFriendApplyCount;
        var isActiveFriendBadge = count > 0;
        var badge = _myPageOtherBtns.FriendBadgeLabel;
        badge.gameObject.SetActive(isActiveFriendBadge);
        if (isActiveFriendBadge)
        {
            // Counts above 99 show as "99+", e.g. 150; zero hides the badge.
            if (count > 99)
                badge.text = 99 + "+";
            else
                badge.text = count.ToString();
        }
    }
}
