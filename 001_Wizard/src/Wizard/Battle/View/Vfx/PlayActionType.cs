namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The kind of a received action whose playing is echoed back to the battle server, numbered
	/// like the actions it answers (NetworkBattleSender.SLIDE_OBJECT_TYPE).
	/// </summary>
	public enum PlayActionType
	{
		Play,
		Attack,
		Evolve,
	}
}
