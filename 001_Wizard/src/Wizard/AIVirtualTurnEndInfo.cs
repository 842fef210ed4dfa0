namespace Wizard {
    /// <summary>終了情報。相手ターン終了時も含む</summary>
    public class AIVirtualTurnEndInfo : AIVirtualActionInfo
    {
        /// <summary>終了情報</summary>
        public AIVirtualTurnEndInfo(AIVirtualActionInfo premise=null) : base(null, premise)
        {
        }
    }
}
