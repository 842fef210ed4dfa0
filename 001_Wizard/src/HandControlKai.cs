/*
 * Lays out the local player's and the opponent's hand cards by tweening each card view's local
 * position, rotation and scale to slots from the base class's calculator. Each pass first drops
 * views already in the play queue or hidden from the hand view. It then calls RecalculateTRS with
 * the remaining count and reads _cardPos, _cardRot and _cardScale by a running index, so
 * RecalculateTRS must run before those arrays are read. In watch mode both sides use the flat
 * arrangement. The player's hand can also be shown face down, with a CanNotTouchCardVfx held while
 * it is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class HandControlPlayer : HandControl {
    private readonly static Vector3 CARD_FRONT_ROTATION = new Vector3(0,  0, 0);
    /// <summary>
    /// Adding this to a slot rotation turns the card 180 degrees about Y so its back faces the
    /// camera; the front rotation adds nothing.
    /// </summary>
    private readonly static Vector3 CARD_BACK_ROTATION  = new Vector3(0,180, 0);
    private readonly static Vector3 HAND_POS_PLAYER = new Vector3(500f, -510f, 10);

    private CanNotTouchCardVfx _canNotTouchCardVfx;

    /// <summary>
    /// In watch mode the hand starts hidden when the watch battle manager reports invisible hand
    /// cards, and the vfx is registered at once; outside watch mode it always starts visible.
    /// </summary>
    public HandControlPlayer(GameObject gameObject, BattleCamera battleCamera) : base(gameObject, battleCamera) {
        if(GameMgr.GetIns().IsWatchBattle) {
            var battleMgr = BattleMgrBase.GetIns() as NetworkWatchBattleMgr;
            if(battleMgr.IsHandCardInvisible) {
                _canNotTouchCardVfx = new CanNotTouchCardVfx();
                BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
            }
            _handVisible = battleMgr.IsHandCardInvisible ? HandVisible.Hidden : HandVisible.Visible;
        } else {
            _handVisible = HandVisible.Visible;
        }
    }

    override public Vector3 BaseHandPos {
        get {
            return HAND_POS_PLAYER;
        }
    }

    /// <summary>
    /// Watch mode overrides the requested type with Flat; any type other than Fan or Flat falls
    /// back to the fan calculator.
    /// </summary>
    protected override HandTRSCalculatorBase CreateHandCardTRSCalculator(ArrangeType type) {
        if(GameMgr.GetIns().IsWatchBattle) {
            type = ArrangeType.Flat;
        }
        switch(type) {
            case ArrangeType.Fan: return new HandTRSCalculatorPlayerFan(BaseHandPos, _battleCamera);
            case ArrangeType.Flat: return new HandTRSCalculatorPlayerFlat(BaseHandPos);
        }
        return new HandTRSCalculatorPlayerFan(BaseHandPos, _battleCamera);
    }

    public override void RearrangeHand(float time, List<BattleCardView> battleCardViewList) {
        // MLG後はアニメーションが流れている間リアレンジされないため、
        // 手札に生で戻すと内部的に手札とみなされているのに見た目手札に見えない不具合を回避する為に、
        // 詐術乾坤一擲の威を借る狐で手札に戻したカードはアニメーションするか、遅延アニメーションをセットすることでアニメーションの終了を待つように修正しました
        List<BattleCardView> battleCardViewRe = battleCardViewList.Where(c=>!c._hasCardEnteredPlayQueue).ToList();
        var rearrangeTargetList = battleCardViewRe.FindAll(cardView => {
            return !cardView.isHiddenFromHandView;
        });

        // Slots are computed for the filtered count only, so num runs from 0 to Count - 1 and
        // stays inside the slot arrays.
        RecalculateTRS(rearrangeTargetList.Count);

        int num = 0;
        GameObject go = null;
        foreach(var item in rearrangeTargetList) {
            go = item.GameObject;
            // A moving card still uses up its slot index, so later cards keep their own slots:
            // with three targets and the second moving, the third still goes to slot 2.
            if(item.GetIsOnMove()) { // カードが移動中の場合は、視覚的には手札でないため手札状態だけ保つ。
                ++num;
                continue; // 移動アニメーションを終わったタイミングでハンドコントロールに制御が返る模様。
            }
            // Stopping and destroying the existing iTween components first keeps an older tween
            // from fighting the new targets.
            iTween.Stop(go);
            iTween[] components = go.GetComponents<iTween>();
            foreach(var c in components) {
                GameObject.DestroyImmediate(c);
            }
            iTween.MoveTo(go, iTween.Hash(
                "position", _cardPos[num],
                "time", time,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));
            // The target is the slot's Euler angles plus the face offset, so a hidden hand lands
            // in the same layout but flipped.
            iTween.RotateTo(go, iTween.Hash(
                "rotation", _cardRot[num] + (IsVisibleHand() ? CARD_FRONT_ROTATION : CARD_BACK_ROTATION),
                "time", time,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));
            iTween.ScaleTo(go, iTween.Hash(
                "scale", _cardScale[num],
                "time", time,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));
            ++num;
        }
    }

    public override void HideHand(float time, List<BattleCardView> battleCardViewList) {
        var toHideCardsinHand = battleCardViewList.Where(c => !c._hasCardEnteredPlayQueue).ToList();
        var rearrangeTargetList = toHideCardsinHand.FindAll(cardView => {
            return !cardView.isHiddenFromHandView;
        });

        RecalculateTRS(rearrangeTargetList.Count);

        int num = 0;
        GameObject go = null;
        // Each call toggles the state, turning a visible hand hidden and a hidden one visible. The
        // tweens below then use the new state for their rotation.
        _handVisible = IsVisibleHand() ? HandVisible.Hidden : HandVisible.Visible;

        foreach(var item in rearrangeTargetList) {
            go = item.GameObject;
            if(item.GetIsOnMove()) { // カードが移動中の場合は、視覚的には手札でないため手札状態だけ保つ。
                ++num;
                continue; // 移動アニメーションを終わったタイミングでハンドコントロールに制御が返る模様。
            }
            // Unlike RearrangeHand, tweens already running on the card are not stopped before
            // these start.
            iTween.MoveTo(go, iTween.Hash(
                "position", _cardPos[num],
                "time", time,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));
            iTween.RotateTo(go, iTween.Hash(
                "rotation", _cardRot[num] + (IsVisibleHand() ? CARD_FRONT_ROTATION : CARD_BACK_ROTATION),
                "time", time,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));
            iTween.ScaleTo(go, iTween.Hash(
                "scale", _cardScale[num],
                "time", time,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));
            ++num;
        }
        // After the toggle, a visible hand ends and clears the vfx, and a hidden hand registers
        // one only when none is held, so the field holds at most one.
        if (IsVisibleHand()) {
            if (_canNotTouchCardVfx != null) {
                _canNotTouchCardVfx.End();
                _canNotTouchCardVfx = null;
            }
        } else {
            if (_canNotTouchCardVfx == null) {
                _canNotTouchCardVfx = new CanNotTouchCardVfx();
                BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
            }
        }
    }
}

public class HandControlEnemy : HandControl {
    private readonly static Vector3 HAND_POS_ENEMY = new Vector3(-500f, 530f, 10);

    public HandControlEnemy(GameObject gameObject, BattleCamera battleCamera) : base(gameObject, battleCamera) {
    }

    override public Vector3 BaseHandPos {
        get {
            return HAND_POS_ENEMY;
        }
    }

    protected override HandTRSCalculatorBase CreateHandCardTRSCalculator(ArrangeType type) {
        if(GameMgr.GetIns().IsWatchBattle) {
            type = ArrangeType.Flat;
        }
        switch(type) {
            case ArrangeType.Fan: return new HandTRSCalculatorEnemyFan(BaseHandPos);
            case ArrangeType.Flat: return new HandTRSCalculatorEnemyFlat(BaseHandPos);
        }
        return new HandTRSCalculatorEnemyFan(BaseHandPos);
    }

    /// <summary>
    /// Unlike the player's side, no moving card is skipped here; every target is stopped and
    /// placed.
    /// </summary>
    public override void RearrangeHand(float time, List<BattleCardView> battleCardViewList) {
        List<BattleCardView> battleCardViewRe = battleCardViewList.Where(c=>!c._hasCardEnteredPlayQueue).ToList();
        var rearrangeTargetList = battleCardViewRe.FindAll(cardView => {
            return !cardView.isHiddenFromHandView;
        });

        RecalculateTRS(rearrangeTargetList.Count());

        int num = 0;
        GameObject go = null;
        foreach(var item in rearrangeTargetList) {
            go = item.GameObject;
            iTween.Stop(go);
            iTween[] components = go.GetComponents<iTween>();
            foreach(var c in components) {
                UnityEngine.Object.DestroyImmediate(c);
            }

            // A time of zero or less skips tweening and assigns the transforms directly, so the
            // cards snap into place in the same frame.
            if(time > 0) {
                iTween.MoveTo(go, iTween.Hash(
                    "position", _cardPos[num],
                    "time", time,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutQuad
                ));
                iTween.RotateTo(go, iTween.Hash(
                    "rotation", _cardRot[num],
                    "time", time,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutQuad
                ));
                iTween.ScaleTo(go, iTween.Hash(
                    "scale", _cardScale[num],
                    "time", time,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInExpo
                ));
            } else {
                go.transform.localPosition = _cardPos[num];
                // Slot rotations are Euler angles, so they are converted to a quaternion for
                // direct assignment.
                go.transform.localRotation = Quaternion.Euler(_cardRot[num]);
                go.transform.localScale = _cardScale[num];
            }
            num++;
        }
    }

    /// <summary>
    /// Hiding has no effect on the opponent's hand.
    /// </summary>
    public override void HideHand(float time, List<BattleCardView> battleCardViewList) {

    }
}
