using System.Collections.Generic;

/// <summary>
/// What happened in the action a skill reacts to: the played, attacking, destroyed, drawn ... cards.
/// Target filters read it to pick "the card that was played", "the attacker" and so on; whatever did
/// not take part in the action stays null.
/// </summary>
public class SkillConditionCheckerOption
{
    /// <summary>
    /// A card the user picked for a selecting skill, with the skill it was picked for.
    /// </summary>
    public class SkillAndSelectTarget
    {
        public SkillAndSelectTarget(BattleCardBase selectCard, SkillBase skill)
        {
            SelectCard = selectCard;
            Skill = skill;
        }

        public BattleCardBase SelectCard { get; private set; }
        public SkillBase Skill { get; private set; }
    }

    /// <summary>
    /// The damage a skill dealt, and the skill that dealt it.
    /// </summary>
    public class FixedDamageInfo
    {
        public FixedDamageInfo(SkillBase skill, int damage)
        {
            Skill = skill;
            Damage = damage;
        }

        public SkillBase Skill { get; private set; }
        public int Damage { get; private set; }
    }

    public SkillConditionCheckerOption()
    {
        SelectedCards = new List<SkillAndSelectTarget>();
        FixedDamage = new FixedDamageInfo(null, 0);
    }

    public BattleCardBase PlayedCard { get; set; }
    public BattleCardBase SummonedCard { get; set; }
    public BattleCardBase AttackerCard { get; set; }
    public BattleCardBase AttackTargetCard { get; set; }
    public BattleCardBase DestroyedCard { get; set; }
    public BattleCardBase BanishedCard { get; set; }
    public BattleCardBase EnhanceCard { get; set; }
    public BattleCardBase NecromanceCard { get; set; }
    public List<BattleCardBase> BurialRiteCards { get; set; }
    public List<BattleCardBase> DamageCards { get; set; }
    public List<BattleCardBase> HealingCards { get; set; }
    public List<BattleCardBase> EvolutionCards { get; set; }
    public List<BattleCardBase> ReturnCards { get; set; }
    public List<BattleCardBase> Discards { get; set; }
    public List<BattleCardBase> InHandCard { get; set; }
    public List<BattleCardBase> SkillDestroyedCards { get; set; }
    public List<BattleCardBase> SkillDrewCards { get; set; }
    public List<BattleCardBase> TokenDrewCards { get; set; }
    public List<SkillAndSelectTarget> SelectedCards { get; set; }
    public FixedDamageInfo FixedDamage { get; set; }
}
