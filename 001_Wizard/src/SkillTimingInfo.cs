/*
 * Condenses a card's list of skills into one bitmask recording which trigger points at least one
 * of those skills reacts to, so callers can ask a cheap yes/no question per trigger instead of
 * walking the skill list again. The constructor visits every SkillBase once and ORs in one bit for
 * each hook member whose value is nonzero, and the Is... properties each test a single bit. The
 * mask is fixed at construction, so it reflects the skill list only as it was then and must be
 * rebuilt if that list changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A struct holding one readonly uint, so copies are cheap and independent.
/// default(SkillTimingInfo) has a zero mask, so every Is... property on it returns false, the same
/// result as building from an empty list.
/// </summary>
public struct SkillTimingInfo
{
    /// <summary>
    /// Zero is both the starting mask and the value every property compares against: a masked
    /// result other than zero means that trigger's bit is set.
    /// </summary>
    const uint TIMING_NULL = 0;                        // 空
    /// <summary>
    /// Each trigger owns a distinct bit so several can be combined with OR without clashing; for
    /// example a mask of 3 means WHEN_PLAY (1) and WHEN_DESTROY (2) are both set.
    /// </summary>
    const uint TIMING_WHEN_PLAY = 1;                   // 場に出た時
    const uint TIMING_WHEN_DESTROY = 1 << 1;           // 破壊された時
    const uint TIMING_WHEN_DESTROY_OTHER = 1 << 2;     // 他のカードが破壊された時
    const uint TIMING_WHEN_NECROMANCE = 1 << 3;        // 死霊術が使われた時
    const uint TIMING_RESIDENT = 1 << 4;               // 場に残り続ける効果
    const uint TIMING_HAND_RESIDENT = 1 << 5;           // 手札にて発動する常在スキル
    const uint TIMING_BEFORE_ATTACK = 1 << 6;          // 攻撃する前
    const uint TIMING_AFTER_ATTACK = 1 << 7;           // 攻撃した後
    const uint TIMING_SELF_TURN_START = 1 << 8;        // 自分のターンの始めに
    const uint TIMING_SELF_TURN_END = 1 << 9;          // 自分のターンの終わりに
    const uint TIMING_OPPONENT_TURN_START = 1 << 10;   // 相手のターンの始めに
    const uint TIMING_OPPONENT_TURN_END = 1 << 11;     // 相手のターンの終わりに
    const uint TIMING_DISCARD = 1 << 12;               // 捨てた時
    const uint TIMING_WHEN_EVOLVE = 1 << 13;           // エボルブした時
    const uint TIMING_WHEN_PLAY_OTHER = 1 << 14;       // 他のカードが場に出た時
    const uint TIMING_WHEN_SUMMON_OTHER = 1 << 15;    // 他のカードが召喚された時
    const uint TIMING_WHEN_SPELL_CHARGE = 1 << 16;     // スペルチャージを行った時
    const uint TIMING_SELF_INHAND = 1 << 17;           // 手札にある時
    const uint TIMING_WHEN_FIGHT = 1 << 18;            // 戦闘する時
    const uint TIMING_WHEN_BUFF = 1 << 19;             // バフが発生した時
    const uint TIMING_WHEN_RETURN = 1 << 20;           // 手札に戻る時
    const uint TIMING_WHEN_RETURN_OTHER = 1 << 21;     // 他のカードが手札に戻る時
    const uint TIMING_WHEN_BURIAL_RITE_OTHER = 1 << 22;// 他のカードが埋葬される時
    const uint TIMING_WHEN_BANISH_OTHER = 1 << 23;     // 他のカードが除外される時
    const uint TIMING_WHEN_CHOICE_PLAY = 1 << 24;      // 選択して場に出す効果
    const uint TIMING_WHEN_CHOISCE_EVOLVE = 1 << 25;   // 選択してエボルブする
    const uint TIMING_WHEN_RESONANCE_START = 1 << 26;   // レゾナンス解決時
    const uint TIMING_WHEN_LEAVE = 1 << 28;            // 場から離れる時
    const uint TIMING_WHEN_DRAW = 1 << 29;              // トークンをドローする時
    /// <summary>
    /// A new trigger needs a bit that none of the constants here already takes, and must be added
    /// in three places: a constant, a check in the constructor, and a property.
    /// </summary>
    const uint TIMING_WHEN_DRAW_OTHER = 1 << 30;            // 他のトークン

    /// <summary>
    /// Union of the trigger bits over all skills passed to the constructor; being readonly, it is
    /// assigned only there.
    /// </summary>
    readonly uint _timingFlags;

    /// <summary>
    /// Reading Count and each element's members without checks means a null list or a null element
    /// throws NullReferenceException. An empty list skips the loop and leaves the mask at zero.
    /// </summary>
    public SkillTimingInfo(List<SkillBase> skillList)
    {
        // A struct constructor must assign every field before use; starting from zero lets each
        // match below simply be ORed in.
        this._timingFlags = TIMING_NULL;

        SkillBase skill = null;

        // Skill order does not matter and duplicate skills are harmless, because OR is
        // order-independent and setting a bit twice leaves it set.
        for (int i = 0; i < skillList.Count; i++)
        {
            skill = skillList[i];
            // Only zero counts as "no hook"; any other value sets the bit. The checks are
            // independent ifs, so one skill can set many bits. Example: skill A with nonzero
            // OnWhenPlayStart and skill B with nonzero OnWhenDestroyStart give a mask of 1 | 2 =
            // 3.
            if (skill.OnWhenPlayStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_PLAY;
            }
            if (skill.OnWhenDestroyStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_DESTROY;
            }
            if (skill.OnWhenDestroyOtherStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_DESTROY_OTHER;
            }
            if (skill.OnWhenNecromance != 0)
            {
                this._timingFlags |= TIMING_WHEN_NECROMANCE;
            }
            if (skill.OnResidentStart != 0)
            {
                this._timingFlags |= TIMING_RESIDENT;
            }
            if (skill.OnHandResidentStart != 0)
            {
                this._timingFlags |= TIMING_HAND_RESIDENT;
            }
            if (skill.OnBeforeAttackStart != 0)
            {
                this._timingFlags |= TIMING_BEFORE_ATTACK;
            }
            if (skill.OnAfterAttackStart != 0)
            {
                this._timingFlags |= TIMING_AFTER_ATTACK;
            }
            if (skill.OnSelfTurnStartStart != 0)
            {
                this._timingFlags |= TIMING_SELF_TURN_START;
            }
            if (skill.OnSelfTurnEndStart != 0)
            {
                this._timingFlags |= TIMING_SELF_TURN_END;
            }
            if (skill.OnOpponentTurnStartStart != 0)
            {
                this._timingFlags |= TIMING_OPPONENT_TURN_START;
            }
            if (skill.OnOpponentTurnEndStart != 0)
            {
                this._timingFlags |= TIMING_OPPONENT_TURN_END;
            }
            if (skill.OnDisCardStart != 0)
            {
                this._timingFlags |= TIMING_DISCARD;
            }
            if (skill.OnWhenEvolveStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_EVOLVE;
            }
            if (skill.OnWhenPlayOtherStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_PLAY_OTHER;
            }
            if (skill.OnWhenSummonOtherStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_SUMMON_OTHER;
            }

            if (skill.OnWhenSpellChargeStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_SPELL_CHARGE;
            }
            if (skill.OnInHandStart != 0)
            {
                this._timingFlags |= TIMING_SELF_INHAND;
            }
            if (skill.OnWhenFightStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_FIGHT;
            }
            if(skill.OnWhenBuffStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_BUFF;
            }
            if(skill.OnWhenReturnStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_RETURN;
            }
            if(skill.OnWhenReturnOtherStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_RETURN_OTHER;
            }
            // OnWhenBurialRiteOther and OnWhenBanishOther, like OnWhenNecromance, OnWhenLeave and
            // OnWhenDraw, have no Start suffix but are tested the same way against zero.
            if(skill.OnWhenBurialRiteOther != 0)
            {
                this._timingFlags |= TIMING_WHEN_BURIAL_RITE_OTHER;
            }
            if(skill.OnWhenBanishOther != 0)
            {
                this._timingFlags |= TIMING_WHEN_BANISH_OTHER;
            }
            if(skill.OnWhenChoicePlayStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_CHOICE_PLAY;
            }
            if(skill.OnWhenChoiceEvolveStart != 0)
            {
                // The constant is spelled CHOISCE; IsWhenChoiceEvolve reads this same bit.
                this._timingFlags |= TIMING_WHEN_CHOISCE_EVOLVE;
            }
            if(skill.OnWhenResonanceStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_RESONANCE_START;
            }
            if(skill.OnWhenLeave != 0)
            {
                this._timingFlags |= TIMING_WHEN_LEAVE;
            }
            if(skill.OnWhenDraw != 0)
            {
                this._timingFlags |= TIMING_WHEN_DRAW;
            }
            // OnWhenDrawOtherStart feeds TIMING_WHEN_DRAW_OTHER, which is exposed as
            // IsWhenTokenDraw rather than under a DrawOther name.
            if(skill.OnWhenDrawOtherStart != 0)
            {
                this._timingFlags |= TIMING_WHEN_DRAW_OTHER;
            }
        }
    }

    /// <summary>
    /// Each property ANDs the mask with one constant and reports whether anything is left; with
    /// mask 3, IsWhenPlay is true (3 &amp; 1 = 1) and IsWhenDestroyOther is false (3 &amp; 4 = 0).
    /// </summary>
    public bool IsWhenPlay { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_PLAY); } }
    public bool IsWhenDestroy { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_DESTROY); } }
    public bool IsWhenDestroyOther { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_DESTROY_OTHER); } }
    /// <summary>
    /// The properties are not in bit order; each is paired with its constant by name, so reordering
    /// them changes nothing.
    /// </summary>
    public bool IsWhenReturn { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_RETURN); } }
    public bool IsWhenReturnOther { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_RETURN_OTHER); } }
    public bool IsWhenNecromance { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_NECROMANCE); } }
    public bool IsResident { get { return TIMING_NULL != (this._timingFlags & TIMING_RESIDENT); } }
    /// <summary>
    /// IsHandResident and IsResident are separate bits, set from OnHandResidentStart and
    /// OnResidentStart respectively, so either can be true without the other.
    /// </summary>
    public bool IsHandResident { get { return TIMING_NULL != (this._timingFlags & TIMING_HAND_RESIDENT); } }
    public bool IsBeforeAttack { get { return TIMING_NULL != (this._timingFlags & TIMING_BEFORE_ATTACK); } }
    public bool IsAfterAttack { get { return TIMING_NULL != (this._timingFlags & TIMING_AFTER_ATTACK); } }
    public bool IsSelfTurnStart { get { return TIMING_NULL != (this._timingFlags & TIMING_SELF_TURN_START); } }
    public bool IsSelfTurnEnd { get { return TIMING_NULL != (this._timingFlags & TIMING_SELF_TURN_END); } }
    public bool IsOpponentTurnStart { get { return TIMING_NULL != (this._timingFlags & TIMING_OPPONENT_TURN_START); } }
    public bool IsOpponentTurnEnd { get { return TIMING_NULL != (this._timingFlags & TIMING_OPPONENT_TURN_END); } }
    public bool IsDisCard { get { return TIMING_NULL != (this._timingFlags & TIMING_DISCARD); } }
    public bool IsWhenEvolve { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_EVOLVE); } }
    public bool IsWhenPlayOther { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_PLAY_OTHER); } }
    public bool IsWhenSummonOther { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_SUMMON_OTHER); } }
    public bool IsWhenSpellCharge { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_SPELL_CHARGE); } }
    public bool IsSelfInHand { get { return TIMING_NULL != (this._timingFlags & TIMING_SELF_INHAND); } }
    public bool IsWhenFight { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_FIGHT); } }
    public bool IsWhenBuff { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_BUFF); } }
    public bool IsWhenBurialRiteOther { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_BURIAL_RITE_OTHER); } }
    public bool IsWhenBanishOther { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_BANISH_OTHER); } }
    public bool IsWhenChoicePlay { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_CHOICE_PLAY); } }
    public bool IsWhenChoiceEvolve { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_CHOISCE_EVOLVE); } }
    public bool IsWhenResonanceStart { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_RESONANCE_START); } }
    public bool IsWhenLeave { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_LEAVE); } }

    /// <summary>
    /// IsWhenDraw reads the bit set from OnWhenDraw, while IsWhenTokenDraw below reads the one set
    /// from OnWhenDrawOtherStart; the two are independent.
    /// </summary>
    public bool IsWhenDraw { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_DRAW); } }
    public bool IsWhenTokenDraw { get { return TIMING_NULL != (this._timingFlags & TIMING_WHEN_DRAW_OTHER); } }
}
