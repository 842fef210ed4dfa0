/*
 * Shows the local player's hand and, on focus or unfocus, slides the EP panel and the leader's
 * life icon alongside the base hand animation. The zoomed spots depend on a saved preference that
 * picks the Fan or Flat layout, whose enum value indexes the two zoom-position arrays. Both moves
 * are iTween tweens started from a Vfx lambda and are skipped once the battle has ended.
 */
using UnityEngine;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class PlayerHandView : HandViewBase
{
    /// <summary>
    /// The values double as indexes into EP_PANEL_ZOOM_POSITION and LIFE_ICON_ZOOM_POSITION, so a
    /// new member needs an entry in each array.
    /// </summary>
    public enum LeaderUILayout
    {
        Fan = 0,
        Flat = 1,
    }

    private static readonly Vector3 EP_PANEL_REGULAR_POSITION = Global.EP_PANEL_POSITION_PLAYER;
    private static readonly Vector3[] EP_PANEL_ZOOM_POSITION =
    {
        new Vector3(-229f, 28.7f, 0f),
        new Vector3(-229f, 47f, 0f),
    };

    private static readonly Vector3 LIFE_ICON_REGULAR_POSITION = new Vector3(2f, 1.7f, 0f);
    private static readonly Vector3[] LIFE_ICON_ZOOM_POSITION =
    {
        new Vector3(2f, 2.2f, 0f),
        new Vector3(2f, 2.28f, 0f),
    };

    private readonly GameObject _epPanel;
    private readonly BattleCardView _classBattleCardView;
    private readonly BattleMgrBase _battleMgr;

    private GameObject _lifeIconRoot;
    private GameObject LifeIconRoot
    {
        get
        {
            // Unity's null check also treats a destroyed object as null, so the root is looked up
            // again two parents above the leader card's life label and cached.
            if (_lifeIconRoot == null)
            {
                _lifeIconRoot = _classBattleCardView.CardTemplate.LifeLabelTemp.transform.parent.parent.gameObject;
            }

            return _lifeIconRoot;
        }
    }

    public PlayerHandView(GameObject gameObject, GameObject epPanel, BattleCardView classBattleCardView, BattleMgrBase battleMgr, BattleCamera battleCamera)
        : base(gameObject, battleCamera)
    {
        _epPanel = epPanel;
        _classBattleCardView = classBattleCardView;
        _battleMgr = battleMgr;
    }

    protected override void RearrangeHand(float rearrangeTime)
    {
        if (BattleMgrBase.GetIns().IsRecovery)
        {
            // During recovery the hand is laid out with zero duration instead of animating.
            rearrangeTime = 0f;
        }
        
        _handControl.RearrangeHand(rearrangeTime, _battleCardViewList);
    }

    public override VfxBase HandUnfocus()
    {
        // The hand unfocus and the return of the leader UI to its regular spots play at the same
        // time.
        return ParallelVfxPlayer.Create(new[]
        {
            base.HandUnfocus(),
            ShiftLeaderUIVfx(EP_PANEL_REGULAR_POSITION, LIFE_ICON_REGULAR_POSITION)
        });
    }

    public override VfxBase HandFocus()
    {
        // With the fixed-use cost option on, Flat (index 1) sends the EP panel to (-229, 47) and
        // the life icon to (2, 2.28); otherwise Fan uses index 0.
        var epPanelLayout = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO)
            ? LeaderUILayout.Flat
            : LeaderUILayout.Fan;

        return ParallelVfxPlayer.Create(new[]
        {
            base.HandFocus(),
            ShiftLeaderUIVfx(EP_PANEL_ZOOM_POSITION[(int)epPanelLayout], LIFE_ICON_ZOOM_POSITION[(int)epPanelLayout])
        });
    }

    private VfxBase ShiftLeaderUIVfx(Vector3 epPanelPosition, Vector3 lifeIconPosition)
    {
        // After the battle ends the leader UI stays where it is.
        if (_battleMgr.IsBattleEnd)
        {
            return NullVfx.GetInstance();
        }

        return InstantVfx.Create(() =>
        {
            iTween.MoveTo(_epPanel, iTween.Hash("position", epPanelPosition,
                "time", REARRANGE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

            iTween.MoveTo(LifeIconRoot, iTween.Hash("position", lifeIconPosition,
                "time", REARRANGE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        });
    }

    /// <summary> 非同期なカード操作 </summary>
    public override VfxBase AsyncTouchCard(GameObject card)
    {
        var vfxPlayer = SequentialVfxPlayer.Create();
        vfxPlayer.Register(InstantVfx.Create(() =>
        {
            RearrangeHand(WATCH_REARRANGE_TIME);
        }));
        vfxPlayer.Register(WaitVfx.Create(WATCH_REARRANGE_TIME));
        vfxPlayer.Register(InstantVfx.Create(() =>
        {
            // Like the enemy version but upward: a card at local y 120 rises to 170 once the
            // rearrangement time has passed.
            iTween.MoveTo(card, iTween.Hash("y", card.transform.localPosition.y + 50f, "time", WATCH_REARRANGE_TIME,
                "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
        }));

        return vfxPlayer;
    }

    protected override HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera)
    {
        return new HandControlPlayer(handGameObject, battleCamera);
    }
}
