using System.Collections.Generic;
using System.Reflection;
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
			EngineLoop.Step();
			dialog.SetTitleLabel("Title");
			dialog.SetText("Text");
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			var pushed = new List<int>();
			bool isClosed = false;
			dialog.onPushButton1 = () => pushed.Add(1);
			dialog.onPushButton2 = () => pushed.Add(2);
			dialog.OnClose = () => isClosed = true;
			EngineLoop.Run(2);

			UICamera.Notify(dialog.button1.gameObject, "OnClick", null);
			EngineLoop.Step();

			Assert.Equal(new[] { 1 }, pushed);
			Assert.True(isClosed);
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

		[Fact]
		public void TheVideoHUDMadeAgainKeepsTheFaceWindowWhereTheUserLeftIt()
		{
			EngineLoop.Reset();
			SystemText texts = Wizard.Data.SystemText;
			try
			{
				// The scene's UI root, where the screens are made, and the managers that the HUD asks (of the
				// game managers, the input that the face window turns off while it is adjusted).
				Toolbox.ResourcesManager = new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
				var scene = new GameObject("UIManager");
				var uiRoot = new GameObject("UIRoot", typeof(UIRoot));
				uiRoot.transform.SetParent(scene.transform, false);
				new GameObject("CameraUI").transform.SetParent(uiRoot.transform, false);
				var uiManager = scene.AddComponent<UIManager>();
				new GameObject("VideoHostingManager").AddComponent<VideoHostingManager>();
				Wizard.Data.SystemText = new SystemText();
				GameMgr.CreateIns();
				typeof(GameMgr).GetField("_inputMgr", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameMgr.GetIns(), new InputMgr());
				// The HUD's prefab does not ship: blank, out of the scene, with its face window's parts blank.
				var store = new GameObject("Prefabs");
				store.SetActive(false);
				var hud = new GameObject("VideoHostingHUD");
				hud.transform.SetParent(store.transform, false);
				Fill(hud.AddComponent<VideoHostingHUD>());
				typeof(UIManager).GetField("VideoHostingHUDPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(uiManager, hud);
				uiManager.CreateVideoHostingHUD(VideoHostingHUD.HUDMode.Publishing);
				EngineLoop.Step();

				// The user's drag of the window and of its corner, as the manager keeps them.
				VideoHostingManager.instance.SetFaceCameraWindowX(300);
				VideoHostingManager.instance.SetFaceCameraWindowWidth(150);
				uiManager.DestroyVideoHostingHUD();
				uiManager.CreateVideoHostingHUD(VideoHostingHUD.HUDMode.Publishing);
				EngineLoop.Step();

				Assert.Equal(300, VideoHostingManager.instance.GetFaceCameraWindowX());
				Assert.Equal(150, VideoHostingManager.instance.GetFaceCameraWindowWidth());
			}
			finally
			{
				Wizard.Data.SystemText = texts;
				GameMgr.Destroy();
				EngineLoop.Reset();
			}
		}

		// Gives each serialized part of the component a blank object below it: the object, its transform
		// (with a touch listener) or a component on it; the face window's parts are filled alike.
		static void Fill(Component component)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (!field.IsDefined(typeof(SerializeField)))
				{
					continue;
				}
				var part = new GameObject(field.Name);
				part.transform.SetParent(component.transform, false);
				if (field.FieldType == typeof(GameObject))
				{
					field.SetValue(component, part);
				}
				else if (field.FieldType == typeof(Transform))
				{
					part.AddComponent<UIEventListener>();
					field.SetValue(component, part.transform);
				}
				else
				{
					Component blank = part.AddComponent(field.FieldType);
					if (field.FieldType == typeof(VideoHostingHUDFaceCamera))
					{
						Fill(blank);
					}
					field.SetValue(component, blank);
				}
			}
		}
	}
}
