/*
 * Loads a named asset from Resources as a TextAsset, instantiates it, and deserializes its text
 * with MiniJSON, casting the result to IList.
 */
using System.Collections;
using UnityEngine;
using MiniJSON;

public class JsonMgr
{
    /// <summary>
    /// JSONからIListで取得
    /// </summary>
    /// <param name="JSONName">読み取りファイル名</param>
    /// <returns>Json デシリアライズIList</returns>
    public static IList GetJSON(string JSONName)
    {
        var jsonfile = Object.Instantiate(Resources.Load(JSONName)) as TextAsset;

        var jsontext = jsonfile.text;

        return (IList)Json.Deserialize(jsontext);
    }
}
