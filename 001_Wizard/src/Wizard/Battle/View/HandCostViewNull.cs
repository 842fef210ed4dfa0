/*
 * Implements IHandCostView with empty methods, so cards that show no cost can be called like any
 * other without null checks.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 何もしないHandCostView
    /// </summary>
    public class HandCostViewNull : IHandCostView
    {
        public HandCostViewNull() { }

        public void OnEnter()
        {
        }

        public void OnExit()
        {
        }

        public void UpdateCost(int cost, int fixedUseCost, bool isGenerateInHand, bool playEffect)
        {
        }

        public void UpdateCostWithoutFixedUse(int cost)
        {
        }

        public void InitAnim()
        {
        }
    }

}
