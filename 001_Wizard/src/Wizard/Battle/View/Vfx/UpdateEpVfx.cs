/*
 * Pushes evolve counts to the player's status panel when played, then ends at once. The counts are
 * captured at construction. SetEp receives the wait-turn count first and the evolve-able count
 * second, the reverse of the constructor's order.
 */
namespace Wizard.Battle.View.Vfx
{
    public class UpdateEpVfx : VfxBase
    {
        private readonly BattlePlayerViewBase m_view;
        private readonly int m_evolveAbleCount;
        private readonly int m_evolveWaitTurnCount;

        public UpdateEpVfx(BattlePlayerViewBase battlePlayerView, int evolveAbleCount, int evolveWaitTurnCount)
        {
            m_view = battlePlayerView;
            m_evolveAbleCount = evolveAbleCount;
            m_evolveWaitTurnCount = evolveWaitTurnCount;
        }

        public override void Play()
        {
            base.Play();
            UnityEngine.GameObject statusPanel = m_view.StatusParentPanel;
            statusPanel.GetComponent<IStatusPanelControl>()
                       .SetEp(m_evolveWaitTurnCount, m_evolveAbleCount);
            IsEnd = true;
        }
    }
}
