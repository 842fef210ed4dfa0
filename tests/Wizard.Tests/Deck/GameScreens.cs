using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Cute;
using LitJson;
using UnityEngine;
using Xunit;
using Wizard.Scripts.UI.Maintenance;

namespace Wizard.Tests.Deck
{
	/// <summary>
	/// The managers a screen of the game runs on, as the program's scenes hold them, a player who
	/// has finished the tutorial, and a game server on loopback that the test answers.
	/// </summary>
	public abstract class GameScreens : IDisposable
	{
		readonly LoopbackServer _server;
		readonly LoadDetail _loaded = Wizard.Data.Load.data;
		protected NetworkManager Network { get { return _server.Network; } }

		/// <summary>With an answer, the server answers each request with the data it makes for the path.</summary>
		protected GameScreens(Func<string, string> answer = null)
		{
			_server = new LoopbackServer(answer);
			Wizard.Data.Load.data = new LoadDetail
			{
				RotationCardSetList = new List<int> { 10001 },
				UnlimitedRestrictedCardList = new List<UnlimitedRestrictedCard>(),
				user_crystal_count = new UserCrystalCount(),
				user_tutorial = new UserTutorial { tutorial_step = 100 },
				acquired_emblem_list = new List<long>(),
				acquired_degree_list = new List<int>(),
				acquired_sleeve_list = new List<long>(),
			};
			Toolbox.AudioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
			GameMgr.CreateIns();
			try
			{
				GameMgr.GetIns().CreateMgrIns(new GameObject("_Game"));
			}
			catch (NullReferenceException e) when (e.TargetSite.Name == nameof(GameObjMgr.CreateUIContainer) && GameMgr.GetIns().GetPrefabMgr().Get("Prefab/Container/_SubUIContainer") == null)
			{
				// The managers are made; the sub UI container's prefab does not ship, so its camera is not found.
			}
			Toolbox.AssetManager = new GameObject("AssetManager").AddComponent<AssetManager>();
			Toolbox.ResourcesManager = new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
			var ui = new GameObject("UIManager");
			ui.AddComponent<UIBase_CardManager>();
			ui.AddComponent<UIManager>();
			EngineLoop.Step();
		}

		public void Dispose()
		{
			Wizard.Data.Load.data = _loaded;
			_server.Dispose();
		}

		/// <summary>Answers the next request with the data (result code 1, or the one given); gives its path and body.</summary>
		protected Task<KeyValuePair<string, JsonData>> Answer(string data, int resultCode = 1)
		{
			return _server.Answer(data, resultCode);
		}

		/// <summary>Runs the frames until the answer has come and is handled.</summary>
		protected void RunUntilAnswered(Task<KeyValuePair<string, JsonData>> answer)
		{
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return answer.IsCompleted && !Network.isConnect; }, 3000));
		}

		/// <summary>Runs the frames until the request is answered, while its handling may ask again.</summary>
		protected static void RunUntilReplied(Task answer)
		{
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return answer.IsCompleted; }, 3000));
		}

		/// <summary>Gives the parts named (else each part) that the component's prefab would hold a blank one where it has none,
		/// and an empty array where it has none.</summary>
		protected static void BlankParts(Component component, int depth, params string[] names)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (names.Length == 0 || names.Contains(f.Name))))
			{
				object value = field.GetValue(component);
				if (value == null) field.SetValue(component, Blank(field.FieldType, field.Name, depth));
				for (int i = 0; value is Array parts && i < parts.Length; i++)
				{
					if (parts.GetValue(i) == null) parts.SetValue(Blank(field.FieldType.GetElementType(), field.Name, depth), i);
				}
			}
		}

		static object Blank(Type type, string name, int depth)
		{
			if (type == typeof(GameObject)) return new GameObject(name);
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			Component part = new GameObject(name).AddComponent(type);
			if (depth > 1) BlankParts(part, depth - 1);
			return part;
		}

		/// <summary>The value of the field of that name that the owner's class, or a class it derives from, declares.</summary>
		protected static T Field<T>(object owner, string name)
		{
			return (T)FieldOf(owner, name).GetValue(owner);
		}

		/// <summary>Sets that field, as the owner's prefab would set it.</summary>
		protected static void SetField(object owner, string name, object value)
		{
			FieldOf(owner, name).SetValue(owner, value);
		}

		static FieldInfo FieldOf(object owner, string name)
		{
			for (Type type = owner.GetType(); ; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null) return field;
			}
		}

		/// <summary>The server's card master from (card id, base card id, clan, card set) rows; copies owned of each.</summary>
		protected static void Cards(int owned, params int[][] cards)
		{
			var rows = new List<string>();
			var ownCards = new Dictionary<int, int>();
			foreach (int[] c in cards)
			{
				rows.Add("{\"card_id\":" + c[0] + ",\"base_card_id\":" + c[1] + ",\"clan\":" + c[2] + ",\"card_set_id\":" + c[3] + "}");
				ownCards[c[0]] = owned;
			}
			CardMaster.ParseCardMaster(new LoadTask.ResponceCardMasterData(JsonMapper.ToObject("{\"card_master_hash\":\"screens\",\"card_master\":[" + string.Join(",", rows) + "]}")), null);
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
			GameMgr.GetIns().GetDataMgr().SetUserOwnCardData(ownCards);
		}
	}
}
