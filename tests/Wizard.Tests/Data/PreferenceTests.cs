/*
 * Checks that PlayerPrefsWrapper stores each setting in PlayerPrefs according to its key's kind,
 * and that keys never set give their defaults. The constructor resets the engine loop and clears
 * all PlayerPrefs, so no earlier values remain.
 */
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Data
{
	[Collection("Engine")]
	public class PreferenceTests
	{
		public PreferenceTests()
		{
			EngineLoop.Reset();
			PlayerPrefs.DeleteAll();
		}

		[Fact]
		public void SettingsAreKeptUnderTheirKeysByKindAndUnsetOnesGiveTheirDefaults()
		{
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BGM_VOLUME, 0.3f);
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID, 7);
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_CARD_LIST, "[1,2]");
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN, true);
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, false);

			Assert.Equal(0.3f, PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BGM_VOLUME));
			Assert.Equal(7, PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID));
			Assert.Equal("[1,2]", PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_CARD_LIST));
			Assert.True(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN));
			Assert.False(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT));
			// The bool is stored as an int under the key's name, 0 for false; the default of -1
			// would show that nothing was written.
			Assert.Equal(0, PlayerPrefs.GetInt("SHOW_BATTLE_EFFECT", -1));
			// FIRST_TIPS and CONFIRM_TURN_END are never set, so these values are their defaults.
			Assert.Equal("0", PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FIRST_TIPS));
			Assert.True(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_TURN_END));
		}
	}
}
