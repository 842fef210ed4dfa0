/*
 * Walks the two pick screen through its network steps, using canned answers from Answer and
 * RunUntilAnswered. The first test goes from the top request to the entry, taking the entry answer
 * from the server's answer table. It checks the classes the class select gets and the prepare
 * state a later top answer gives. The second test pushes the battle button of a retired run and
 * checks that the finish request goes out.
 */
using LitJson;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Task.Arena;
using Xunit;

namespace Wizard.Tests.Arena
{
	/// <summary>
	/// The two pick screen on the game's managers. Its prefab does not ship: its start, which builds on the
	/// prefab's parts, does not run (the screen stays disabled and the test calls its frame's onMove), and its
	/// class select and card list are blank.
	/// </summary>
	[Collection("Engine")]
	public class TwoPickTests : Deck.GameScreens
	{
		[Fact]
		public void PlayerWhoHasNotEnteredIsSentToTheEntryWhoseClassesTheClassSelectGetsAndAnEnteredOneToTheClassPick()
		{
			LoopbackServer.AddTaskManager();
			Wizard.Data.Master.Refresh(null);
			BlankParts(UIManager.GetInstance(), 2, "lodingInScene", "lodingInSceneCenter", "LoadingLayer");
			var page = new GameObject("TwoPick");
			page.SetActive(false);
			var screen = page.AddComponent<TwoPickUI>();
			screen.enabled = false;
			page.SetActive(true);
			// The class select and card list fields are filled with bare components for the steps
			// to call into.
			screen._classSelectClass = new GameObject("ClassSelect").AddComponent<TwoPickUIClassSelect>();
			screen._uiCardListClass = new GameObject("CardList").AddComponent<UICardList>();
			// The entry dialog's choice: the two pick, paid with rupies.
			TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
			TwoPickUI.payType = ArenaData.eARENA_PAY.Rupy;

			// An empty top answer: the first onMove sends the top request and the screen moves to
			// the entry step.
			var top = Answer("{}");
			screen.onMove();
			RunUntilAnswered(top);
			Assert.Equal(TwoPickUI.STEP.SCENE_ENTRY, screen.Step);
			// The entry answer is the one the server's answer table gives for this path, using its
			// data part.
			var entry = Answer(WizardServer.Answers.For("/arena_two_pick/entry", new JsonData(), "udid")["data"].ToJson());
			screen.onMove();
			RunUntilAnswered(entry);

			Assert.EndsWith("/arena_two_pick/entry", entry.Result.Key);
			Assert.Equal((int)ArenaData.eARENA_PAY.Rupy, (int)entry.Result.Value["consume_item_type"]);
			Assert.Equal(TwoPickUI.STEP.SCENE_CLASS_SEL, screen.Step);
			// The class select is handed the class ids the entry answer holds, read from its
			// private field.
			Assert.Equal(new[] { 1, 2, 3 }, Field<int[]>(screen._classSelectClass, "classIds"));

			// Three offered classes put the prepare state at class select.
			top = Answer("{\"entry_info\":{\"max_battle_count\":5},\"class_info\":{\"class_id_1\":2,\"class_id_2\":3,\"class_id_3\":4}}");
			Network.StartCoroutine(Network.Connect(ArenaTopTaskBase.GetTaskInstance((int)TwoPickUI.eARENA_MODE.TWOPICK)));
			RunUntilAnswered(top);
			Assert.Equal(TwoPickInfo.PREPARE_STATE.CLASS_SELECT, Wizard.Data.TwoPickInfo.GetPrepareState());
		}

		[Fact]
		public void TheBattleButtonOfARetiredRunEndsTheRunThroughTheFinish()
		{
			LoopbackServer.AddTaskManager();
			var page = new GameObject("TwoPick");
			page.SetActive(false);
			var screen = page.AddComponent<TwoPickUI>();
			screen.enabled = false;
			page.SetActive(true);
			var battleButton = new GameObject("BattleBtn").AddComponent<NguiObjs>();
			battleButton.buttons = new[] { new GameObject("Button").AddComponent<UIButton>() };
			SetField(screen, "BattleBtnObj", battleButton);
			var top = Answer("{\"entry_info\":{\"max_battle_count\":5,\"is_retire\":true},\"battle_result\":{\"result_list\":[1,0],\"win_count\":1}}");
			Network.StartCoroutine(Network.Connect(ArenaTopTaskBase.GetTaskInstance((int)TwoPickUI.eARENA_MODE.TWOPICK)));
			RunUntilAnswered(top);

			var finish = Answer("{\"rewards\":[],\"reward_list\":[]}");
			// The battle button's handler is private, so it is called through reflection; with
			// is_retire set it sends the finish request.
			typeof(TwoPickUI).GetMethod("OnPushBattleBtn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(screen, null);
			RunUntilAnswered(finish);
			Assert.EndsWith("/arena_two_pick/finish", finish.Result.Key);
		}
	}
}
