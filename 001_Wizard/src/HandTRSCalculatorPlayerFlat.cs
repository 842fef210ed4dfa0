using UnityEngine;
using Wizard.Battle.View;

public class HandTRSCalculatorPlayerFlat : HandTRSCalculatorBasePlayer
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.05f;
	private const float ZOOM_POS_X_ADD = 65f;
	/// <summary>
	/// Zoomed card height. Watch mode uses the lower value of 64.
	/// </summary>
	private const float ZOOM_POS_Y       = 115f;
	private const float ZOOM_POS_Y_WATCH = 64f;
	
	public HandTRSCalculatorPlayerFlat(Vector3 handPos) : base(handPos) { }
}
