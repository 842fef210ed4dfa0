/*
 * Simulates how much damage gets through a card's damage reduction, using the cut amount and
 * clipping entries read from the card at construction. The Deprive methods use up the flat cut or
 * remove one matching clipping entry.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Cute;

namespace Wizard
{
	// 障壁除去シミュレーション用.
    public class AIRemoveBarrierSimulationInfo
    {
        private List<AIVirtualCard.AIDamageClippingInfo> _damageClippingInfoList;

        public AIRemoveBarrierSimulationInfo(AIVirtualCard owner)
        {
			Owner = owner;
            DamageCutAmount = owner.DamageCutAmount;
			_damageClippingInfoList = owner.CloneDamageClippingInfo();
        }

		public AIVirtualCard Owner
		{
			get;
			private set;
		}
		
		public int DamageCutAmount
		{
			get;
			private set;
		}

		public void DepriveDamageCutAmount(int damage)
		{
            DamageCutAmount = Mathf.Max(0, DamageCutAmount - damage);
		}

		public void DepriveDamageClippingInfo(int damage)
		{
			DepriveDamageClippingInfo(damage, 1000);
		}
		
		public void DepriveDamageClippingInfo(int damage, int range)
		{
			var target = _damageClippingInfoList.FirstOrDefault(o => o.Damage == damage && o.Range == range);
			if (target != null)
			{
				_damageClippingInfoList.Remove(target);
			}
		}
		
		// ダメージをシミュレーションして、結果を返却する.
        public int SimulateDamageAmount(int damage)
        {
            // Subtracts the flat cut, then lowers the value to each entry's Damage when the value
            // is at or below that entry's Range, with a floor of 0. Each check sees the value left
            // by earlier entries: 7 with (Range 5, Damage 2) then (Range 1000, Damage 4) gives 4,
            // and the reverse order gives 2.
            var temp = damage;
            temp -= DamageCutAmount;
            
			// 算出ダメージがダメージ抜去の上限以下であれば抜去される。複数抜去の場合は抜去油率の低いものが優先.
			for (int i = 0; i < _damageClippingInfoList.Count; i++)
			{
				AIVirtualCard.AIDamageClippingInfo info = _damageClippingInfoList[i];
				if (temp <= info.Range)
				{
					temp = Mathf.Min(temp, info.Damage);
				}
			}
            return Mathf.Max(0, temp);
        }

    }
}
