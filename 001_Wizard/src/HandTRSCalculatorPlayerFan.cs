/*
 * Lays out the player's hand as a fan: cards spread by the eased value t2, lift toward the middle
 * by t3 and tilt more as the hand grows, with a fixed tilt formula shared by both states.
 */
using UnityEngine;
using Wizard.Battle.View;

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

	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate = 0f, t2 = 0f, t3 = 0f;
		CalcParam(handMax, handIndex, ref rate, ref t2, ref t3);
		float width = CalHandAllWidth(handMax);
		// 扇形: 枚数が多いほど傾ける。左端が左に、右端が右に倒れる
		float tilt = (0.5f - rate) * handMax * 3f;
		if (state == HandControl.HandState.Focus)
		{
			retPos = _handPos + new Vector3((t2 - 0.5f) * width * (1f + ZOOM_POS_X_COEFFICIENT * handMax) + ZOOM_POS_X_ADD, t3 * ZOOM_POS_Y_COEFFICIENT + ZOOM_POS_Y_ADD, ZOOM_POS_Z);
			// When focused, the x rotation follows the battle camera if one was given, and the
			// fixed card rotation otherwise.
			retRot = new Vector3(_battleCamera != null ? _battleCamera.BattleCameraRot.x : CARD_ROT.x, ZOOM_ROT_Y, tilt);
			retScale = ZOOM_SCALE;
		}
		else
		{
			// Hidden cards keep the arc at 0.7 scale: y = t3*40*0.7 + 40, so a centre card with t3
			// of 1 sits at 68.
			retPos = _handPos + new Vector3((t2 - 0.5f) * width * HIDE_SCALE.x, t3 * ZOOM_POS_Y_COEFFICIENT * HIDE_SCALE.y + HIDE_POS_Y, HIDE_POS_Z);
			retRot = new Vector3(CARD_ROT.x, CARD_ROT.y, tilt);
			retScale = HIDE_SCALE;
		}
	}
}
