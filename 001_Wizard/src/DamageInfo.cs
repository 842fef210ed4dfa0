/// <summary>
/// Pairs a damage amount with the skill that caused it. DamageKind classifies the source: "battle"
/// when there is no skill, otherwise the owner card's kind, checked in the order unit, spell,
/// field. It returns an empty string if none of these match.
/// </summary>
public class DamageInfo
{
	public const string DAMAGE_BATTLE = "battle";
	public const string DAMAGE_UNIT = "unit";
	public const string DAMAGE_SPELL = "spell";
	public const string DAMAGE_FIELD = "field";

	public DamageInfo(SkillBase skill, int damage)
	{
		Skill = skill;
		Damage = damage;
	}

	/// <summary>
	/// スキル発動元
	/// </summary>
	public SkillBase Skill { get; private set; }

	/// <summary>
	/// だめーじ
	/// </summary>
	public int Damage { get; private set; }

	/// <summary>
	/// ダメージ種類
	/// </summary>
	public string DamageKind
	{
		get
		{
			if (Skill == null)
			{
				return DAMAGE_BATTLE;
			}

			if (Skill.SkillPrm.ownerCard.IsUnit)
			{
				return DAMAGE_UNIT;
			}
			if (Skill.SkillPrm.ownerCard.IsSpell)
			{
				return DAMAGE_SPELL;
			}
			if (Skill.SkillPrm.ownerCard.IsField)
			{
				return DAMAGE_FIELD;
			}

			return string.Empty;
		}
	}
}
