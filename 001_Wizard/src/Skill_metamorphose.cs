using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Transforms the targets into the card of the "card_id" option: each is replaced, in the same zone
/// and place, by a new card of that ID (the old one leaves the battle without dying).
/// </summary>
public class Skill_metamorphose : SkillBase
{
    /// <summary>
    /// A transformed card and the card that replaced it.
    /// </summary>
    public class MetamorphoseCardPair
    {
        public MetamorphoseCardPair(BattleCardBase oldCard, BattleCardBase newCard)
        {
            this.oldCard = oldCard;
            this.newCard = newCard;
        }

        public BattleCardBase oldCard;
        public BattleCardBase newCard;
    }

    public Skill_metamorphose(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int cardId = SkillOptionValue.ParseInt(OptionValue.GetString(SkillFilterCreator.ContentKeyword.card_id, "0"), OptionValue);
        var result = SequentialVfxPlayer.Create();
        foreach (var target in parameter.targetCards.ToList())
        {
            var player = target.SelfBattlePlayer;
            var newCard = player.BattleMgr.CreateBattleCard(CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardId), target.IsPlayer);
            result.Register(target.RaiseOnMetamorphose(parameter.skillProcessor));
            result.Register(player.Replace(target, newCard, parameter.skillProcessor));
        }
        return VfxWithLoading.Create(result);
    }
}
