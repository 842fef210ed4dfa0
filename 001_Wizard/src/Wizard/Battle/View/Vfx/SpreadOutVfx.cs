/*
 * Lays drawn cards out in a fan and plays the draw effect on each. Fan positions and rotations are
 * computed once, when the sequence is built. The sequence then activates the cards and, if there
 * is more than one, tweens them into place. Finally it plays the draw sound together with one
 * spawn effect per card, whose alpha shrinks as the draw count grows. During recovery only the
 * activation step is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.Extension;

namespace Wizard.Battle.View.Vfx
{
    public class SpreadOutVfx : SequentialVfxPlayer
    {
        protected const float Z_SPAWN_OFFSET = 5f;
        protected const float CARD_SORT_TIME = 0.2f;
        protected const float CARD_WAIT_SORT_TIME = 0.15f;
        protected const float BW_MAX = 700f;
        protected const float C_BASE_X = 200f;
        protected const float TOKEN_SPAWN_TIME = 0.2f;
        protected const float FRAME_SPARK_TIME = 0.1f;  //枠エフェクトの出現時間
        protected const float EFFECT_ALPHA_CARD_MAX = 30f;
        protected const float EFFECT_ALPHA_RATE = 0.8f;
        protected const float EFFECT_ALPHA_OFFSET = 0.3f;

        protected bool _isVisible;

        public SpreadOutVfx()
        {
        }

        /// <summary>
        /// Y rotation of the fan: -5 degrees when visible, 180 (turned around) otherwise.
        /// </summary>
        protected float GetRotationY => _isVisible ? -5 : 180;
        
        protected VfxBase CreateSpreadOutVfx(List<BattleCardBase> drawList)
        {
            var sequence = Create();

            // Computed here, at build time, so the camera rotation and the visibility flag are
            // read now rather than when the tweens start.
            List<SortTransform> sortTransforms = GetSortTransforms(drawList);

            var gameMgr = GameMgr.GetIns();
            
            //Sequence->Cardをドロー
            sequence.Register(InstantVfx.Create(() =>
            {
                for (int i = 0; i < drawList.Count; i++)
                {
                    drawList[i].BattleCardView.GameObject.SetActive(true);
                }
            }));

            //演出スキップ
            if (BattleMgrBase.GetIns().IsRecovery) return sequence;
            

            //手札が少なければ少ないほどエフェクトのalphaが強くなる
            float alpha = Mathf.Clamp01((1 - Mathf.Clamp01(drawList.Count / EFFECT_ALPHA_CARD_MAX)) * EFFECT_ALPHA_RATE + EFFECT_ALPHA_OFFSET);
            var effectColor = new Color(1f, 1f, 1f, alpha);

            //枠エフェクトの集合
            var frameEffectParallel = ParallelVfxPlayer.Create();
            //SpreadOutStartEffect、実際描写
            var spreadStartEffectSeqParallel = ParallelVfxPlayer.Create();

            for (var index = 0; index < drawList.Count; index++)
            {
                // A copy of the loop index, so each closure keeps its own card instead of the
                // final index.
                var index1 = index;
                //Cardの移動
                frameEffectParallel.Register(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(drawList[index1].BattleCardView.GameObject, iTween.Hash(
                        "position", sortTransforms[index1].sortPosition,
                        "time", CARD_SORT_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutQuad));

                    iTween.RotateTo(drawList[index1].BattleCardView.GameObject, iTween.Hash(
                        "rotation", sortTransforms[index1].sortRotation,
                        "time", CARD_SORT_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutQuad));
                }));
                
                //エフェクトの発生
                spreadStartEffectSeqParallel.Register(InstantVfx.Create(() =>
                {
                    //SpawnEffect
                    var effect = gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_DRAW_4,
                        drawList[index1].BattleCardView.GameObject.transform.position,
                        drawList[index1].BattleCardView.GameObject);
                    // The effect takes the card's current rotation so it lines up with the tilted
                    // card.
                    effect.gameObject.transform.rotation =
                        drawList[index1].BattleCardView.GameObject.transform.rotation;
                    MotionUtils.ChangeParticleSystemColor(
                        effect.GetGameObjIns(),
                        effectColor);
                }));
            }


            //枠エフェクトの出現が終わった後にExpandのSeを再生する
            if (drawList.Count > 1)
            {
                // A single card is never tweened to its sort position; the move batch and its 0.15
                // s wait run only for two or more cards.
                sequence.Register(frameEffectParallel);
                sequence.Register(WaitVfx.Create(CARD_WAIT_SORT_TIME));
            }
            ParallelVfxPlayer frameAndSeSequence = ParallelVfxPlayer.Create();
            //SEの再生
            frameAndSeSequence.Register(InstantVfx.Create(() =>
            {
                gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_DRAW_4);
            }));
            frameAndSeSequence.Register(spreadStartEffectSeqParallel);

            // The sound and every spawn effect start together, followed by a 0.1 s pause for the
            // frame sparks.
            sequence.Register(frameAndSeSequence);
            sequence.Register(WaitVfx.Create(FRAME_SPARK_TIME));
            return sequence;
        }

        protected Vector3 GetSortPosition(List<BattleCardBase> drawList, int i,
            int cNum)
        {
            float y, g;
            // Fan width grows by 200 per extra card, capped at 700: 3 cards give 400, and 5 or
            // more give 700.
            float x = Mathf.Min(C_BASE_X * (cNum - 1), BW_MAX);

            // Normalized place in the fan: 0 for the first card and 1 for the last. A single card
            // gets 0, which together with a width of 0 centers it.
            float c = cNum <= 1 ? 0 : (float) i / (cNum - 1);

            if (c < 0.5f)
            {
                y = MotionUtils.GetEase(c * 2, MotionUtils.EaseType.easeOutQuad) * 0.5f;
            }
            else
            {
                y = MotionUtils.GetEase(c * 2 - 1, MotionUtils.EaseType.easeInQuad) * 0.5f + 0.5f;
            }

            // g is 1 where y is 0.5 and falls toward 0 as y nears 0 or 1; it sets the arc height.
            g = 1 - Mathf.Abs(y - 0.5f) * 2;

            // For example, 3 cards with width 400 land at x -200, 0 and 200. Y runs from -50 at
            // g=0 up to -5 at g=1, and z stays at -330.
            return new Vector3(
                x * c - x * 0.5f,
                (_isVisible ? 1 : 1) * g * 45 - 50,
                -330
            );
        }

        protected Vector3 GetSortRotation(List<BattleCardBase> drawList, int i,
            int cNum)
        {
            float sortRate = cNum <= 1 ? 0 : (float) i / (cNum - 1);
            // Tilt grows by 3 degrees per card and flips sign when not visible. For example, 3
            // visible cards give a base of 9, so the z rotation is 4.5, 0 and -4.5 from first to
            // last.
            float baseRotation = (float) (cNum * 3f * (_isVisible ? 1f : -1f)); //Cardが多くなるほど回転する

            // X follows the battle camera's x angle.
            return new Vector3(drawList[i].BattleCardView.m_BattleCamera.BattleCameraRot.x,
                GetRotationY, sortRate * -baseRotation + baseRotation * 0.5f);
        }

        protected List<SortTransform> GetSortTransforms(List<BattleCardBase> drawList)
        {
            List<SortTransform> sortTransforms = new List<SortTransform>();

            for (int count = drawList.Count, i = 0; i < count; i++)
            {
                Vector3 sortPosition = GetSortPosition(drawList, i, count);
                Vector3 sortRotation = GetSortRotation(drawList, i, count);
                sortTransforms.Add(new SortTransform(sortPosition, sortRotation));
            }

            return sortTransforms;
        }

        /// <summary>
        /// Target local position and rotation for one card in the fan, matched to drawList by
        /// index.
        /// </summary>
        protected class SortTransform
        {
            public Vector3 sortPosition;
            public Vector3 sortRotation;

            public SortTransform(Vector3 _sortPosition, Vector3 _sortRotation)
            {
                sortPosition = _sortPosition;
                sortRotation = _sortRotation;
            }
        }
    }
}
