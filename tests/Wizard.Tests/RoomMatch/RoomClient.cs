using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Wizard.RoomMatch;
using Wizard.Tests.Battle;

namespace Wizard.Tests.RoomMatch
{
	/// <summary>
	/// A client of the room match, in its own load context: the program's start, the user signed in
	/// and loaded, and the room screen that the program opens once it has made, entered or begun to
	/// watch a room. The room screen's prefab and the prefabs of its parts do not ship: they are
	/// blank, each with the component that the screen's code takes from it, as are the UI manager's
	/// parts that a view change and the room use; the art that the screen loads (its background,
	/// the card detail's card frames and labels) is a blank placeholder at its path.
	/// </summary>
	public class RoomClient : RealTimeClients.Client
	{
		// The prefabs that the room screen makes its parts from, by the field that names them, and the component each carries.
		static readonly Dictionary<string, Type> prefabs = new Dictionary<string, Type>
		{
			["_roomSingleDeckPrefab"] = typeof(RoomBo1UI), ["_CardDetailPrefab"] = typeof(CardDetailUI), ["_DeckViewPrefab"] = typeof(UICardList),
			["_playerDisplayPrefab"] = typeof(RoomSingleDeckPlayerDisplay), ["_enemyDisplayPrefab"] = typeof(RoomSingleDeckPlayerDisplay),
			["_watchPlayerDisplayPrefab"] = typeof(RoomSingleDeckPlayerDisplay), ["_watchEnemyDisplayPrefab"] = typeof(RoomSingleDeckPlayerDisplay),
		};

		// The prefabs, out of the scene: their parent is inactive.
		readonly GameObject _store;

		public RoomClient(int viewerId, int classId) : base(viewerId, classId)
		{
			// The title's load: the player's profile, which the room shows.
			Connect(new LoadTask());
			_store = new GameObject("Prefabs");
			_store.SetActive(false);
			// The UI manager's footer, fade, touch guard, view root and the loading screens of a view change, the room and the matching.
			Fill(UIManager.GetInstance(), 2, "prefabFooter", "feadOriginal", "NotTouchOriginal", "creatSceneUIPoint", "lodingInScene", "lodingInSceneCenter", "lodingInSceneMatching");
			foreach (var loading in UIManager.GetInstance().GetComponentsInChildren<LoadingInScene>(true)) Part(loading, "Bg");
			// The art that the room's card detail shows its cards with: the hand cards' frames and their labels.
			foreach (string card in new[] { "Unit", "Spell", "Field" })
			{
				var frame = Placeholder(global::Cute.Toolbox.ResourcesManager.GetAssetTypePath(card, global::Cute.ResourcesManager.AssetLoadPathType.HandCard, true).ToLowerInvariant());
				Part(frame.transform, "Mesh").gameObject.AddComponent<MeshFilter>();
				Part(frame.transform, "MeshLow").gameObject.AddComponent<MeshFilter>();
			}
			foreach (string label in new[] { "Cost", "Atk", "Life", "Name" })
			{
				Part(Placeholder("Prefab/CardDeco/" + label).transform, label + "Label").gameObject.AddComponent<UILabel>();
			}
			// The room's background and its effect.
			var resources = global::Cute.Toolbox.ResourcesManager;
			Resources.Place(resources.GetAssetTypePath("bg_mausoleum_1_1", global::Cute.ResourcesManager.AssetLoadPathType.StoryBackground, true).ToLowerInvariant(), new Texture2D(1, 1));
			Placeholder(resources.GetAssetTypePath("scn_bg_mausoleum_1", global::Cute.ResourcesManager.AssetLoadPathType.Effect2D, true).ToLowerInvariant());
			// The room screen, as the view of the room scene would be made from its prefab.
			var root = new GameObject("Room");
			root.SetActive(false);
			Fill(root.AddComponent<RoomRoot>(), 1);
			// Its buttons, each with its label.
			var room = _store.GetComponentInChildren<RoomBo1UI>(true);
			foreach (string button in new[] { "_deckButton", "m_btnReady" })
			{
				var part = room.transform.Find(button).gameObject;
				part.AddComponent<UIButton>();
				if (part.GetComponent<UISprite>() == null) part.AddComponent<UISprite>();
				Part(part.transform, "Label").gameObject.AddComponent<UILabel>();
			}
			var views = (IDictionary)typeof(UIManager).GetField("UIBaseList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UIManager.GetInstance());
			views[UIManager.ViewScene.Room] = root.GetComponent<RoomRoot>();
		}

		// The task's request, answered.
		protected static void Connect(BaseTask task)
		{
			bool isAnswered = false;
			global::Cute.Toolbox.NetworkManager.StartCoroutine(global::Cute.Toolbox.NetworkManager.Connect(task, code => isAnswered = true));
			LoopbackServer.RunUntil(() => isAnswered);
		}

		/// <summary>
		/// The my page's join of a room: the room made (OWNER), entered (VISITOR) or watched (WATCHER),
		/// then, once connected, the room screen.
		/// </summary>
		public void Join(string mode, string roomId)
		{
			var eMode = (RoomConnectController.eMODE)Enum.Parse(typeof(RoomConnectController.eMODE), mode);
			bool isOwner = eMode == RoomConnectController.eMODE.OWNER;
			var param = new RoomConnectController.InitializeParameter(eMode, isOwner ? RoomConnectController.eRule.Normal : RoomConnectController.eRule.None, roomId, isOwner ? Format.Rotation : Format.Max);
			UIManager.GetInstance().StartCoroutine(JoinRoom(param));
		}

		static IEnumerator JoinRoom(RoomConnectController.InitializeParameter param)
		{
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMBATTLE;
			var room = _joining = new RoomConnectController(param);
			yield return UIManager.GetInstance().StartCoroutine(room.Create());
			if (room.Result == RoomConnectController.eRESULT.SUCCESS)
			{
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room);
			}
		}

