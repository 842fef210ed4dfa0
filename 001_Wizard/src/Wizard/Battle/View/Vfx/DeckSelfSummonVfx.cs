/*
 * Plays the sequence for a card that is summoned straight from the deck. Two effects, each with
 * its sound, are loaded in parallel and handed back through callbacks into local variables. A glow
 * then plays at the owner's deck holder for DECK_BRIGHT_TIME. The card is prepared for summoning,
 * and finally the loaded summon effect travels from the deck to the card's slot on the field.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// デッキからドローしたセットを実行させたときのVfx
    /// </summary>
    public class DeckSelfSummonVfx : SequentialVfxPlayer
    {

        #region Field

        private static readonly string DECK_SUMMON_EFFECT_PATH = "stt_act_invocation_1";
        private static readonly string DECK_BRIGHT_EFFECT_PATH = "stt_act_invocation_2";
        private static readonly string DECK_SUMMON_SE_PATH = "se_stt_act_invocation_1";
        private static readonly string DECK_BRIGHT_SE_PATH = "se_stt_act_invocation_2";
        private const float DECK_BRIGHT_TIME = 0.3f;
        #endregion

        #region Constructor

        public DeckSelfSummonVfx(BattleCardBase card, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr)
        {
            // These locals start out null and are filled by the load callbacks below, which is why
            // the later steps read them through lambdas instead of taking their values here.
            GameObject brightEffect = null;
            EffectBattle summonEffect = null;
            BattleCardView view = card.BattleCardView;
            Register(ParallelVfxPlayer.Create(new WaitLoadEffectAndSetSeVfx(DECK_BRIGHT_EFFECT_PATH, DECK_BRIGHT_SE_PATH, e => brightEffect = e), new SkillBase.WaitEffectLoadVfx(DECK_SUMMON_EFFECT_PATH, EffectMgr.EngineType.SHURIKEN, DECK_SUMMON_SE_PATH, resourceMgr, eb => summonEffect = eb)));

            // The enemy's deck sits at ECardHolder and the player's at CardHolder, so the glow
            // appears on the side of the card's owner.
            GameObject deckHolder = card.IsPlayer == false ? card.SelfBattlePlayer.BattleMgr.ECardHolder : card.SelfBattlePlayer.BattleMgr.CardHolder;
            Register(new PlayEffectAndSeVfx(() => brightEffect, () => deckHolder.transform.position, false, true));

            Register(WaitVfx.Create(DECK_BRIGHT_TIME));

            Register(new SummonCardPreperationVfx(card));

            // The child player is built inside a lambda, so summonEffect is read when this step is
            // set up rather than now, while it is still null. The target position is also worked
            // out at that point.
            Register(new DelaySetupVfx(() => new DeckSelfSummonEffectBattleVfx(summonEffect, view, resourceMgr, () => card.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(view, true))));
        }
        #endregion
    }
}
