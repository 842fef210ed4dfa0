/*
 * Banishes every target card wherever it is, and records the result in the battle log by zone. The
 * zone lists are built and materialized before any card is moved, so IsInplay, IsInHand and
 * IsInDeck reflect where each card was before banishing. In forecast mode these lists stay null
 * and all zone logging is skipped. Each target's banish effect and any deck-reveal effects are
 * gathered into one parallel group, which plays after the skill's own effect.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;


/// <summary>
/// 消滅
/// </summary>
public class Skill_banish : SkillBase
{
    public Skill_banish(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    //=========================================================
    // プロパティ
    //=========================================================

    /// <summary>
    /// ターゲット指定で起動するか
    /// </summary>
    public override bool IsTargetIndicate { get { return false; } }

    //=========================================================
    // 公開メソッド
    //=========================================================

    /// <summary>
    /// スキル開始
    /// </summary>
    public override VfxWithLoading Start(CallParameter parameter)
    {

        // True only when the is_open option equals the custom true string; a missing option falls
        // back to the false string.
        var bankruptOpen = OptionValue.GetOption(SkillFilterCreator.ContentKeyword.is_open, SkillFilterCreator.ContentKeyword._false.ToStringCustom())
            == SkillFilterCreator.ContentKeyword._true.ToStringCustom();

        // Field cards that are both banished-by-destroy and indestructible are left out of the
        // death log.
        List<BattleCardBase> inplayCards = BattleMgrBase.IsForecast ? null : parameter.targetCards.Where(c => c.IsInplay && !(c.SkillApplyInformation.IsBanishByDestroy && c.SkillApplyInformation.IsIndestructible)).ToList();
        List<BattleCardBase> inHandCards = BattleMgrBase.IsForecast ? null : parameter.targetCards.Where(c => c.IsInHand).ToList();
        List<BattleCardBase> inDeckCards = BattleMgrBase.IsForecast ? null : parameter.targetCards.Where(c => c.IsInDeck).ToList();

        // 山札のカードが消滅した際のイベントを呼ぶために必要
        int playerDeckCardsCountBeforeProcessing = SkillPrm.selfBattlePlayer.DeckCardList.Count;
        // Both deck sizes are captured before CardManagement runs, because banishing deck cards
        // shrinks DeckCardList and the deck-change events need the earlier size.
        int opponentDeckCardsCountBeforeProcessing = SkillPrm.opponentBattlePlayer.DeckCardList.Count;

        ParallelVfxPlayer destroyEffect = ParallelVfxPlayer.Create();

        // Each target goes through its own owner's CardManagement with the BANISH action, so cards
        // from both players are handled in one pass.
        foreach (var targetCard in parameter.targetCards)
        {

            // 発動時スキルによって破壊されたカードのフラグを設定
            targetCard.FlagCardAsDestroyedBySkill();

            // 破壊されることをデッキ管理に通達
            destroyEffect.Register(targetCard.SelfBattlePlayer.CardManagement(targetCard, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.BANISH, UsedRandom));
        }

        if (IsBattleLog)
        {
            if (!(inplayCards == null))
            {
                BattleLogManager.GetInstance().AddLogSkillDeath(inplayCards, this);
            }

            if (!(inHandCards == null))
            {
                // Hand banishes are logged separately, with true passed for the player's cards and
                // false for the opponent's.
                BattleLogManager.GetInstance().AddLogSkillBanishHand(inHandCards.Where(c => c.IsPlayer).ToList(), true, this);
                BattleLogManager.GetInstance().AddLogSkillBanishHand(inHandCards.Where(c => !c.IsPlayer).ToList(), false, this);
            }

            if (!(inDeckCards == null))
            {
                // When deck banishes are open, each banished deck card gets its own reveal effect,
                // played in parallel with the banish effects.
                if (bankruptOpen)
                {
                    foreach (BattleCardBase targetCard in inDeckCards)
                    {
                        destroyEffect.Register(new BanishDeckCardVfx(targetCard.BattleCardView));
                    }
                }

                BattleLogManager.GetInstance().AddLogSkillBanishDeck(inDeckCards.Where(c => c.IsPlayer).ToList(), this, bankruptOpen);
                BattleLogManager.GetInstance().AddLogSkillBanishDeck(inDeckCards.Where(c => !c.IsPlayer).ToList(), this, bankruptOpen);

                // Deck-change events fire only for a player who actually lost a deck card here,
                // passing the pre-banish deck size and an empty card list. Because they sit inside
                // the battle-log branch, they run only when the log is on and the game is not
                // forecasting.
                if (inDeckCards.Any(c => c.SelfBattlePlayer == SkillPrm.selfBattlePlayer))
                {
                    SkillPrm.selfBattlePlayer.CallOnChangeDeckAfterEvent(playerDeckCardsCountBeforeProcessing, parameter.skillProcessor, new List<BattleCardBase>());
                }

                if (inDeckCards.Any(c => c.SelfBattlePlayer == SkillPrm.opponentBattlePlayer))
                {
                    SkillPrm.opponentBattlePlayer.CallOnChangeDeckAfterEvent(opponentDeckCardsCountBeforeProcessing, parameter.skillProcessor, new List<BattleCardBase>());
                }
            }
        }

        VfxWithLoadingSequential result = VfxWithLoadingSequential.Create();
        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards, false));

        // Banish effects are added after the skill effect's main part, so they play after it.
        result.RegisterToMainVfx(destroyEffect);
        return result;
    }
}
