/*
 * Shared setup for the player's hand layouts, with separate constants for normal and watch modes.
 * Cards are numbered from the left, and CalcParam turns the index into an eased spread value t2
 * and a centre weight t3.
 */
using UnityEngine;
using Wizard.Battle.View;

public abstract class HandTRSCalculatorBasePlayer : HandTRSCalculatorBase
{
    protected const float HIDE_POS_Z = 0f;
    protected const float HIDE_POS_Y = 40f;
    protected const float HIDE_POS_Y_WATCH = 23f;
    protected const float ZOOM_POS_Z = -30f;
    protected static readonly Vector3 CARD_ROT = new Vector3(0, -5, 0);
    protected static readonly Vector3 HIDE_SCALE = new Vector3(0.7f, 0.7f, 0.7f);
    protected static readonly Vector3 ZOOM_SCALE = new Vector3(1.2f, 1.2f, 1.2f);
    protected static readonly Vector3 ZOOM_SCALE_WATCH = new Vector3(1.1f, 1.1f, 1.1f);
    
    public HandTRSCalculatorBasePlayer(Vector3 handPos) : base(handPos) { }
    
    protected float CalcHandIndexRate(int handMax, int handIndex)
    {
        // With 5 cards, index 1 gives 1/4 = 0.25; a single card gives 0.
        if (handMax> 1) return ((float)handIndex / (float)(handMax - 1));     // 左から何番目か
        return 0;
    }
    
    protected void CalcParam(int handMax, int handIndex, ref float retRateLtoR, ref float retT2, ref float retT3)
    {
        retRateLtoR = CalcHandIndexRate(handMax, handIndex);
        if (retRateLtoR < 0.5f)
        {
            retT2 = MotionUtils.GetEase(retRateLtoR * 2, MotionUtils.EaseType.easeOutQuad) * 0.5f;
        }
        else
        {
            retT2 = MotionUtils.GetEase(retRateLtoR * 2 - 1, MotionUtils.EaseType.easeOutQuad) * 0.5f + 0.5f;
        }
        // The reverse of the enemy weight: 1 where t2 is 0.5 and falling toward the ends, so
        // middle cards sit highest.
        retT3 = 1.0f - Mathf.Abs(retT2 - 0.5f) * 2;
    }
}
