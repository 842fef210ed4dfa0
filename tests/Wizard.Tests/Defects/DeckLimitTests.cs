using System.Collections.Generic;
using LitJson;
using Wizard.DeckCardEdit;
using Xunit;

namespace Wizard.Tests.Defects
{
	[Collection("Engine")]
	public class DeckLimitTests
	{
		[Fact]
		public void RestrictedCardKeepsItsOwnLimitInUnlimited()
		{
			var master = JsonMapper.ToObject("{\"card_master_hash\":\"h\",\"card_master\":[{\"card_id\":100},{\"card_id\":200}]}");
			CardMaster.ParseCardMaster(new LoadTask.ResponceCardMasterData(master), null);
			var load = Wizard.Data.Load;
			Wizard.Data.Load = new global::Load { data = new LoadDetail { UnlimitedRestrictedCardList = new List<UnlimitedRestrictedCard> { new UnlimitedRestrictedCard(100, 1) } } };
			try
			{
				var unlimited = new UnlimitedFormatBehavior();
				Assert.Equal(1, CardObject.SameKindNumMaxFormat(100, Format.Unlimited, unlimited));
				Assert.Equal(3, CardObject.SameKindNumMaxFormat(200, Format.Unlimited, unlimited));
			}
			finally
			{
				Wizard.Data.Load = load;
			}
		}
	}
}
