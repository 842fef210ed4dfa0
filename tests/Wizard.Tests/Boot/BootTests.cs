/*
 * Starts the program on a cleared engine and checks what it reaches: the title's splash view with
 * its managers registered and the Japanese culture, or, with a saved language, that setting kept
 * along with a file already in the save folder. Each test clears the engine's statics before the
 * start and again in its finally block. It also puts back the culture or language it changed, for
 * the other tests of the Engine collection.
 */
using System.Globalization;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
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
			// The start sets the culture to ja-JP, so the culture in force before it is kept here
			// to be put back.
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

		[Fact]
		public void AStartInTheSavedLanguageKeepsTheDownloadedAssets()
		{
			string folder = Application.persistentDataPath + "/";
			Directory.CreateDirectory(folder);
			File.WriteAllText(folder + "downloaded", "asset");
			// A file in the save folder and a hash list naming it; the start must leave the file
			// in place.
			File.WriteAllText(folder + "asset_hash", "downloaded,hash");
			Forget();
			ObscuredPrefs.SetString("LANG_SETTING", "Eng");
			try
			{
				WizardBoot.Program.Start();

				Assert.True(EngineLoop.RunUntil(() => ToolboxGame.UIManager != null && ToolboxGame.UIManager.GetCurrentScene() == UIManager.ViewScene.Splash, 120));
				Assert.Equal("Eng", ObscuredPrefs.GetString("LANG_SETTING", string.Empty));
				Assert.True(File.Exists(folder + "downloaded"));
			}
			finally
			{
				WizardBoot.Program.Stop();
				// The language keys are removed and both languages are set back to Jpn, so later
				// tests do not start in English.
				ObscuredPrefs.DeleteKey("LANG_SETTING");
				ObscuredPrefs.DeleteKey("LANG_SOUND_SETTING");
				Forget();
				CustomPreference.SetTextLanguage("Jpn");
				CustomPreference.SetSoundLanguage("Jpn");
				File.Delete(folder + "downloaded");
				File.Delete(folder + "asset_hash");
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
