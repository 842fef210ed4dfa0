/*
 * Field card view with loading, voice setup, effects and every parameter or cost update emptied
 * out, so the base field logic never runs. Its GameObject is the shared dummy object.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
    public class NullFieldBattleCardView : FieldBattleCardView
    {
        public NullFieldBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {
        }

        public override GameObject GameObject
        {
            // The same shared dummy instance is returned for every view of this type.
            get { return VirtualCardDummyGameObject.GetInstance(); }
        }

        public override void UpdateMovability()
        {
        }

        public override Vfx.VfxBase LoadResource()
        {
            // Skips FieldBattleCardView.LoadResource, so no folder wait or material swap takes
            // place.
            return Vfx.NullVfx.GetInstance();
        }

        public override void HideCanPlayEffect()
        {
        }

        public override void SetupIconAnimations(BattleCardBase card, SkillCollectionBase skills)
        {
        }

        public override void ShowInHandFrameEffect(bool enable)
        {
        }

        public override void ShowInHandFrameEffect(bool enable, HandCardFrameEffectType type)
        {
        }

        protected override void SetupVoiceObject()
        {
        }

        /// <summary>
        /// Empty, so no RemoveChantCountVfx is queued and the cost is not refreshed.
        /// </summary>
        public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
        {
        }

        public override void UpdateOffence(int offence)
        {
        }

        public override void UpdateLife(int life)
        {
        }

        /// <summary>
        /// Empty, so cost changes are not shown and no switch effect is played.
        /// </summary>
        public override void UpdateCost(int cost, bool isGenerateInhand, bool playEffect)
        {
        }

        public override void SetNormalLabelEnable(bool isEnable)
        {
        }
    }
}
