/*
 * When the card can attack, registers one step that refreshes the can-attack effect of its in-play
 * frame; otherwise the sequence stays empty. The class-attack flag is captured at construction and
 * passed on as a getter.
 */
namespace Wizard.Battle.View.Vfx
{
    public class QuickVfx : SequentialVfxPlayer
    {
        private readonly BattleCardView m_cardView;

        public QuickVfx(BattleCardView cardView, bool isAttackable, bool isCardUnableToAttackClass)
        {
            m_cardView = cardView;

            if (isAttackable)
            {
                Register(InstantVfx.Create(
                    delegate
                    {
                        m_cardView._inPlayFrameEffect.UpdateCanAttackEffect(
                            () => isCardUnableToAttackClass, true
                        );
                    }));
            }
        }
    }
}
