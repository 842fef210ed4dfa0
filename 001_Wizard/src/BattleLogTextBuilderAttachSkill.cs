/*
 * Builds battle-log text fragments that describe an attached skill, by checking the skill's filter
 * lists, condition checkers, preprocess list, trigger counters and option values, and mapping each
 * recognized case to a localized string from Data.SystemText. The abstract BuildTextAttachSkill is
 * left to derived builders, and the static helpers each return one fragment, or string.Empty when
 * no case matches, so callers can test for emptiness before combining. _GetSkillTarget,
 * _GetSkillTiming and _GetSkillDetailCondition call _GetSpecificCard, which joins the cost,
 * tribe/clan, card type, exclusion and count helpers into one card description. Several helpers
 * rebuild a VariableSkillFilterCollection from the left-hand variable name of a compare filter
 * through SkillFilterCreator.SetupVariable, so they can read the card filters that variable
 * implies. Within each helper the order of checks sets the priority: the first case that matches
 * decides the text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using static Wizard.Data;

/// <summary>
/// Holds only static text helpers plus one abstract entry point; no instance state is shared
/// between calls.
/// </summary>
public abstract class BattleLogTextBuilderAttachSkill {
	/// <summary>
	/// These keys are matched with Contains against variable names that have already had their
	/// braces trimmed, so a shorter key also matches longer names that include it; for example
	/// "me.inplay" also matches "me.inplay.class.ep".
	/// </summary>
	private const string OP_INPLAY_UNIT_COUNT = "op.inplay.unit.count";
	private const string ME_INPLAY = "me.inplay";
	private const string ME_HAND = "me.hand";
	private const string ME_INPLAY_UNIT = "me.inplay.unit";
	private const string ME_INPLAY_CLASS_EP = "me.inplay.class.ep";
	private const string ME_HAND_COUNT = "me.hand.count";
	private const string PLAYED_CARD = "played_card";
	private const string ME_INPLAY_SELF = "me.inplay_self.count";
	private const string ME_INPLAY_CLASS_PP = "me.inplay.class.pp";
	/// <summary>
	/// Unlike the other keys, this one keeps its braces because _CombineSkillCondition compares it
	/// for exact equality with the raw, untrimmed Lhs of a compare filter.
	/// </summary>
	private const string ME_TURN_COUNT = "{me.inplay.class.turn}";
	private const string ME_DECK_NOT_DUPLICATION = "me.deck.unique_base_card_id_card";

	/// <summary>
	/// Matched as a substring of a cost filter's parameter text, and checked before the comparison
	/// operator is looked at.
	/// </summary>
	private static readonly string COST_MAX = "cost.max";

	/// <summary>
	/// The flags are passed down to the helpers: isBuffText picks the detailed or the short
	/// wording, and isNow picks the wording used by _GetSkillPeriod.
	/// </summary>
	public abstract string BuildTextAttachSkill( SkillBase attachedSkill, bool isBuffText, bool isNow );

	/// <summary>
	/// With isTarget set, this reads the skill's own apply filters and tries the first cost filter
	/// before the first base-cost filter. Without it, the skill's condition variable is expanded
	/// into a filter collection and only its base-cost filter is read. Operators with no template,
	/// such as "&gt;" on a cost filter, fall through and give string.Empty.
	/// </summary>
	public static string _GetSpecificCardCostInformation( SkillBase skill, bool isTarget = true ) {
		if( isTarget ) {
			// Any is checked before First, so First cannot throw and the cast finds a matching
			// filter.
			if( skill.ApplyCardFilterList.Any( f => f is SkillParameterCostFilter ) ) {
				SkillParameterCostFilter filter = skill.ApplyCardFilterList.First( f => f is SkillParameterCostFilter ) as SkillParameterCostFilter;

				// A cost.max parameter gives the same text whatever operator the filter uses,
				// because this test comes first.
				if( filter.GetParameterText().Contains( COST_MAX ) ) {

					return Data.SystemText.Get( "BattleLog_0165" );
				} else if( filter.GetParameterOptionText() == ">=" ) {

					return Data.SystemText.Get( "BattleLog_0182", new[] { filter.GetParameterText() } );
				} else if( filter.GetParameterOptionText() == "<=" ) {

					return Data.SystemText.Get( "BattleLog_0230", new[] { filter.GetParameterText() } );
				}
			}
			if( skill.ApplyCardFilterList.Any( f => f is SkillParameterBaseCostFilter ) ) {
				// FirstOrDefault cannot return null here because Any has just found a match.
				SkillParameterBaseCostFilter filter = skill.ApplyCardFilterList.FirstOrDefault( f => f is SkillParameterBaseCostFilter ) as SkillParameterBaseCostFilter;

				if( filter.GetParameterOptionText() == "<=" ) {

					return Data.SystemText.Get( "BattleLog_0164", new[] { filter.GetParameterText() } );
				}
			}
		} else if( skill.ConditionFilterCollection.VariableCompareFilter.Count > 0 ) {
			// Only the first compare filter is used. Trim removes braces from both ends, so
			// "{me.hand.count}" becomes "me.hand.count", the form SetupVariable takes.
			string variableName = skill.ConditionFilterCollection.VariableCompareFilter.First().Lhs.Trim( new[] { '{', '}' } );

			VariableSkillFilterCollection collection = new VariableSkillFilterCollection();

			// The owner card is passed so the variable resolves relative to the card that carries
			// the skill; the filled collection is then read for its card filters.
			SkillFilterCreator.SetupVariable( collection, variableName, skill.SkillPrm.ownerCard );

			if( collection.CardFilterList.Any( f => f is SkillParameterBaseCostFilter ) ) {
				SkillParameterBaseCostFilter filter = collection.CardFilterList.First( f => f is SkillParameterBaseCostFilter ) as SkillParameterBaseCostFilter;

				if( filter.GetParameterOptionText() == "<=" ) {

					return Data.SystemText.Get( "BattleLog_0164", new[] { filter.GetParameterText() } );
				} else if( filter.GetParameterOptionText() == "=" ) {

					return Data.SystemText.Get( "BattleLog_0194", new[] { filter.GetParameterText() } );
				}
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Checks run in a fixed priority order, so a list holding both a unit filter and a spell
	/// filter yields the unit text. An empty list yields string.Empty.
	/// </summary>
	public static string _GetCardTypeByFilterList( List<ISkillCardFilter> filters ) {
		if( filters.Any( f => f is SkillUnitFilter ) ) { return Data.SystemText.Get( "BattleLog_0172" ); }
		if( filters.Any( f => f is SkillSpellFilter ) ) { return Data.SystemText.Get( "BattleLog_0173" ); }
		if( filters.Any( f => f is SkillChantFieldFilter ) ) { return Data.SystemText.Get( "BattleLog_0176" ); }
		if( filters.Any( f => f is SkillFieldFilter ) ) { return Data.SystemText.Get( "BattleLog_0175" ); }
		if( filters.Any( f => f is SkillSpellAndFieldFilter ) ) { return Data.SystemText.Get( "BattleLog_0183" ); }
		return string.Empty;
	}

	/// <summary>
	/// Tries the apply filters when isTarget is set; otherwise it tries the condition card filters
	/// first and then the filters implied by the first condition variable. When nothing matches, it
	/// returns the fallback text on the last line.
	/// </summary>
	public static string _GetSpecificCardType( SkillBase skill, bool isTarget ) {
		if( isTarget ) {
			string type = _GetCardTypeByFilterList( skill.ApplyCardFilterList );
			// Compared against string.Empty so that a miss moves on to the fallback instead of
			// returning an empty type.
			if( type != string.Empty ) { return type; }
		} else {
			if( skill.ConditionCardFilterList.Count > 0 ) {
				string type = _GetCardTypeByFilterList( skill.ConditionCardFilterList );
				if( type != string.Empty ) { return type; }
			}
			if( skill.ConditionFilterCollection.VariableCompareFilter.Count > 0 ) {
				string variableName = skill.ConditionFilterCollection.VariableCompareFilter.First().Lhs.Trim( new[] { '{', '}' } );

				VariableSkillFilterCollection collection = new VariableSkillFilterCollection();

				SkillFilterCreator.SetupVariable( collection, variableName, skill.SkillPrm.ownerCard );
				if( collection.CardFilterList.Count > 0 ) {
					string type = _GetCardTypeByFilterList( collection.CardFilterList );
					if( type != string.Empty ) { return type; }
				}
			}
		}
		// _GetSpecificCard compares its card type with this same text to tell that no specific
		// type was found, so both places must use the same key.
		return Data.SystemText.Get( "BattleLog_0174" );
	}

	/// <summary>
	/// Clan is checked before tribe on both sides. On the target side, the clan text gets an extra
	/// fragment when the filter's option is NOTEQUAL. On the condition side, the clan name is
	/// returned bare, with no operator. The variable path picks the first compare filter whose Lhs
	/// mentions the tribe keyword, not simply the first compare filter.
	/// </summary>
	public static string _GetSpecificCardTribeClan( SkillBase skill, bool isTarget ) {
		if( isTarget ) {
			if( skill.ApplyCardFilterList.Any( f => f is SkillClanFilter ) ) {
				SkillClanFilter clanFilter = skill.ApplyCardFilterList.First( f => f is SkillClanFilter ) as SkillClanFilter;

				string clanText = GameMgr.GetIns().GetDataMgr().GetClanNameByKey( (int)clanFilter._clan );
				// When the option is anything other than NOTEQUAL, the second template argument is
				// empty, so the template shows the clan alone.
				string oper = ( clanFilter.OptionText == SkillFilterCreator.NOTEQUAL ) ? Data.SystemText.Get( "BattleLog_0238" ) : string.Empty;

				return Data.SystemText.Get( "BattleLog_0234", new[] { clanText, oper } );
			} else if( skill.ApplyCardFilterList.Any( f => f is SkillTribeFilter ) ) {
				SkillTribeFilter tribeFilter = skill.ApplyCardFilterList.First( f => f is SkillTribeFilter ) as SkillTribeFilter;

				return DataMgr.GetTribeNameByKey( (int)tribeFilter._type );
			}
		} else {
			if( skill.ConditionCardFilterList.Any( f => f is SkillClanFilter ) ) {
				SkillClanFilter clanFilter = skill.ConditionCardFilterList.First( f => f is SkillClanFilter ) as SkillClanFilter;

				return GameMgr.GetIns().GetDataMgr().GetClanNameByKey( (int)clanFilter._clan );

			} else if( skill.ConditionCardFilterList.Any( f => f is SkillTribeFilter ) ) {
				SkillTribeFilter tribeFilter = skill.ConditionCardFilterList.First( f => f is SkillTribeFilter ) as SkillTribeFilter;

				return DataMgr.GetTribeNameByKey( (int)tribeFilter._type );

			} else if( skill.ConditionFilterCollection.VariableCompareFilter.Any( f => f.Lhs.Contains( SkillFilterCreator.ContentKeyword.tribe.ToString() ) ) ) {
				// FirstOrDefault cannot return null here because the enclosing Any matched the
				// same predicate.
				string variableName = skill.ConditionFilterCollection.VariableCompareFilter.
					FirstOrDefault( f => f.Lhs.Contains( SkillFilterCreator.ContentKeyword.tribe.ToString() ) ).Lhs.Trim( new[] { '{', '}' } );

				VariableSkillFilterCollection collection = new VariableSkillFilterCollection();

				SkillFilterCreator.SetupVariable( collection, variableName, skill.SkillPrm.ownerCard );

				// The expanded variable may carry no tribe filter; in that case the null check
				// below makes the method fall through to string.Empty.
				ISkillCardFilter tribeFilter = collection.CardFilterList.FirstOrDefault( f => f is SkillTribeFilter );

				if( tribeFilter != null ) {
					return DataMgr.GetTribeNameByKey( (int)( tribeFilter as SkillTribeFilter )._type );
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Only a "!=" id filter produces text: the card named by the first id in the filter is shown
	/// as the excluded card. An "=" id filter is handled by _GetSpecificCard instead.
	/// </summary>
	public static string _GetSpecificCardException( SkillBase skill ) {
		if( skill.ApplyCardFilterList.Any( f => f is SkillParameterIdFilter ) ) {
			SkillParameterIdFilter idFilter = skill.ApplyCardFilterList.First( f => f is SkillParameterIdFilter ) as SkillParameterIdFilter;

			if( idFilter.GetOptionText() == "!=" ) {
				// The first filter id is parsed as an integer card id and looked up in the battle
				// card master to get its display name.
				CardParameter cardParameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId( int.Parse( idFilter.GetFilterId().First() ) );

				return Data.SystemText.Get( "BattleLog_0166", new[] { cardParameter.CardName } );
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Builds the count phrase only for target descriptions, and picks the source of the number
	/// from the select or target filter type. The number comes from a literal random count, the
	/// user-select count, the size of the last-target list, or the number of drawn cards still in
	/// hand. If none of these apply, it returns a generic fallback text.
	/// </summary>
	public static string _GetSpecificCardTargetCount( SkillBase skill, bool isTarget ) {
		if( !isTarget ) { return string.Empty; }
		if( skill.ApplySelectFilter is SkillRandomSelectFilter ) {
			SkillRandomSelectFilter selectFilter = skill.ApplySelectFilter as SkillRandomSelectFilter;
			// A random count that depends on a variable has no fixed number to show, so it returns
			// string.Empty instead of a count.
			if( !selectFilter.IsContainVariableValue() ) {
				int count = int.Parse( selectFilter.Context );
				// A literal count below 1 is not shown. For example, a Context of "2" gives the
				// template "2", while "0" gives string.Empty.
				if( count >= 1 ) {
					return Data.SystemText.Get( "BattleLog_0163", new[] { count.ToString() } );
				}
			}
			return string.Empty;
		} else if( skill.ApplySelectFilter is SkillUserSelectFilter ) {
			SkillUserSelectFilter selectFilter = skill.ApplySelectFilter as SkillUserSelectFilter;
			// CalcCount is given the skill's OptionValue, so the count shown follows the skill's
			// options rather than a fixed Context.
			return Data.SystemText.Get( "BattleLog_0163", new[] { selectFilter.CalcCount( skill.OptionValue ).ToString() } );

		} else if( skill.ApplyingTargetFilter is SkillTargetLastTargetFilter ) {
			int count = skill.SkillPrm.selfBattlePlayer.SkillInfoLastTargets.Count();
			return Data.SystemText.Get( "BattleLog_0163", new[] { count.ToString() } );

		} else if( skill.ApplyingTargetFilter is SkillTargetSkillDrewCardFilter ) {
			int count = skill.GetDrewCardInHand().Count();
			return Data.SystemText.Get( "BattleLog_0163", new[] { count.ToString() } );

		} else if( skill.ConditionTargetFilter is SkillTargetPlayedCardFilter ) {
			return string.Empty;
		}
		return Data.SystemText.Get( "BattleLog_0171" );
	}

	/// <summary>
	/// Gathers the cost, tribe/clan and type pieces first, so that an "=" id filter can overwrite
	/// them afterwards. The buff form fills a six-slot template with every piece. The short form
	/// keeps only the count and a pronoun-like fragment.
	/// </summary>
	public static string _GetSpecificCard( SkillBase skill, bool isBuffText, bool isTarget = true ) {
		string cost = _GetSpecificCardCostInformation( skill, isTarget );
		string tribeClan = _GetSpecificCardTribeClan( skill, isTarget );
		string cardType = _GetSpecificCardType( skill, isTarget );

		// The id filter is read from the apply list even when isTarget is false.
		if( skill.ApplyCardFilterList.Any( f => f is SkillParameterIdFilter ) ) {
			SkillParameterIdFilter filter = skill.ApplyCardFilterList.First( f => f is SkillParameterIdFilter ) as SkillParameterIdFilter;

			if( filter.GetOptionText() == SkillFilterCreator.EQUAL ) {
				CardParameter cardParameter =
					CardMaster.GetInstanceForBattle().GetCardParameterFromId( int.Parse( filter.GetFilterId().First() ) );

				// A single named card makes tribe or clan redundant, so that slot is cleared and
				// the card name takes the type slot. The cost text is left as it is.
				tribeClan = string.Empty;
				cardType = cardParameter.CardName;
			}
		}

		string exception = _GetSpecificCardException( skill );
		string count = _GetSpecificCardTargetCount( skill, isTarget );

		if( isBuffText ) {
			string theyText = string.Empty;

			// && binds tighter than ||, so this reads as (isTarget and an apply tribe filter) or
			// (not isTarget and either a condition tribe filter or a tribe variable).
			if( isTarget && ( skill.ApplyCardFilterList.Any( f => f is SkillTribeFilter ) ) ||
				!isTarget && ( ( skill.ConditionCardFilterList.Any( f => f is SkillTribeFilter ) ) ||
				 skill.ConditionFilterCollection.VariableCompareFilter.Any(
					 f => f.Lhs.Contains( SkillFilterCreator.ContentKeyword.tribe.ToString() ) ) ) ) {
				theyText = Data.SystemText.Get( "BattleLog_0252" );
			}

			return Data.SystemText.Get( "BattleLog_0156", new[] { cost, tribeClan, cardType, exception, count, theyText } );
		} else {
			string they = Data.SystemText.Get( "BattleLog_0225" );
			// The fragment is dropped only when nothing narrows the card: no cost, no tribe or
			// clan, the fallback type text, and no exclusion. A card name from an "=" id filter
			// keeps the fragment.
			if( ( cost == string.Empty && tribeClan == string.Empty ) &&
				( cardType == Data.SystemText.Get( "BattleLog_0174" ) &&
				  exception == string.Empty ) ) {
				they = string.Empty;
			}

			return Data.SystemText.Get( "BattleLog_0161", new[] { count, they } );
		}
	}

	/// <summary>
	/// Returns the target phrase for the skill. A combined case is checked first, in which one
	/// and-filter targets opponent units and another targets the player's own class. After that,
	/// ApplyingTargetFilter is matched by type in a fixed order. Hand and deck targets embed a full
	/// _GetSpecificCard description.
	/// </summary>
	public static string _GetSkillTarget( SkillBase skill, bool isBuffText ) {
		if( skill.ApplyFilterCollection.ApplyAndFilter.Any(
			f => ( f.BattlePlayerFilter is OpponentBattlePlayerFilter ) &&
			f.CardFilterList.Any( c => c is SkillUnitFilter ) ) ) {

			if( skill.ApplyFilterCollection.ApplyAndFilter.Any(
				f => ( f.BattlePlayerFilter is SelfBattlePlayerFilter ) &&
				f.CardFilterList.Any( c => c is SkillClassFilter ) ) ) {
				return Data.SystemText.Get( "BattleLog_0147" );
			}
		}

		if( skill.ApplyingTargetFilter is SkillTargetBeAttackedFilter ) {
			return Data.SystemText.Get( "BattleLog_0063" );
		} else if( skill.ApplyingTargetFilter is SkillTargetAttackerFilter ) {
			return Data.SystemText.Get( "BattleLog_0101" );
		} else if( skill.ApplyingTargetFilter is SkillTargetFightTargetFilter ) {
			return Data.SystemText.Get( "BattleLog_0103" );
		} else if( skill.ApplyingTargetFilter is SkillTargetSelfFilter ) {
			return Data.SystemText.Get( "BattleLog_0064" );
		} else if( skill.ApplyingTargetFilter is SkillTargetSkillDrewCardFilter ) {
			// Drawn-card targets use a different text in buff form than in the plain log.
			if( isBuffText ) { return Data.SystemText.Get( "BattleLog_0118" ); }
			return Data.SystemText.Get( "BattleLog_0065" );
		} else if( skill.ApplyingTargetFilter is SkillTargetHandOtherSelfFilter ||
			   skill.ApplyingTargetFilter is SkillTargetHandFilter ) {
			return Data.SystemText.Get( "BattleLog_0082", new[] { _GetSpecificCard( skill, isBuffText, true ) } );
		} else if( skill.ApplyingTargetFilter is SkillTargetDeckFilter ) {
			return Data.SystemText.Get( "BattleLog_0083", new[] { _GetSpecificCard( skill, isBuffText, true ) } );
		} else if( skill.ApplyingTargetFilter is SkillTargetSummonedCardFilter ) {
			return Data.SystemText.Get( "BattleLog_0093" );
		} else if( skill.ApplyingTargetFilter is SkillTargetPlayedCardFilter ) {
			return Data.SystemText.Get( "BattleLog_0118" );
		} else if( skill.ApplyingTargetFilter is SkillTargetInPlayFilter ) {
			// For in-play targets, the card filters are scanned in order and the first one that
			// can decide the text returns. A class filter with a player filter that is neither
			// self nor opponent does not return, so the scan moves on to the next filter.
			for( int i = 0, size = skill.ApplyCardFilterList.Count; i < size; i++ ) {
				if( skill.ApplyCardFilterList[i] is SkillClassFilter ) {
					if( skill.ApplyBattlePlayerFilter is SelfBattlePlayerFilter ) {
						return Data.SystemText.Get( "BattleLog_0115" );
					} else if( skill.ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ) {
						return Data.SystemText.Get( "BattleLog_0004" );
					}
				} else if( skill.ApplyCardFilterList[i] is SkillUnitAndClassFilter ) {
					if( skill.ApplySelectFilter != null ) {
						// A select filter other than select-all or select-null means only some
						// units are chosen, and that takes priority over which side is targeted.
						if( !( skill.ApplySelectFilter is SkillSelectAllFilter ) && !( skill.ApplySelectFilter is SkillSelectNullFilter ) ) {
							return Data.SystemText.Get( "BattleLog_0120" );
						} else if( skill.ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ) {
							return Data.SystemText.Get( "BattleLog_0112" );
						} else if( skill.ApplyBattlePlayerFilter is SelfBattlePlayerFilter ) {
							return Data.SystemText.Get( "BattleLog_0190" );
						}
					} else {
						// A null select filter only logs an error; the loop continues and may end
						// at the final string.Empty.
						Debug.LogError( "ApplySelectFilter is not allowed null!" );
					}
				} else if( skill.ApplyCardFilterList[i] is SkillUnitFilter ) {
					if( skill.ApplySelectFilter != null ) {
						// Any player filter that is not the opponent's maps to the "me" keyword,
						// which is then turned into display text.
						string raw = ( skill.ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ) ?
								 SkillFilterCreator.ContentKeyword.op.ToStringCustom() : SkillFilterCreator.ContentKeyword.me.ToStringCustom();

						string character = _ConvertSkillConditionCharacter( raw );

						// Select-all or select-null means the whole side is affected, so no count
						// is shown. Any other selector gets its count from _GetSkillTargetCount.
						if( !( skill.ApplySelectFilter is SkillSelectAllFilter ) && !( skill.ApplySelectFilter is SkillSelectNullFilter ) ) {
							string targetCount = _GetSkillTargetCount( skill );

							return Data.SystemText.Get( "BattleLog_0133", new[] { targetCount, character } );
						} else {
							return Data.SystemText.Get( "BattleLog_0124", new[] { character } );
						}
					} else {
						Debug.LogError( "ApplySelectFilter is not allowed null!" );
					}
				}
			}
		} else if( skill.ApplyingTargetFilter is SkillTargetInPlayOtherSelfFilter ) {
			// Random selection among other in-play cards has its own text; every other selector
			// shares the fallback.
			if( skill.ApplySelectFilter is SkillRandomSelectFilter ) {
				return Data.SystemText.Get( "BattleLog_0146" );
			}
			return Data.SystemText.Get( "BattleLog_0121" );
		} else if( skill.ApplyingTargetFilter is SkillTargetLastTargetFilter ) {
			return Data.SystemText.Get( "BattleLog_0118" );
		} else if( skill.ApplyingTargetFilter is SkillTargetInplaySelfAndClassFilter ) {
			return Data.SystemText.Get( "BattleLog_0214" );
		} else if( skill.ApplyingTargetFilter is SkillTargetTokenDrawCardFilter ||
				   skill.ApplyingTargetFilter is SkillTargetReturnCardFilter ) {
			// These target types deliberately give no target phrase, which is the same result as
			// the final fallback.
			return string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the duration phrase from the first matching rule. An in-play period preprocess comes
	/// first, and isNow picks between two texts. After it come a turn-start stop aimed at "op", a
	/// turn condition with judgeFlg set, and a turn-end stop.
	/// </summary>
	public static string _GetSkillPeriod( SkillBase skill, bool isNow ) {
		// The pattern test after FirstOrDefault is false when nothing is found, so a missing
		// preprocess falls through to the next check.
		if( skill.PreprocessList.FirstOrDefault( pre => pre is SkillPreprocessInPlayPeriodOfTime ) is SkillPreprocessInPlayPeriodOfTime ) {
			return ( isNow ) ? Data.SystemText.Get( "BattleLog_0091" ) : Data.SystemText.Get( "BattleLog_0159" );

		} else if( skill.ConditionCheckerList.Any( a => a is SkillPreprocessTurnStartStop && ( a as SkillPreprocessTurnStartStop ).Target == "op" ) ) {
			return Data.SystemText.Get( "BattleLog_0189" );

		} else if( skill.ConditionCheckerList.Any( a => a is SkillConditionTurn && ( a as SkillConditionTurn ).judgeFlg ) ) {
			return Data.SystemText.Get( "BattleLog_0126" );

		} else if( skill.ConditionCheckerList.Any( a => a is SkillPreprocessTurnEndStop ) ) {
			return Data.SystemText.Get( "BattleLog_0215" );
		}
		return string.Empty;
	}

	/// <summary>
	/// Each trigger counter is checked in a fixed order, and the first non-zero one decides the
	/// timing text. A play trigger is checked first and gives string.Empty, so a skill that also
	/// has another trigger still gets no timing text.
	/// </summary>
	protected static string _GetSkillTiming( SkillBase skill, bool isBuffText ) {
		if( skill.OnWhenPlayStart != 0 ) { return string.Empty; }

		if( skill.OnWhenDestroyStart != 0 ) { return Data.SystemText.Get( "BattleLog_0066" ); }

		if( skill.OnBeforeAttackStart != 0 ) {
			if( skill.ConditionCheckerList.Any( f => f is SkillConditionAttakerIsOther ) ) {
				return Data.SystemText.Get( "BattleLog_0192" );
			}
			return Data.SystemText.Get( "BattleLog_0067" );
		}

		if( skill.OnAfterAttackStart != 0 ) { return Data.SystemText.Get( "BattleLog_0254" ); }

		if( skill.OnWhenFightStart != 0 ) { return Data.SystemText.Get( "BattleLog_0102" ); }

		if( skill.OnSelfTurnStartStart != 0 ) { return Data.SystemText.Get( "BattleLog_0068" ); }

		if( skill.OnSelfTurnEndStart != 0 ) { return Data.SystemText.Get( "BattleLog_0069" ); }

		if( skill.OnWhenSummonOtherStart != 0 ) {
			// Summon-other timing is described only when the skill applies to the player's own
			// side; otherwise the text is empty.
			if( skill.ApplyBattlePlayerFilter is SelfBattlePlayerFilter ) {
				return Data.SystemText.Get( "BattleLog_0092", new[] { _GetSpecificCard( skill, isBuffText, false ) } );
			}
			return string.Empty;
		}

		if( skill.OnWhenPlayOtherStart != 0 ) {
			// A played-spell condition gets a dedicated text. Any other played card is described
			// from the condition side by _GetSpecificCard with isTarget false.
			if( skill.ConditionTargetFilter is SkillTargetPlayedCardFilter ) {
				if( skill.ConditionCardFilterList.Any( c => c is SkillSpellFilter ) ) {
					return Data.SystemText.Get( "BattleLog_0108" );
				}
			}
			return Data.SystemText.Get( "BattleLog_0117", new[] { _GetSpecificCard( skill, isBuffText, false ) } );
		}

		if( skill.OnWhenDamageStart != 0 ) { return Data.SystemText.Get( "BattleLog_0127" ); }

		if( skill.OnWhenDestroyOtherStart != 0 ) { return Data.SystemText.Get( "BattleLog_0257", new[] { _GetSpecificCard( skill, isBuffText, false ) } ); }

		// These triggers deliberately produce no timing text.
		if( skill.OnWhenDrawOtherStart != 0 ) { return string.Empty; }
		if( skill.OnWhenPpHealStart != 0 ) { return string.Empty; }
		if( skill.OnOpponentTurnEndStart != 0 ) { return string.Empty; }
		if( skill.OnWhenReturnOtherStart != 0 ) { return Data.SystemText.Get( "BattleLog_0264" ); }

		return string.Empty;
	}

	/// <summary>
	/// The count is computed from the skill's OptionValue by the select filter, and is empty when
	/// the skill has no select filter.
	/// </summary>
	protected static string _GetSkillTargetCount( SkillBase skill ) {
		if( skill.ApplySelectFilter != null ) {
			return skill.ApplySelectFilter.CalcCount( skill.OptionValue ).ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// Only the first use-PP preprocess is read, and its ConsumeValue is inserted into the
	/// template; a skill without one gets string.Empty.
	/// </summary>
	protected static string _GetSkillPreProcessText( SkillBase skill ) {
		SkillPreprocessBase skill_pp = skill.PreprocessList.FirstOrDefault( s => s is SkillPreprocessUsePp ) as SkillPreprocessBase;

		if( skill_pp != null ) {
			int consumePP = ( skill_pp as SkillPreprocessUsePp ).ConsumeValue;

			return Data.SystemText.Get( "BattleLog_0236", new[] { consumePP.ToString() } );
		}

		return string.Empty;
	}

	/// <summary>
	/// int.MinValue marks an absent key. A set value wins over an add value, so with set 3 and add
	/// 1 the result is "3". Only the bare number is returned, with no sign or wording.
	/// </summary>
	protected static string _GetSkillOptionSetCost( SkillBase skill ) {
		int setCost = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.set, int.MinValue );
		int addCost = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.add, int.MinValue );

		if( setCost != int.MinValue ) {
			return setCost.ToString();
		}

		if( addCost != int.MinValue ) {
			return addCost.ToString();
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns the first applicable condition phrase. The order is: resonance with judgeFlg set,
	/// then the variable-compare rules, then a judged turn condition, then a play-count condition,
	/// then once-per-turn. Most variable rules look only at the first compare filter. Its trimmed
	/// Lhs and its operator choose the branch, and Rhs supplies the number.
	/// </summary>
	protected static string _GetSkillDetailCondition( SkillBase skill ) {
		// [ 共鳴 ]
		if( skill.ConditionCheckerList.Any( f => f is SkillConditionResonance ) ) {
			SkillConditionResonance resonance = skill.ConditionCheckerList.First( f => f is SkillConditionResonance ) as SkillConditionResonance;

			if( resonance.judgeFlg ) {
				return Data.SystemText.Get( "BattleLog_0169" );
			}
		}

		// [ 条件 ] JSON には variableFilters と conditionFilter がある
		List<SkillVariableComareFilter> variableList = skill.ConditionFilterCollection.VariableCompareFilter;
		// The filter collection is built once from the first compare filter and reused by all the
		// branches below.
		if( variableList.Count > 0 ) {
			SkillVariableComareFilter comareFilter = variableList.First();

			string op = comareFilter.Compare;
			string variableName = comareFilter.Lhs.Trim( '{', '}' );
			VariableSkillFilterCollection collection = new VariableSkillFilterCollection();

			SkillFilterCreator.SetupVariable( collection, variableName, skill.SkillPrm.ownerCard );

			// 1. #me.deck.unique_base_card_id_card#
			if( variableName.Contains( ME_DECK_NOT_DUPLICATION ) ) {
				// The operator "=" picks one text; every other operator picks the other.
				if( op == "=" ) { return Data.SystemText.Get( "BattleLog_0260" ); }
				return Data.SystemText.Get( "BattleLog_0259" );
			}

			// 2. #op.inplay.unit.count#
			if( variableName.Contains( OP_INPLAY_UNIT_COUNT ) ) {
				string comareValue = comareFilter.Rhs;

				// Only "> 0" and "= 0" produce text here. Because of the else-if chain, this
				// variable skips the two branches below, but it can still reach the later hand,
				// class and PP checks.
				if( op == ">" && comareValue == "0" ) {
					return Data.SystemText.Get( "BattleLog_0158" );
				} else if( op == "=" && comareValue == "0" ) {
					return Data.SystemText.Get( "BattleLog_0181" );
				}
			} else if( collection.CardCountFilter != null && ( collection.BattlePlayerFilter is SelfBattlePlayerFilter ) ) {
				string val = comareFilter.Rhs;

				// [ 条件 ] 指定した縛りのカードが場にいないか手札にないか
				if( collection.CardFilterList.Any( f => f is SkillParameterIdFilter ) ) {
					SkillParameterIdFilter idFilter = collection.CardFilterList.FirstOrDefault( f => f is SkillParameterIdFilter ) as SkillParameterIdFilter;

					// "equal" で指定したカードをフィルタリングしている場合
					// 1. inplay.count = 0 :手札にいる場合
					// 2. hand.count = 0 :場にいるの場合
					string card_name = CardMaster.GetInstanceForBattle().GetCardParameterFromId( int.Parse( idFilter.GetFilterId().First() ) ).CardName;
					// This looks at every compare filter, not just the first. When one filter
					// checks a me.inplay variable against "0" and another checks a me.hand
					// variable against "0", the card is absent from both places and both areas are
					// reported together.
					if( variableList.Any( f => f.Lhs.Contains( ME_INPLAY ) && f.Rhs == "0" ) ) {
						if( variableList.Any( f => f.Lhs.Contains( ME_HAND ) && f.Rhs == "0" ) ) {
							return Data.SystemText.Get( "BattleLog_0193", new[] { card_name, Data.SystemText.Get( "BattleLog_0177" ) } );
						}
					}

					if( op == "=" && val == "0" ) {
						// A single "= 0" check names one area: the hand when the collection's
						// target is the hand, otherwise the in-play area.
						string area = ( collection.TargetFilter is SkillTargetHandFilter ) ? Data.SystemText.Get( "BattleLog_0206" ) : Data.SystemText.Get( "BattleLog_0205" );
						return Data.SystemText.Get( "BattleLog_0193", new[] { card_name, area } );
					}
				}

				if( op == ">" && val == "0" ) {
					// For a positive count, a field filter is checked before a unit filter, so a
					// collection holding both gives the field text.
					if( collection.CardFilterList.Any( f => f is SkillFieldFilter ) ) { return Data.SystemText.Get( "BattleLog_0149" ); }
					if( collection.CardFilterList.Any( f => f is SkillUnitFilter ) ) { return Data.SystemText.Get( "BattleLog_0148" ); }
				}

			} else if( collection.ParameterSelectFilter is SkillParameterTurnDamageValueFilter ) {
				// Rhs must be an integer here. "<" is shown as an inclusive bound, so "< 5" is
				// written with 4.
				int valNumber = int.Parse( comareFilter.Rhs );

				if( op == ">=" ) { return Data.SystemText.Get( "BattleLog_0197", new[] { valNumber.ToString() } ); }
				if( op == "<" ) { return Data.SystemText.Get( "BattleLog_0198", new[] { ( valNumber - 1 ).ToString() } ); }
			}

			// [ 条件 ] #me.hand.count#
			if( variableName.Contains( ME_HAND_COUNT ) ) {
				string val = comareFilter.Rhs;

				if( op == "<=" ) {
					return Data.SystemText.Get( "BattleLog_0187", new[] { val } );

				} else if( op == "<" ) {
					int intVal = int.Parse( val ) - 1;
					return Data.SystemText.Get( "BattleLog_0187", new[] { intVal.ToString() } );

				} else if( op == ">=" ) {
					return Data.SystemText.Get( "BattleLog_0188", new[] { val } );

				} else if( op == ">" ) {
					int intVal = int.Parse( val ) + 1;
					return Data.SystemText.Get( "BattleLog_0188", new[] { intVal.ToString() } );
				}
			}

			// [ 条件 ] #me.inplay.class.ep#
			if( variableName.Contains( ME_INPLAY_CLASS_EP ) ) {
				// Returned whatever the operator and value are.
				return Data.SystemText.Get( "BattleLog_0177" );
			}

			// [ 条件 ] #op.inplay.class.unit.count#
			if( collection.BattlePlayerFilter != null && collection.TargetFilter is SkillTargetInPlayFilter &&
				collection.CardFilterList.Count > 0 && collection.CardCountFilter != null ) {

				// Reads the first three dot-separated parts of the name as player, area and card
				// type. For example, "op.inplay.unit.count" gives "op", "inplay" and "unit". A
				// part that a converter does not recognize becomes an empty slot.
				string[] splitData = variableName.Split( '.' );
				string character = _ConvertSkillConditionCharacter( splitData[0] );
				string sourceArea = _ConvertSkillConditionTarget( splitData[1] );
				string cardType = _ConvertSkillConditionCardType( splitData[2] );
				string compareResult = comareFilter.Rhs;

				// Only "=", ">=" and "<=" have templates; other operators fall through to the
				// checks that follow.
				switch( op ) {
				case "=":
					return Data.SystemText.Get( "BattleLog_0200", new[] { character, sourceArea, cardType, compareResult } );
				case ">=":
					return Data.SystemText.Get( "BattleLog_0209", new[] { character, sourceArea, cardType, compareResult } );
				case "<=":
					return Data.SystemText.Get( "BattleLog_0210", new[] { character, sourceArea, cardType, compareResult } );
				}
			}

			// [ 条件 ] #me.inplay.class.pp#
			if( variableName.Contains( ME_INPLAY_CLASS_PP ) ) {

				string val = comareFilter.Rhs;

				// Only ">=" has a PP template; other operators fall through.
				switch( op ) {
				case ">=":
					return Data.SystemText.Get( "BattleLog_0235", new[] { val } );
				}
			}

			// [ 条件 ] #turn_play_cards#
			if( variableName.Contains( SkillFilterCreator.ContentKeyword.turn_play_cards.ToString() ) ) {
				// Rhs is shown as the required number of plays. The card is described in buff form
				// from the condition side.
				return Data.SystemText.Get( "BattleLog_0191", new[] { comareFilter.Rhs, _GetSpecificCard( skill, true, false ) } );
			}
		}

		if( skill.ConditionCheckerList.Any( f => f is SkillConditionTurn ) ) {
			// Reached when no variable rule has returned. Only a turn condition with judgeFlg set
			// produces text.
			SkillConditionTurn turnStart = skill.ConditionCheckerList.First( f => f is SkillConditionTurn ) as SkillConditionTurn;

			if( turnStart.judgeFlg ) {
				return Data.SystemText.Get( "BattleLog_0126" );
			}
		}

		if( skill.ConditionCheckerList.Any( s => s is SkillConditionPlayCount ) ) {
			// The cast is safe because the Any above found an element of this type.
			SkillConditionPlayCount count = ( SkillConditionPlayCount )skill.ConditionCheckerList.First( s => s is SkillConditionPlayCount );
			return Data.SystemText.Get( "BattleLog_0191", new[] { count.GetCount().ToString(), _GetSpecificCard( skill, true, false ) } );
		}

		// ワンモアスキルではターン1回
		if( skill.PreprocessList.Any( p => p is SkillPreprocessOncePerTurn ) ) {
			return Data.SystemText.Get( "BattleLog_0196" );
		}

		return string.Empty;
	}

	/// <summary>
	/// Wraps an already built condition phrase. A white-ritual destroy-tribe preprocess wins;
	/// otherwise a compare filter whose raw Lhs equals ME_TURN_COUNT adds its parsed Rhs turn
	/// number. If neither applies, the condition is returned unchanged, and it may be wrapped even
	/// when it is empty.
	/// </summary>
	protected static string _CombineSkillCondition( SkillBase skill, string condition ) {

		// ディバイン・レシオ
		if( skill.PreprocessList.Any( p => p is SkillPreprocessDestroyTribe && ( p as SkillPreprocessDestroyTribe ).IsWhiteRitual ) ) {
			return Data.SystemText.Get( "BattleLog_0178", new[] { condition } );
		}

		// 交渉術
		{
			// This is exact equality on the braced name, so the trimmed form
			// "me.inplay.class.turn" would not match.
			SkillVariableComareFilter comareFilter = skill.ConditionFilterCollection.VariableCompareFilter.FirstOrDefault( f => f.Lhs == ME_TURN_COUNT );

			if( comareFilter != null ) {
				int turnCtVal = int.Parse( comareFilter.Rhs );
				return Data.SystemText.Get( "BattleLog_0150", new[] { turnCtVal.ToString(), condition } );
			}
		}
		return condition;
	}

	/// <summary>
	/// Returns string.Empty when the condition follows from the trigger itself. In buff form it
	/// returns the detailed, wrapped condition, and otherwise a single generic condition text.
	/// </summary>
	protected static string _GetSkillCondition( SkillBase skill, bool isBuffText ) {
		// ターン開始で同時発動するシンセシスなどの条件文
		if( skill.ConditionCheckerList.Any( a => a is SkillConditionTurn && ( a as SkillConditionTurn ).judgeFlg ) ) {
			return string.Empty;
		}

		// All of the nested tests must pass to suppress the text: the condition card filter has a
		// basic card type, every compare filter concerns the played card or the me.inplay_self
		// count, the skill has no once-per-turn preprocess, and none of the listed checkers is
		// present.
		if( skill.ConditionCardFilterList.Any( s => s is SkillAllCardFilter ||
												s is SkillUnitFilter ||
												s is SkillClassFilter ||
												s is SkillFieldFilter ||
												s is SkillChantFieldFilter ||
												s is SkillNotChantFieldFilter ||
												s is SkillSpellFilter ||
												s is SkillUnitAndClassFilter ||
												s is SkillUnitAndAllFieldFilter ||
												s is SkillSpellAndFieldFilter ) ) {

			// The double negation reads as "no compare filter outside these two names", which is
			// also true when there are no compare filters.
			if( !skill.ConditionFilterCollection.VariableCompareFilter.Any( f => !f.Lhs.Contains( PLAYED_CARD ) && !f.Lhs.Contains( ME_INPLAY_SELF ) ) ) {

				if( !skill.PreprocessList.Any( p => p is SkillPreprocessOncePerTurn ) ) {

					if( !skill.ConditionCheckerList.Any( f => f is SkillConditionResonance ||
														  f is SkillConditionHalfLife ||
														  f is SkillConditionTurn ||
														  f is SkillPreprocessDestroyTribe ||
														  f is SkillConditionPlayCount ) ) {
						return string.Empty;
					}
				}
			}
		}

		if( isBuffText ) {
			// The detailed condition is built first and then passed to _CombineSkillCondition,
			// which may wrap it.
			return _CombineSkillCondition( skill, _GetSkillDetailCondition( skill ) );
		}

		return Data.SystemText.Get( "BattleLog_0113" );
	}

	/// <summary>
	/// Names outside the player set return string.Empty before parsing, so Str2ContentKeyword only
	/// ever sees known player names.
	/// </summary>
	public static string _ConvertSkillConditionCharacter( string character ) {
		if( !SkillFilterCreator.PLAYER_FILTER_NAMES.Contains( character ) ) { return string.Empty; }

		var keyword = SkillFilterCreator.Str2ContentKeyword( character );
		switch( keyword ) {
		case SkillFilterCreator.ContentKeyword.me:
			return Data.SystemText.Get( "BattleLog_0218" );
		case SkillFilterCreator.ContentKeyword.op:
			return Data.SystemText.Get( "BattleLog_0219" );
		case SkillFilterCreator.ContentKeyword.both:
			return Data.SystemText.Get( "BattleLog_0208" );
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Maps an area part of a variable name to its display text. The keys match those used by the
	/// hand and in-play branches of _GetSkillDetailCondition.
	/// </summary>
	protected static string _ConvertSkillConditionTarget( string target ) {
		if( !SkillFilterCreator.PLAYER_TARGET_FILTER_NAMES.Contains( target ) ) { return string.Empty; }

		var keyword = SkillFilterCreator.Str2ContentKeyword( target );
		switch( keyword ) {
		case SkillFilterCreator.ContentKeyword.inplay:
			return Data.SystemText.Get( "BattleLog_0205" );
		case SkillFilterCreator.ContentKeyword.hand:
			return Data.SystemText.Get( "BattleLog_0206" );
		case SkillFilterCreator.ContentKeyword.deck:
			return Data.SystemText.Get( "BattleLog_0207" );
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Uses the same text keys as _GetCardTypeByFilterList, so a type read from a variable name and
	/// one read from a filter list are written the same way.
	/// </summary>
	protected static string _ConvertSkillConditionCardType( string cardType ) {
		if( !SkillFilterCreator.CARD_TYPE_FILTER_NAMES.Contains( cardType ) ) { return string.Empty; }

		var keyword = SkillFilterCreator.Str2ContentKeyword( cardType );

		switch( keyword ) {
		case SkillFilterCreator.ContentKeyword.unit:
			return Data.SystemText.Get( "BattleLog_0172" );
		case SkillFilterCreator.ContentKeyword.spell:
			return Data.SystemText.Get( "BattleLog_0173" );
		case SkillFilterCreator.ContentKeyword.field:
			return Data.SystemText.Get( "BattleLog_0175" );
		case SkillFilterCreator.ContentKeyword.chant_field:
			return Data.SystemText.Get( "BattleLog_0176" );
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// A missing key defaults to 0, and negative values are clamped to 0, so -3 is shown as "0".
	/// </summary>
	protected static string _GetSkillOptionDamage( SkillBase skill ) {
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.damage, 0 );

		val = Mathf.Max( 0, val );

		return val.ToString();
	}

	/// <summary>
	/// Same default and clamping as the damage option.
	/// </summary>
	protected static string _GetSkillOptionAddDamage( SkillBase skill ) {
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.add_damage, 0 );

		val = Mathf.Max( 0, val );

		return val.ToString();
	}

	protected static string _GetSkillOptionDamageCut( SkillBase skill ) {
		// A missing cut amount defaults to 0, and a negative one is clamped to 0.
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.cut_amount, 0 );
		val = Mathf.Max( 0, val );

		return val.ToString();
	}

	protected static int _GetSkillOptionDamageClipping( SkillBase skill ) {
		// When the key is absent it returns int.MaxValue rather than a string, so callers can
		// compare it with a number.
		return skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.cut_clipping, int.MaxValue );
	}

	protected static string _GetSkillOptionHealing( SkillBase skill ) {
		// A missing or negative healing value is shown as "0".
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.healing, 0 );

		val = Mathf.Max( 0, val );

		return val.ToString();
	}

	protected static string _GetSkillOptionAddPp( SkillBase skill ) {
		// Same default and clamping as the healing option.
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.add_pp, 0 );

		val = Mathf.Max( 0, val );

		return val.ToString();
	}

	protected static string _GetSkillOptionAddOffense( SkillBase skill ) {
		// Not clamped, unlike the damage and healing options, so a negative value such as -2 is
		// shown as "-2".
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.add_offense, 0 );

		return val.ToString();
	}

	protected static string _GetSkillOptionAddLife( SkillBase skill ) {
		// Also not clamped; it defaults to 0 when the key is absent.
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.add_life, 0 );

		return val.ToString();
	}

	protected static string _GetSkillOptionMultiplyOffense( SkillBase skill ) {
		// Defaults to 1 when absent, the value that leaves offense unchanged when multiplied.
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.multiply_offense, 1 );

		return val.ToString();
	}

	protected static string _GetSkillOptionMultiplyLife( SkillBase skill ) {
		// Defaults to 1 when absent, like the offense multiplier.
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.multiply_life, 1 );

		return val.ToString();
	}

	protected static int _GetSkillOptionLifeLowerLimit( SkillBase skill ) {
		// Returned as a raw int with a default of 0, and without clamping.
		int val = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.life_lower_limit, 0 );

		return val;
	}


	protected static string _GetSkillCallCount( SkillBase skill ) {
		int callCount = skill.CallCount;
		// A call count of 0 or 1 gives no text; from 2 upward the count is shown, for example 3
		// gives the template with "3".
		if( callCount >= 2 ) {
			return Data.SystemText.Get( "BattleLog_0114", new[] { callCount.ToString() } );
		}

		return string.Empty;
	}

	protected static string _GetSkillOptionAddEp( SkillBase skill ) {
		// A missing or negative EP value is shown as "0".
		int value = skill.OptionValue.GetInt( SkillFilterCreator.ContentKeyword.add_ep, 0 );

		value = Mathf.Max( 0, value );

		return value.ToString();
	}
}
