using UnityEngine;
using Wizard.Battle.View;

public class HandTRSCalculatorEnemyFlat : HandTRSCalculatorBaseEnemy
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.05f;
	/// <summary>
	/// Signs are the reverse of the player's flat layout, which uses +65 for x and 115 for y.
	/// </summary>
	private const float ZOOM_POS_X_ADD = -80f;
	private const float ZOOM_POS_Y       = -130f;
	private const float ZOOM_POS_Z = -35f;
	
	public HandTRSCalculatorEnemyFlat(Vector3 handPos) : base(handPos) { }
}
