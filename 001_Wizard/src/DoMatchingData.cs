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

    /// <summary>
    /// matchingState values read besides Matching.DoMatchingResult: the colosseum marks a match
    /// against a rank-match opponent with the code after RC_BATTLE_MATCHING_IN_BATTLE_PHASE.
    /// </summary>
    public static class BATTLE_STATE
    {
        public const int IN_RANKMATCH = 3010;
    }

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
