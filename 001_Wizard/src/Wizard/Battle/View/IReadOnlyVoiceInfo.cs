/*
 * Read-only voice lookup for one card, where each getter returns a VoiceAndWaitTime picked by
 * evolved state, skill index or cost index.
 */
namespace Wizard.Battle.View
{
	/// <summary>
	/// カード1枚のボイス。場面(プレイ、進化、攻撃、破壊、スキル)ごとに流すボイスを返す。
	/// </summary>
	public interface IReadOnlyVoiceInfo
	{
		bool HasSummonTokenVoice { get; }
		string VoiceId { get; }

		VoiceAndWaitTime GetPlayVoice(BattlePlayerReadOnlyInfoPair playerPair, int executedFixedUseCostIndex);
		VoiceAndWaitTime GetSummonTokenVoice();
		VoiceAndWaitTime GetEvoVoice();
		VoiceAndWaitTime GetAtkVoice(bool isEvolution);
		VoiceAndWaitTime GetDestroyVoice(bool isEvolution, bool isExecutedWhiteRitual);
		VoiceAndWaitTime GetSkillVoice(bool isEvolution, int skillIndex);
		int GetSkillVoiceCount(bool isEvolution);
		void SetDestroyCardId(int id);
	}
}
