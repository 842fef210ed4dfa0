/*
 * Groups card IDs under keyword categories from parsed table rows, keeping categories in
 * first-seen order; in each row the first column is the ID and the second is the category.
 */
using System.Collections;
using System.Collections.Generic;

public class CardFilterKeyWordMaster
{
    Dictionary<string, List<string>> _allData = new Dictionary<string, List<string>>();

    public CardFilterKeyWordMaster()
    {
        CategoryList = new List<string>();
    }

    public List<string> CategoryList { get; private set; }

    public void Add(ArrayList line)
    {
        string[] stringLine = (string[])line.ToArray(typeof(string));

        string id = stringLine[0];
        string category = stringLine[1];

        if (!CategoryList.Contains(category))
        {
            CategoryList.Add(category);
            _allData[category] = new List<string>();
        }

        _allData[category].Add(id);
    }

    public List<string> GetCategory( string category )
    {
        // Throws KeyNotFoundException for any category that Add has never seen.
        return _allData[category];
    }
}
