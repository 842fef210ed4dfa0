/*
 * Wraps incoming friend applications. Initizalize gives data a fresh detail whose apply list
 * starts empty rather than null.
 */
using System.Collections.Generic;

public class ReceiveFriendApplyInfo : HeaderData
{
    public ReceiveFriendApplyInfoDetail data;
    public void Initizalize()
    { 
      data = new ReceiveFriendApplyInfoDetail();
    }
}

public class ReceiveFriendApplyInfoDetail
{
    public int approveApplyCount;
    public List<FriendApply> applyList = new List<FriendApply>();
}
