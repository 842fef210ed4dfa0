/*
 * Maps a click key from a banner or reward to a view scene and the system-text id of its name, and
 * switches to that scene. A TransitionData can be built only for a key in the static DESTINATIONS
 * table. ChangeScene reads its Scene. For the build deck shop with a nonzero Status, it first
 * calls BuildDeckConfirmDialogShow with that status and then changes the view scene.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase;

namespace Wizard
{
	/// <summary>
	/// バナー・報酬等からの画面遷移
	/// A transition is named by its click key ("2pick", "colosseum", "card_pack" ...); its Status
	/// picks what the screen opens on where the screen takes one (the product of the build deck
	/// shop).
	/// </summary>
	public static class SceneTransition
	{
		public class TransitionData
		{
			private class Destination
			{
				public UIManager.ViewScene Scene;
				public string TextId;

				public Destination(UIManager.ViewScene scene, string textId)
				{
					Scene = scene;
					TextId = textId;
				}
			}

			/// <summary>
			/// The table holds 19 known click keys. A key missing here can't build a
			/// TransitionData, and GetTransitionText gives an empty string for it.
			/// </summary>
			private static readonly Dictionary<string, Destination> DESTINATIONS = new Dictionary<string, Destination>
			{
				{ "mypage", new Destination(UIManager.ViewScene.MyPage, "Transition_MyPage") },
				{ "story", new Destination(UIManager.ViewScene.StorySelectPage, "Transition_Story") },
				{ "rank_match", new Destination(UIManager.ViewScene.RankMatch, "Transition_RankMatch") },
				{ "room", new Destination(UIManager.ViewScene.Room, "Transition_Room") },
				{ "2pick", new Destination(UIManager.ViewScene.TwoPick, "Transition_TwoPick") },
				{ "colosseum", new Destination(UIManager.ViewScene.Colosseum, "Transition_Colosseum") },
				{ "sealed", new Destination(UIManager.ViewScene.Sealed, "Transition_Sealed") },
				{ "card_pack", new Destination(UIManager.ViewScene.Gacha, "Transition_CardPack") },
				{ "sleeve", new Destination(UIManager.ViewScene.CardSleevePurchasePage, "Transition_Sleeve") },
				{ "leader_skin", new Destination(UIManager.ViewScene.ClassSkinPurchasePage, "Transition_LeaderSkin") },
				{ "build_deck", new Destination(UIManager.ViewScene.BuildDeckPurchasePage, "Transition_BuildDeck") },
				{ "deck", new Destination(UIManager.ViewScene.DeckList, "Transition_Deck") },
				{ "card_list", new Destination(UIManager.ViewScene.CardAllList, "Transition_CardList") },
				{ "mission", new Destination(UIManager.ViewScene.Mission, "Transition_Mission") },
				{ "lottery", new Destination(UIManager.ViewScene.LotteryPage, "Transition_Lottery") },
				{ "ranking", new Destination(UIManager.ViewScene.Ranking, "Transition_Ranking") },
				{ "guild", new Destination(UIManager.ViewScene.Guild, "Transition_Guild") },
				{ "profile", new Destination(UIManager.ViewScene.Profile, "Transition_Profile") },
				{ "mail", new Destination(UIManager.ViewScene.Mail, "Transition_Mail") },
			};

			private readonly Destination _destination;

			public string Click { get; private set; }
			/// <summary>
			/// ChangeScene reads Status only for the build deck scene, where 0 opens the shop
			/// without the confirm dialog.
			/// </summary>
			public int Status { get; set; }

			public UIManager.ViewScene Scene
			{
				get { return _destination.Scene; }
			}

			/// <summary>
			/// An unknown click key throws KeyNotFoundException; check HasTransitionData first.
			/// </summary>
			public TransitionData(string click)
			{
				Click = click;
				_destination = DESTINATIONS[click];
			}

			public static bool HasTransitionData(string click)
			{
				// The null check comes first because Dictionary.ContainsKey throws on a null key.
				return click != null && DESTINATIONS.ContainsKey(click);
			}

			/// <summary>
			/// 遷移先の名前 (知らない遷移は空)
			/// </summary>
			public static string GetTransitionText(string click)
			{
				return HasTransitionData(click) ? Data.SystemText.Get(DESTINATIONS[click].TextId) : string.Empty;
			}
		}

		public static void ChangeScene(TransitionData data)
		{
			// Example: build_deck with Status 5 shows the confirm dialog for 5 and then changes
			// scene. With Status 0, or with any other scene, only the scene changes.
			if (data.Scene == UIManager.ViewScene.BuildDeckPurchasePage && data.Status != 0)
			{
				BuildDeckPurchasePage.BuildDeckConfirmDialogShow(data.Status);
			}
			UIManager.GetInstance().ChangeViewScene(data.Scene);
		}
	}
}
