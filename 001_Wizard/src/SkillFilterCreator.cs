/*
 * Turns the target, variable and condition texts of a card's skills into filter objects stored in
 * filter collections. Setup splits a text with ParseContents and sends each piece through
 * SetupContent. SetupContent tries the character and target keys first, then the select factory,
 * then the card filter factory, so a key the select factory claims never becomes a card filter.
 * SetupVariable reads a dotted variable path instead, and SetupCondition hands a condition to one
 * path or the other. Unknown names fall back to default filters instead of failing, and the class
 * keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;

/// <summary>
/// Builds the filters of a skill from the texts of its card data.
/// A target text is a list of "key=value" (or "key!=value", "key&lt;=value" ...) pairs joined by '&amp;',
/// for example "character=op&amp;target=inplay&amp;card_type=unit&amp;random_count=1":
/// character picks the side(s), target the zone, card_type, clan, tribe, cost, base_cost and card_id
/// narrow the cards, and select, random_count, choice or index choose among them.
/// A variable is written "{character.target.card_type.value}", for example "{me.inplay.unit.count}".
/// </summary>
public static class SkillFilterCreator
{
    public enum ContentKeyword
    {
        /// <summary>
        /// Str2ContentKeyword returns this for empty or unknown text, and CreateBattlePlayerFilter
        /// maps it to the owner's side.
        /// </summary>
        OPT_NULL,
        _true,
        _false,
        me,
        op,
        both,
        self,
        character,
        target,
        card_type,
        clan,
        tribe,
        cost,
        base_cost,
        card_id,
        select,
        index,
        choice,
        inplay,
        hand,
        deck,
        cemetery,
        unit,
        spell,
        field,
        chant_field,
        @class,
        unit_and_class,
        all,
        count,
        pp,
        pp_total,
        life,
        turn_play_cards,
        ability,
        add,
        add_damage,
        add_ep,
        add_life,
        add_offense,
        add_pp,
        attack_count,
        cut_amount,
        cut_clipping,
        damage,
        healing,
        is_open,
        is_remain,
        life_lower_limit,
        max,
        multiply_life,
        multiply_offense,
        random_count,
        random_range,
        repeat_count,
        set,
        show_battle_log,
        skill,
        summon_token,
        token_draw,
        type,
        v,
    }

    /// <summary>
    /// A "key=value" piece of a skill text, with its operator.
    /// </summary>
    public class ContentInfo
    {
        public ContentInfo(string key, string op, string value)
        {
            Key = key;
            Operator = op;
            Value = value;
        }

        public string Key { get; private set; }
        /// <summary>
        /// Empty when the piece had no operator; in that case Key holds the whole piece and Value
        /// is empty too.
        /// </summary>
        public string Operator { get; private set; }
        public string Value { get; private set; }
    }

    public const string EQUAL = "=";
    public const string NOTEQUAL = "!=";

    /// <summary>
    /// ParseContent picks the operator that starts earliest and, at the same position, the longer
    /// one, so "&lt;=" beats "&lt;" and "!=" beats the "=" after it.
    /// </summary>
    static readonly string[] OPERATORS = { "!=", "<=", ">=", "<", ">", "=" };

    public static readonly string[] PLAYER_FILTER_NAMES = { "me", "op", "both" };
    public static readonly string[] PLAYER_TARGET_FILTER_NAMES = { "inplay", "hand", "deck" };
    public static readonly string[] CARD_TYPE_FILTER_NAMES = { "unit", "spell", "field", "chant_field", "class", "unit_and_class", "all" };

    /// <summary>
    /// Gives the enum name without leading underscores, so _true gives "true"; SetupContent and
    /// CreateCardFilter compare text against these strings.
    /// </summary>
    public static string ToStringCustom(this ContentKeyword keyword)
    {
        return keyword.ToString().TrimStart('_');
    }

    public static ContentKeyword Str2ContentKeyword(string text)
    {
        return ParseEnum(text, ContentKeyword.OPT_NULL);
    }

    /// <summary>
    /// The enum value named by the text (a leading '_' is also tried), or defaultValue.
    /// </summary>
    public static T ParseEnum<T>(string text, T defaultValue) where T : struct
    {
        T result;
        if (string.IsNullOrEmpty(text))
        {
            return defaultValue;
        }
        // The second try lets "true" find _true. This TryParse overload is case-sensitive and also
        // accepts numeric text, so "3" yields the value 3.
        if (Enum.TryParse(text, out result) || Enum.TryParse("_" + text, out result))
        {
            return result;
        }
        return defaultValue;
    }

    /// <summary>
    /// Splits "a=1&amp;b!=2" into its pieces; a piece without an operator keeps its text as key.
    /// </summary>
    public static List<ContentInfo> ParseContents(string text)
    {
        var result = new List<ContentInfo>();
        if (string.IsNullOrEmpty(text))
        {
            return result;
        }
        // Pieces are trimmed and blank ones dropped, so "a=1&&b=2 " yields two pieces. Their order
        // is kept, which matters because later pieces can overwrite earlier ones in SetupContent.
        foreach (var piece in text.Split('&'))
        {
            var part = piece.Trim();
            if (part.Length == 0)
            {
                continue;
            }
            result.Add(ParseContent(part));
        }
        return result;
    }

    public static ContentInfo ParseContent(string part)
    {
        int bestIndex = -1;
        string bestOp = null;
        foreach (var op in OPERATORS)
        {
            int index = part.IndexOf(op, StringComparison.Ordinal);
            // index > 0 ignores an operator at the very start, so "=x" finds no operator and stays
            // a bare key. IndexOf finds only the first occurrence of each operator.
            if (index > 0 && (bestIndex < 0 || index < bestIndex || (index == bestIndex && op.Length > bestOp.Length)))
            {
                bestIndex = index;
                bestOp = op;
            }
        }
        // No operator found: the whole piece becomes the key, and the operator and value are empty
        // strings.
        if (bestIndex < 0)
        {
            return new ContentInfo(part, string.Empty, string.Empty);
        }
        // For "cost>=3", ">=" and ">" both start at 4 and ">=" is kept, giving key "cost",
        // operator ">=" and value "3". Key and value are trimmed.
        return new ContentInfo(part.Substring(0, bestIndex).Trim(), bestOp, part.Substring(bestIndex + bestOp.Length).Trim());
    }

    /// <summary>
    /// Only op and both have their own filters; me, self, OPT_NULL and any other keyword give the
    /// owner's side.
    /// </summary>
    public static ISkillBattlePlayerFilter CreateBattlePlayerFilter(ContentKeyword keyword)
    {
        switch (keyword)
        {
            case ContentKeyword.op:
                return new OpponentBattlePlayerFilter();
            case ContentKeyword.both:
                return new BothBattlePlayerFilter();
            default:
                return new SelfBattlePlayerFilter();
        }
    }

    /// <summary>
    /// option is the text after ':' in a target value, and only the two last-target filters receive
    /// it. Any name not listed gives SkillTargetNullFilter.
    /// </summary>
    public static ISkillTargetFilter CreateTargetFilter(string name, IReadOnlyBattleCardInfo ownerCard, string option)
    {
        switch (name)
        {
            case "self": return new SkillTargetSelfFilter(ownerCard);
            case "inplay": return new SkillTargetInPlayFilter();
            case "inplay_self": return new SkillTargetInPlaySelfFilter(ownerCard);
            case "inplay_other_self": return new SkillTargetInPlayOtherSelfFilter(ownerCard);
            case "inplay_self_and_class": return new SkillTargetInplaySelfAndClassFilter(ownerCard);
            case "inplay_last_target": return new SkillTargetInplayLastTargetFilter(option);
            case "hand": return new SkillTargetHandFilter();
            case "hand_self": return new SkillTargetHandSelfFilter(ownerCard);
            case "hand_other_self": return new SkillTargetHandOtherSelfFilter(ownerCard);
            case "deck": return new SkillTargetDeckFilter();
            case "deck_self": return new SkillTargetDeckSelfFilter(ownerCard);
            case "cemetery": return new SkillTargetCemeteryFilter();
            case "necromance": return new SkillTargetNecromanceFilter();
            case "played_card": return new SkillTargetPlayedCardFilter();
            case "summoned_card": return new SkillTargetSummonedCardFilter();
            case "skill_summoned_card": return new SkillTargetSkillSummonedCardFilter();
            case "attacker": return new SkillTargetAttackerFilter();
            case "be_attacked": return new SkillTargetBeAttackedFilter();
            case "fight_target": return new SkillTargetFightTargetFilter(ownerCard);
            case "destroyed_card": return new SkillTargetDestroyedCardFilter();
            case "skill_destroyed_card": return new SkillTargetSkillDestroyedCardFilter();
            case "destroyed_card_list": return new SkillTargetDestroyedCardListFilter();
            case "destroyed_this_turn_card_list": return new SkillTargetDestroyedThisTurnCardListFilter();
            case "evolved_card_list": return new SkillTargetEvolvedCardListFilter();
            case "last_word_card_list": return new SkillTargetLastWordCardListFilter();
            case "banished_card": return new SkillTargetBanishedCardFilter();
            case "burial_rite_card": return new SkillTargetBurialRiteCardFilter();
            case "enhance_card": return new SkillTargetEnhanceCardfilter();
            case "evolution_card": return new SkillTargetEvolutionCardFilter();
            case "healing_card": return new SkillTargetHealingCardFilter();
            case "return_card": return new SkillTargetReturnCardFilter();
            case "give_damage_card": return new SkillTargetGiveDamageCardFilter();
            case "received_damage_card": return new SkillTargetReceivedDamageCardFilter();
            case "damaged_card": return new SkillTargetDamagedCardFilter();
            case "not_damaged_card": return new SkillTargetNotDamagedCardFilter();
            case "skill_drew_card": return new SkillTargetSkillDrewCardFilter();
            case "token_draw_card": return new SkillTargetTokenDrawCardFilter();
            case "unique_base_card_id_card": return new SkillTargetUniqueBaseCardIDCardFilter();
            case "last_target": return new SkillTargetLastTargetFilter(option);
            case "in_hand_card": return new SkillTargetInHandCardFilter();
            case "discard": return new SkillTargetDiscardFilter();
            default: return new SkillTargetNullFilter();
        }
    }

    /// <summary>
    /// Any name not listed, "all" included, gives SkillAllCardFilter, so a misspelt card type
    /// narrows nothing.
    /// </summary>
    public static ISkillCardFilter CreateCardTypeFilter(string name)
    {
        switch (name)
        {
            case "unit": return new SkillUnitFilter();
            case "spell": return new SkillSpellFilter();
            case "field": return new SkillFieldFilter();
            case "chant_field": return new SkillChantFieldFilter();
            case "not_chant_field": return new SkillNotChantFieldFilter();
            case "class": return new SkillClassFilter();
            case "unit_and_class": return new SkillUnitAndClassFilter();
            case "unit_and_all_field": return new SkillUnitAndAllFieldFilter();
            case "unit_and_chant_field": return new SkillUnitAndChantFieldFilter();
            case "unit_and_not_chant_field": return new SkillUnitAndNotChantField();
            case "spell_and_field": return new SkillSpellAndFieldFilter();
            default: return new SkillAllCardFilter();
        }
    }

    /// <summary>
    /// The card filter of one "key op value" piece, or null when the key names no card filter.
    /// </summary>
    public static ISkillCardFilter CreateCardFilter(ContentInfo info, IReadOnlyBattleCardInfo ownerCard)
    {
        switch (info.Key)
        {
            case "card_type":
                return CreateCardTypeFilter(info.Value);
            case "clan":
                // A clan or tribe name that ParseEnum cannot match becomes NONE; the operator is
                // passed on with it.
                return new SkillClanFilter(info.Operator, ParseEnum(info.Value, CardBasePrm.ClanType.NONE));
            case "tribe":
                return new SkillTribeFilter(info.Operator, ParseEnum(info.Value, CardBasePrm.TribeType.NONE));
            case "cost":
                return new SkillParameterCostFilter(info.Operator, info.Value);
            case "base_cost":
                return new SkillParameterBaseCostFilter(info.Operator, info.Value);
            case "card_id":
                return new SkillParameterIdFilter(info.Operator, info.Value);
            case "charge_count":
                // Only charge_count parses its value as a number, and it takes the value before
                // the operator, unlike the filters around it.
                return new SkillParameterChargeCountFilter(SkillOptionValue.ParseInt(info.Value, null), info.Operator);
            case "evolution":
                // Passes true only for the exact text "true"; any other value passes false.
                return new SkillEvolutionCardFilter(info.Value == ContentKeyword._true.ToStringCustom());
            case "rush":
                // The ability filters receive only the operator; the text after it is not read.
                return new SkillAbilityRushFilter(info.Operator);
            case "quick":
                return new SkillAbilityQuickFilter(info.Operator);
            case "guard":
                return new SkillAbilityGuardFilter(info.Operator);
            case "drain":
                return new SkillAbilityDrainFilter(info.Operator);
            case "killer":
                return new SkillAbilityKillerFilter(info.Operator);
            case "sneak":
                return new SkillAbilitySneakFilter(info.Operator);
            case "selectable":
                // selectable ignores both operator and value and only needs the owner card.
                return new SkillSelectableCardFilter(ownerCard);
            case "include_self":
                return new SkillIncludeSelfCardFilter(ownerCard, info.Value);
            case "has_skill":
                return new SkillParameterHasSkillFilter(info.Value);
            default:
                return null;
        }
    }

    /// <summary>
    /// Builds filters that choose among the cards that are left. It returns null for any other key
    /// so SetupContent can try the card filters next.
    /// </summary>
    public static ISkillSelectFilter CreateSelectFilter(ContentInfo info)
    {
        switch (info.Key)
        {
            case "random_count": return new SkillRandomSelectFilter(info.Value);
            case "cost_no_duplication_random_count": return new SkillCostNoDuplicationRandomSelectFilter(info.Value);
            case "id_no_duplication_random_count": return new SkillIdNoDuplicationRandomSelectFilter(info.Value);
            case "select_count": return new SkillUserSelectFilter(info.Value);
            case "choice": return new SkillChoiceSelectFilter(info.Value);
            case "only_one": return new SkillOnlyOneFilter(info.Value);
            // The index value is parsed as a number; the other select filters get their value as
            // text.
            case "index": return new SkillSelectIndexFilter(SkillOptionValue.ParseInt(info.Value, null));
            case "select":
                // "select=none" gives the null select filter; any other select value gives the
                // select-all filter.
                return info.Value == "none" ? (ISkillSelectFilter)new SkillSelectNullFilter() : new SkillSelectAllFilter();
            default: return null;
        }
    }

    /// <summary>
    /// Fills one filter collection from a target text.
    /// </summary>
    public static void Setup(SkillFilterCollectionBase collection, string text, IReadOnlyBattleCardInfo ownerCard)
    {
        // A repeated character, target or select key keeps its last value, while card filters
        // accumulate in order.
        foreach (var info in ParseContents(text))
        {
            SetupContent(collection, info, ownerCard);
        }
        // For example, "card_type=unit" alone gives the owner's side, the null target filter and
        // one unit filter.
        if (collection.BattlePlayerFilter == null)
        {
            collection.BattlePlayerFilter = new SelfBattlePlayerFilter();
        }
        if (collection.TargetFilter == null)
        {
            collection.TargetFilter = new SkillTargetNullFilter();
        }
    }

    static void SetupContent(SkillFilterCollectionBase collection, ContentInfo info, IReadOnlyBattleCardInfo ownerCard)
    {
        // character and target are checked first because neither factory below handles these keys.
        if (info.Key == ContentKeyword.character.ToStringCustom())
        {
            collection.BattlePlayerFilter = CreateBattlePlayerFilter(Str2ContentKeyword(info.Value));
            return;
        }
        if (info.Key == ContentKeyword.target.ToStringCustom())
        {
            // "last_target:2" gives target name "last_target" with option "2". Without ':' the
            // option is "0", and text after a second ':' is dropped.
            var targetAndOption = info.Value.Split(':');
            collection.TargetFilter = CreateTargetFilter(targetAndOption[0], ownerCard, targetAndOption.Length > 1 ? targetAndOption[1] : "0");
            return;
        }
        // Select keys are tried before card keys. A key neither factory knows, a misspelt one for
        // example, is dropped without notice.
        var selectFilter = CreateSelectFilter(info);
        if (selectFilter != null)
        {
            collection.SelectFilter = selectFilter;
            return;
        }
        var cardFilter = CreateCardFilter(info, ownerCard);
        if (cardFilter != null)
        {
            collection.CardFilterList.Add(cardFilter);
        }
    }

    /// <summary>
    /// Sets a variable collection up from "character.target.card_type...value", the text between
    /// the braces of a variable. The last piece names the value read: count, or a card parameter
    /// (cost, life, offense ...) summed over the cards.
    /// </summary>
    public static void SetupVariable(VariableSkillFilterCollection collection, string variableName, IReadOnlyBattleCardInfo ownerCard)
    {
        // Trim removes braces at both ends, so "{me.inplay.unit.count}" becomes me, inplay, unit
        // and count.
        var pieces = variableName.Trim('{', '}').Split('.');
        if (pieces.Length == 0)
        {
            return;
        }
        int last = pieces.Length - 1;
        collection.VariableName = variableName;
        // The first piece picks the side as character does; an unknown one means the owner's side.
        collection.BattlePlayerFilter = CreateBattlePlayerFilter(Str2ContentKeyword(pieces[0]));
        // With exactly two pieces the second is stored as PlayerValueName, for example "pp" in
        // "{me.pp}", and no target or card filter is set.
        if (pieces.Length == 2)
        {
            collection.PlayerValueName = pieces[1];
            return;
        }
        // With a single piece the target name is empty and so gives the null target filter.
        collection.TargetFilter = CreateTargetFilter(pieces.Length > 1 ? pieces[1] : string.Empty, ownerCard, "0");
        // Pieces between the target and the last one are card types, each added as its own filter;
        // in "{me.inplay.unit.count}" only "unit" is added.
        for (int i = 2; i < last; i++)
        {
            collection.CardFilterList.Add(CreateCardTypeFilter(pieces[i]));
        }
        // "count" sets a card counting filter; any other last piece picks a card parameter.
        if (pieces[last] == ContentKeyword.count.ToStringCustom())
        {
            collection.CardCountFilter = new SkillCardCountFilter();
        }
        else
        {
            collection.ParameterSelectFilter = CreateParameterSelectFilter(pieces[last]);
        }
    }

    public static ISkillParameterSelectFilter CreateParameterSelectFilter(string name)
    {
        switch (name)
        {
            case "cost": return new SkillParameterSelectCostFilter();
            case "base_cost": return new SkillParameterSelectBaseCostFilter();
            case "life": return new SkillParameterSelectLifeFilter();
            case "max_life": return new SkillParameterSelectMaxLifeFilter();
            case "base_life": return new SkillParameterSelectBaseLifeFilter();
            case "offense": return new SkillParameterSelectOffenseFilter();
            case "base_offense": return new SkillParameterSelectBaseOffenseFilter();
            case "attack_count": return new SkillParameterSelectAttackCountFilter();
            case "max_attack_count": return new SkillParameterSelectMaxAttackCountFilter();
            case "charge_count": return new SkillParameterSelectChargeCountFilter();
            case "chant_count": return new SkillParameterSelectChantCountFilter();
            case "buff_count": return new SkillParameterSelectBuffCountFilter();
            case "last_life": return new SkillParameterSelectLastLifeFilter();
            case "id": return new SkillParameterSelectIdFilter();
            // Unknown names fall back to the cost filter, so a misspelt parameter reads cost.
            default: return new SkillParameterSelectCostFilter();
        }
    }

    /// <summary>
    /// Adds one condition ("{variable}>=3", or "character=me&amp;target=inplay&amp;card_type=unit" meaning
    /// such a card exists) to a condition collection.
    /// </summary>
    public static void SetupCondition(ConditionSkillFilterCollection collection, string condition, IReadOnlyBattleCardInfo ownerCard)
    {
        // A null or empty condition adds nothing to the collection.
        if (string.IsNullOrEmpty(condition))
        {
            return;
        }
        // Leading spaces are ignored when testing for '{', but the comparison filter receives the
        // untrimmed text.
        if (condition.Trim().StartsWith("{"))
        {
            collection.VariableCompareFilter.Add(new SkillVariableComareFilter(condition));
            return;
        }
        // Any other condition is parsed like a target text into a new collection, so missing
        // character or target keys get Setup's defaults.
        var existCollection = new VariableSkillFilterCollection();
        Setup(existCollection, condition, ownerCard);
        collection.ExistFilter.Add(existCollection);
    }
}
