/*
 * Runs a single action as a visual step and ends at once, so a sequence can move on while the
 * effect goes on playing. The owner must then call UpdateEffect repeatedly. Each call checks
 * whether the effect instance has finished and, once it has, hands it to the resource manager for
 * destruction and sets IsEffectEnd.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class EffectVfx : VfxBase, IEffectVfx
    {
        private readonly Action m_action;
        private readonly EffectBattle m_effect;
        private float effectStartTime;
        private readonly Wizard.Battle.Resource.IBattleResourceMgr m_resourceMgr;
        /// <summary>
        /// Upper limit in seconds: after this long the effect counts as finished even if its
        /// animation or particles are still running.
        /// </summary>
        private const float maxEffectLength = 10f;

        public EffectVfx(Action action, EffectBattle effect, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr)
        {
            m_effect = effect;
            m_action = action;
            m_resourceMgr = resourceMgr;
        }

        /// <summary>
        /// IsEnd becomes true straight after the action runs, and effectStartTime is the point from
        /// which the 10-second limit is measured.
        /// </summary>
        public override void Play()
        {
            m_action();
            effectStartTime = Time.time;
            IsEnd = true;
        }

        public virtual bool IsEffectEnd { get; protected set; }

        public void UpdateEffect()
        {
            RemoveCheck();
        }

        public void RemoveCheck()
        {
            if (IsEnd && m_effect != null)
            {
                if (PlayConfirmation(m_effect))
                {
                    DestroyEffect();
                }
            }
            else if (IsEnd && IsEffectEnd != true)
            {
                IsEffectEnd = true;
            }
        }

        public void DestroyEffect()
        {
            m_resourceMgr.DestroyEffectBattleInstance(m_effect);
            IsEffectEnd = true;
        }

        /// <summary>
        /// Returns true once the time limit is passed, or once the animation has stopped and none
        /// of the particle systems checked are still alive. A stopped animation's object is
        /// deactivated here.
        /// </summary>
        private bool PlayConfirmation(EffectBattle effect)
        {
            if(Time.time - effectStartTime > maxEffectLength)
            {
                return true;
            }

            if (effect.AnimationObj != null)
            {
                if (effect.AnimationObj.isPlaying)
                {
                    return false;
                }
                else
                {
                    effect.AnimationObj.gameObject.SetActive(false);
                }
            }
            // Only direct children of the effect are inspected; particle systems nested deeper do
            // not keep the effect alive.
            foreach (Transform child in effect.transform)
            {
                ParticleSystem particle = child.GetComponent<ParticleSystem>();
                if (particle != null)
                {
                    if (particle.IsAlive())
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
