using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Goes to the screen a banner or a dialog names by its click key ("2pick", "card_pack" ...).
	/// </summary>
	public static class SceneTransition
	{
		/// <summary>
		/// Where a click key leads, with what it names there (Status: the card pack of
		/// "card_pack", for example).
		/// </summary>
		public class TransitionData
		{
			private const string TEXT_ID_PREFIX = "SceneTransition_";

			private static readonly Dictionary<string, UIManager.ViewScene> _scenes = new Dictionary<string, UIManager.ViewScene>
			{
				{ "2pick", UIManager.ViewScene.TwoPick },
				{ "colosseum", UIManager.ViewScene.Colosseum },
				{ "card_pack", UIManager.ViewScene.Gacha },
				{ "sealed", UIManager.ViewScene.Sealed },
				{ "rank_match", UIManager.ViewScene.RankMatch },
				{ "room", UIManager.ViewScene.Room },
				{ "story", UIManager.ViewScene.StorySelectPage },
				{ "deck_list", UIManager.ViewScene.DeckList },
				{ "card_list", UIManager.ViewScene.CardAllList },
				{ "build_deck", UIManager.ViewScene.BuildDeckPurchasePage },
				{ "sleeve", UIManager.ViewScene.CardSleevePurchasePage },
				{ "class_skin", UIManager.ViewScene.ClassSkinPurchasePage },
				{ "mission", UIManager.ViewScene.Mission },
				{ "mail", UIManager.ViewScene.Mail },
				{ "guild", UIManager.ViewScene.Guild },
				{ "ranking", UIManager.ViewScene.Ranking },
			};

			public TransitionData(string click)
			{
				Click = click;
				Scene = GetScene(click);
			}

			public string Click { get; private set; }

			public UIManager.ViewScene Scene { get; private set; }

			/// <summary>
			/// The id of what the screen opens on; 0 for its usual start.
			/// </summary>
			public int Status { get; set; }

			public static bool HasTransitionData(string click)
			{
				return click != null && _scenes.ContainsKey(click);
			}

			/// <summary>
			/// The text telling where the key leads.
			/// </summary>
			public static string GetTransitionText(string click)
			{
				return HasTransitionData(click) ? Data.SystemText.Get(TEXT_ID_PREFIX + click) : string.Empty;
			}

			private static UIManager.ViewScene GetScene(string click)
			{
				UIManager.ViewScene scene;
				return click != null && _scenes.TryGetValue(click, out scene) ? scene : UIManager.ViewScene.None;
			}
		}

		/// <summary>
		/// Changes to the screen; a card pack named by Status is the one the shop opens on. A key
		/// that leads nowhere leaves the screen as it is.
		/// </summary>
		public static void ChangeScene(TransitionData transitionData)
		{
			if (transitionData == null || transitionData.Scene == UIManager.ViewScene.None)
			{
				return;
			}
			if (transitionData.Scene == UIManager.ViewScene.Gacha && transitionData.Status != 0)
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, transitionData.Status);
			}
			UIManager.GetInstance().ChangeViewScene(transitionData.Scene);
		}
	}
}
