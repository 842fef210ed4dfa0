/*
 * Base for the hand layout calculators; each subclass turns a card's index and the hand size into
 * position, rotation and scale around the hand anchor given to the constructor.
 */
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;

public abstract class HandTRSCalculatorBase
{
    // クラスチェイン
    protected const float HAND_ALL_WIDTH = 700f;			// 手札の端から端までの距離
    protected const float CARD_WIDTH = 200f;				// 手札のカードの横幅
    
    protected readonly Vector3	_handPos		 = Vector3.zero;			// 手札の座標
    
    
    public HandTRSCalculatorBase(Vector3 handPos)
    {
        _handPos           = handPos;
    }
    
    public abstract void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale);
    
    //--表示枚数をCARD_WIDTH枚で割るとHAND_ALL_WIDTHを超えてしまう場合にはHAND_ALL_WIDTHで割る
	protected float CalHandAllWidth(int handMax)
	{
		// Spread is 200 per gap, capped at 700: 3 cards give 400, 5 give 700, and 1 card gives 0.
		return Mathf.Min(CARD_WIDTH * (handMax - 1), HAND_ALL_WIDTH);
	}
}
