/*
 * Searches, on a background job, for the best way for the ally side to attack this turn, and pairs
 * each outcome with a precomputed hand play pattern. _CrSimulate tries every subset of ally cards
 * that can attack, every per-attacker leader flag and every ordering of enemy unit targets. Each
 * combination is simulated on a new field built from the original and then scored. The coroutine
 * yields each frame until the job finishes, then fills the two public fields, so callers should
 * read them only after it ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using System;

namespace Wizard{
	public class BestInstantAttackAI {
		//--
		private EnemyAI AI;
		private AIParamQuery paramQuery;
		//--
		public AIVirtualActionInfo Cr_FirstActionInfo;
		/// <summary>
		/// Reset to null at the start of each run and overwritten by the job whenever a candidate
		/// beats the best score so far.
		/// </summary>
		public PlayPtnWithToken Cr_BestPlayPtnWithToken;
		//----
		public BestInstantAttackAI(EnemyAI ai, AIParamQuery _paramQuery){
			AI = ai;
			paramQuery = _paramQuery;
		}
		//----
		public IEnumerator _CrSimulate(AIVirtualField originalField, PlayPtnWithToken[] bestPlayPtnsWithToken){
			// These locals are captured by the job and read here only after job.isDone.
			float maxFieldValue = float.MinValue;
			int bestFirstDeadActionIndex = int.MaxValue;
			List<AIVirtualActionInfo> bestActionInfoSequence = null;
			AIVirtualField bestField = originalField;
			Cr_BestPlayPtnWithToken = null;
			Cr_FirstActionInfo = null;
			//--

			var job = ParallelJob.Dispatch(() => {
				try {
					// Despite its name this is the total ally in-play count; subtracting the
					// survivors after a simulation gives the number of allies that died.
					int originalDeadAllyNum = originalField.AllyInplayCards.Count;
					//味方の発動順をvalueが低い順番に並び変え
					List<int> sortedInplayIndex = new List<int>();
		            // Insertion sort of positions by ascending Value, where equal values keep
		            // their original order; for example, values [5,2,5] give [1,0,2].
		            for(int i=0; i<originalField.AllyInplayCards.Count; i++){
			            AIVirtualCard card = originalField.AllyInplayCards[i];
			            int index=0;
			            for(index=0; index<sortedInplayIndex.Count; index++){
				            if(card.Value < originalField.AllyInplayCards[sortedInplayIndex[index]].Value){
					            break;
				            }
			            }
			            sortedInplayIndex.Insert(index, i);
		            }			

					// Masks run from 0 to 2^n-1, so 3 ally cards give masks 0 to 7, and bit i
					// selects sortedInplayIndex[i]. Mask 0 passes validation and is simulated once
					// with no attackers.
					int fullBreakIndex = (1 << originalField.AllyInplayCards.Count) - 1;

					for (int sortedBreakIndex=0; sortedBreakIndex <= fullBreakIndex; sortedBreakIndex++) {
						//ブレイク対象にアミュレットや攻撃できないカードが含まれていたら飛ばす
						if(!IsValidBreakIndex(originalField.AllyInplayCards, sortedInplayIndex, sortedBreakIndex)) continue;
						//降参したらもうやることないので止める
						if (AI.IsBattleEnd || AI.IsRunWeakLogic) {
							// Checked once per mask, so stopping here keeps the best result found
							// so far.
							break;
						}
						//--
						//味方の側から順列を取っていく
						//主体となる味方カードがすでに決まっているので、味方の主体選択にかかる計算時間は無くせる
						int[] allyAttackers = GetAllyAttackers(originalField, sortedInplayIndex, sortedBreakIndex);
						//--
						//enemyが生きているキャラをターゲット候補に
						List<int> enemyTargetIndexes = new List<int>();
						// Only units become targets; other enemy in-play cards are left out of the
						// permutations.
						for (int i = 0; i < originalField.EnemyInplayCards.Count; i++) {
							if (originalField.EnemyInplayCards[i].IsUnit) {
								enemyTargetIndexes.Add(i);
							}
						}
						//--
						//味方が指定したキャラを攻撃する組み合わせを求める
						List<int[]> enemyTargetMatches = AIMathematicsLibrary.EnumeratePermutations(enemyTargetIndexes).ToList();
						// Each permutation is one order of enemy targets, so the work grows
						// factorially with the number of enemy units.
						for (int i = 0; i < enemyTargetMatches.Count; i++) {
							List<int> oneSetEnemyIndexes = enemyTargetMatches[i].ToList();
							//ターゲットの組み合わせとして見た時に、味方の攻撃回数以下でenemyを倒しきれる場合はスルー
							if (!AISimulationUtility.IsValidEnemyTargetIndexes(originalField.EnemyInplayCards, oneSetEnemyIndexes)) {
								continue;
							}
							//--
							for (int p = 0; p <= (1 << allyAttackers.Length) - 1; p++) {
								// Bit i of p sets the leader flag of attacker i; for 3 attackers,
								// p=5 gives [true,false,true]. With no attackers, p takes only the
								// value 0.
								bool[] isLeaderList = GetAttackLeaderOrFollowerFlags(p, allyAttackers.Length);
								//--
								AIVirtualField simulatedField = new AIVirtualField(originalField);
								List<AIVirtualActionInfo> actionInfoSequence = AISimulationUtility.GetActionInfoSequence(simulatedField, allyAttackers, isLeaderList);
								List<AIVirtualCard> enemyTarget = AISimulationUtility.GetEnemyTargetSequence(simulatedField, oneSetEnemyIndexes);
								//--
								BattleSequencer.ExecSimulation(simulatedField, actionInfoSequence, enemyTarget, new SimulationSetting(true));
								//--
								float simulatedValue = AISimulationUtility.EvaluateField(simulatedField, EvaluationType.SIMPLE);
								//--
								int simulatedDeadAllyNum = originalDeadAllyNum - simulatedField.AllyInplayCards.Where(c => !c.IsDead).Count();
								//--
								PlayPtnWithToken currentBestPlayPtnWithToken = null;
								// Built from the simulated field's cards, so play bonuses reflect
								// the board after the attacks.
								HandEvaluationTagHoldersCollection holderCollcection = new HandEvaluationTagHoldersCollection(simulatedField.CardListSet.BothClassAndInplayCards);

								// Scores every non-null pattern from index simulatedDeadAllyNum
								// down to 0. For example, 4 allies before and 3 alive after gives
								// 1, so entries 1 and 0 are tried. The array needs at least
								// simulatedDeadAllyNum+1 entries.
								for (int index = simulatedDeadAllyNum; index >= 0; index--) {
									if (bestPlayPtnsWithToken[index] == null) {
										continue;
									}
									currentBestPlayPtnWithToken = bestPlayPtnsWithToken[index];
									if (currentBestPlayPtnWithToken != null) {
										List<int> playPtn = currentBestPlayPtnWithToken.PlayPtn;
										List<TokenPlayPattern> tokenPlayPatterns = currentBestPlayPtnWithToken.TokenPtn;
										// A pattern is skipped when its token list does not pair
										// one-to-one with its played cards. Without a token list,
										// pValue stays 0 and only the field score counts.
										if (tokenPlayPatterns != null && playPtn.Count != tokenPlayPatterns.Count) continue;
										//--
										float pValue = 0;
										if (tokenPlayPatterns != null) {
											// Cleared before replaying the pattern, because
											// NecromanceWhenPlay changes the cemetery as each card
											// is played.
											simulatedField.VirtualCemetery.ResetAllCemetery();
											for (int select = 0; select < tokenPlayPatterns.Count; select++) {
												TokenPlayPattern tokenPattern = tokenPlayPatterns[select];
												AIVirtualCard myhandCard = simulatedField.AllyHandCards[playPtn[select]];
												bool isCurrentPlayBreak = simulatedField.StyleQuery.IsPlayBreak(myhandCard.BaseCard, playPtn);
												bool isCurrentPlayAccelerated = myhandCard.IsAccelerated(playPtn);
												// Cards played as a break or accelerated skip their
												// on-field value. Break bonus plus leave value
												// counts in full for a break and is otherwise scaled
												// by BREAKBONUS_RATE_ON_FIELD.
												if (!isCurrentPlayBreak && !isCurrentPlayAccelerated) {
													pValue += myhandCard.EvaluateValueOnField(playPtn, true, true);
												}
												pValue += myhandCard.EvaluatePlayValue(playPtn);
												pValue += (myhandCard.GetBreakBonus(playPtn, false) + myhandCard.EvaluateLeaveValue(playPtn)) * (isCurrentPlayBreak ? 1 : EnemyAI.BREAKBONUS_RATE_ON_FIELD);

												pValue += holderCollcection.GetPlayBonus(myhandCard, simulatedField, playPtn);
												simulatedField.VirtualCemetery.NecromanceWhenPlay(myhandCard, playPtn);

												if (tokenPattern.tokenIds != null && tokenPattern.tokenIds.Count > 0) {
													for (int j = 0; j < tokenPattern.tokenIds.Count; j++) {
														int id = tokenPattern.tokenIds[j];
														// Each token id is turned into a virtual card and
														// valued as staying on the field, with its break and
														// leave value always scaled.
														BattleCardBase token = this.AI.tokenManager.GetTokenFromId(id, myhandCard.IsAlly);
														AIVirtualCard descendant = paramQuery.processToken(token, simulatedField, null);
														pValue += descendant.EvaluateValueOnField(playPtn, true, true);
														pValue += (descendant.GetBreakBonus(playPtn, false) + descendant.EvaluateLeaveValue(playPtn)) * EnemyAI.BREAKBONUS_RATE_ON_FIELD;
													}
												}

											}
											pValue += paramQuery.GetPlayptnBonus(playPtn);
										}

										float score = simulatedValue + pValue;
										//スコアが一番高い組み合わせを採用し、同点なら最初に死ぬ行動がより早い組み合わせを優先する
										int firstDeadActionIndex = int.MaxValue;
										// firstDeadActionIndex is the position of the first action
										// whose actor died, or int.MaxValue if none died. On equal
										// scores the lower index wins, and on a full tie the
										// earlier candidate stays.
										for (int k = 0; k < actionInfoSequence.Count; k++) {
											if (actionInfoSequence[k].Actor.IsDead) {
												firstDeadActionIndex = k;
												break;
											}
										}
										if (score > maxFieldValue || (EnemyAI.IsSameValue(score, maxFieldValue) && firstDeadActionIndex < bestFirstDeadActionIndex)) {
											maxFieldValue = score;
											bestFirstDeadActionIndex = firstDeadActionIndex;
											Cr_BestPlayPtnWithToken = currentBestPlayPtnWithToken;
											bestActionInfoSequence = actionInfoSequence;
											bestField = simulatedField;
										}
									}
								}
							}
						}
					}

				} catch (Exception){
				}
			});
			// Polls once per frame; an exception inside the job ends the search early and leaves
			// whatever best was recorded.
			while(!job.isDone){
				yield return null;
			}

			// Cr_BestPlayPtnWithToken is assigned together with bestActionInfoSequence, and only
			// from a non-null entry, so it is non-null here.
			if (bestActionInfoSequence != null && bestActionInfoSequence.Count > 0){
				Cr_FirstActionInfo = bestField.GetFirstActionInfo(bestActionInfoSequence, Cr_BestPlayPtnWithToken.PlayPtn);
			}
		}
		//----
		/// ブレイク対象のカードがすべて攻撃可能なキャラかをテストする
		private bool IsValidBreakIndex(List<AIVirtualCard> allyCards, List<int> sortedInplayIndex, int sortedBreakIndex) {
			// Bit i refers to sorted position i, not to the card's index in allyCards, so the
			// sortedInplayIndex lookup is required.
			for(int i=0; i<allyCards.Count; i++){
				bool isBreak = ((sortedBreakIndex >> i) & 1) > 0;
				if (isBreak) {
					AIVirtualCard card = allyCards[sortedInplayIndex[i]];
					if (card.IsAmulet || card.AttackableCount <= 0) {
						return false;
					}
				}
			}
			//--
			return true;
		}
		//----
		/// 味方の攻撃主体となるキャラを抽出する
		private int[] GetAllyAttackers(AIVirtualField field, List<int> sortedInplayIndex, int sortedBreakIndex) {
			// Returns original AllyInplayCards indexes in ascending-Value order, and skips amulets
			// even when their bit is set.
			List<int> allyAttackers = new List<int>();
			for (int i = 0; i < sortedInplayIndex.Count; i++) {
				AIVirtualCard card = field.AllyInplayCards[sortedInplayIndex[i]];
				if (card.IsAmulet) continue;
				if (((sortedBreakIndex >> i) & 1) > 0) {
					allyAttackers.Add(sortedInplayIndex[i]);
				}
			}
			return allyAttackers.ToArray();
		}
		//----
		/// 味方の攻撃キャラがフォロワーかリーダーかを決定する
		private bool[] GetAttackLeaderOrFollowerFlags(int index, int attackerCount) {
			// Bit i of index sets isLeaderList[i]; with 2 attackers, index 2 gives [false,true].
			bool[] isLeaderList = new bool[attackerCount];
			//--
			for (int i = 0; i < attackerCount; i++) {
				if (((index >> i) & 1) > 0) {
					isLeaderList[i] = true;
				} else {
					isLeaderList[i] = false;
				}
			}
			//--
			return isLeaderList;
		}
	}
}
