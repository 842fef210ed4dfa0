/*
 * Shows the player's colosseum tickets, rupies and crystals beside the cost of one entry in each.
 * It redraws on every OnEnable and whenever ColosseumEntry.EntryTaskSuccess calls UpdateHeadLine,
 * reading costs from ColosseumData and holdings from PlayerStaticData.
 */
using UnityEngine;

/// <summary>
/// コロッセオ用ヘッドライン
/// </summary>
public class ColosseumHeadLine : MonoBehaviour
{
    /// <summary>
    /// チケットの持っている枚数
    /// </summary>
    [SerializeField]
    UILabel _ticketNum;

    /// <summary>
    /// チケットの消費数
    /// </summary>
    [SerializeField]
    UILabel _ticketCost;

    /// <summary>
    /// ルピィの持っている枚数
    /// </summary>
    [SerializeField]
    UILabel _rupyNum;

    /// <summary>
    /// ルピィの消費数
    /// </summary>
    [SerializeField]
    UILabel _rupyCost;

    /// <summary>
    /// クリスタルのもっている枚数
    /// </summary>
    [SerializeField]
    UILabel _crystalNum;

    /// <summary>
    /// クリスタルの消費数
    /// </summary>
    [SerializeField]
    UILabel _crystalCost;

    void OnEnable()
    {
        UpdateHeadLine();
    }

    public void UpdateHeadLine()
    {
        int ticketCost = Wizard.Data.ArenaData.ColosseumData.ticketCost;
        int rupyCost = Wizard.Data.ArenaData.ColosseumData.rupyCost;
        int crystalCost = Wizard.Data.ArenaData.ColosseumData.crystalCost;
        Wizard.SystemText systemText = Wizard.Data.SystemText;

        _ticketNum.text = Wizard.PlayerStaticData.UserColosseumTicketNum.ToString();
        // Each cost is the only argument of its text entry; for example, a ticketCost of 1 fills
        // Arena_0045 with "1".
        _ticketCost.text = systemText.Get("Arena_0045", new string[] { ticketCost.ToString() });

        _rupyNum.text = Wizard.PlayerStaticData.UserRupyCount.ToString();
        _rupyCost.text = systemText.Get("Arena_0047", new string[] { rupyCost.ToString() });

        _crystalNum.text = Wizard.PlayerStaticData.UserCrystalCount.ToString();
        _crystalCost.text = systemText.Get("Arena_0046", new string[] { crystalCost.ToString() });
    }
}