		// The room being made, entered or watched.
		static RoomConnectController _joining;

		/// <summary>
		/// The result of the join (the server's result_reason once answered; -1 while waiting).
		/// </summary>
		public int JoinResult { get { return (int)_joining.Result; } }

		static RoomSingleDeckUIBase Screen { get { return RoomBase.GetInstance() as RoomSingleDeckUIBase; } }

		static RoomConnectController Room { get { return RoomBase.ConnectController; } }

		public string RoomId { get { return Room?.RoomID; } }

		/// <summary>
		/// The room screen is set up and shown, the user's room connected.
		/// </summary>
		public bool IsInRoom { get { return Screen != null && (bool)typeof(RoomBase).GetField("_isFinishReadyViewScene", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Screen); } }

		/// <summary>
		/// The viewer id of the other player of the room, as this client holds it (0: none).
		/// </summary>
		public int Opponent { get { return Room.OppoCtrl.Target.ViewerId; } }

		public bool IsOpponentReady { get { return Room.OppoCtrl.Target.IsReady; } }

		/// <summary>
		/// The user sends a phrase of the room's comments (a chat stamp); the last the other player sent.
		/// </summary>
		public void Emote(int id)
		{
			Room.OwnCtrl.Emote(id);
		}

		public int OpponentEmote { get { return Room.OppoCtrl.Target.LastEmoteId; } }

		/// <summary>
		/// The deck dialog opens, the default deck of the class is chosen (made as SetUp makes each of
		/// the load's default decks), and the dialog closes.
		/// </summary>
		public void ChooseDeck(int classId)
		{
			Room.OwnCtrl.SelectDeckOpen();
			var deck = new DeckData(Format.Max, false);
			deck.SetDeckID(classId);
			deck.SetDeckClassID(classId);
			deck.SetDeckSleeveID(3000011L);
			deck.SetDeckIsComplete(true);
			deck.SetDeckIsDefaultDeck(true);
			GameMgr.GetIns().GetDataMgr().m_DefaultDeckDataDict[classId] = deck;
			Screen.SetDeckData(deck);
			Room.OwnCtrl.SelectDeckClose();
		}

		public void Ready()
		{
			Screen.OnBtnReady(null);
		}

		/// <summary>
		/// The card ids of a side's deck, as the battle's data holds them (the user's own, or the other's).
		/// </summary>
		public int[] Deck(bool isSelf)
		{
			var info = GameMgr.GetIns().GetNetworkUserInfoData();
			return (isSelf ? info.GetSelfDeck() : info.GetOpponentDeck()).Select(card => card.CardId).ToArray();
		}

		/// <summary>
		/// The classes of a side's deck's cards, the neutral ones aside.
		/// </summary>
		public int[] DeckClasses(bool isSelf)
		{
			return Deck(isSelf).Select(id => (int)CardMaster.GetInstanceForBattle().GetCardParameterFromId(id).Clan).Where(clan => clan != 0).Distinct().ToArray();
		}

		/// <summary>
		/// A side's hand, cards in play and deck, by the cards' indexes, as the battle holds them.
		/// </summary>
		public string Side(bool isPlayer)
		{
			var side = BattleMgrBase.GetIns().GetBattlePlayer(isPlayer);
			return string.Join(" | ", new[] { side.HandCardList, side.ClassAndInPlayCardList, side.DeckCardList }.Select(cards => string.Join(",", cards.Select(card => card.Index))));
		}

		// A blank placeholder of a missing asset, placed at its path.
		GameObject Placeholder(string path)
		{
			var placeholder = new GameObject(path);
			placeholder.transform.SetParent(_store.transform, false);
			Resources.Place(path, placeholder);
			return placeholder;
		}

		// A blank prefab: an object out of the scene with the component, its parts blank.
		GameObject Prefab(Type type, int depth)
		{
			var prefab = new GameObject(type.Name);
			prefab.transform.SetParent(_store.transform, false);
			Fill(prefab.AddComponent(type), depth);
			return prefab;
		}

		// Gives each part of the component (its own and its base classes' serialized fields; else those
		// named) that is none a blank one below it: an object with a collider, as the widgets have, and
		// a component on it, an empty array, or a prefab.
		void Fill(Component component, int depth, params string[] names)
		{
			for (Type type = component.GetType(); type.Assembly == typeof(RoomBase).Assembly; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => (names.Length > 0 ? names.Contains(f.Name) : f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(component) == null))
				{
					object part = null;
					if (field.FieldType == typeof(GameObject))
					{
						part = prefabs.TryGetValue(field.Name, out Type prefab) ? Prefab(prefab, depth + 1) : Part(component, field.Name).gameObject;
					}
					else if (field.FieldType.IsArray)
					{
						part = Array.CreateInstance(field.FieldType.GetElementType(), 0);
					}
					else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
					{
						var blank = Part(component, field.Name).gameObject.AddComponent(field.FieldType);
						if (depth > 1) Fill(blank, depth - 1);
						part = blank;
					}
					if (part != null) field.SetValue(component, part);
				}
			}
		}

		static Transform Part(Component owner, string name)
		{
			var part = new GameObject(name).transform;
			part.SetParent(owner.transform, false);
			part.gameObject.AddComponent<BoxCollider>();
			return part;
		}
	}
}
