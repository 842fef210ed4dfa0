/*
 * Chooses the voice line a card speaks for play, token summon, evolution, attack, destruction and
 * skills, reading from VoiceDictionaries built once in the constructor. Getters try the most
 * specific line first and fall back whenever a line's Voice is null or empty. Play lines depend on
 * the cards in play on both sides. Destroy lines depend on the ID stored by SetDestroyCardId,
 * which must be set before GetDestroyVoice.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Wizard.Battle.View
{
	public class ReadOnlyVoiceInfo : IReadOnlyVoiceInfo
	{
		public const string IGNORE_OPTION = "_none";
		public static readonly int NONE_ID = -1;

		private VoiceDictionaries _voiceDictionaries;
		/// <summary>
		/// Stays NONE_ID (-1) until SetDestroyCardId is called; only GetDestroyVoice reads it.
		/// </summary>
		private int destroyCardId = NONE_ID;

		public bool HasSummonTokenVoice => _voiceDictionaries.playVoices != null && _voiceDictionaries.playVoices.HasSummonTokenVoice;
		public string VoiceId => _voiceDictionaries.VoiceId;

		public ReadOnlyVoiceInfo(int cardID, CardMaster.UseType cardMasterUseType)
		{
			_voiceDictionaries = new VoiceDictionaries(cardID, cardMasterUseType);
		}

		/// <summary>
		/// Priority is the enhance voice when the card has fixed-use-cost lines and the index is
		/// not -1, then an ally conversation line, then an enemy one, then the normal voice. A
		/// conversation line with an empty Voice falls through to the next stage.
		/// </summary>
		public VoiceAndWaitTime GetPlayVoice(BattlePlayerReadOnlyInfoPair playerPair, int executedFixedUseCostIndex)
		{
			// 目的枚数しか発動しない台詞があればそれを再生
			if (_voiceDictionaries.playVoices.HasFixedUseCost && executedFixedUseCostIndex != -1)
			{
				return _voiceDictionaries.playVoices.GetEnhanceVoice(executedFixedUseCostIndex);
			}

			// Ally_Convボイスを再生(同じカードが複数いる場合,ランダムで1枚再生)
			if (_voiceDictionaries.playVoices.AllyComvoList.Count > 0)
			{
				// Keeps the listed partner IDs that match a base card ID in the player's own play
				// area, e.g. {100, 200} with only 200 in play gives {200}; an ID listed twice
				// stays twice and doubles its odds.
				var allybaseIDs =
					_voiceDictionaries.playVoices.AllyComvoList
						.Where(c => playerPair.ReadOnlySelf.SkillInfoInPlayCards.Any(o => c == o.BaseParameter.BaseCardId));

				if (allybaseIDs.Count() != 0)
				{
					var voice = _voiceDictionaries.playVoices.GetAllyConvVoice(allybaseIDs.ToArray()[new System.Random().Next(0, allybaseIDs.Count())]);
					if (!string.IsNullOrEmpty(voice.Voice))
					{
						return voice;
					}
				}
			}

			// Enemy_Convボイスを再生(同じカードが複数いる場合,ランダムで1枚再生)
			if (_voiceDictionaries.playVoices.EnemyComvoList.Count > 0)
			{
				var enemybaseIDs =
					_voiceDictionaries.playVoices.EnemyComvoList
						.Where(c => playerPair.ReadOnlyOpponent.SkillInfoInPlayCards.Any(o => c == o.BaseParameter.BaseCardId));

				if (enemybaseIDs.Count() != 0)
				{
					var voice = _voiceDictionaries.playVoices.GetEnemyConvVoice(enemybaseIDs.ToArray()[new System.Random().Next(0, enemybaseIDs.Count())]);
					if (!string.IsNullOrEmpty(voice.Voice))
					{
						return voice;
					}
				}
			}
			// Normalボイスを再生
			return _voiceDictionaries.playVoices.GetNormalVoice();
		}

		public VoiceAndWaitTime GetSummonTokenVoice()
		{
			return _voiceDictionaries.playVoices.GetSummonTokenVoice();
		}

		public VoiceAndWaitTime GetEvoVoice()
		{
			return _voiceDictionaries.evoVoices.GetNormalVoice();
		}

		public VoiceAndWaitTime GetAtkVoice(bool isEvolution)
		{
			// An evolved card uses the evolved attack line only if it is non-empty, otherwise the
			// normal attack line.
			if (isEvolution && !string.IsNullOrEmpty(_voiceDictionaries.evoAtkVoices.GetNormalVoice().Voice))
			{
				return _voiceDictionaries.evoAtkVoices.GetNormalVoice();
			}
			else
			{
				return _voiceDictionaries.atkVoices.GetNormalVoice();
			}
		}

		public VoiceAndWaitTime GetDestroyVoice(bool isEvolution, bool isExecutedWhiteRitual)
		{
			// Destroy_EnemyConvボイスを再生(同じカードが複数いる場合,ランダムで1枚再生)
			if (_voiceDictionaries.destroyVoices.EnemyComvoList.Count > 0)
			{
				// Every match equals destroyCardId, so the random pick only matters when that ID
				// is listed more than once.
				var baseIDs =
					_voiceDictionaries.destroyVoices.EnemyComvoList
						.Where(c => c == destroyCardId);

				if (baseIDs.Count() != 0)
				{
					var voice = _voiceDictionaries.destroyVoices.GetEnemyConvVoice(baseIDs.ToArray()[new System.Random().Next(0, baseIDs.Count())]);
					if (!string.IsNullOrEmpty(voice.Voice))
					{
						return voice;
					}
				}
			}

			// Normalボイスを再生
			if (isEvolution)
			{
				// For an evolved card the order is the evolved earth-rite line, then the normal
				// earth-rite line (both only with white ritual), then the evolved normal line,
				// then the normal line; each step except the last needs a non-empty Voice.
				if (isExecutedWhiteRitual && !string.IsNullOrEmpty(_voiceDictionaries.evoDestroyVoices.GetEarthRiteVoice().Voice))
				{
					return _voiceDictionaries.evoDestroyVoices.GetEarthRiteVoice();
				}
				else if (isExecutedWhiteRitual && !string.IsNullOrEmpty(_voiceDictionaries.destroyVoices.GetEarthRiteVoice().Voice))
				{
					return _voiceDictionaries.destroyVoices.GetEarthRiteVoice();
				}
				else if (!string.IsNullOrEmpty(_voiceDictionaries.evoDestroyVoices.GetNormalVoice().Voice))
				{
					return _voiceDictionaries.evoDestroyVoices.GetNormalVoice();
				}
				else
				{
					return _voiceDictionaries.destroyVoices.GetNormalVoice();
				}
			}
			else
			{
				if (isExecutedWhiteRitual && !string.IsNullOrEmpty(_voiceDictionaries.destroyVoices.GetEarthRiteVoice().Voice))
				{
					return _voiceDictionaries.destroyVoices.GetEarthRiteVoice();
				}
				else
				{
					return _voiceDictionaries.destroyVoices.GetNormalVoice();
				}
			}
		}

		public VoiceAndWaitTime GetSkillVoice(bool isEvolution, int skillIndex)
		{
			if (skillIndex == -1)
			{
				return VoiceAndWaitTime._nullVoice;
			}

			List<VoiceDictionary> skillVoices = (isEvolution) ? _voiceDictionaries.evoSkillVoices : _voiceDictionaries.skillVoices;
			// Returns the entry only when skillIndex is below the count and its normal Voice is
			// non-empty.
			if (skillVoices != null && skillVoices.Count > 0 &&
				skillVoices.Count > skillIndex && !string.IsNullOrEmpty(skillVoices[skillIndex].GetNormalVoice().Voice))
			{
				return skillVoices[skillIndex].GetNormalVoice();
			}
			else
			{
				return VoiceAndWaitTime._nullVoice;
			}
		}

		public int GetSkillVoiceCount(bool isEvolution)
		{
			List<VoiceDictionary> skillVoices = (isEvolution) ? _voiceDictionaries.evoSkillVoices : _voiceDictionaries.skillVoices;
			// -1 marks a missing list; an empty list gives 0.
			return (skillVoices == null) ? -1 : skillVoices.Count;
		}

		public void SetDestroyCardId(int id)
		{
			destroyCardId = id;
		}
	}
}
