/*
 * Spawns the summon-circle effect at the card's current position, plays the falling sound, and
 * tweens the circle along a curved path to the card's in-play slot over 0.4 s. The 0.4 s wait
 * queued after it matches the length of that flight.
 */
namespace Wizard.Battle.View.Vfx
{
    public class SummonCardTransformToOrbVfx : SequentialVfxPlayer
    {
        public SummonCardTransformToOrbVfx(BattleCardBase pickCard)
        {
            this.Register(InstantVfx.Create(() =>
            {
                pickCard.BattleCardView.GameObject.transform.localScale = UnityEngine.Vector3.one;
                UnityEngine.Vector3 firstPos = pickCard.BattleCardView.Transform.position;
                UnityEngine.GameObject summon_circle = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_3, firstPos, null).GetGameObjIns();
                UnityEngine.Vector3[] movePath = OrbMovePath(firstPos, pickCard, summon_circle);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_FALL);
                iTween.MoveTo(summon_circle, 
                    iTween.Hash("path", movePath,
                                "time", 0.4f,
                                "easetype", iTween.EaseType.easeInQuad));
                
            }));
            this.Register(WaitVfx.Create(0.4f));
        }

        /// <summary>
        /// The path comes from GetBezierQuad over three points: the circle's position, a middle
        /// point one unit from firstPos in a random direction on the x/y plane, and the slot
        /// position. The last argument is 10.
        /// </summary>
        private UnityEngine.Vector3[] OrbMovePath(UnityEngine.Vector3 firstPos, BattleCardBase pickCard, UnityEngine.GameObject orb)
        {
            UnityEngine.Vector3 lastPos = pickCard.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(pickCard.BattleCardView, true);
            float random = UnityEngine.Random.value * 360f;
            // The random angle is in degrees and is converted with /180*PI; an angle of 90 gives
            // cos 0 and sin 1, so the middle point is firstPos + (0, 1, 0).
            UnityEngine.Vector3 middlePos = firstPos + new UnityEngine.Vector3(UnityEngine.Mathf.Cos(random / 180f * UnityEngine.Mathf.PI),
                                                                        UnityEngine.Mathf.Sin(random / 180f * UnityEngine.Mathf.PI), 0);
            return MotionUtils.GetBezierQuad(orb.transform.position, middlePos, lastPos, 10);
        }
    }
}
