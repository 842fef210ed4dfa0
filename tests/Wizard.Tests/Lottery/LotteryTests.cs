using LitJson;
using UnityEngine;
using Wizard.Lottery;
using Xunit;

namespace Wizard.Tests.Lottery
{
	/// <summary>
	/// The lottery page on the game's managers, answered by the game server stand-in. Its prefab does not
	/// ship: its parts are blank.
	/// </summary>
	[Collection("Engine")]
	public class LotteryTests : Deck.GameScreens
	{
		public LotteryTests() : base(path => WizardServer.Answers.For(path, new JsonData(), "udid")["data"].ToJson())
		{
		}

		[Fact]
		public void ThePageAsksForItsCampaignAndLaysOutItsBoxes()
		{
			BlankParts(UIManager.GetInstance(), 2, "prefabFooter");
			var page = new GameObject("LotteryPage");
			page.SetActive(false);
			var lottery = page.AddComponent<LotteryPage>();
			BlankParts(lottery, 2);
			page.SetActive(true);

			var grid = Field<UIGrid>(lottery, "_gridTreasureBox");

			// The campaign's 8 boxes in 2 rows of 4, with no double chance beside them; the boxes are made after the
			// effect of the current box, which does not ship.
			LoopbackServer.RunUntil(() => grid.maxPerLine != 0);
			Assert.Equal(4, grid.maxPerLine);
			Assert.Equal(912, Field<UISprite>(lottery, "_treasureBoxBackGround").width);
		}
	}
}
