/*
 * Response wrapper for friend data; Initialize replaces data with a detail whose counts are zero
 * and whose list is empty.
 */
using LitJson;
using System.Collections.Generic;

public class FriendInfo : HeaderData
{
    public FriendInfoDetail data;

    public void Initialize()
    {
        data = new FriendInfoDetail();
    }
}

public class FriendInfoDetail
{
    public int friendCount = 0;
    public int friendMaxCount = 0;
    public List<UserFriend> friendList = new List<UserFriend>();
}
