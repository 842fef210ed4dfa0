using System;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.UI;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The opponent's side: the AI's in a single battle, the other user's in a network battle.
	/// </summary>
	public class BattleEnemy : BattlePlayerBase
	{
		public BattleEnemy(BattleMgrBase battleMgr) : base(battleMgr, false)
		{
			BattleEnemyView = new NullEnemyBattleView();
		}

		public BattleEnemyView BattleEnemyView { get; set; }
		public override BattlePlayerViewBase BattleView { get { return BattleEnemyView; } }
		public bool EnableEnemyAI { get; set; }

		public event Action OnShortageDeck;

		public override VfxBase SendShortageDeck()
		{
			if (OnShortageDeck != null)
			{
				OnShortageDeck();
			}
			return base.SendShortageDeck();
		}

		/// <summary>
		/// The opponent thinks (its icon shows) while it is its turn.
		/// </summary>
		public VfxBase CreateThinkingVfx(BattleMgrBase battleMgr)
		{
			return battleMgr.BattleResourceMgr == null ? NullVfx.GetInstance() : (VfxBase)new ThinkIconShowVfx(() => Class.BattleCardView.Transform.position, battleMgr.BattleResourceMgr);
		}


		public BattleCardBase FindCardFromGameObject(GameObject gameObject)
		{
			return AllCards.FirstOrDefault(c => c.BattleCardView != null && c.BattleCardView.GameObject == gameObject);
		}

		public VfxBase Recovery()
		{
			return NullVfx.GetInstance();
		}

		public override BattlePlayerBase CreateVirtualPlayer()
		{
			return new BattleEnemy(BattleMgr);
		}
	}
}
