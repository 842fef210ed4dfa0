/*
 * Acts as a card view that does no visual or audio work: most overrides are empty or return the
 * shared no-op Vfx, and the factory overrides return null-object helpers. Its GameObject is a
 * shared dummy instance whose setter ignores assignments. Every instance shares one static
 * placeholder voice info, created on construction when missing and cleared by ReleaseSharedDummy.
 */
using UnityEngine;
using System;

namespace Wizard.Battle.View
{
    public class NullBattleCardView : BattleCardView
    {
        private static NullReadOnlyVoiceInfo _dummyVoice;

        public NullBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {
            // Created only when missing, so later instances reuse the same object until
            // ReleaseSharedDummy clears it, and the next construction then makes a new one.
            if (_dummyVoice == null)
            {
                _dummyVoice = new NullReadOnlyVoiceInfo();
            }
        }

        public static void ReleaseSharedDummy()
        {
            // Between this call and the next construction, InitializeVoiceInfo assigns null as
            // VoiceInfo.
            _dummyVoice = null;
        }

        public override GameObject GameObject
        {
            get { return VirtualCardDummyGameObject.GetInstance(); }
            // Any assignment is discarded, so the getter keeps returning the shared dummy.
            protected set { }
        }

        protected override IHandCostView CreateHandCostView(HandCostViewType type)
        {
            // The requested cost-view type is ignored, and every card of this kind gets the null
            // cost view.
            return new HandCostViewNull();
        }

        public override void InitializeAttachedObjectDictionary()
        {
        }

        public override void InitializeVoiceInfo(int cardID)
        {
            // Every instance receives the same shared object, whatever the card ID.
            VoiceInfo = _dummyVoice;
        }

        public override void SetupIconAnimations(BattleCardBase card, SkillCollectionBase skills)
        {
        }

        /// <summary>
        /// Nothing is loaded or unloaded, and the caller gets the no-op Vfx to play.
        /// </summary>
        public override Vfx.VfxBase LoadResource()
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase UnloadResource()
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override void ResetTemplate()
        {
        }

        public override void UpdateMovability()
        {
        }

        public override void HideCanPlayEffect()
        {
        }

        public override void UpdateOffence(int offence)
        {
        }

        public override void UpdateLife(int life)
        {
        }

        public override void UpdateCost(int cost, bool isGenerateInHand, bool playEffect)
        {
        }

        protected override void SetupVoiceObject()
        {
        }

        public override void SetVoiceFileCueName(string cueName)
        {
        }

        public override void PlayVoice(string voiceName)
        {
        }

        public override void StopVoice()
        {
        }

        public override void ShowInHandFrameEffect(bool enable)
        {
        }

        public override void ShowInHandFrameEffect(bool enable, HandCardFrameEffectType type)
        {
        }

        public override Vfx.VfxBase RecoveryInPlay()
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase RecoveryInHand()
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase InitializeBattleCardIcon(BattleCardBase card, SkillCollectionBase collection)
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase AddBattleCardIcon(string iconType, string iconFileName)
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase DeleteBattleCardIcon(string iconType)
        {
            return Vfx.NullVfx.GetInstance();
        }

        public override Vfx.VfxBase LoadEvolveFrameEffect()
        {
            return Vfx.NullVfx.GetInstance();
        }

        protected override AttackTargetSelectInfo CreateAttackTargetSelectInfo()
        {
            return new NullAttackTargetSelectInfo();
        }
        protected override InPlayCardFrameEffectControl CreateInPlayCardFrameEffectControl(BuildInfo buildInfo)
        {
            return new NullInPlayCardFrameEffectControl();
        }
        public override void SetNormalLabelEnable(bool isEnable)
        {
        }

        /// <summary>
        /// BattleCardViewと同じインタフェースを持つだけ、処理は全て何もしない、的な実装。
        /// </summary>
        public class NullAttackTargetSelectInfo : BattleCardView.AttackTargetSelectInfo
        {
            /// <summary>
            /// Returns an empty action, so callers can invoke the result without a null check and
            /// without any effect.
            /// </summary>
            public override Action DisableAttackTargettingMovement()
            {
                return () => { };
            }
        }
    }
}
