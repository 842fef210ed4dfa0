/*
 * Updates a player's graveyard count on the status panel, then refreshes whether hand cards can be
 * played. The count is taken once at construction.
 */
namespace Wizard.Battle.View.Vfx
{
    public class CemeteryChangeVfx : VfxBase
    {
        protected readonly BattlePlayerBase m_battlePlayerBase;

        private readonly int m_cemeteryCount = default(int);

        public CemeteryChangeVfx(BattlePlayerBase battlePlayerBase)
        {
            m_battlePlayerBase = battlePlayerBase;

            // Only entries whose IsClass is false are counted. For example, 5 entries with one
            // class entry show 4.
            for (int i = 0; i < battlePlayerBase.CemeteryList.Count; i++)
            {
                if (battlePlayerBase.CemeteryList[i].IsClass == false)
                    m_cemeteryCount += 1;
            }
        }

        public override void Play()
        {
            m_battlePlayerBase.StatusPanelControl.SetGrave(m_cemeteryCount);
            // 手札墓地が更新されたのでカードの使用可能状態を更新と墓地サーチ扱いではない
            m_battlePlayerBase.UpdateHandCardsPlayability(false);
            IsEnd = true;
        }
    }
}
