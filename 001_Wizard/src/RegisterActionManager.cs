/// <summary>
/// The network battle's register of the actions received from the battle server. The battle
/// manager makes it, and the receivers and card events of the network, watch and replay battles
/// are handed it; none of them calls on it.
/// </summary>
public class RegisterActionManager
{
}
