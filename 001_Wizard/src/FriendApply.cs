/*
 * Builds a pending friend application from one LitJson object, reading each field by its
 * snake_case key in the constructor. Times are parsed with DateTime.Parse, and mission_type is the
 * only key checked before it is read.
 */
using System;
using LitJson;
using UnityEngine;

public class FriendApply : HeaderData
{
    public uint id;
    public int viewerId;
    public string name;
    public string countryCode;
    public int rank;
    public long emblemId;
    public int degreeId;
    public DateTime lastPlayTime;
    public DateTime applyedTime;
    public int MissionType { get; private set; }

    public FriendApply(JsonData data)
    {
        // The long is cast to uint unchecked, so -1 would become 4294967295.
        id = (uint)data["id"].ToLong();
        viewerId = data["viewer_id"].ToInt();
        name = (string)data["name"];
        countryCode = (string)data["country_code"];
        rank = data["rank"].ToInt();
        emblemId = data["emblem_id"].ToLong();
        degreeId = data["degree_id"].ToInt();
        lastPlayTime = DateTime.Parse(data["last_play_time"].ToString());
        applyedTime = DateTime.Parse(data["create_time"].ToString());
        // When the key is absent, MissionType keeps its default of 0.
        if (data.Keys.Contains("mission_type")) { MissionType = data["mission_type"].ToInt();}
    }
}
