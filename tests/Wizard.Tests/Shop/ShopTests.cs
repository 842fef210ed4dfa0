/*
 * Runs the shop's card craft, pack open and pack purchase against replies set with Answer, whose
 * task result holds the request's path. RunUntilAnswered waits on that task. Each test first sets
 * its cards with Cards, then checks what the answer wrote: red ether, held cards, or the pack
 * screen's card list. WithParts fills a component's empty part fields by reflection, so screen
 * code that reads those fields finds objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Wizard.Tests.Deck;
using Xunit;

namespace Wizard.Tests.Shop
{
	[Collection("Engine")]
	public class ShopTests : GameScreens
	{
		const int Royal = (int)CardBasePrm.ClanType.ROYAL;

		[Fact]
		public void CraftAnswerSetsTheRedEtherAndTheCardsHeld()
		{
			Cards(1, new[] { 100, 100, Royal, 10001 });
			// Starting at 500 and ending at 450 shows that the reward of type 1, number 450, sets
			// the red ether rather than adding to it or taking from it.
			Wizard.Data.Load.data.user_crystal_count.red_ether = 500;
			var cardMake = new GameObject("CardDetail").AddComponent<CardMake>();
			bool isBought = false;
			cardMake.OnCardBuy = () => isBought = true;

			var craft = Answer("{\"reward_list\":[{\"reward_type\":1,\"reward_number\":450},{\"reward_type\":6,\"reward_detail_id\":100,\"reward_number\":2}]}");
			cardMake.StartCardCraft(100);
			RunUntilAnswered(craft);

			Assert.EndsWith("/card/create", craft.Result.Key);
			Assert.True(isBought);
			Assert.Equal(450, PlayerStaticData.UserRedEtherCount);
			Assert.Equal(2, GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(100));
		}

		[Fact]
		public void CardsDrawnFromAPackAreOwnedAfterwards()
		{
			Cards(1, new[] { 100, 100, Royal, 10001 }, new[] { 200, 200, Royal, 10001 });
			// One card 100 is held before the open, and the pack adds two more 100s and one 200,
			// giving the 3 and 1 checked below.
			GameMgr.GetIns().GetDataMgr().SetUserOwnCardData(new System.Collections.Generic.Dictionary<int, int> { { 100, 1 } });
			var task = new PackOpenTask(false, new PackConfig());
			task.SetParameter(10001, 1, 0, 1);

			var open = Answer("{\"pack_list\":[{\"card_id\":100,\"base_card_id\":100,\"rarity\":1},{\"card_id\":100,\"base_card_id\":100,\"rarity\":1},{\"card_id\":200,\"base_card_id\":200,\"rarity\":4}]}");
			// The task goes straight to the network manager with no callback, so the wait is on
			// the answer's task instead.
			Network.StartCoroutine(Network.Connect(task));
			RunUntilAnswered(open);

			Assert.EndsWith("/pack/open", open.Result.Key);
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			Assert.Equal(3, dataMgr.GetPossessionCardNum(100));
			Assert.Equal(1, dataMgr.GetPossessionCardNum(200));
			// The id list holds each held card once, so the three 100s give one entry.
			Assert.Equal(new[] { 100, 200 }, dataMgr.GetPossessionCardIdList());
		}

		// The parts that the prefab of the object holds (those named, or all it leaves blank), each a
		// blank object of its type with its own parts.
		static T WithParts<T>(T screen, params string[] names) where T : Component
		{
			// Takes non-public instance fields: those marked SerializeField when no names are
			// given, else only the named ones. It keeps those of GameObject or Component type that
			// are still null.
			var fields = screen.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
				.Where(f => names.Length == 0 ? f.IsDefined(typeof(SerializeField)) : names.Contains(f.Name))
				.Where(f => (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && f.GetValue(screen) == null);
			foreach (FieldInfo field in fields)
			{
				var part = NGUITools.AddChild(screen.gameObject);
				// A GameObject field takes the new child and a Transform field takes the child's
				// own transform, since every GameObject already has one. Any other component is
				// added to the child and filled in turn, with no names, so its own serialized
				// parts are made too.
				field.SetValue(screen, field.FieldType == typeof(GameObject) ? part : field.FieldType == typeof(Transform) ? part.transform : (object)WithParts(part.AddComponent(field.FieldType)));
			}
			return screen;
		}

		[Fact]
		public void CardsOfASkippedPackOpeningShowAfterTheReturn()
		{
			Cards(0, new[] { 100, 100, Royal, 10001 }, new[] { 200, 200, Royal, 10001 });
			Wizard.Data.Load.data.user_crystal_count.rupy = 1000;
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN, true);
			FirstTips.SaveFinishFirstTips(FirstTips.TipsType.GachaPointExchange);
			// The same pack list answers both pack info requests: the one when the screen is built
			// and the one after the return.
			const string packs = "{\"pack_config_list\":[{\"parent_gacha_id\":10001,\"gacha_type\":1,\"pack_category\":0,\"commence_date\":\"2020-01-01 00:00:00\","
				+ "\"complete_date\":\"2099-01-01 00:00:00\",\"is_hide\":false,\"open_count\":0,\"open_count_limit\":0,\"cardpack_banner_list\":[],"
				+ "\"child_gacha_info\":[{\"gacha_id\":1,\"type_detail\":6,\"cost\":100,\"count\":1}],\"is_pre_release\":false,"
				+ "\"gacha_detail\":null,\"override_draw_effect_pack_id\":null,\"override_ui_effect_pack_id\":null,\"gacha_point\":null}]}";
			UIManager ui = UIManager.GetInstance();
			// The footer, the fade and the layers of the UI container, as its prefab holds them.
			WithParts(ui, "prefabFooter", "feadOriginal", "LoadingLayer", "NotTouchOriginal", "creatSceneUIPoint", "lodingInScene", "lodingInSceneCenter");
			ui.GetComponentInChildren<FadeManager>().GetComponentInChildren<UISprite>().gameObject.AddComponent<BoxCollider>();
			ui.ChangeViewScene(UIManager.ViewScene.Gacha, new UIManager.ChangeViewSceneParam { IsSimpleChange = true });
			// Fails unless the Gacha view is open within the limit of 600 passed to
			// EngineLoop.RunUntil.
			Assert.True(EngineLoop.RunUntil(() => ui.isViewOpen(UIManager.ViewScene.Gacha), 600));
			// The screen as its prefab holds it, in the place of the bare one that the missing prefab leaves.
			var gacha = WithParts(new GameObject("Gacha").AddComponent<GachaUI>());
			gacha.GetComponentInChildren<GachaResultBuyCardPack>().gameObject.AddComponent<UIPanel>();
			// The card detail made already, as the meshes of its prefab are not there to make it.
			typeof(GachaUI).GetProperty("CardDetail").SetValue(gacha, NGUITools.AddChild(gacha.gameObject).AddComponent<CardDetailUI>());
			// The view is opened first, then its entry in the UI manager's private view table is
			// replaced by the filled screen, so later view code uses that screen.
			var views = (IDictionary<UIManager.ViewScene, UIBase>)typeof(UIManager).GetField("UIBaseList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui);
			views[UIManager.ViewScene.Gacha] = gacha;
			RunUntilAnswered(Answer(packs));
			EngineLoop.Run(120); // the pack screen is built

			PackConfig pack = Wizard.Data.PackInfo.dataList[0];
			gacha.PurchaseCardPack(pack, pack.child_gacha_info[0], 1);
			EngineLoop.Run(60); // the confirmation opens
			// The reply is set before the confirmation's first button is clicked, so the open
			// request sent by the click finds it.
			var open = Answer("{\"pack_list\":[{\"card_id\":100,\"base_card_id\":100,\"rarity\":1},{\"card_id\":200,\"base_card_id\":200,\"rarity\":4}],\"reward_list\":[]}");
			UICamera.Notify(Object.FindObjectOfType<DialogBase>().button1.gameObject, "OnClick", null);
			RunUntilAnswered(open);
			RunUntilAnswered(Answer(packs));

			// Two 2D card objects are expected, one for each drawn card, with ids 100 and 200 in
			// the pack list's order.
			Assert.True(EngineLoop.RunUntil(() => ui.getCardList2DObjs().Count == 2, 600));
			Assert.Equal(new[] { 100, 200 }, ui.getCardList2DObjs().Select(card => card.ids));
		}
	}
}
