namespace Wizard
{
    /// <summary>
    /// A move the simple AI can make now; RunOperation hands it to the battle.
    /// </summary>
    internal abstract class AIMove
    {
        protected AIMove(AIMoveType type)
        {
            Type = type;
        }

        public AIMoveType Type { get; private set; }

        /// <summary>
        /// isPlayer: the side that moves.
        /// </summary>
        public abstract void RunOperation(BattleMgrBase mgr, bool isPlayer);
    }
}
