/*
 * Builds battle inner options: a player emotion typed as IPlayerEmotion and an enemy emotion typed
 * as plain IEmotion, both from a class card view, plus card options.
 */
using Wizard.Battle;
using Wizard.Battle.Card.InnerOptions;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.View;

namespace Wizard.Battle
{
	public interface IInnerOptionsBuilder
	{
		IPlayerEmotion CreatePlayerEmotion(IClassBattleCardView classCardView);

		IEmotion CreateEnemyEmotion(IClassBattleCardView classCardView);

		CardInnerOptionsBase CreateCardOptions();
	}
}
