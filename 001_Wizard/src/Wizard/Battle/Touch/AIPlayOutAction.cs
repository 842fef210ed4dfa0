using System.Collections.Generic;

namespace Wizard.Battle.Touch
{
    /// <summary>
    /// One step of a turn the AI has planned: what to do, with which card and on which targets.
    /// </summary>
    public class AIPlayOutAction
    {
        public AIPlayOutAction(PlayOutCommand command, BattleCardBase card, List<BattleCardBase> targets)
        {
            Command = command;
            Card = card;
            Targets = targets;
        }

        public PlayOutCommand Command { get; private set; }
        public BattleCardBase Card { get; private set; }
        public List<BattleCardBase> Targets { get; private set; }
    }
}
