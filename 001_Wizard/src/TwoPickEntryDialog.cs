/// <summary>
/// Gives the shared arena entry dialog its two-pick values: text ids, ticket sprite, the player's
/// two-pick ticket count and the two-pick entry data. After the base entry step runs, it records
/// the chosen pay type and switches to the two-pick view.
/// </summary>
public class TwoPickEntryDialog : ArenaEntryDialogBase
{
    protected override void Init()
    {
        _mainTextId = "Arena_0035";
        _ticketSpriteName = "icon_2pick_s";
        _arenaNameTextId = "Arena_0042";
    }

    protected override int GetTicketNum()
    {
        return Wizard.PlayerStaticData.UserTwoPickTicketNum;
    }

    protected override ArenaEntryDataBase GetEntryData()
    {
        return Wizard.Data.ArenaData.TwoPickData;
    }

    protected override void Entry()
    {
        base.Entry();
        TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
        TwoPickUI.payType = _payType;
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
    }
}
