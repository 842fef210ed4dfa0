/*
 * Turns parsed CSV rows into an emote-id-to-file-name table, reading the id from column 0 and the
 * file name from column 1 of each row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
public class AIEmoteFileNameList
{
	private const int EMOTE_ID_INDEX = 0;
    private const int FILE_NAME_INDEX = 1;

    private readonly Dictionary<int, string> _dataTable = new Dictionary<int, string>();

    public AIEmoteFileNameList (ArrayList csvData)
    {
        foreach (ArrayList record in csvData)
        {
            string[] columns = (string[]) record.ToArray (typeof (string));

            int emoteId = int.Parse (columns[EMOTE_ID_INDEX]);
            string fileName = columns[FILE_NAME_INDEX];
            
            // A repeated emote id makes Add throw ArgumentException, which aborts construction.
            _dataTable.Add (emoteId, fileName);
        }
    }

	public string GetFileName (int emoteId)
    {
		// Unknown ids return string.Empty instead of throwing, unlike a bare indexer lookup.
		if (_dataTable.ContainsKey (emoteId))
		{
        	return _dataTable[emoteId];
		}
		
		return string.Empty;
    }

    public List<string> GetFileNameList ()
    {
        return _dataTable.Values.ToList<string> ();
    }
	}
}
