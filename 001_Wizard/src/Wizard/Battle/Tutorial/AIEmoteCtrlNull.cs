namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The emote control of an AI that shows no emotes.
    /// </summary>
    public class AIEmoteCtrlNull : IAIEmoteCtrl
    {
        public AIEmoteCtrlNull()
        {
        }
    }
}
