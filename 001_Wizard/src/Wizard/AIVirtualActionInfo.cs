namespace Wizard
{
    /// <summary>
    /// One action of a simulated sequence: the card that acts (null for the turn end), whether it
    /// attacks the leader, and the action it follows.
    /// </summary>
    public class AIVirtualActionInfo
    {
        public AIVirtualActionInfo(AIVirtualCard actor, AIVirtualActionInfo premise)
        {
            Actor = actor;
            Premise = premise;
        }

        public AIVirtualCard Actor { get; private set; }
        public AIVirtualActionInfo Premise { get; private set; }
        public bool IsAttackLeader { get; set; }

        /// <summary>
        /// The card attacked, once the simulation has chosen it.
        /// </summary>
        public AIVirtualCard Target { get; set; }
    }
}
