/*
 * Holds one buff record: the source card's base ID, the attached buff text and the source skill.
 * It also keeps a previous owner ID, which stays -1 until SetPreviouseOwnerId is called.
 * GetAttachFromCardName looks up the source card's name in the battle card master.
 */
using Wizard;

public class BuffInfo
{
    public BuffInfo(int fromBaseCardID, string attachBuff, SkillBase fromSkill)
    {
        BaseCardIDFrom = fromBaseCardID;
        AttachBuff = attachBuff;
        SkillFrom = fromSkill;

        PreviousOwnerId = -1;
    }


    public int BaseCardIDFrom { get; private set; }

    public string AttachBuff { get; private set; }
    public SkillBase SkillFrom { get; private set; }
    public int PreviousOwnerId { get; private set; }

    public bool IsRobbed { get; set; }


    public string GetAttachFromCardName()
    {
        return CardMaster.GetInstanceForBattle().GetCardParameterFromId(BaseCardIDFrom).CardName;
    }

    public void SetAttachBuff(string text)
    {
        AttachBuff = text;
    }

    public void SetPreviouseOwnerId(int id)
    {
        PreviousOwnerId = id;
    }
}
