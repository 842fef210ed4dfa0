/*
 * Turns one row of card master JSON into a card parameter whose values cannot be changed from
 * outside, and answers format questions about that card. The id constructor fills every string and
 * array with an empty value. The JSON constructor runs it first and then reads each key through
 * the Get helpers, which fall back to a default when a key is absent or null. The format checks
 * read the restricted list and rotation sets of Data.Load.data each time they are asked, so they
 * follow the latest load answer.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// カードマスター1枚分のパラメータ
	/// Read from one row of the card master. A premium (foil) card has the id of its normal card
	/// plus one; both share the art of ResourceCardId. An id the master does not hold gives the
	/// empty parameter (CardName is empty), see CardMaster.GetCardParameterFromId.
	/// </summary>
	public class CardParameter
	{
		/// <summary>
		/// 基本セットのカードセットID
		/// </summary>
		public const string BASIC_CARD_SET_ID = "10000";

		/// <summary>
		/// 同じカードをデッキに入れられる枚数
		/// </summary>
		public const int SAME_KIND_NUM_MAX = 3;

		/// <summary>
		/// 攻撃エフェクト設定 (通常時と進化時)
		/// </summary>
		public class AttackEffectParameter
		{
			/// <summary>
			/// Index 0 holds the normal attack and index 1 the attack after evolution; every getter
			/// picks its index from isEvolution.
			/// </summary>
			private readonly string[] _effectPath = new string[2];
			private readonly string[] _se = new string[2];
			private readonly float[] _time = new float[2];
			private readonly EffectMgr.EngineType[] _engineType = new EffectMgr.EngineType[2];
			private readonly EffectMgr.MoveType[] _moveType = new EffectMgr.MoveType[2];

			public AttackEffectParameter(JsonData data)
			{
				Set(0, data, "atk_effect");
				Set(1, data, "evo_atk_effect");
			}

			/// <summary>
			/// With prefix "atk_effect", the keys read are atk_effect_path, atk_effect_se,
			/// atk_effect_time, atk_effect_engine_type and atk_effect_move_type; the evolved set
			/// uses "evo_atk_effect" in their place.
			/// </summary>
			private void Set(int index, JsonData data, string prefix)
			{
				// A missing key falls back to the common attack effect and sound, 0.3 seconds, the
				// Shuriken engine and the direct move.
				_effectPath[index] = GetString(data, prefix + "_path", "btl_common_attack_1");
				_se[index] = GetString(data, prefix + "_se", "se_btl_common_attack_1");
				_time[index] = (float)GetDouble(data, prefix + "_time", 0.3);
				_engineType[index] = (EffectMgr.EngineType)GetInt(data, prefix + "_engine_type", (int)EffectMgr.EngineType.SHURIKEN);
				_moveType[index] = (EffectMgr.MoveType)GetInt(data, prefix + "_move_type", (int)EffectMgr.MoveType.DIRECT);
			}

			public string GetEffectPath(bool isEvolution) { return _effectPath[isEvolution ? 1 : 0]; }
			public string GetSe(bool isEvolution) { return _se[isEvolution ? 1 : 0]; }
			public float GetTime(bool isEvolution) { return _time[isEvolution ? 1 : 0]; }
			public EffectMgr.EngineType GetEffectEnginType(bool isEvolution) { return _engineType[isEvolution ? 1 : 0]; }
			public EffectMgr.MoveType GetMoveType(bool isEvolution) { return _moveType[isEvolution ? 1 : 0]; }
		}

		public int CardId { get; private set; }
		public int BaseCardId { get; private set; }
		public int NormalCardId { get; private set; }
		public int FoilCardId { get; private set; }
		public int ResourceCardId { get; private set; }
		public string CardSetId { get; private set; }
		public bool IsFoil { get; private set; }
		public string CardName { get; private set; }
		public CardBasePrm.CharaType CharType { get; private set; }
		public CardBasePrm.ClanType Clan { get; private set; }
		public CardBasePrm.TribeType Tribe { get; private set; }
		public string TribeName { get; private set; }
		public int Cost { get; private set; }
		public int Atk { get; private set; }
		public int Life { get; private set; }
		public int EvoAtk { get; private set; }
		public int EvoLife { get; private set; }
		public int Rarity { get; private set; }
		public string Skill { get; private set; }
		public string SkillTiming { get; private set; }
		public string SkillCondition { get; private set; }
		public string SkillTarget { get; private set; }
		public string SkillOption { get; private set; }
		public string SkillPreprocess { get; private set; }
		public string SkillDescription { get; private set; }
		public string EvoSkillDescription { get; private set; }
		public string Description { get; private set; }
		public string EvoDescription { get; private set; }
		public string CardVoice { get; private set; }
		public int GetRedEther { get; private set; }
		public int UseRedEther { get; private set; }
		public bool IsPhantomCard { get; private set; }
		public bool IsPreReleaseCard { get; private set; }
		public bool IsNotCraftDestruct { get; private set; }
		public bool IsEnableFavorite { get; private set; }
		/// <summary>
		/// These arrays are never null: an absent key gives an empty array.
		/// </summary>
		public int[] SummonTokenId { get; private set; }
		public int[] EvoSummonTokenId { get; private set; }
		public bool IsPrizeCard { get; private set; }
		public AttackEffectParameter AtkEffectParameter { get; private set; }
		public string DestroyEffectPath { get; private set; }
		public string SummonEffectPath { get; private set; }
		public string SummonSePath { get; private set; }
		public EffectMgr.EngineType SummonEffectType { get; private set; }
		public EffectMgr.MoveType SummonMoveType { get; private set; }
		public float SummonTime { get; private set; }
		public string[] SkillEffectPath { get; private set; }
		public string[] SkillSe { get; private set; }
		public string[] EvoSkillEffectPath { get; private set; }
		public string[] EvoSkillSe { get; private set; }
		public string[] EvolEffectPath { get; private set; }
		public string[] EvolSePath { get; private set; }
		public EffectMgr.EngineType EvoEffectType { get; private set; }
		public float EvolTime { get; private set; }
		public Vector2 NormalTilling { get; private set; }
		public Vector2 NormalOffset { get; private set; }
		public Vector2 EvolTilling { get; private set; }
		public Vector2 EvolOffset { get; private set; }

		// ボイス (プレイ・進化・攻撃・破壊・スキル)
		public string PlayVoice { get; private set; }
		public string EvoVoice { get; private set; }
		public string AtkVoice { get; private set; }
		public string DestroyVoice { get; private set; }
		public string SkillVoice { get; private set; }

		/// <summary>
		/// 基本カード (基本セットのカード)
		/// </summary>
		public bool IsBasicCard
		{
			// The set id is compared as text, so only the exact string "10000" counts, and the
			// empty parameter's "0" does not.
			get { return CardSetId == BASIC_CARD_SET_ID; }
		}

		/// <summary>
		/// アンリミテッドでデッキに入れられる枚数 (制限のないカードは3枚)
		/// </summary>
		public int SameKindNumMaxInUnlimited
		{
			get
			{
				// The entry is matched by BaseCardId, so a normal card and its foil, which share a
				// base by default, share one limit. With no load answer or no restricted list, the
				// limit is SAME_KIND_NUM_MAX, which is 3.
				var restricted = Data.Load.data != null && Data.Load.data.UnlimitedRestrictedCardList != null
					? Data.Load.data.UnlimitedRestrictedCardList.Find(card => card.BaseCardId == BaseCardId)
					: null;
				// A restricted entry's Count is the limit itself, so a Count of 0 makes the card
				// unusable in Unlimited (see IsAvailableFormat).
				return restricted != null ? restricted.Count : SAME_KIND_NUM_MAX;
			}
		}

		/// <summary>
		/// 表示用に改行タグを改行にしたスキル説明
		/// </summary>
		public string ConvertedSkillDescription
		{
			get { return ConvertDescription(SkillDescription); }
		}

		public string ConvertedEvoSkillDescription
		{
			get { return ConvertDescription(EvoSkillDescription); }
		}

		/// <summary>
		/// 空のパラメータ (マスターにないID)
		/// </summary>
		public CardParameter(int cardId)
		{
			// Every id field starts as the given id, so an unknown card still points at itself for
			// its base and its art.
			CardId = cardId;
			BaseCardId = cardId;
			NormalCardId = cardId;
			FoilCardId = cardId;
			ResourceCardId = cardId;
			CardSetId = "0";
			CardName = string.Empty;
			TribeName = string.Empty;
			Skill = SkillTiming = SkillCondition = SkillTarget = SkillOption = SkillPreprocess = string.Empty;
			SkillDescription = EvoSkillDescription = Description = EvoDescription = string.Empty;
			CardVoice = string.Empty;
			DestroyEffectPath = string.Empty;
			SummonEffectPath = SummonSePath = string.Empty;
			// One empty array is shared by all six fields; the JSON constructor later replaces
			// each of them with an array of its own.
			SkillEffectPath = SkillSe = EvoSkillEffectPath = EvoSkillSe = EvolEffectPath = EvolSePath = new string[0];
			PlayVoice = EvoVoice = AtkVoice = DestroyVoice = SkillVoice = string.Empty;
			NormalTilling = Vector2.one;
			NormalOffset = Vector2.zero;
			SummonTokenId = new int[0];
			EvoSummonTokenId = new int[0];
			// An untyped JsonData is not an object, so every attack effect value takes its
			// default.
			AtkEffectParameter = new AttackEffectParameter(new JsonData());
			EvolTilling = Vector2.one;
			EvolOffset = Vector2.zero;
		}

		/// <summary>
		/// カードマスターの1行から作る. card_id is required; every other key may be left out.
		/// </summary>
		public CardParameter(JsonData data) : this(data["card_id"].ToInt())
		{
			// The id constructor has already run, so only the keys read here change the empty
			// values. card_id is read without a default, so it must be present.
			IsFoil = GetInt(data, "is_foil", 0) == 1;
			// Example: a foil row with card_id 100011 gives NormalCardId 100010 and FoilCardId
			// 100011, and a normal row with card_id 100010 gives the same pair.
			NormalCardId = IsFoil ? CardId - 1 : CardId;
			FoilCardId = NormalCardId + 1;
			// The base and resource ids default to the normal id, so a foil without them shares
			// its normal card's base and art.
			BaseCardId = GetInt(data, "base_card_id", NormalCardId);
			ResourceCardId = GetInt(data, "resource_card_id", NormalCardId);
			CardSetId = GetString(data, "card_set_id", "0");
			CardName = GetString(data, "card_name", string.Empty);
			CharType = (CardBasePrm.CharaType)GetInt(data, "char_type", (int)CardBasePrm.CharaType.NORMAL);
			Clan = (CardBasePrm.ClanType)GetInt(data, "clan", (int)CardBasePrm.ClanType.NEUTRAL);
			Tribe = (CardBasePrm.TribeType)GetInt(data, "tribe", (int)CardBasePrm.TribeType.NONE);
			TribeName = GetString(data, "tribe_name", "ALL");
			Cost = GetInt(data, "cost", 0);
			Atk = GetInt(data, "atk", 0);
			Life = GetInt(data, "life", 0);
			// These lines come after atk and life are read, so the evolved stats default to the
			// values just read: atk 2 with no evo_atk gives EvoAtk 2.
			EvoAtk = GetInt(data, "evo_atk", Atk);
			EvoLife = GetInt(data, "evo_life", Life);
			Rarity = GetInt(data, "rarity", 1);
			Skill = GetString(data, "skill", string.Empty);
			SkillTiming = GetString(data, "timing", string.Empty);
			SkillCondition = GetString(data, "skill_condition", string.Empty);
			SkillTarget = GetString(data, "skill_target", string.Empty);
			SkillOption = GetString(data, "skill_option", string.Empty);
			SkillPreprocess = GetString(data, "skill_preprocess", string.Empty);
			SkillDescription = GetString(data, "skill_disc", string.Empty);
			EvoSkillDescription = GetString(data, "evo_skill_disc", string.Empty);
			Description = GetString(data, "description", string.Empty);
			EvoDescription = GetString(data, "evo_description", string.Empty);
			CardVoice = GetString(data, "cv", string.Empty);
			GetRedEther = GetInt(data, "get_red_ether", 0);
			UseRedEther = GetInt(data, "use_red_ether", 0);
			IsPhantomCard = GetInt(data, "is_phantom", 0) == 1;
			IsPreReleaseCard = GetInt(data, "is_pre_release", 0) == 1;
			IsNotCraftDestruct = GetInt(data, "is_not_craft_destruct", 0) == 1;
			// Unlike the other flags, this one is on when its key is absent.
			IsEnableFavorite = GetInt(data, "is_enable_favorite", 1) == 1;
			SummonTokenId = GetIntArray(data, "summon_token_id");
			EvoSummonTokenId = GetIntArray(data, "evo_summon_token_id");
			AtkEffectParameter = new AttackEffectParameter(data);
			IsPrizeCard = GetInt(data, "is_prize", 0) == 1;
			DestroyEffectPath = GetString(data, "destroy_effect_path", string.Empty);
			SummonEffectPath = GetString(data, "summon_effect_path", string.Empty);
			SummonSePath = GetString(data, "summon_se_path", string.Empty);
			SummonEffectType = (EffectMgr.EngineType)GetInt(data, "summon_effect_type", (int)EffectMgr.EngineType.SHURIKEN);
			SummonMoveType = (EffectMgr.MoveType)GetInt(data, "summon_move_type", (int)EffectMgr.MoveType.DIRECT);
			// The summon and evolution times default to 0 seconds, unlike the attack time's 0.3.
			SummonTime = (float)GetDouble(data, "summon_time", 0.0);
			SkillEffectPath = GetStringArray(data, "skill_effect_path");
			SkillSe = GetStringArray(data, "skill_se");
			EvoSkillEffectPath = GetStringArray(data, "evo_skill_effect_path");
			EvoSkillSe = GetStringArray(data, "evo_skill_se");
			EvolEffectPath = GetStringArray(data, "evol_effect_path");
			EvolSePath = GetStringArray(data, "evol_se_path");
			EvoEffectType = (EffectMgr.EngineType)GetInt(data, "evo_effect_type", (int)EffectMgr.EngineType.SHURIKEN);
			// Tiling defaults to 1 and offset to 0 on each axis, the same values the empty
			// parameter has.
			NormalTilling = new Vector2((float)GetDouble(data, "normal_tilling_x", 1.0), (float)GetDouble(data, "normal_tilling_y", 1.0));
			NormalOffset = new Vector2((float)GetDouble(data, "normal_offset_x", 0.0), (float)GetDouble(data, "normal_offset_y", 0.0));
			PlayVoice = GetString(data, "play_voice", string.Empty);
			EvoVoice = GetString(data, "evo_voice", string.Empty);
			AtkVoice = GetString(data, "atk_voice", string.Empty);
			DestroyVoice = GetString(data, "destroy_voice", string.Empty);
			SkillVoice = GetString(data, "skill_voice", string.Empty);
			EvolTime = (float)GetDouble(data, "evol_time", 0.0);
			EvolTilling = new Vector2((float)GetDouble(data, "evol_tilling_x", 1.0), (float)GetDouble(data, "evol_tilling_y", 1.0));
			EvolOffset = new Vector2((float)GetDouble(data, "evol_offset_x", 0.0), (float)GetDouble(data, "evol_offset_y", 0.0));
		}

		/// <summary>
		/// フォーマットで使えるか. Rotation takes the cards of the basic set and of the rotation
		/// card sets of the load answer (every card before that list is loaded); Unlimited every
		/// card it allows at least one copy of.
		/// </summary>
		public bool IsAvailableFormat(Format format)
		{
			switch (format)
			{
				case Format.Rotation:
					var rotationSets = Data.Load.data != null ? Data.Load.data.RotationCardSetList : null;
					int cardSetId;
					// A null or empty rotation list lets every card in. Otherwise the set id must
					// parse as a number found in that list, so a set id that is not a number is
					// left out.
					return IsBasicCard || rotationSets == null || rotationSets.Count == 0
						|| (int.TryParse(CardSetId, out cardSetId) && rotationSets.Contains(cardSetId));
				case Format.Unlimited:
					// Example: a restricted Count of 0 gives false, and an unrestricted card's
					// limit of 3 gives true.
					return SameKindNumMaxInUnlimited > 0;
				default:
					// Any other format accepts every card.
					return true;
			}
		}

		/// <summary>
		/// フォーマットでデッキに入れられる枚数: the format's limit for one kind, lowered in
		/// Unlimited for a restricted card.
		/// </summary>
		public int GetSameKindNumMaxInFormat(Format format, IFormatBehavior formatBehavior)
		{
			// A card the format does not take gives 0 before the format's own limit is read.
			if (!IsAvailableFormat(format))
			{
				return 0;
			}
			int max = formatBehavior.DeckSameKindCardNumMax;
			// Example: a format limit of 3 and a restricted Count of 1 give 1 in Unlimited, while
			// Rotation returns the format limit as it is.
			return format == Format.Unlimited ? System.Math.Min(max, SameKindNumMaxInUnlimited) : max;
		}

		private static string ConvertDescription(string description)
		{
			// Null or empty gives an empty string; otherwise each "<br>" becomes a newline.
			return string.IsNullOrEmpty(description) ? string.Empty : description.Replace("<br>", "\n");
		}

		private static bool Has(JsonData data, string key)
		{
			// A key whose value is null, or data that is not an object, counts as missing, so the
			// callers use their default.
			return data.IsObject && data.Keys.Contains(key) && data[key] != null;
		}

		private static int GetInt(JsonData data, string key, int defaultValue)
		{
			return Has(data, key) ? data[key].ToInt() : defaultValue;
		}

		private static double GetDouble(JsonData data, string key, double defaultValue)
		{
			// The value is read from its text with the invariant culture, so "0.3" parses the same
			// whatever the device's locale.
			return Has(data, key) ? double.Parse(data[key].ToString(), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		}

		private static string GetString(JsonData data, string key, string defaultValue)
		{
			return Has(data, key) ? data[key].ToString() : defaultValue;
		}

		private static string[] GetStringArray(JsonData data, string key)
		{
			// An absent key gives an empty array, never null; each element is read through its
			// text.
			var list = new List<string>();
			if (Has(data, key))
			{
				for (int i = 0; i < data[key].Count; i++)
				{
					list.Add(data[key][i].ToString());
				}
			}
			return list.ToArray();
		}

		private static int[] GetIntArray(JsonData data, string key)
		{
			var list = new List<int>();
			if (Has(data, key))
			{
				for (int i = 0; i < data[key].Count; i++)
				{
					list.Add(data[key][i].ToInt());
				}
			}
			return list.ToArray();
		}
	}
}
