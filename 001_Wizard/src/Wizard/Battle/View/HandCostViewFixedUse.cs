/*
 * Shows a hand card's cost when a fixed-use cost exists: the card template's normal cost label
 * shows the regular cost, and the hand parameter's cost label shows the fixed-use cost, each
 * through its own scale-animated refresher. OnEnter and OnExit show and hide the gray cost icon,
 * and UpdateCost may spawn a switch effect based on the previous state.
 */
using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// 固定Useあり
    public class HandCostViewFixedUse : HandCostViewBase
    {
        private static readonly Color ICON_COL_GRAY = new Color(0.50980395f, 0.50980395f, 0.50980395f);

        protected RefreshCardParamBase _refreshCostCard;
        protected RefreshCardParamBase _refreshCostHandParam;

        public HandCostViewFixedUse(IBattleCardView view, Func<bool> funcIsFixedUseEnable, Func<bool> funcIsInHandNoDraw)
            : base(view, funcIsFixedUseEnable, funcIsInHandNoDraw)
        {
            // The lambdas fetch the labels each time the refreshers need them rather than holding
            // them.
            _refreshCostCard = new RefreshCardParamScale(
                () => _view.CardTemplate.NormalCostLabelTemp, NONE, false
            );

            _refreshCostHandParam = new RefreshCardParamScale(
                () => _view.HandParam._costLabel, NONE, false
            );
        }

        public override void OnEnter()
        {
            _view.HandParam._costSprite.color = ICON_COL_GRAY;
            _view.HandParam._costLabel.color = ICON_COL_GRAY;
            _view.HandParam._costIcon.SetActive(true);
        }

        public override void OnExit()
        {
            _view.HandParam._costIcon.SetActive(false);
            _refreshCostHandParam.InitAnim();
        }

        public override void UpdateCost(int cost, int fixedUseCost, bool isGenerateInHand, bool playEffect = true)
        {
            var isFixedUseEnable = _funcIsFixedUseEnable();

            // This check must come before the new value and flag are stored, since it compares
            // against the cost and fixed-use state from the last update.
            if (playEffect && IsCreateEffect(isFixedUseEnable, cost, _refreshCostCard.GetNewParam()))
            {
                CreateCostSwitchEffect(isGenerateInHand);
            }

            _isPrevFixedUseEnable = isFixedUseEnable;

            var newCost = cost;
            var newFixedUseCost = fixedUseCost;

            _refreshCostCard.SetNewParam(newCost);
            _refreshCostCard.Exec();

            _refreshCostHandParam.SetNewParam(newFixedUseCost);
            _refreshCostHandParam.Exec();
        }

        public override void UpdateCostWithoutFixedUse(int cost)
        {
            // Clears the flag so the next UpdateCost compares against a disabled fixed-use state;
            // the hand-param label keeps its last value.
            _isPrevFixedUseEnable = false;
            _refreshCostCard.SetNewParam(cost);
            _refreshCostCard.Exec();
        }

        public override void InitAnim()
        {
            _refreshCostCard.InitAnim();
            _refreshCostHandParam.InitAnim();
        }
    }
}
