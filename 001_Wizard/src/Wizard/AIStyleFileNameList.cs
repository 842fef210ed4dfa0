/*
 * Turns parsed CSV rows into a style-id-to-file-name table, reading the id from column 0 and the
 * file name from column 1 of each row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
public class AIStyleFileNameList
{
	private const int STYLE_ID_INDEX = 0;
    private const int FILE_NAME_INDEX = 1;

    private readonly Dictionary<int, string> _dataTable = new Dictionary<int, string>();

    public AIStyleFileNameList (ArrayList csvData)
    {
        foreach (ArrayList record in csvData)
        {
            // ToArray(typeof(string)) throws if any element of the row is not a string.
            string[] columns = (string[]) record.ToArray (typeof (string));

            int styleId = int.Parse (columns[STYLE_ID_INDEX]);
            string fileName = columns[FILE_NAME_INDEX];
            
            _dataTable.Add (styleId, fileName);
        }
    }

	public string GetFileName (int id)
    {
		// Missing ids return string.Empty rather than throwing KeyNotFoundException.
		if (_dataTable.ContainsKey (id))
		{
        	return _dataTable[id];
		}
		
		return string.Empty;
    }

    public List<string> GetFileNameList ()
    {
        // Builds a new list on each call, so changing it does not touch the table.
        return _dataTable.Values.ToList<string> ();
    }
	}
}
