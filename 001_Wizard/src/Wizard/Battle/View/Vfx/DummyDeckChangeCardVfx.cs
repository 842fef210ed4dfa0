using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// ダミーカードの数を変更する演出
    /// </summary>
    public class DummyDeckChangeCardVfx : VfxBase
    {
        public DummyDeckChangeCardVfx(bool isPlayer, int changeCount)
        {
            m_isPlayer = isPlayer;
            _changeCount = changeCount;
        }
        
        /// <summary>
        /// プレイヤーのデッキかどうか
        /// </summary>
        private readonly bool m_isPlayer;

        /// <summary>
        /// 変化する枚数
        /// </summary>
        private readonly int _changeCount;

        /// <summary>
        /// Vfx再生
        /// </summary>
        public override void Play()
        {
            IList<GameObject> dummyCards = BattleMgrBase.GetIns().GetCardParameterListInfo(m_isPlayer).HolderCards;
            // The target is _changeCount active cards plus one. For example, with 5 active and
            // _changeCount 7, changeAll is 7 - 4 = 3, so three more cards are shown.
            int changeAll = _changeCount - (dummyCards.Where(s => s.activeSelf == true).Count() - 1);       // 変更する量
            int count = dummyCards.Where(s => s.activeSelf == false).Count();                                           // 無効になっている枚数をカウント

            if (changeAll > 0)
            {
                for (int i = 0; i < changeAll; i++)
                {
                    // Cards are re-enabled from the end of the inactive block backwards. When it
                    // runs out, AddDeckCards is called once with changeAll - i and the loop stops.
                    if (count - (i + 1) >= 0)
                    {
                        dummyCards[count - (i + 1)].SetActive(true);
                    }
                    else
                    {
                        BattleMgrBase.GetIns().SBattleLoad.AddDeckCards(changeAll - i, m_isPlayer);
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < (changeAll * -1); i++)
                {
                    // Hiding begins at the first active index, count, and moves forward through
                    // -changeAll cards.
                    dummyCards[count + i].SetActive(false);
                }
            }

            IsEnd = true;
        }
    }
}
