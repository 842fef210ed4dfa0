/// <summary>
/// Wraps a friend-application send result. Initizalize replaces data with a new detail.
/// </summary>
public class SendFriendApplyInfo : HeaderData
{
    public SendFriendApplyInfoDetail data;
    public void Initizalize()
    { 
      data = new SendFriendApplyInfoDetail();
    }
}
