/*
 * Shows a change in a card's hand cost. The cost-recalculation vfx is taken from CalcHandCost when
 * the object is built. Everything else is decided inside one instant step when it plays. If the
 * card is visible to this client, is in hand and the change did not come from spell charge, that
 * step registers an up or down effect with its sound. It then registers the cost vfx onto this
 * same sequential player, so the registered steps run after it in that order.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class CostChangeVfx : SequentialVfxPlayer
    {
        private readonly BattleCardBase _target;
        private readonly BattleCardView _view;
        private readonly Func<bool> _getIsNotHandCard;
        private readonly bool _isSpellCharge;

        private const string COST_DOWN_EFFECT = "stt_act_costdown_1";
        private const string COST_DOWN_EFFECT_SE = "se_stt_act_costdown_1";
        private const string COST_UP_EFFECT = "stt_act_costup_1";
        private const string COST_UP_EFFECT_SE = "se_stt_act_costup_1";

        private const int LORD_ATOMY_ID = 101541020;

        /// <summary>
        /// コスト変化
        /// </summary>
        /// <param name="target">変化されるカード</param>
        /// <param name="getIsNotHandCard">手札かではないか</param>
        /// <param name="isSpellCharge">相手の魔法チャージが原因で変化したか</param>
        public CostChangeVfx(BattleCardBase target, Func<bool> getIsNotHandCard, bool isSpellCharge = false, bool isAdd = false)
        {
            GameObject effectGameObject = null;

            _target = target;
            _view = target.BattleCardView;
            _getIsNotHandCard = getIsNotHandCard;
            _isSpellCharge = isSpellCharge;

            // Computed at construction, so normally the cost shown reflects the state at the
            // moment the vfx was created.
            var vfx = _target.CalcHandCost(true).Vfx;

            Register<InstantVfx>(InstantVfx.Create(() =>
            {
                var isMine = _view.CardInfo.IsPlayer || GameMgr.GetIns().IsAdminWatch;
                // A null getIsNotHandCard skips the effect, but the cost vfx is still registered
                // after the check.
                if (isMine && _getIsNotHandCard != null && _getIsNotHandCard() == false && _isSpellCharge == false)
                {
                    // isAdd picks the cost-up effect and sound, and otherwise the cost-down pair
                    // is used.
                    Register<WaitLoadEffectAndSetSeVfx>(
                        new WaitLoadEffectAndSetSeVfx(isAdd ? COST_UP_EFFECT : COST_DOWN_EFFECT, isAdd ? COST_UP_EFFECT_SE : COST_DOWN_EFFECT_SE,
                            e => effectGameObject = e));
                    Register<PlayEffectAndSeVfx>(new PlayEffectAndSeVfx(() =>
                    {
                        return effectGameObject;
                    }, _view.Transform, false,false,true));

                    // ロードアトミー補正
                    if (_target.BaseParameter.BaseCardId == LORD_ATOMY_ID)
                    {
                        vfx = _target.CalcHandCost(true).Vfx;
                    }
                }


                Register<VfxBase>(vfx);
            }));
        }
    }
}
