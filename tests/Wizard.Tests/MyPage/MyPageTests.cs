using System.Collections;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.MyPage
{
	/// <summary>
	/// The my page on the game's managers, answered by the game server stand-in. Its prefab and the
	/// UI manager's do not ship: their scene parts are blank.
	/// </summary>
	[Collection("Engine")]
	public class MyPageTests : Deck.GameScreens
	{
		public MyPageTests() : base(path => WizardServer.Answers.For(path, new JsonData(), "udid")["data"].ToJson())
		{
		}

		[Fact]
		public void TheMyPagesSetupSendsItsTaskThroughTheProgramsTaskManagerAndReadsTheAnswer()
		{
			LoopbackServer.AddTaskManager();
			global::Cute.Toolbox.DeviceManager = new GameObject("DeviceManager").AddComponent<global::Cute.DeviceManager>();
			BlankParts(UIManager.GetInstance(), 2, "prefabFooter", "lodingInSceneCenter", "LoadingLayer");
			var page = new GameObject("MyPage");
			page.SetActive(false);
			var menu = page.AddComponent<MyPageMenu>();
			BlankParts(menu, 1);
			page.SetActive(true);
			Wizard.Data.Load.data.user_info = new UserInfo();
			Wizard.Data.Load.data.user_config = new UserConfig();
			Wizard.Data.MyPage.data = null;

			// The setup's request of the page; the page items that come after it have no prefab.
			menu.StartCoroutine((IEnumerator)typeof(MyPageMenu).GetMethod("GetMyPageInfo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null));

			LoopbackServer.RunUntil(() => Wizard.Data.MyPage.data != null);
			Assert.Equal("Player", Wizard.Data.Load.data.user_info.name);
			Assert.Equal(0, Wizard.Data.MyPage.data.unread_mail_count);
			Assert.Equal(5, Wizard.Data.MyPage.data.RoomRule.Count);
			Assert.Equal(1, Wizard.Data.Load.data.MasterResetNextTime.Day);
		}

		[Fact]
		public void ANewAnnounceInAPointSeasonNotYetNotifiedShowsTheSeasonsNotice()
		{
			BlankParts(UIManager.GetInstance(), 2, "lodingInSceneCenter", "LoadingLayer");
			var page = new GameObject("Home");
			page.SetActive(false);
			var home = page.AddComponent<MyPageItemHome>();
			BlankParts(home, 1);
			SetField(home, "_isFinishInitialize", true);
			page.SetActive(true);
			Wizard.Data.MyPage.data = new MyPageDetail { last_announce_time = GameMgr.GetIns().AnnounceTime.AddDays(1) };
			Wizard.Data.TotalBpPeriodInfo.data.isNotified = false;

			// The announce's notice makes no dialog; the season's comes after it.
			typeof(MyPageItemHome).GetMethod("CheckNotify", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(home, null);

			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<DialogBase>() != null, 60));
		}
	}
}
