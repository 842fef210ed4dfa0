using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// Fan layout for the opponent's hand. The zoomed card sits at z -35, against -30 on the player
/// side.
/// </summary>
public class HandTRSCalculatorEnemyFan : HandTRSCalculatorBaseEnemy
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.04f;
	private const float ZOOM_POS_X_ADD = 130f;
	private const float ZOOM_POS_Y_COEFFICIENT = 40f;
	private const float ZOOM_POS_Y_ADD = -20f;
	private const float ZOOM_POS_Z = -35f;
	
	public HandTRSCalculatorEnemyFan(Vector3 handPos) : base(handPos) { }
}
