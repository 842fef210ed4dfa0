/*
 * Shared setup for the opponent's hand layouts, which number cards from the right by reversing the
 * player's index rate. Cards count as open only in admin watch mode, where the OPEN_ values
 * replace the hidden y offsets and rotation.
 */
using UnityEngine;
using Wizard.Battle.View;


public abstract class HandTRSCalculatorBaseEnemy : HandTRSCalculatorBase
{
    // 敵用クラスチェイン
    // 以下、ステータスパネルに合わせて調整した定数群
    protected const float HIDE_POS_Y = -7.5f;
    protected const float HIDE_POS_Z = 0f;
	protected float OPEN_ROT_Y = -3f;
	protected float OPEN_NORMAL_POS_Y = -47.5f;
	protected float OPEN_ZOOM_POS_OFFSET_Y = -130f;
	protected static readonly Vector3 HIDE_SCALE = new Vector3(0.7f, 0.7f, 0.7f);
    protected static readonly Vector3 ZOOM_SCALE = new Vector3(1.1f, 1.1f, 1.1f);
    protected static readonly Vector3 CARD_ROT = new Vector3(0, 183f, 0);

    
    public HandTRSCalculatorBaseEnemy(Vector3 handPos) : base(handPos) { }
    
    protected float CalcHandIndexRate(int handMax, int handIndex)
    {
        // Index 0 gets rate 1: with 5 cards, index 1 gives 1 - 1/4 = 0.75, while a single card
        // gives 0.
        if (handMax> 1) return 1f - ((float)handIndex / (float)(handMax - 1));     // 右から何番目か
        return 0;
    }
    
    protected void CalcParam(int handMax, int handIndex, ref float retRateRtoL, ref float retT2, ref float retT3)
    {
        retRateRtoL = CalcHandIndexRate(handMax, handIndex);
        if (retRateRtoL < 0.5f)
        {
            retT2 = MotionUtils.GetEase(retRateRtoL * 2, MotionUtils.EaseType.easeOutQuad) * 0.5f;
        }
        else
        {
            retT2 = MotionUtils.GetEase(retRateRtoL * 2 - 1, MotionUtils.EaseType.easeInQuad) * 0.5f + 0.5f;
        }
        // t3 is 0 where t2 is 0.5 and grows toward both ends of the hand.
        retT3 = Mathf.Abs(retT2 - 0.5f) * 2;
    }
    
    protected bool IsOpenCard() {
    	if(GameMgr.GetIns().IsAdminWatch) {
    		return true;
    	}
    	return false;
    }
}
