/*
 * Shared base for battle effect sequences: it holds one effect object and builds the Vfx steps
 * that derived constructors register in order. CreatePlayVfx restarts the effect and plays its
 * sound. CreateStartTweenVfx turns a move type into one action that places, turns and tweens the
 * object with iTween. CreateAnimationAfterVfx supplies a closing step. Start and target positions
 * arrive as delegates that are only called inside those actions, so positions are read when the
 * actions run, not when the sequence is built.
 */
using System;
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class EffectBattleVfxBase : SequentialVfxPlayer
    {
        /// <summary>
        /// The effect component; its engine type and sound cue are read again on every play.
        /// </summary>
        protected readonly EffectBattle m_effect;
        protected readonly BattleCardView m_cardView;
        /// <summary>
        /// GameObject of m_effect, taken once in the constructor; every action built here moves,
        /// turns or activates this object.
        /// </summary>
        protected readonly GameObject m_effectObject;
        protected readonly IBattleResourceMgr m_resourceMgr;
        /// <summary>
        /// Invoked inside each action rather than at construction, so a moving target is sampled
        /// when the action runs, and some actions call it more than once.
        /// </summary>
        protected readonly Func<Vector3> m_getTargetPositionFunc;

        /// <summary>
        /// Animation found lazily under the effect object on the first SOLID play and reused on
        /// later plays of the same instance.
        /// </summary>
        protected Animation m_animationObj;

        protected EffectBattleVfxBase(EffectBattle effect, BattleCardView cardView, IBattleResourceMgr resourceMgr
                                    , Func<Vector3> getTargetPositionFunc)
        {
            // A null effect leaves every field null; the derived constructors also return early on
            // null, so no step that reads these fields gets registered.
            if (effect == null)
            {
                return;
            }

            m_effect = effect;
            m_cardView = cardView;
            m_effectObject = effect.gameObject;
            m_resourceMgr = resourceMgr;
            m_getTargetPositionFunc = getTargetPositionFunc;
        }

        /// <summary>
        /// Maps a move type to one instant action that sets the effect object's start position,
        /// sometimes its rotation, and for moving types starts an iTween MoveTo or path tween. The
        /// action only starts the tween and does not wait for it, which is why callers register a
        /// wait of animationTime afterwards. targetType is read only by DIRECT_DECK and
        /// targetCardView only by DIRECT_LEADER.
        /// </summary>
        protected VfxBase CreateStartTweenVfx(EffectMgr.MoveType moveType,
                                              EffectMgr.TargetType targetType,
                                              Func<Vector3> startPosition,
                                              float animationTime,
                                              bool isPlayer,
                                              BattleCardView targetCardView = null)
        {
            switch (moveType)
            {
                // 一切エフェクトを処理しない.
                case EffectMgr.MoveType.NONE:
                    return InstantVfx.Create(() =>
                    {
                        // NONE only places the object at the start; its rotation is left as it
                        // was.
                        m_effectObject.transform.position = startPosition();
                    });

                // 一切エフェクトを処理しない.
                case EffectMgr.MoveType.NONE_REF:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = startPosition();
                        // The _REF variants choose the facing by side: identity for the player,
                        // and a 180-degree turn about z for the other side, so the two sides'
                        // effects face opposite ways.
                        if (isPlayer)
                        {
                            m_effectObject.transform.rotation = Quaternion.identity;
                        } else
                        {
                            m_effectObject.transform.rotation = Quaternion.Euler(Vector3.forward * 180);
                        }
                    });

                // 射出座標から目標座標まで直線移動する. 通常攻撃や移動系.
                case EffectMgr.MoveType.LINEAR:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = startPosition();
                        // easeInQuad starts slowly and speeds up into the target; the target is
                        // read once when the tween starts, so the tween does not follow a target
                        // that moves later.
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "position", m_getTargetPositionFunc(),
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標から目標座標まで直線移動する. 通常攻撃や移動系.
                case EffectMgr.MoveType.LINEAR_REF:
                    return InstantVfx.Create(() =>
                    {
                        // Same motion as LINEAR, with the side-based facing applied before the
                        // move.
                        if (isPlayer)
                        {
                            m_effectObject.transform.rotation = Quaternion.identity;
                        }
                        else
                        {
                            m_effectObject.transform.rotation = Quaternion.Euler(Vector3.forward * 180);
                        }
                        m_effectObject.transform.position = startPosition();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "position", m_getTargetPositionFunc(),
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標から目標座標まで直線移動する. ついでに制御する.
                case EffectMgr.MoveType.LINEAR_LOOK:
                    return InstantVfx.Create(() =>
                    {
                        // GetAim gives the angle from start to target, and that angle becomes the
                        // z rotation so the effect points along its straight path; it is computed
                        // before the object is moved.
                        var aim = MotionUtils.GetAim(startPosition(), m_getTargetPositionFunc());
                        m_effectObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, aim));
                        m_effectObject.transform.position = startPosition();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "position", m_getTargetPositionFunc(),
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標でanimationTimeの75%待機し、残り25%で目標座標まで直線移動する。 通常攻撃により殴る場合など.
                case EffectMgr.MoveType.LINEAR_WAIT_75:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = startPosition();
                        // With animationTime 1.0 the object stays at the start for 0.75 s, then
                        // travels for 0.25 s and arrives at 1.0 s, the moment the caller's wait of
                        // animationTime ends.
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "position", m_getTargetPositionFunc(),
                            "time", animationTime * 0.25f,
                            "delay", animationTime * 0.75f,
                            "easetype", iTween.EaseType.easeInQuad
                            ));
                    });

                case EffectMgr.MoveType.LINEAR_FROM_DECK:
                    return InstantVfx.Create(() =>
                    {
                        GameObject cardHolder;
                        // The start is the side's deck holder, CardHolder for the player and
                        // ECardHolder otherwise, shifted 0.1 along -x; the startPosition delegate
                        // is not used.
                        if (isPlayer)
                        {
                            cardHolder = BattleMgrBase.GetIns().CardHolder;
                        } else
                        {
                            cardHolder = BattleMgrBase.GetIns().ECardHolder;
                        }
                        m_effectObject.transform.position = cardHolder.transform.position + Vector3.left * 0.1f;
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "position", m_getTargetPositionFunc(),
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 目標座標から射出座標に直線移動する.
                case EffectMgr.MoveType.REVERSE:
                    return InstantVfx.Create(() =>
                    {
                        // LINEAR run backwards: placed at the target, then tweened to the start.
                        m_effectObject.transform.position = m_getTargetPositionFunc();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "position", startPosition(),
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 目標座標からクラスカードの座標まで直線移動する.
                case EffectMgr.MoveType.REVERSE_CLASS:
                    return InstantVfx.Create(() =>
                    {
                        // Placed at the target, then the caller's start is replaced by the class
                        // card position of the side given by isPlayer, so the effect flies from
                        // the target to that class card.
                        m_effectObject.transform.position = m_getTargetPositionFunc();

                        // そのためだけに startPosition 生成してんの不服。通常攻撃発射エフェクトには普通に使わないだろうし。
                        startPosition = () =>
                        {
                            return BattleMgrBase.GetIns().GetBattlePlayer(isPlayer).Class.BattleCardView.GameObject.transform
                                                                                          .position;
                        };
                        // Because the captured parameter was just reassigned, this call reads the
                        // class card position.
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "position", startPosition(),
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標から目標座標まで即移動し、animationTime秒後に次のVFXに移行する.
                case EffectMgr.MoveType.SKIP:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = startPosition();
                        // A zero-length tween delayed by animationTime: the object sits at the
                        // start and jumps to the target at the end. For example, with
                        // animationTime 0.6 it jumps at 0.6 s.
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", m_getTargetPositionFunc(),
                                          "time", 0f,
                                          "delay", animationTime,
                                          "easetype", iTween.EaseType.linear));
                    });

                // 射出座標から中心座標までanimationTimeの50%経過後に即移動する.
                case EffectMgr.MoveType.SKIP_CENTER_50:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = startPosition();
                        // Jumps to the world origin, not to the target, at half of animationTime,
                        // e.g. 0.5 s for 1.0 s.
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", Vector3.zero,
                                          "time", 0f,
                                          "delay", animationTime * 0.5f,
                                          "easetype", iTween.EaseType.linear));
                    });

                // 射出座標から目標座標まで即移動し、animationTime秒後に次のVFXに移行する。また、制御もする. 御弾系.
                case EffectMgr.MoveType.SKIP_LOOK_ZERO:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = startPosition();
                        // Aims from start to target before the delayed jump; the rotation is kept
                        // after the jump and is reset to identity by the step
                        // CreateAnimationAfterVfx returns for this type.
                        var aim = MotionUtils.GetAim(startPosition(), m_getTargetPositionFunc());
                        m_effectObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, aim));
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", m_getTargetPositionFunc(),
                                          "time", 0f,
                                          "delay", animationTime,
                                          "easetype", iTween.EaseType.linear));
                    });

                //　射出座標でanimationTimeの75%待機し、0秒で目標座標に即移動する. 
                case EffectMgr.MoveType.SKIP_WAIT_75:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = startPosition();
                        // Like SKIP, but the jump comes at 75% of animationTime, e.g. 0.75 s of
                        // 1.0 s, so the object spends the last quarter at the target.
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", m_getTargetPositionFunc(),
                                          "time", 0f,
                                          "delay", animationTime * 0.75f,
                                          "easetype", iTween.EaseType.linear));
                    });

                //　山札の座標でanimationTimeの75%待機し、0秒で目標座標に即移動する. 
                case EffectMgr.MoveType.SKIP_WAIT_75_FROM_DECK:
                    return InstantVfx.Create(() =>
                    {
                        GameObject cardHolder;
                        // The deck-holder start of LINEAR_FROM_DECK, combined with the jump at 75%
                        // of animationTime.
                        if (isPlayer)
                        {
                            cardHolder = BattleMgrBase.GetIns().CardHolder;
                        } else
                        {
                            cardHolder = BattleMgrBase.GetIns().ECardHolder;
                        }
                        m_effectObject.transform.position = cardHolder.transform.position + Vector3.left * 0.1f;
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", m_getTargetPositionFunc(),
                                          "time", 0f,
                                          "delay", animationTime * 0.75f,
                                          "easetype", iTween.EaseType.linear));
                    });

                // 射出座標から山札の座標までanimationTime秒後に即移動する.
                case EffectMgr.MoveType.SKIP_TO_DECK:
                    return InstantVfx.Create(() =>
                    {
                        GameObject cardHolder;
                        // Opposite direction to the deck start: begins at startPosition and jumps
                        // after animationTime to the side's holder, shifted 0.1 along -x.
                        if (isPlayer)
                        {
                            cardHolder = BattleMgrBase.GetIns().CardHolder;
                        } else
                        {
                            cardHolder = BattleMgrBase.GetIns().ECardHolder;
                        }
                        m_effectObject.transform.position = startPosition();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", cardHolder.transform.position + Vector3.left * 0.1f,
                                          "time", 0f,
                                          "delay", animationTime,
                                          "easetype", iTween.EaseType.linear));
                    });

                // 目標座標に直接置く.
                case EffectMgr.MoveType.DIRECT:
                    return InstantVfx.Create(() =>
                    {
                        // DIRECT places the object at the target with no motion; the start is
                        // unused.
                        m_effectObject.transform.position = m_getTargetPositionFunc();
                    });

                // 目標座標に直接置く. この処理逐一やんのクソかったるいな...
                case EffectMgr.MoveType.DIRECT_REF:
                    return InstantVfx.Create(() =>
                    {
                        // Like DIRECT, with the same side-based facing as the other _REF cases.
                        m_effectObject.transform.position = m_getTargetPositionFunc();
                        if (isPlayer)
                        {
                            m_effectObject.transform.rotation = Quaternion.identity;
                        }
                        else
                        {
                            m_effectObject.transform.rotation = Quaternion.Euler(Vector3.forward * 180);
                        }
                    });

                // 目標座標に直接置く. 向きを射出座標から目標座標への方向にする.
                case EffectMgr.MoveType.DIRECT_LOOK:
                    return InstantVfx.Create(() =>
                    {
                        // Placed at the target but turned along the start-to-target direction, as
                        // if it had arrived there along a straight path.
                        m_effectObject.transform.position = m_getTargetPositionFunc();
                        var aim = MotionUtils.GetAim(startPosition(), m_getTargetPositionFunc());
                        m_effectObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, aim));
                    });

                // 目標座標に直接置く. 向きを目標座標から自分のリーダーへの方向にする.
                case EffectMgr.MoveType.DIRECT_LOOK_SELF_LEADER:
                    return InstantVfx.Create(() =>
                    {
                        // Placed at the target; the caller's start is then replaced by the class
                        // card position of the side given by isPlayer.
                        m_effectObject.transform.position = m_getTargetPositionFunc();

                        // そのためだけに startPosition 生成してんの不服。通常攻撃発射エフェクトには普通に使わないだろうし。
                        startPosition = () =>
                        {
                            return BattleMgrBase.GetIns().GetBattlePlayer(isPlayer).Class.BattleCardView.GameObject.transform
                                                                                          .position;
                        };
                        // The arguments are in the opposite order to DIRECT_LOOK, so the angle
                        // points from the target toward that class card.
                        var aim = MotionUtils.GetAim(m_getTargetPositionFunc(), startPosition());
                        m_effectObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, aim));
                    });

                // 手札に出現させる. スキルドローに含める.
                case EffectMgr.MoveType.DIRECT_HAND:
                    return InstantVfx.Create(() =>
                    {
                        Vector3 pos;
                        // The position uses the other side's hand: for the player, the enemy
                        // HandDeck shifted -0.97 on x; otherwise, the player HandDeck shifted 0.97
                        // on x and 0.08 on y. Neither position depends on startPosition or on the
                        // target.
                        if (isPlayer)
                        {
                            pos = BattleMgrBase.GetIns()
                                               .BattleEnemy.BattleView.HandDeck.transform.position +
                                  new Vector3(-0.97f, 0, 0);
                        } else
                        {
                            pos = BattleMgrBase.GetIns()
                                               .BattlePlayer.BattleView.HandDeck.transform.position +
                                  new Vector3(0.97f, .08f, 0);
                        }
                        m_effectObject.transform.position = pos;
                    });

                // 山札から出現する.
                case EffectMgr.MoveType.DIRECT_DECK:
                    return InstantVfx.Create(() =>
                    {
                        Vector3 pos;

                        // && binds tighter than ||, so CardHolder is chosen for the player with
                        // any target type except AREA_OPPONENT, or for the other side with
                        // AREA_OPPONENT. Examples: player with AREA_OPPONENT gives ECardHolder,
                        // and other side with NONE also gives ECardHolder.
                        if (isPlayer &&
                            targetType != EffectMgr.TargetType.AREA_OPPONENT ||
                            !isPlayer &&
                            targetType == EffectMgr.TargetType.AREA_OPPONENT)
                        {
                            pos = BattleMgrBase.GetIns().CardHolder.transform.position + Vector3.left * 0.1f;
                        } else
                        {
                            pos = BattleMgrBase.GetIns().ECardHolder.transform.position + Vector3.left * 0.1f;
                        }
                        m_effectObject.transform.position = pos;
                    });

                // 目標のリーダーの位置から発射する. ドルトンやギブなど.
                case EffectMgr.MoveType.DIRECT_LEADER:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = m_getTargetPositionFunc();
                        // Rotation is set only when a target card view is given: 30 degrees about
                        // x when the target belongs to the player, identity otherwise. With null,
                        // the previous rotation stays.
                        if (targetCardView != null)
                        {
                            if (targetCardView.CardInfo.IsPlayer)
                            {
                                m_effectObject.transform.rotation = Quaternion.Euler(new Vector3(30, 0, 0));
                            } else
                            {
                                m_effectObject.transform.rotation = Quaternion.identity;
                            }
                        }
                    });

                // 射出座標に置き、目標座標の方向に向ける.
                case EffectMgr.MoveType.LOOK:
                    return InstantVfx.Create(() =>
                    {
                        // LOOK places the object at the start and only turns it toward the target;
                        // there is no movement.
                        m_effectObject.transform.position = startPosition();
                        var aim = MotionUtils.GetAim(startPosition(), m_getTargetPositionFunc());
                        m_effectObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, aim));
                    });

                // 射出座標から目標座標まで放物線移動する. 
                case EffectMgr.MoveType.PARABOLA:
                    return InstantVfx.Create(() =>
                    {
                        // The control point is the midpoint of start and target, pushed 2 units
                        // along Vector3.back (-z). Example: start (0,-2,0) and target (0,2,0) give
                        // (0,0,-2), so the curve bends in z while running straight in x and y.
                        var bezierCenterPosition = (startPosition() +
                                                    (m_getTargetPositionFunc() - startPosition()) * 0.5f) +
                                                   Vector3.back * 2;
                        // GetBezierQuad builds the array of points for the quadratic curve, and
                        // iTween follows that array through its path parameter over animationTime.
                        var vecArray = MotionUtils.GetBezierQuad(startPosition(), bezierCenterPosition,
                                                                 m_getTargetPositionFunc());
                        m_effectObject.transform.position = startPosition();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "path", vecArray,
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標から目標座標まで急旋回して直線移動する.
                case EffectMgr.MoveType.HOMING:
                    return InstantVfx.Create(() =>
                    {
                        // Random.value lies in [0,1], so the angle spans 0 to 360 degrees and each
                        // play can bend a different way. The control point is that angle's offset
                        // from the start, moved 1 unit along -z.
                        var homingAngle = UnityEngine.Random.value * 360;
                        var bezierCenterPosition = (Vector3) MotionUtils.GetPositionByAngle(homingAngle) +
                                                   startPosition() + Vector3.back;
                        var vecArray = MotionUtils.GetBezierQuad(startPosition(), bezierCenterPosition,
                                                                 m_getTargetPositionFunc());
                        m_effectObject.transform.position = startPosition();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "path", vecArray,
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標から目標座標まで急旋回して直線移動する.
                case EffectMgr.MoveType.HOMING_WAIT:
                    return InstantVfx.Create(() =>
                    {
                        var homingAngle = UnityEngine.Random.value * 360;
                        var bezierCenterPosition = (Vector3) MotionUtils.GetPositionByAngle(homingAngle) +
                                                   startPosition() + Vector3.back;
                        var vecArray = MotionUtils.GetBezierQuad(startPosition(), bezierCenterPosition,
                                                                 m_getTargetPositionFunc());
                        m_effectObject.transform.position = startPosition();
                        // Uses the same random curve as HOMING, but waits half of animationTime at
                        // the start and covers the path in the other half, e.g. 0.4 s waiting and
                        // 0.4 s travelling for 0.8 s.
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "path", vecArray,
                                          "time", animationTime * 0.5f,
                                          "delay", animationTime * 0.5f,
                                          "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標から目標座標まで弧を描き移動する.
                case EffectMgr.MoveType.ARC:
                    return InstantVfx.Create(() =>
                    {
                        // The control point is the midpoint of start and target plus the offset
                        // that GetPositionByAngle returns for the aim angle, which bends the path
                        // off the straight line.
                        var angle = MotionUtils.GetAim(startPosition(), m_getTargetPositionFunc());
                        var bezierCenterPosition = (Vector3) MotionUtils.GetPositionByAngle(angle) + startPosition() +
                                                   (m_getTargetPositionFunc() - startPosition()) * 0.5f;
                        var vecArray = MotionUtils.GetBezierQuad(startPosition(), bezierCenterPosition,
                                                                 m_getTargetPositionFunc());
                        m_effectObject.transform.position = startPosition();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "path", vecArray,
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標から目標座標まで弧を描き移動する. 進行方向を制御する.
                case EffectMgr.MoveType.ARC_LOOK:
                    return InstantVfx.Create(() =>
                    {
                        var angle = MotionUtils.GetAim(startPosition(), m_getTargetPositionFunc());
                        var bezierCenterPosition = (Vector3) MotionUtils.GetPositionByAngle(angle) + startPosition() +
                                                   (m_getTargetPositionFunc() - startPosition()) * 0.5f;
                        var vecArray = MotionUtils.GetBezierQuad(startPosition(), bezierCenterPosition,
                                                                 m_getTargetPositionFunc());
                        m_effectObject.transform.position = startPosition();
                        // For a quadratic Bezier, the direction at the start points to the control
                        // point and the direction at the end points from the control point to the
                        // target. So the object starts facing the first direction, and RotateTo
                        // turns z to the second over the same time and easing as the move.
                        m_effectObject.transform.rotation =
                            Quaternion.Euler(new Vector3(0, 0, MotionUtils.GetAim(startPosition(), bezierCenterPosition)));
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "path", vecArray,
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                        iTween.RotateTo(m_effectObject, iTween.Hash(
                                            "z", MotionUtils.GetAim(bezierCenterPosition, m_getTargetPositionFunc()),
                                            "time", animationTime,
                                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 射出座標から90度に弧を描き移動する.
                case EffectMgr.MoveType.ARC_UPWARDS:
                    return InstantVfx.Create(() =>
                    {
                        // The control point is GetPositionByAngle(90) itself, not added to the
                        // start or the midpoint, so the bend goes through the same fixed point
                        // whatever the start and target are.
                        var angle = 90;
                        var bezierCenterPosition = (Vector3) MotionUtils.GetPositionByAngle(angle);

                        var vecArray = MotionUtils.GetBezierQuad(startPosition(), bezierCenterPosition,
                                                                 m_getTargetPositionFunc());
                        m_effectObject.transform.position = startPosition();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                            "path", vecArray,
                            "time", animationTime,
                            "easetype", iTween.EaseType.easeInQuad));
                    });

                // 菅場の中心に移動する.
                case EffectMgr.MoveType.CENTER:
                    return InstantVfx.Create(() =>
                    {
                        // CENTER places the object at the world origin; start and target are
                        // ignored.
                        m_effectObject.transform.position = Vector3.zero;
                    });

                // 菅場の中心に移動して固定する. 固定ガードなど.
                case EffectMgr.MoveType.CENTER_SELF:
                    return InstantVfx.Create(() =>
                    {
                        // Keeps only the start's y and sets x and z to zero; for example, a start
                        // of (1.2,-1.5,0.3) gives (0,-1.5,0).
                        m_effectObject.transform.position = new Vector3(0, startPosition().y, 0);
                    });

                // 菅場の中心に移動して固定（向きを判定付き）する. 固定ガードなど.
                case EffectMgr.MoveType.CENTER_SELF_REF:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = new Vector3(0, startPosition().y, 0);
                        if (isPlayer)
                        {
                            m_effectObject.transform.rotation = Quaternion.identity;
                        }
                        else
                        {
                            m_effectObject.transform.rotation = Quaternion.Euler(Vector3.forward * 180);
                        }
                    });

                // 菅場の中心に移動して固定する. 固定ガードなど.
                case EffectMgr.MoveType.CENTER_TARGET:
                    return InstantVfx.Create(() =>
                    {
                        // As CENTER_SELF, but takes y from the target instead of the start.
                        m_effectObject.transform.position = new Vector3(0, m_getTargetPositionFunc().y, 0);
                    });

                // 菅場の中心に移動して固定（向きを判定付き）する. 固定ガードなど.
                case EffectMgr.MoveType.CENTER_TARGET_REF:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.position = new Vector3(0, m_getTargetPositionFunc().y, 0);
                        if (isPlayer)
                        {
                            m_effectObject.transform.rotation = Quaternion.identity;
                        }
                        else
                        {
                            m_effectObject.transform.rotation = Quaternion.Euler(Vector3.forward * 180);
                        }
                    });

                // 自分フィールドの全域へ移動する.
                case EffectMgr.MoveType.CENTER_SELF_ALL:
                    return InstantVfx.Create(() =>
                    {
                        // Fixed heights by side: the player gets y -0.5 and the other side y +0.5,
                        // with no rotation change. CENTER_TARGET_ALL uses the opposite heights.
                        if (isPlayer)
                        {
                            m_effectObject.transform.position = Vector3.down * 0.5f;
                        } else
                        {
                            m_effectObject.transform.position = Vector3.up * 0.5f;
                        }
                    });

                // 自分フィールドの全域へ移動する. 向きを判定付きで.
                case EffectMgr.MoveType.CENTER_SELF_ALL_REF:
                    return InstantVfx.Create(() =>
                    {
                        if (isPlayer)
                        {
                            m_effectObject.transform.position = Vector3.down * 0.5f;
                            m_effectObject.transform.rotation = Quaternion.identity;
                        } else
                        {
                            m_effectObject.transform.position = Vector3.up * 0.5f;
                            m_effectObject.transform.rotation = Quaternion.Euler(Vector3.forward * 180);
                        }
                    });

                // 相手フィールドの全域へ移動する.
                case EffectMgr.MoveType.CENTER_TARGET_ALL:
                    return InstantVfx.Create(() =>
                    {
                        // The condition is negated compared with CENTER_SELF_ALL, so the player
                        // gets y +0.5 and the other side y -0.5.
                        if (!isPlayer)
                        {
                            m_effectObject.transform.position = Vector3.down * 0.5f;
                        } else
                        {
                            m_effectObject.transform.position = Vector3.up * 0.5f;
                        }
                    });

                // 相手フィールドの全域へ移動する. 向きを判定付きで.
                case EffectMgr.MoveType.CENTER_TARGET_ALL_REF:
                    return InstantVfx.Create(() =>
                    {
                        // The heights of CENTER_SELF_ALL_REF are swapped, while the facing still
                        // follows isPlayer in the same way.
                        if (isPlayer)
                        {
                            m_effectObject.transform.position = Vector3.up * 0.5f;
                            m_effectObject.transform.rotation = Quaternion.identity;
                        } else
                        {
                            m_effectObject.transform.position = Vector3.down * 0.5f;
                            m_effectObject.transform.rotation = Quaternion.Euler(Vector3.forward * 180);
                        }
                    });

                // 菅場の中心から目標座標まで即移動して次のエフェクトへ移行する. 設置通常攻撃など.
                case EffectMgr.MoveType.CENTER_SKIP:
                    return InstantVfx.Create(() =>
                    {
                        // Starts at the world origin and jumps to the target after animationTime.
                        m_effectObject.transform.position = Vector3.zero;
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", m_getTargetPositionFunc(),
                                          "time", 0f,
                                          "delay", animationTime,
                                          "easetype", iTween.EaseType.linear));
                    });

                // 菅場の中心から目標座標まで即移動して50%で次のエフェクトへ移行する. シールドブロックする珠弾など.
                case EffectMgr.MoveType.CENTER_SKIP_50:
                    return InstantVfx.Create(() =>
                    {
                        // The same jump from the origin, but at half of animationTime.
                        m_effectObject.transform.position = Vector3.zero;
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", m_getTargetPositionFunc(),
                                          "time", 0f,
                                          "delay", animationTime * 0.5f,
                                          "easetype", iTween.EaseType.linear));
                    });

                //　射出元の界符の座標で放つ.
                case EffectMgr.MoveType.DIRECT_EPPANEL_SELF:
                    return InstantVfx.Create(() =>
                    {
                        // Placed at the EP icon taken from the status panel of the side given by
                        // isPlayer.
                        m_effectObject.transform.position = BattleMgrBase.GetIns().GetBattlePlayer(isPlayer)
                                                                         .StatusPanelControl.GetEPIcon().transform
                                                                         .position;
                    });

                // 目標座標に直接配置し、animationTime秒後に次のVFXに移行する.
                case EffectMgr.MoveType.DIRECT_CENTER_DIRECT:
                    return InstantVfx.Create(() =>
                    {
                        // Two zero-length moves are queued on an object that starts at the target:
                        // one to the origin with no delay, and one back to the target after
                        // animationTime.
                        m_effectObject.transform.position = m_getTargetPositionFunc();
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", Vector3.zero,
                                          "time", 0f,
                                          "easetype", iTween.EaseType.linear));
                        iTween.MoveTo(m_effectObject, iTween.Hash(
                                          "position", m_getTargetPositionFunc(),
                                          "time", 0f,
                                          "delay", animationTime,
                                          "easetype", iTween.EaseType.linear));
                    });

                default:
                    // Move types without a case get NullVfx, so no placement or motion happens and
                    // only the parallel play step acts.
                    return NullVfx.GetInstance();
            }
        }

        /// <summary>
        /// Returns an EffectVfx, which is also given m_effect and m_resourceMgr, whose action
        /// restarts the effect object, plays its sound cue and, for SOLID effects, plays its
        /// Animation.
        /// </summary>
        protected VfxBase CreatePlayVfx()
        {
            return new EffectVfx(() =>
            {
                // active状態にする.(強制リセット)
                if (m_effectObject.activeSelf)
                {
                    // Turning an already active object off first makes the following
                    // SetActive(true) a real activation, so components that react to being enabled
                    // restart on every play instead of carrying on.
                    m_effectObject.SetActive(false);
                }
                m_effectObject.SetActive(true);
                // The cue name is passed as both arguments of PlaySeByStr.
                GameMgr.GetIns().GetSoundMgr().PlaySeByStr(m_effect.ECriAtomSource.cueName, m_effect.ECriAtomSource.cueName);

                // プレハブ側のエフェクトタイプを参照し、PL or ANIMとする.
                var engineType = m_effect.engineType;
                // Only SOLID has a case; other engine types finish after activation and sound.
                switch (engineType)
                {
                    case EffectMgr.EngineType.SOLID:
                        if (m_animationObj == null)
                        {
                            // GetComponentInChildren also checks the effect object itself; the
                            // result is stored, so later plays skip the search.
                            m_animationObj = m_effectObject.transform.GetComponentInChildren<Animation>();
                        }
                        // The animation's object is activated before Play in case it is inactive.
                        m_animationObj.gameObject.SetActive(true);
                        m_animationObj.Play();
                        break;
                }
            }, m_effect, m_resourceMgr);
        }

        /// <summary>
        /// Returns the step registered after the motion wait. Only SKIP_LOOK_ZERO gets an action,
        /// which resets rotation to identity and undoes the aim set at launch; every other type
        /// gets NullVfx.
        /// </summary>
        protected VfxBase CreateAnimationAfterVfx(EffectMgr.MoveType moveType)
        {
            switch (moveType)
            {
                // 今だけ! 御弾向け! 
                case EffectMgr.MoveType.SKIP_LOOK_ZERO:
                    return InstantVfx.Create(() =>
                    {
                        m_effectObject.transform.rotation = Quaternion.identity;
                    });
            }

            // 以下なし
            return NullVfx.GetInstance();
        }
    }
}
