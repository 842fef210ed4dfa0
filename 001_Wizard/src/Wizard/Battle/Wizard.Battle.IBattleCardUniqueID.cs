/*
 * Identifies a battle card by whether it is the player's and an index.
 */
using System;

namespace Wizard.Battle
{
	public interface IBattleCardUniqueID
	{
		bool IsPlayer
		{
			get;
		}

		int Index
		{
			get;
		}
	}
}
