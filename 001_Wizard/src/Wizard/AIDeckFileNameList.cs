/*
 * Turns parsed CSV rows into a deck-id-to-file-name table, then answers lookups by id or returns
 * every stored name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
public class AIDeckFileNameList
{
	private const int DECK_ID_INDEX = 0;
    private const int FILE_NAME_INDEX = 1;

    private readonly Dictionary<int, string> _dataTable = new Dictionary<int, string>();

    public AIDeckFileNameList (ArrayList csvData)
    {
        foreach (ArrayList record in csvData)
        {
            string[] columns = (string[]) record.ToArray (typeof (string));

            int deckId = int.Parse (columns[DECK_ID_INDEX]);
            string fileName = columns[FILE_NAME_INDEX];
            
            // Add throws ArgumentException if two rows share a deck id, and int.Parse above throws
            // on a non-numeric first column.
            _dataTable.Add (deckId, fileName);
        }
    }

	public string GetFileName (int id)
    {
        // An id that no row supplied throws KeyNotFoundException instead of returning a default.
        return _dataTable[id];
    }

    public List<string> GetFileNameList ()
    {
        return _dataTable.Values.ToList<string> ();
    }
	}
}
