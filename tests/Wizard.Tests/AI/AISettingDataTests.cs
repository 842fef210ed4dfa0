using Wizard;
using Xunit;

namespace Wizard.Tests.AI
{
    public class AISettingDataTests
    {
        [Fact]
        public void StoryAiSettingRowIsReadColumnByColumn()
        {
            var setting = new StoryAISettingData(new[] { "12", " 3 ", "4", "", "2", "1" });

            Assert.Equal(12, setting.EnemyAiId);
            Assert.Equal(3, setting.DeckId);
            Assert.Equal(4, setting.StyleId);
            Assert.Equal(0, setting.EmoteId);
            Assert.Equal(2, setting.LogicLevel);
            Assert.True(setting.UseInnerEmote);
        }

        [Fact]
        public void UnreadableColumnsCountAsZero()
        {
            var setting = new PracticeAISettingData(new[] { "x", "2.0", "-1", "7", "0", "1", "20" });

            Assert.Equal(0, setting.ClassId);
            Assert.Equal(2, setting.Difficulty);
            Assert.Equal(-1, setting.DeckId);
            Assert.Equal(20, setting.MaxLife);
        }
    }
}
