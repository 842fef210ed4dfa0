/*
 * Gives evolve sequences shared steps. One refreshes a card's attack and health displays in
 * parallel after evolving. Another sends a particle trail from the EP icon to the card.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public abstract class EvolveVfxBase : SequentialVfxPlayer   
    {

        /// <summary>
        /// The attack and health refreshes run in parallel, taking their current, maximum and base
        /// values from the card when this player is built.
        /// </summary>
        protected VfxBase RefreshAttackAndHealthAfterEvolve(BattleCardBase evolvedCard)
        {
            return ParallelVfxPlayer.Create(new VfxBase[]
            {
                new RefreshAttackVfx(evolvedCard.BattleCardView, evolvedCard.Atk, evolvedCard.MaxAtk, evolvedCard.BaseAtk, true),
                new RefreshHealthVfx((IBattleCardView) evolvedCard.BattleCardView, evolvedCard.Life, evolvedCard.MaxLife, evolvedCard.BaseMaxLife)
            });
        }

        /// <summary>
        /// Returns a sequence that starts the trail and then waits 0.5 s, slightly longer than the
        /// trail's 0.4 s move.
        /// </summary>
        protected VfxBase CreateEvolveTrailEffect(BattleCardBase evolvedCard)
        {
            return SequentialVfxPlayer.Create(new VfxBase[]
            {
                InstantVfx.Create(() =>
                {
                    // The skill colour is chosen when the player's check says this evolve does not
                    // use up EP; otherwise the normal colour is used.
                    Color epTrailColor =
                        evolvedCard.SelfBattlePlayer.CheckNotConsumeEpCard(evolvedCard)
                            ? Global.EVOLVE_TRAIL_COLOR_SKILL
                            : Global.EVOLVE_TRAIL_COLOR_NORMAL;

                    Vector3 epObjPosition = GetEpPanelPosition(evolvedCard);
                    // A random angle in degrees gives a control point on the unit circle around
                    // the origin. For example, 90 gives (0, 1, 0), which bends the quadratic
                    // Bézier path between the EP icon and the card.
                    float randomSec = Random.value * 360f;
                    GameObject epTrialEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_4, epObjPosition).GetGameObjIns();
                    MotionUtils.ChangeParticleSystemColor(epTrialEffect,
                        epTrailColor, null);
                    Vector3 controlPoint = new Vector3(0, 0, 0) + new Vector3(Mathf.Cos(randomSec / 180 * Mathf.PI), Mathf.Sin(randomSec / 180 * Mathf.PI), 0);
                    Vector3[] path = MotionUtils.GetBezierQuad(epTrialEffect.transform.position, controlPoint, evolvedCard.BattleCardView.Transform.position);

                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BATTLE_EVOLVE);
                    iTween.MoveTo(epTrialEffect, iTween.Hash(
                        "path", path,
                        "time", 0.4f,
                        "easetype", iTween.EaseType.easeInQuad
                    ));
                }),
                WaitVfx.Create(0.5f)
            });
        }

        /// <summary>
        /// World position of the EP icon on the evolving card owner's view.
        /// </summary>
        protected Vector3 GetEpPanelPosition(BattleCardBase evolvedCard)
        {
            return evolvedCard.SelfBattlePlayer.BattleView.EpIcon.transform.position;
        }
    }
}
