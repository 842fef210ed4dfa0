/// <summary>
/// Response wrapper whose data is a MatchFinishBase subtype that adds no members.
/// </summary>
public class FreeMatchFinish : HeaderData
{
	public FreeMatchFinishDetail data;
}

public class FreeMatchFinishDetail : MatchFinishBase
{
}
