namespace Wizard.Scripts.Network.Protobuf.Gateway
{
	/// <summary>
	/// An item the player holds, as the gateway's messages name it. ReadMail only names the type.
	/// </summary>
	public class UserItem
	{
	}
}
