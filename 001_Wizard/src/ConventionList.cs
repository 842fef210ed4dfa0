/*
 * Parses a JSON array into a list of ConventionInfo, one per element and in array order; each
 * Parse call replaces List with a new list.
 */
using System.Collections.Generic;
using LitJson;

public class ConventionList
{
    public List<ConventionInfo> List { get; private set; }

    /// <summary>
    /// リストをパースする
    /// </summary>
    /// <param name="data"></param>
    public void Parse(JsonData data)
    {
        List = new List<ConventionInfo>();

        for( int index = 0; index < data.Count; index++ )
        {
            List.Add( new ConventionInfo( data[index] ) );
        }
    }
}
