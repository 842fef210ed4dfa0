using System;

namespace Wizard
{
	/// <summary>
	/// The zones whose cards a virtual clone of the sides (BattlePlayerPair.VirtualClone) copies
	/// for itself instead of sharing them with the sides it was cloned from.
	/// </summary>
	[Flags]
	public enum CloneActualFlags
	{
		InPlayCards = 1 << 0,
		All = ~0,
	}
}
