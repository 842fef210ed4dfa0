/*
 * Groups the settings chosen when an AI opponent is set up: class ID, logic level, deck, style and
 * emote names, and two emote flags. The constructor copies each argument into the matching public
 * field, and the fields stay writable afterward.
 */
namespace Wizard
{
    public class AISetUpData
    {
        public int                     classID;
        public AI_LOGIC_LV             logicLv;
        public string                  deckName;
        public string                  styleName;
        public string                  emoteName;
        public bool                    doesUseEmote;
        public bool                    useInnerEmote;

        public AISetUpData(int _classID, AI_LOGIC_LV _logicLv, string _deckName, string _styleName, string _emoteName,
                         bool _doesUseEmote, bool _useInnerEmote)
        {
            classID = _classID;
            logicLv = _logicLv;
            deckName = _deckName;
            styleName = _styleName;
            emoteName = _emoteName;
            doesUseEmote = _doesUseEmote;
            useInnerEmote = _useInnerEmote;
        }
    }
}
