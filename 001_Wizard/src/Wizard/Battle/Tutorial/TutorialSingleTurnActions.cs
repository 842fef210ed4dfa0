/*
 * Hands out one turn's tutorial actions in queue order; GetNextAction dequeues from the queue it
 * was given, returning null once empty.
 */
using System.Collections.Generic;

namespace Wizard.Battle.Tutorial
{
    public class TutorialSingleTurnActions
    {
        private Queue<TutorialAction> turnActions;
        
        public TutorialSingleTurnActions(Queue<TutorialAction> turnActions){
            this.turnActions = turnActions;
        }
        
        public TutorialAction GetNextAction()
        {
			if(turnActions.Count >0){
				return turnActions.Dequeue();
			}
			return null;
        }
    }
}
