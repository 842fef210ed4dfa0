/*
 * Keeps a hand card's cost label in sync with the cost and can play a cost-switch effect.
 * HandCostViewSimple sends every update through a RefreshCardParamScale on the template's normal
 * cost label. Before storing the new cost, it checks IsCreateEffect against the last stored cost
 * and the fixed-use flag remembered from the previous update. The effect is queued on
 * ImmediateVfxMgr, and only when the action-card Func returns true.
 */
using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 手札のコスト表示の基底クラス
    /// </summary>
    public abstract class HandCostViewBase : IHandCostView
    {
        /// <summary>
        /// Starting value given to the refresh helper before any cost has been set.
        /// </summary>
        protected readonly static int NONE = -1;

        /// <summary>
        /// 固定使用コストが有効かを返すFunc
        /// </summary>
        protected Func<bool> _funcIsFixedUseEnable = null;
        /// <summary>
        /// コスト切り替え演出を出すカードかを返すFunc
        /// </summary>
        protected Func<bool> _funcIsActionCard = null;
        protected IBattleCardView _view = null;
        /// <summary>
        /// The fixed-use flag seen on the previous UpdateCost, so a change in either direction can
        /// be detected.
        /// </summary>
        protected bool _isPrevFixedUseEnable = false;

        public HandCostViewBase(IBattleCardView view,
        Func<bool> funcIsFixedUseEnable, Func<bool> funcIsInHandNoDraw)
        {
            this._view = view;
            this._funcIsFixedUseEnable = funcIsFixedUseEnable;
            // The constructor parameter funcIsInHandNoDraw is stored as _funcIsActionCard.
            this._funcIsActionCard = funcIsInHandNoDraw;
        }

        /// <summary>
        /// OnEnter呼び出しタイミングで呼ぶと良い
        /// </summary>
        public abstract void OnEnter();

        /// <summary>
        /// OnExit呼び出しタイミングで呼ぶと良い
        /// </summary>
        public abstract void OnExit();

        /// <summary>
        /// コスト表示を更新する
        /// </summary>
        /// <param name="cost"></param>
        /// <param name="fixedUseCos"></param>
        public abstract void UpdateCost(int cost, int fixedUseCos, bool isGenerateInHand, bool playEffect);

        /// <summary>
        /// 固定使用コストを考慮せずにコスト表示を更新する
        /// </summary>
        /// <param name="cost"></param>
        public abstract void UpdateCostWithoutFixedUse(int cost);

        public abstract void InitAnim();

        protected void CreateCostSwitchEffect(bool isGenerateInHand)
        {
            // Cards for which the Func returns false never get the switch effect.
            if (!_funcIsActionCard()) return;

            // The vfx also receives the Func, so it can check the same condition again later.
            ImmediateVfxMgr.GetInstance().Register(new CostSwitchVfx(this._view, this._funcIsActionCard,
            isGenerateInHand));
        }

        protected bool IsCreateEffect(bool isFixedUseEnable, int cost, int prevCost)
        {
            // True only when the cost changes and fixed use is on now or has just toggled. For
            // example, with the flag staying false, 3 to 2 gives false; with the flag going from
            // true to false, 3 to 2 gives true; an unchanged cost always gives false.
            return ((isFixedUseEnable || _isPrevFixedUseEnable != isFixedUseEnable) && cost != prevCost);
        }
    }

    /// <summary>
    /// 通常のコストラベルを使うHandCostView
    /// </summary>
    public class HandCostViewSimple : HandCostViewBase
    {
        protected RefreshCardParamBase _refreshCost;
        public HandCostViewSimple(IBattleCardView view,
        Func<bool> funcIsFixedUseEnable, Func<bool> funcIsInHandNoDraw)
        : base(view, funcIsFixedUseEnable, funcIsInHandNoDraw)
        {
            // The label getter returns null while the view has no CardTemplate, and is called each
            // time the helper needs the label.
            this._refreshCost = new RefreshCardParamScale(
            () =>
            {
                if (this._view.CardTemplate != null)
                {
                    return this._view.CardTemplate.NormalCostLabelTemp;
                }
                return null;
            },
            NONE,
            false
            );
        }

        public override void OnEnter()
        {
            //何もしない
        }

        public override void OnExit()
        {
            //何もしない
        }

        public override void UpdateCost(int cost, int fixedUseCost, bool isGenerateInHand = true, bool playEffect = true)
        {
            var isFixedUseEnable = this._funcIsFixedUseEnable();
            // 切り替わったTween
            if (playEffect && IsCreateEffect(isFixedUseEnable, cost, this._refreshCost.GetNewParam()))
            {
                this.CreateCostSwitchEffect(isGenerateInHand);
            }
            // Recorded after the check, so the next call can compare against this one.
            this._isPrevFixedUseEnable = isFixedUseEnable;

            // The fixed-use cost argument is not applied here; the shown cost is the cost argument
            // as given.
            int calcCost = cost;

            this._refreshCost.SetNewParam(calcCost);
            this._refreshCost.Exec();
        }

        public override void UpdateCostWithoutFixedUse(int cost)
        {
            // Resets the remembered flag without checking for an effect, so a later UpdateCost
            // with fixed use on counts as a change.
            this._isPrevFixedUseEnable = false;
            this._refreshCost.SetNewParam(cost);
            this._refreshCost.Exec();
        }

        public override void InitAnim()
        {
            // Forwards to the refresh helper.
            this._refreshCost.InitAnim();
        }
    }
}
