/*
 * Holds friend-request send counts, both remaining and maximum, plus a list of FriendApply entries
 * that starts empty.
 */
using System.Collections.Generic;

public class SendFriendApplyInfoDetail
{
	public int remainingApplyCount;	// 残りの送信回数
	public int sendApplyMaxCount;	// フレンド申請最大送信回数

	public List<FriendApply> applyList = new List<FriendApply>();
};
