/*
 * Fills the two-pick headline with one row for each payment method: tickets, rupies and crystals.
 * Each row shows the method's name, a holdings caption, the player's current amount and the entry
 * cost inserted into a formatted text. All values are read again from the arena and player data
 * every time the object is enabled. Amounts spent while it was hidden are therefore shown when it
 * reappears.
 */
using UnityEngine;

/// <summary>
/// 二択用ヘッドライン
/// </summary>
public class TwoPickHeadLine : MonoBehaviour
{
    /// <summary>
    /// ナイツチケット
    /// </summary>
    [SerializeField]
    private UILabel TicketName;
    [SerializeField]
    private UILabel TicketNumTitle;
    [SerializeField]
    private UILabel TicketNum;
    [SerializeField]
    private UILabel TicketCost;

    /// <summary>
    /// ルピー
    /// </summary>
    [SerializeField]
    private UILabel RupyName;
    [SerializeField]
    private UILabel RupyNumTitle;
    [SerializeField]
    private UILabel RupyNum;
    [SerializeField]
    private UILabel RupyCost;

    /// <summary>
    /// 魔晶石
    /// </summary>
    [SerializeField]
    private UILabel CrystalName;
    [SerializeField]
    private UILabel CrystalNumTitle;
    [SerializeField]
    private UILabel CrystalNum;
    [SerializeField]
    private UILabel CrystalCost;

    /// <summary>
    /// OnEnable runs on every activation, not only the first, so the labels are refreshed each time
    /// the headline is shown.
    /// </summary>
    void OnEnable()
    {
        var ticketCost = Wizard.Data.ArenaData.TwoPickData.ticketCost;
        var rupyCost = Wizard.Data.ArenaData.TwoPickData.rupyCost;
        var crystalCost = Wizard.Data.ArenaData.TwoPickData.crystalCost;
        var systemText = Wizard.Data.SystemText;

        TicketName.text = systemText.Get("Common_0114");
        // All three rows use the same caption text id for the holdings title.
        TicketNumTitle.text = systemText.Get("Shop_0044");
        TicketNum.text = Wizard.PlayerStaticData.UserTwoPickTicketNum.ToString();
        // The cost is passed as an argument that Get formats into the "Arena_0045" text.
        TicketCost.text = systemText.Get("Arena_0045", ticketCost.ToString());

        RupyName.text = systemText.Get("Common_0115");
        RupyNumTitle.text = systemText.Get("Shop_0044");
        RupyNum.text = Wizard.PlayerStaticData.UserRupyCount.ToString();
        RupyCost.text = systemText.Get("Arena_0047", rupyCost.ToString());

        CrystalName.text = systemText.Get("Common_0201");
        CrystalNumTitle.text = systemText.Get("Shop_0044");
        CrystalNum.text = Wizard.PlayerStaticData.UserCrystalCount.ToString();
        CrystalCost.text = systemText.Get("Arena_0046", crystalCost.ToString());
    }
}
