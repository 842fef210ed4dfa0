/*
 * Keeps the story AI settings in a list with at most one row per enemy AI id, searched linearly on
 * lookup.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// データテーブルと、インデックスを管理
    /// </summary>
    public class StoryAISettingDataSet
    {
        // --------------------
        // Property
        // --------------------
        private List<StoryAISettingData> _dataTable;

        // --------------------
        // Public Function
        // --------------------
        public StoryAISettingDataSet()
        {
            _dataTable = new List<StoryAISettingData>();
        }

        public void AddData(StoryAISettingData data)
        {
            // A duplicate enemy AI id keeps the first row and ignores the new one.
            if (!_dataTable.Any(d => d.EnemyAiId == data.EnemyAiId)) _dataTable.Add(data);
        }

        public StoryAISettingData GetSettingData(int enemyAiId)
        {
            // Throws InvalidOperationException when the id is absent.
            return _dataTable.First(d => d.EnemyAiId == enemyAiId);
        }
        public List<StoryAISettingData> GetSettingDataTable()
        {
            // Returns the live list, not a copy.
            return _dataTable;
        }
    }
}
