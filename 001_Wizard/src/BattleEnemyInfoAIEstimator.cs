/*
 * Holds a read-only player view of the opposing side that callers fill in through plain settable
 * properties, so code reading IBattlePlayerReadOnlyInfo can work from estimated values instead of
 * a live player. Only the two in-play collections have a dedicated setter, which copies the given
 * cards into fresh lists. Every other collection stays null until it is assigned directly. The
 * evolution check and the turn-destroy lookup give fixed answers whatever their input.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class BattleEnemyInfoAIEstimator : IBattlePlayerReadOnlyInfo
{
    public BattleEnemyInfoAIEstimator()
    {

    }

    /// <summary>
    /// Fixed to false, marking this side as not the player whatever the other fields hold.
    /// </summary>
    public bool IsPlayer             { get { return false; } }
    public bool IsSelfTurn           { get; set;  }
    public int PpTotal               { get; set; } 
    public int Pp                    { get; set; }
    public int Turn                  { get; set; }
    public int EvolCount             { get; set; }
    public int EvolveWaitTurnCount   { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDeckCards                { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHandCards                { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoClassAndInPlayCards      { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoCemeterys               { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoBanishCards             { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoNecromanceZoneCards     { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoReturnCards             { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillDestroyedCards     { get; set; }
    public IEnumerable<IEnumerable<IReadOnlyBattleCardInfo>> SkillInfoLastTargets { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInHandCards             { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDiscards                { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHealingCards            { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillSummonedCards      { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSummonedCards           { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoEvolutionCards          { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoEvolvedCards            { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoLastWordCards           { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoTurnPlayCards           { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoTurnDrawCards           { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoGamePlayCards           { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoOkCardInProcess          { get; set; }
    public IEnumerable<BattlePlayerBase.TurnAndCard> SkillInfoTurnDestroyCards   { get; set; }
    public int TurnPlayCardCount { get; set; }
    public int TurnNecromanceCount { get; set; }
    public int LastNecromanceCount { get; set; }
    public int TurnEvolveCount { get; set; }
    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInPlayCards { get; set; }
    public IReadOnlyBattleCardInfo SkillInfoClass { get; set; }

    /// <summary>
    /// Reports false for any card and either flag value, so callers never see an evolution
    /// available on this side.
    /// </summary>
    public bool CanEvolution(BattleCardBase card, bool isSkill) {
        return false;
    }

    /// <summary>
    /// Sets both in-play views in one call. Each argument is converted separately, so a null for
    /// one leaves that view empty while the other is still filled.
    /// </summary>
    public void SetClassAndInPlayCards(IEnumerable<BattleCardBase> InPlayCards, IEnumerable<BattleCardBase> ClassAndInPlayCards) {
        SkillInfoClassAndInPlayCards = ConvertToSkillInfoCollection(ClassAndInPlayCards);
        SkillInfoInPlayCards = ConvertToSkillInfoCollection(InPlayCards);
    }

    /// <summary>
    /// Copies each card reference into a new list, so later additions or removals in the source
    /// sequence do not show through the stored view. A null source gives an empty array instead of
    /// null.
    /// </summary>
    IEnumerable<IReadOnlyBattleCardInfo> ConvertToSkillInfoCollection(IEnumerable<BattleCardBase> cards)
    {
        if (cards == null)
        {
            return new IReadOnlyBattleCardInfo[] { }; 
        }
           
        var ret = new List<IReadOnlyBattleCardInfo>(); 
        foreach (var x in cards) {
            ret.Add(x);
        }
        return ret;
    }

    /// <summary>
    /// Ignores both arguments and returns a new empty list on each call.
    /// </summary>
    public IEnumerable<IReadOnlyBattleCardInfo> GetSpecificTurnDestroyCards(string target, int turnOffset) {
        return new List<IReadOnlyBattleCardInfo>();
    }
}
