/*
 * Records the attack and life buffs a simulation has applied to each card, both temporary and
 * total. AISimulationBuffInfoCollection keeps two parallel lists, targets and infos, in which the
 * same index refers to the same card. Both lists are null until the first Add.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Buff amounts for one card: the temp pair counts only buffs applied as temporary, while the
	/// total pair counts all of them.
	/// </summary>
	public class AISimulationBuffInfo
    {
		public int TempAttackBuff;
		public int TempLifeBuff;
		public int TotalAttackBuff;
		public int TotalLifeBuff;
		
		// ----------------------------------------------------
        public AISimulationBuffInfo(int tempAttack, int tempLife, int totalAttack, int totalLife)
        {
			TempAttackBuff   = tempAttack;
			TempLifeBuff     = tempLife;
			TotalAttackBuff  = totalAttack;
			TotalLifeBuff    = totalLife;
        }
    }

    public class AISimulationBuffInfoCollection
    {
        public AISimulationBuffInfoCollection() {
            BuffTargets = null;
            BuffInfos = null;
        }

        public List<AIVirtualCard> BuffTargets
        {
            get;
            private set;
        }
		
        public List<AISimulationBuffInfo> BuffInfos
        {
            get;
            private set;
        }
		
		/// <summary>
		/// Gives 0 while the lists have not been created; otherwise gives the number of targets,
		/// which equals the number of infos because both grow together.
		/// </summary>
		public int Count
		{
			get
            {
                if (BuffTargets == null || BuffInfos == null)
                {
                    return 0;
                }
                return BuffTargets.Count;
            }
		}
		
		// ----------------------------------------------------
		public void Add(AIVirtualCard target, AISimulationBuffInfo buffInfo)
		{
			// A card already present is ignored together with the new info, so the first info
			// added for a card stays.
			if (BuffTargets != null && BuffTargets.Contains(target))
			{
				return;
			}

            if (BuffTargets == null || BuffInfos == null)
            {
                BuffTargets = new List<AIVirtualCard>();
                BuffInfos = new List<AISimulationBuffInfo>();
            }
			BuffTargets.Add(target);
			BuffInfos.Add(buffInfo);
		}
		
		// 対象のバフ情報を更新.
		public void UpdateBuffInfo(AIVirtualCard target, int attack, int life, bool isTemp)
		{
			if (BuffTargets == null || !BuffTargets.Contains(target))
			{
				return;
			}
			
			int index = BuffTargets.IndexOf(target);
            // Totals always grow, but the temp values grow only for temporary buffs. Starting from
            // temp 0/0 and total 0/0, adding 2/1 as temp and then 1/0 as non-temp gives temp 2/1
            // and total 3/1.
            BuffInfos[index].TotalAttackBuff += attack;
            BuffInfos[index].TotalLifeBuff += life;
			if (isTemp)
			{
				BuffInfos[index].TempAttackBuff += attack;
				BuffInfos[index].TempLifeBuff += life;
			}
		}
		
		// 指定した場所の対象を取得.
		public AIVirtualCard GetBuffTarget(int index)
		{
            // An index past the end, or a collection with no lists yet, gives null; a negative
            // index is not caught, and the list indexer throws.
            if (BuffTargets == null || BuffTargets.Count <= index)
            {
                return null;
            }
			return BuffTargets[index];
		}
		
		// 指定した場所の情報を取得.
		public AISimulationBuffInfo GetBuffInfo(int index)
		{
            if (BuffInfos == null || BuffInfos.Count <= index)
            {
                return null;
            }
			return BuffInfos[index];
		}
		
		// 指定したカードのバフ情報を取得.
		public AISimulationBuffInfo GetBuffInfo(AIVirtualCard card)
		{
            if (BuffTargets == null || BuffInfos == null || !BuffTargets.Contains(card))
            {
                return null;
            }
			int index = BuffTargets.IndexOf(card);
			return BuffInfos[index];
		}
		
		// 指定したカードがバフ情報にあるかどうか.
		public bool Contains(AIVirtualCard card)
		{
            if (BuffTargets == null)
            {
                return false;
            }
			return BuffTargets.Contains(card);
		}
	}
}
