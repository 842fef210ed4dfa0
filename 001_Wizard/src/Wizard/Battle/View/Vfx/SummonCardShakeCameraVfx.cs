/*
 * Starts the field-set background effect at the card's in-play position, shakes the battle camera
 * with a strength scaled by the card's cost, and queues ShakeComplete after a 0.3 s wait.
 */
namespace Wizard.Battle.View.Vfx
{
    public class SummonCardShakeCameraVfx : SequentialVfxPlayer
    {
        public SummonCardShakeCameraVfx(BattleCardBase pickCard)
        {
            this.Register(InstantVfx.Create(() =>
            {
                BattlePlayerBase ownerPlayer = pickCard.SelfBattlePlayer;

                UnityEngine.Vector3 position = ownerPlayer.BattleView.InPlayView.GetPositionInView(pickCard.BattleCardView, true);
                pickCard.BattleCardView.m_BackGround.StartFieldSetEffect( position );
            }));

            int cost = GetShakeCameraCost(pickCard);
            Register(pickCard.BattleCardView.m_BattleCamera.ShakeCamera( UnityEngine.Vector3.one * ( cost * 0.03f ), 0.3f, 0f));
            Register(SequentialVfxPlayer.Create(WaitVfx.Create(0.3f), pickCard.BattleCardView.m_BattleCamera.ShakeComplete()));

        }
        /// <summary>
        /// Takes the fixed-use cost when its condition holds, otherwise the base cost, capped at
        /// 10. A cost of 7 gives a shake of 0.21 on each axis; a cost of 12 is capped, giving 0.3.
        /// </summary>
        int GetShakeCameraCost(BattleCardBase card)
        {
            int cost = 0;
            if (card.CheckConditionFixedUseCost(false))
            {
                cost = card.FixedUseCost;
            }
            else
            {
                cost = card.BaseParameter.Cost;
            }
            cost = UnityEngine.Mathf.Min(10, cost);
            return cost;
        }
    }
}
