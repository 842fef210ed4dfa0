using System.Collections;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The game's global objects, as Cute.Toolbox holds the framework's.
	/// </summary>
	public static class ToolboxGame
	{
		public static SetUp SetUp = null;
		public static UIManager UIManager = null;
		public static GameMgr GameManager = null;
		public static RealTimeNetworkBattleAgent RealTimeNetworkBattle = null;

		/// <summary>
		/// The agent registers itself (SetRealTimeNetworkBattle) in its Awake.
		/// </summary>
		public static void SetRealTimeNetworkBattle(RealTimeNetworkBattleAgent agent)
		{
			RealTimeNetworkBattle = agent;
		}

		/// <summary>
		/// Makes the agent of a network battle and waits until it has registered.
		/// </summary>
		public static IEnumerator CreateRealTimeNetworkBattleAgent()
		{
			var obj = new GameObject(typeof(RealTimeNetworkBattleAgent).Name);
			obj.AddComponent<RealTimeNetworkBattleAgent>();
			while (RealTimeNetworkBattle == null)
			{
				yield return null;
			}
		}

		public static void DestroyNetworkAgent()
		{
			if (RealTimeNetworkBattle != null)
			{
				RealTimeNetworkBattle.DestroyObj();
				RealTimeNetworkBattle = null;
			}
		}
	}
}
