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
			GameMgr.GetIns().GetDataMgr().SetUserOwnCardData(new System.Collections.Generic.Dictionary<int, int> { { 100, 1 } });
			var task = new PackOpenTask(false, new PackConfig());
			task.SetParameter(10001, 1, 0, 1);

			var open = Answer("{\"pack_list\":[{\"card_id\":100,\"base_card_id\":100,\"rarity\":1},{\"card_id\":100,\"base_card_id\":100,\"rarity\":1},{\"card_id\":200,\"base_card_id\":200,\"rarity\":4}]}");
			Network.StartCoroutine(Network.Connect(task));
			RunUntilAnswered(open);

			Assert.EndsWith("/pack/open", open.Result.Key);
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			Assert.Equal(3, dataMgr.GetPossessionCardNum(100));
			Assert.Equal(1, dataMgr.GetPossessionCardNum(200));
			Assert.Equal(new[] { 100, 200 }, dataMgr.GetPossessionCardIdList());
		}
		[Fact]
		public void SkippedPackOpeningGoesBackToTheScreenThatHoldsItsCards()
		{
			UIManager ui = UIManager.GetInstance();
			ui.ChangeViewScene(UIManager.ViewScene.Gacha, new UIManager.ChangeViewSceneParam { IsSimpleChange = true });
			Assert.True(EngineLoop.RunUntil(() => ui.isViewOpen(UIManager.ViewScene.Gacha), 600));
			UIBase gacha = ui.GetUIBase(UIManager.ViewScene.Gacha);
			var packs = new GameObject("CardPackManager").AddComponent<CardPackManager>();

			packs.Init(true, null, UIManager.ViewScene.Gacha, () => packs.StartInstantiateCardPack(new PackConfig()));
			EngineLoop.Run(120);

			Assert.True(packs.IsSkipped);
			Assert.Same(gacha, ui.GetUIBase(UIManager.ViewScene.Gacha));
			Assert.True(ui.isViewOpen(UIManager.ViewScene.Gacha));
		}
	}
}
