using System.Globalization;
using Cute;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Boot
{
	[Collection("Engine")]
	public class BootTests
	{
		[Fact]
		public void TheStartRegistersEveryManagerAndReachesTheGameTitle()
		{
			CultureInfo culture = CultureInfo.DefaultThreadCurrentCulture;
			Forget();
			try
			{
				WizardBoot.Program.Start();

				Assert.True(EngineLoop.RunUntil(() => ToolboxGame.UIManager != null && ToolboxGame.UIManager.GetCurrentScene() == UIManager.ViewScene.Splash, 120));
				Assert.Equal("GameTitle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				Assert.True(Toolbox.isFrameWorkLoaded());
				Assert.NotNull(Toolbox.MovieManager);
				Assert.NotNull(Toolbox.DebugManager);
				Assert.Equal(SceneType.GameTitle, Toolbox.SceneManager.ActiveSceneType);
				Assert.Equal("ja-JP", CultureInfo.DefaultThreadCurrentCulture.Name);

				// A web view asks the video hosting (a scene object) first, then opens.
				ToolboxGame.UIManager.OpenWebView(UIManager.WebViewType.HELP);
				Assert.NotNull(ToolboxGame.UIManager.NowOpenDialog);
			}
			finally
			{
				WizardBoot.Program.Stop();
				Forget();
				CultureInfo.DefaultThreadCurrentCulture = culture;
				CultureInfo.DefaultThreadCurrentUICulture = culture;
			}
		}

		// No object of the engine's and no registration left from before.
		static void Forget()
		{
			EngineLoop.Reset();
			Toolbox.Clear();
			Toolbox.MovieManager = null;
			Toolbox.DebugManager = null;
			ToolboxGame.UIManager = null;
			ToolboxGame.SetUp = null;
		}
	}
}
