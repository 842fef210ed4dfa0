/*
 * Runs two title-screen steps against a loopback server that returns canned JSON: the
 * special-title check, whose answer lands in private static fields of TitleUI, and the
 * terms-of-service step, whose dialog is clicked. Each test runs until its step is done, then
 * checks the API path that was requested.
 */
using System.Reflection;
using Cute;
using UnityEngine;
using Wizard.Title;
using Xunit;

namespace Wizard.Tests.Title
{
	[Collection("Engine")]
	public class TitleTests
	{
		[Fact]
		public void TheSpecialTitleAnswerReachesTheTitle()
		{
			FieldInfo isSpecialTitle = typeof(TitleUI).GetField("_isSpecialTitle", BindingFlags.NonPublic | BindingFlags.Static);
			FieldInfo isSpecialBgm = typeof(TitleUI).GetField("_isSpecialTitleBgm", BindingFlags.NonPublic | BindingFlags.Static);
			using (var server = new LoopbackServer())
			{
				var request = server.Answer("{\"is_display_special_title\":true,\"is_special_bgm\":false}");
				var task = new CheckSpecialTitleTask();
				task.SkipAllNetworkChecks();
				bool done = false;
				Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, c => done = true, null, null, true, false, false));

				LoopbackServer.RunUntil(() => done);
				Assert.EndsWith(ApiType.ApiList[ApiType.Type.CheckSpecialTitle], request.Result.Key);
				Assert.True((bool)isSpecialTitle.GetValue(null));
				Assert.False((bool)isSpecialBgm.GetValue(null));
				// The field is static and outlives the test, so it is put back to false for the
				// tests that follow.
				isSpecialTitle.SetValue(null, false);
			}
		}

		[Fact]
		public void AgreeingToTheTermsOfServiceFinishesTheTitleStep()
		{
			using (var server = new LoopbackServer())
			{
				Toolbox.ResourcesManager = new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
				var uiManager = new GameObject("UIManager").AddComponent<UIManager>();
				new GameObject("VideoHostingManager").AddComponent<VideoHostingManager>();
				EngineLoop.Step();
				// The step reads this static state, so it is set before the step starts instead of
				// being left from an earlier test.
				PlayerStaticData._tosAgreementState = PlayerStaticData.AgreementState.Reset;
				var step = new TOSAgreement(uiManager);

				step.Start();
				DialogBase dialog = UnityEngine.Object.FindObjectOfType<DialogBase>();
				// Two frames let the dialog finish opening; a click during its OPEN scene is
				// ignored.
				EngineLoop.Run(2);
				var request = server.Answer("{}");
				UICamera.Notify(dialog.button1.gameObject, "OnClick", null);

				LoopbackServer.RunUntil(() => step.IsFinished);
				Assert.EndsWith(ApiType.ApiList[ApiType.Type.AcceptAgreement], request.Result.Key);
				// The request body carries the agreement type as its integer value.
				Assert.Equal((int)AcceptAgreementTask.Type.TOS, request.Result.Value["agreement_type"].ToInt());
				Assert.False(step.IsCanceled);
			}
		}
	}
}
