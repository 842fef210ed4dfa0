using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// Fan layout for the player's hand. It keeps the battle camera it was given.
/// </summary>
public class HandTRSCalculatorPlayerFan : HandTRSCalculatorBasePlayer
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.04f;
	private const float ZOOM_POS_X_ADD = 130f;
	private const float ZOOM_POS_Y_COEFFICIENT = 40f;
	private const float ZOOM_POS_Y_ADD = 40f;
	private const float ZOOM_ROT_Y = -5f;
	
	private readonly BattleCamera _battleCamera;
	
	public HandTRSCalculatorPlayerFan(Vector3 handPos, BattleCamera battleCamera) : base(handPos)
	{
		_battleCamera = battleCamera;
	}
}
