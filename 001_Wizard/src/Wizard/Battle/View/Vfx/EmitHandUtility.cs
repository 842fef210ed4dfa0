using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Sends what the player is doing with the cards before an action is decided (the card picked,
	/// the card dragged onto, the skill targets being chosen) to the opponent as hand data. Nothing
	/// is sent while no battle server is connected or once the battle has ended.
	/// </summary>
	public static class EmitHandUtility
	{
		/// <summary>
		/// The slide type sent with a card that is only picked, not dragged onto anything.
		/// </summary>
		private const int SELECT_ONLY = -1;

		public static void SendSelectObject(BattleMgrBase battleMgr, BattleCardBase selectedCard)
		{
			Emit(battleMgr, NetworkBattleSender.HAND_URI_TYPE.SLIDE_OBJECT_URI, new List<object>
			{
				SELECT_ONLY,
				IndexText(selectedCard),
				string.Empty,
			});
		}

		public static void SendSlideObject(BattleMgrBase battleMgr, NetworkBattleSender.SLIDE_OBJECT_TYPE slideType, BattleCardBase targetCard, BattleCardBase actCard)
		{
			Emit(battleMgr, NetworkBattleSender.HAND_URI_TYPE.SLIDE_OBJECT_URI, new List<object>
			{
				(int)slideType,
				IndexText(actCard),
				IndexText(targetCard),
			});
		}

		/// <summary>
		/// Tells the opponent that no card is being dragged any more.
		/// </summary>
		public static void ResetSelectedSlideCard(BattleMgrBase battleMgr)
		{
			SendSlideObject(battleMgr, NetworkBattleSender.SLIDE_OBJECT_TYPE.Cancel, null, null);
		}

		public static void SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION operation, BattleMgrBase battleMgr, BattleCardBase card, bool isEvolve = false, List<BattleCardBase> skillTargets = null)
		{
			(battleMgr as NetworkBattleManagerBase)?.RecordSelectSkill(operation, card, isEvolve, skillTargets);
			Emit(battleMgr, NetworkBattleSender.HAND_URI_TYPE.SELECT_SKILL_URI, new List<object>
			{
				(int)operation,
				IndexText(card),
				isEvolve ? 1 : 0,
				(skillTargets ?? new List<BattleCardBase>()).Select(c => (object)IndexText(c)).ToList(),
			});
		}

		private static string IndexText(BattleCardBase card)
		{
			return card == null ? string.Empty : NetworkBattleGenericTool.CardToIndexText(card);
		}

		private static void Emit(BattleMgrBase battleMgr, NetworkBattleSender.HAND_URI_TYPE uri, List<object> parameters)
		{
			var agent = ToolboxGame.RealTimeNetworkBattle;
			if (battleMgr == null || battleMgr.IsBattleEnd || agent == null || !agent.isOpen())
			{
				return;
			}
			agent.EmitHandData(parameters, uri);
		}
	}
}
