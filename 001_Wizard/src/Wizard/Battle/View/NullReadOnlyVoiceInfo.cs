/*
 * Implements IReadOnlyVoiceInfo with no voices: every voice getter returns
 * VoiceAndWaitTime._nullVoice whatever its arguments, HasSummonTokenVoice is false, VoiceId is
 * empty, GetSkillVoiceCount reports -1 (the value ReadOnlyVoiceInfo gives when a card has no skill
 * voice list), and SetDestroyCardId ignores the ID.
 */
namespace Wizard.Battle.View
{
	public class NullReadOnlyVoiceInfo : IReadOnlyVoiceInfo
	{
		public bool HasSummonTokenVoice => false;

		public string VoiceId => string.Empty;

		public NullReadOnlyVoiceInfo()
		{
		}

		public VoiceAndWaitTime GetPlayVoice(BattlePlayerReadOnlyInfoPair playerPair, int executedFixedUseCostIndex)
		{
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetSummonTokenVoice()
		{
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetEvoVoice()
		{
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetAtkVoice(bool isEvolution)
		{
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetDestroyVoice(bool isEvolution, bool isExecutedWhiteRitual)
		{
			return VoiceAndWaitTime._nullVoice;
		}

		public VoiceAndWaitTime GetSkillVoice(bool isEvolution, int skillIndex)
		{
			return VoiceAndWaitTime._nullVoice;
		}

		public int GetSkillVoiceCount(bool isEvolution)
		{
			return -1;
		}

		public void SetDestroyCardId(int id)
		{
		}
	}
}
