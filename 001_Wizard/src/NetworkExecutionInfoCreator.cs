/// <summary>
/// How a skill runs in a network battle: whether its result comes from the server instead of
/// this client (unapproved), whether it shows the whole hand, whether its burial rite condition is
/// checked here.
/// </summary>
public class NetworkExecutionInfoCreator
{
	public bool IsUnapproved { get; private set; }
	public bool IsHandAllSelect { get; private set; }
	public bool IsNotCheckBurialRiteCondition { get; private set; }

	public void SetUnapproved()
	{
		IsUnapproved = true;
	}

	public void SetHandAllSelect()
	{
		IsHandAllSelect = true;
	}

	public void SetNotCheckBuriaRiteCondition()
	{
		IsNotCheckBurialRiteCondition = true;
	}
}
