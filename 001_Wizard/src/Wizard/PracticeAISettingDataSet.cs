/*
 * Keeps the practice AI settings in a list keyed by the class and difficulty pair. Rows are added
 * one at a time and looked up by linear search.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// データテーブルと、インデックスを管理
    /// </summary>
    public class PracticeAISettingDataSet
    {
        // --------------------
        // Property
        // --------------------
        private List<PracticeAISettingData> _dataTable;

        // --------------------
        // Public Function
        // --------------------
        public PracticeAISettingDataSet()
        {
            _dataTable = new List<PracticeAISettingData>();
        }

        public void AddData(PracticeAISettingData data)
        {
            // Only the first row for a given class and difficulty pair is kept. Later rows with
            // the same pair are dropped without notice.
            if (!_dataTable.Any(d => d.ClassId == data.ClassId && d.Difficulty == data.Difficulty)) _dataTable.Add(data);
        }

        public PracticeAISettingData GetSettingData(int classId, int difficulty)
        {
            // First throws InvalidOperationException when no row matches the pair.
            return _dataTable.First(d => d.ClassId == classId && d.Difficulty == difficulty);
        }
        public List<PracticeAISettingData> GetSettingDataTable()
        {
            // Returns the live list, not a copy, so callers can change the stored table.
            return _dataTable;
        }
    }
}
