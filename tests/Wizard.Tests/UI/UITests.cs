using System.Collections.Generic;
using Cute;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.UI
{
	[Collection("Engine")]
	public class UITests
	{
		[Fact]
		public void PushedButtonRunsItsCallbackAndClosesTheDialog()
		{
			EngineLoop.Reset();
			var dialog = new GameObject("Dialog").AddComponent<DialogBase>();
			// One frame lets the dialog start before its content is set.
			EngineLoop.Step();
			dialog.SetTitleLabel("Title");
			dialog.SetText("Text");
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			var pushed = new List<int>();
			bool isClosed = false;
			dialog.onPushButton1 = () => pushed.Add(1);
			dialog.onPushButton2 = () => pushed.Add(2);
			dialog.OnClose = () => isClosed = true;
			// Two frames let the opening finish, because pushes before that are dropped.
			EngineLoop.Run(2);

			UICamera.Notify(dialog.button1.gameObject, "OnClick", null);
			EngineLoop.Step();

			Assert.Equal(new[] { 1 }, pushed);
			Assert.True(isClosed);
			// Unity's == gives true for a destroyed object, so this checks that closing destroyed
			// the dialog.
			Assert.True(dialog == null);
		}

		[Fact]
		public void ButtonPushedWhileTheDialogOpensDoesNothing()
		{
			EngineLoop.Reset();
			var dialog = new GameObject("Dialog").AddComponent<DialogBase>();
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			bool isPushed = false;
			dialog.onPushButton1 = () => isPushed = true;

			// No frame has run, so the dialog is still opening and the push is dropped.
			UICamera.Notify(dialog.button1.gameObject, "OnClick", null);

			Assert.False(isPushed);
			Assert.Equal(DialogBase.DialogScene.OPEN, dialog.GetNowScene());
		}

		[Fact]
		public void ChangeOfScreenGoesThroughUIManagerToTheSceneNamed()
		{
			EngineLoop.Reset();
			Toolbox.ResourcesManager = new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
			var uiManager = new GameObject("UIManager").AddComponent<UIManager>();
			EngineLoop.Step();

			uiManager.ChangeViewScene(UIManager.ViewScene.DeckList, new UIManager.ChangeViewSceneParam { IsSimpleChange = true });

			Assert.True(EngineLoop.RunUntil(() => uiManager.isViewOpen(UIManager.ViewScene.DeckList), 600));
			Assert.True(uiManager.IsCurrentScene(UIManager.ViewScene.DeckList));
		}
	}
}
