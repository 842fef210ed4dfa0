/*
 * Turns one LitJson object into a record of a player met in a match, with the friend relationship
 * held as an int code matched against the FRIEND_STATUS constants.
 */
using System;
using LitJson;

/// <summary>
/// 一緒に遊んだ履歴のデータクラス
/// </summary>
public class PlayedTogetherHistory : HeaderData
{
    public const int FRIEND_STATUS_NO_ACTION = 0;
    public const int FRIEND_STATUS_IS_FRIEND = 1;
    public const int FRIEND_STATUS_IS_SEND = 2;
    public const int FRIEND_STATUS_IS_RECEIVED = 3;
   
    public int viewerId;
    public string name;
    public string countryCode;
    public int rank;
    public long emblemId;
    public int degreeId;
    public DateTime lastPlayTime;
    /// <summary>
    /// Copied straight from friend_status with no check against the four constants, so other server
    /// values pass through.
    /// </summary>
    public int friendStatus;
    public int playedMode;
    public DateTime playedTime;
    public int applyId;
    public PlayedTogetherHistory(JsonData data)
    {
        viewerId = data["viewer_id"].ToInt();
        name = data["name"].ToString();
        countryCode = data["country_code"].ToString();
        rank = data["rank"].ToInt();
        emblemId = data["emblem_id"].ToLong();
        degreeId = data["degree_id"].ToInt();
        // DateTime.Parse throws FormatException on an unparsable string, which aborts the whole
        // construction.
        lastPlayTime =  DateTime.Parse(data["last_play_time"].ToString());
        friendStatus =  data["friend_status"].ToInt();
        playedMode =  data["played_mode"].ToInt();
        playedTime =  DateTime.Parse(data["played_time"].ToString());
        applyId = data["friend_apply_id"].ToInt();
    }
}
