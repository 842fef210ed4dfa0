public class DoMatchingData : HeaderData
{
	public DoMatchingDetail data;
}

public class DoMatchingDetail
{
	public int matchingState;
	public int timeoutPeriod;
	public int retryPeriod;
	public string battleId;
	public string nodeServerUrl;
	public int finishLoadTask_MatchingState;

    public bool isEnableWinnerReward{ get; private set;}

    public int winnerRewardGrade{ get; private set;}

    public string winnerRewardMessage{ get; private set;}

    /// <summary>
    /// Sets the flag together with grade and message.
    /// </summary>
    public void SetWinnerRewardInfo( int grade, string message )
    {
        isEnableWinnerReward = true;

        winnerRewardMessage = message;

        winnerRewardGrade = grade;
    }

    /// <summary>
    /// Only the flag is reset; grade and message keep their last values, so read
    /// isEnableWinnerReward first.
    /// </summary>
    public void ClearWinnerRewardInfo()
    {
        isEnableWinnerReward = false;
    }
}
