/*
 * Hides dummy deck cards in the holder list. It counts the inactive cards and deactivates the next
 * m_num cards from that index onward, which assumes the inactive cards form a leading block. For
 * example, with 3 inactive cards and m_num 2, indices 3 and 4 are hidden.
 */
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// ダミー山札見た目からカードを1枚削除するVfx
    /// </summary>
    public class DummyDeckRemoveCardVfx : VfxBase
    {
        public DummyDeckRemoveCardVfx(bool isPlayer, int num)
        {
            _isPlayer = isPlayer;
            m_num = num;
        }
        
        /// <summary>
        /// プレイヤー視点フラグ　(true = プレイヤー、false = 敵)
        /// </summary>
        private readonly bool _isPlayer;

        /// <summary>
        /// 削除する枚数
        /// </summary>
        private readonly int m_num;

        /// <summary>
        /// Vfx再生
        /// </summary>
        public override void Play()
        {
            // With no active card left nothing is hidden, but IsEnd is still set below.
            if (BattleMgrBase.GetIns().GetCardParameterListInfo(_isPlayer).HolderCards.Any(s => s.activeSelf == true))
            {
                int count = BattleMgrBase.GetIns().GetCardParameterListInfo(_isPlayer).HolderCards.Where(s => s.activeSelf == false).Count();   // 無効の数を数える

                for (int i = 0; i < m_num; i++)
                {
                    // The loop stops at the first index above GetMaxDeckCount, so fewer than m_num
                    // cards can be hidden.
                    if (i + count <= BattleMgrBase.GetIns().GetMaxDeckCount(_isPlayer))
                    {
                        BattleMgrBase.GetIns().GetCardParameterListInfo(_isPlayer).HolderCards[i + count].SetActive(false);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // The Vfx finishes in the same frame whatever happened above.
            IsEnd = true;
        }
    }
}
