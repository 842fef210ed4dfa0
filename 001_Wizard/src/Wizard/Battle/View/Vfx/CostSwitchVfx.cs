/*
 * Plays an enhance effect on the cost label of the player's own hand card. Nothing is registered
 * during recovery. Whether to play is decided only when the instant step runs.
 */
using System;

namespace Wizard.Battle.View.Vfx
{
    public class CostSwitchVfx : SequentialVfxPlayer
    {
        private readonly IBattleCardView _view;
        private readonly Func<bool> _getIsInHandCard;

        /// <summary>
        /// 発見適用時の表示切り替えVfx
        /// </summary>
        /// <param name="view"></param>
        /// <param name="getIsInHandCard"></param>
        public CostSwitchVfx(IBattleCardView view, Func<bool> getIsInHandCard,bool isGenerateInHand = true)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }
            var effectGameObject = default(UnityEngine.GameObject);

            _view = view;
            _getIsInHandCard = getIsInHandCard;

            Register<InstantVfx>(InstantVfx.Create(() =>
            {
                // The step is skipped for opponent cards, for a null or false in-hand check, and
                // when isGenerateInHand is false. In those cases nothing further is registered.
                if (_view.CardInfo.IsPlayer == false || getIsInHandCard == null || _getIsInHandCard() == false || !isGenerateInHand)
                {
                    return;
                }

                Register<WaitLoadEffectAndSetSeVfx>(
                    new WaitLoadEffectAndSetSeVfx("stt_act_enhance_1", "se_stt_act_enhance_1",
                        e => effectGameObject = e));
                Register<PlayEffectAndSeVfx>(new PlayEffectAndSeVfx(() =>
                {
                    return effectGameObject;
                }, _view.CardTemplate.NormalCostLabelTemp.transform, true));
            }));
        }
    }
}
