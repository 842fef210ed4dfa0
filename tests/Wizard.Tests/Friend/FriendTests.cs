using LitJson;
using UnityEngine;
using Wizard.UIFriend;
using Xunit;

namespace Wizard.Tests.Friend
{
	/// <summary>
	/// The friends page on the game's managers, answered by the game server stand-in. Its prefab does not
	/// ship: its parts are blank.
	/// </summary>
	[Collection("Engine")]
	public class FriendTests : Deck.GameScreens
	{
		public FriendTests() : base(path => WizardServer.Answers.For(path, new JsonData(), "udid")["data"].ToJson())
		{
		}

		[Fact]
		public void ThePageAsksForTheFriendsAndTheAppliesAndShowsTheFriends()
		{
			BlankParts(UIManager.GetInstance(), 2, "prefabFooter", "lodingInSceneCenter", "LoadingLayer");
			var page = new GameObject("Friend");
			page.SetActive(false);
			var friend = page.AddComponent<UIFriend.Friend>();
			var menu = new GameObject("CategoryMenu").AddComponent<FriendCategoryMenu>();
			SetField(menu, "FriendScript", friend);
			BlankParts(menu, 1);
			SetField(friend, "CategoryMenu", menu);
			BlankParts(friend, 1);
			// The prefab's objects that the page takes a widget from hold one.
			Field<GameObject>(friend, "ScrollViewObject").AddComponent<UIPanel>();
			Field<GameObject>(friend, "ScrollContentsObject").AddComponent<UISprite>();
			Field<GameObject>(friend, "ScrollBarObject").AddComponent<UISprite>().gameObject.AddComponent<UIScrollBarWrapContent>();
			Field<GameObject>(friend, "NoneObject").AddComponent<UISprite>();

			page.SetActive(true);

			// The friends, the applies received and the applies sent, each asked for once the one before is read; with no
			// apply waiting, the page shows the friends, their count over the most the player may have.
			LoopbackServer.RunUntil(() => Field<UILabel>(friend, "CategoryNumber").text != "");
			Assert.Equal(UIFriend.Friend.CATEGORY.FRIEND, friend.ChoiceCategory);
			Assert.Equal("0/0", Field<UILabel>(friend, "CategoryNumber").text);
		}
	}
}
