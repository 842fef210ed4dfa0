/*
 * Fills the sealed entry confirmation dialog from the my-page response and the chosen payment
 * type. The cost part shows only that payment type's icons, along with the cost, the player's
 * current amount and the amount left after paying. The pack part lists each distinct card pack
 * with how many of it are opened, followed by the phantom card pack line.
 */
namespace Wizard
{
    using System;
    using System.Linq;
    using UnityEngine;

    public class SealedEntryConfirmDialog : MonoBehaviour
    {
        [SerializeField]
        private UISprite[] _ticketIcons;
        [SerializeField]
        private UISprite[] _rupyIcons;
        [SerializeField]
        private UISprite[] _crystalIcons;
        [SerializeField]
        private UILabel _confirmationLabel;
        [SerializeField]
        private UILabel _itemNameLabel;
        [SerializeField]
        private UILabel _beforeItemNumLabel;
        [SerializeField]
        private UILabel _afterItemNumLabel;
        [SerializeField]
        private UILabel _cardPackListLabel;

        public void Init(SealedMyPageResponseData myPageResponseData, ArenaData.eARENA_PAY payType)
        {
            SetConfirmationParts(myPageResponseData.EntryData, payType);
            SetCardPackListLabel(myPageResponseData.CardPackIdList);
        }

        private void SetConfirmationParts(ArenaEntryDataBase entryData, ArenaData.eARENA_PAY payType)
        {
            // Exactly one icon group is shown for Ticket, Rupy or Crystal; any other pay type
            // hides all three.
            SetActiveSprites(_ticketIcons, payType == ArenaData.eARENA_PAY.Ticket);
            SetActiveSprites(_rupyIcons, payType == ArenaData.eARENA_PAY.Rupy);
            SetActiveSprites(_crystalIcons, payType == ArenaData.eARENA_PAY.Crystal);

            // Outside the three handled cases, both counts stay 0.
            var haveItemNum = 0;
            var useItemNum = 0;
            var confirmationText = string.Empty;
            var itemLabelText = string.Empty;
            var afterItemText = string.Empty;

            switch (payType)
            {
                case ArenaData.eARENA_PAY.Ticket:
                    haveItemNum = PlayerStaticData.UserTwoPickTicketNum;
                    useItemNum = entryData.ticketCost;
                    confirmationText = "Sealed_Entry_0004_Ticket";
                    itemLabelText = "Common_0114";
                    afterItemText = "Shop_0054";
                    break;
                case ArenaData.eARENA_PAY.Rupy:
                    haveItemNum = PlayerStaticData.UserRupyCount;
                    useItemNum = entryData.rupyCost;
                    confirmationText = "Sealed_Entry_0004_Rupy";
                    itemLabelText = "Common_0115";
                    afterItemText = "Shop_0056";
                    break;
                case ArenaData.eARENA_PAY.Crystal:
                    haveItemNum = PlayerStaticData.UserCrystalCount;
                    useItemNum = entryData.crystalCost;
                    confirmationText = "Sealed_Entry_0004_Crystal";
                    itemLabelText = "Common_0201";
                    afterItemText = "Shop_0055";
                    break;
            }

            var textData = Data.SystemText;
            // The cost is passed in as the text argument.
            _confirmationLabel.text = textData.Get(confirmationText, useItemNum.ToString());
            _itemNameLabel.text = textData.Get(itemLabelText);
            _beforeItemNumLabel.text = haveItemNum.ToString();
            // The remaining amount is held minus cost, so 3 tickets held with a cost of 1 shows 2.
            // It is not clamped, so a cost above the holding shows a negative number.
            _afterItemNumLabel.text = textData.Get(afterItemText, (haveItemNum - useItemNum).ToString());
        }

        private void SetCardPackListLabel(string[] cardPackIdList)
        {
            // Distinct keeps first-seen order, so packs appear in the order the response lists
            // them.
            var distinctCardPackIdList = cardPackIdList.Distinct().ToArray();

            var textData = Data.SystemText;
            _cardPackListLabel.text = textData.Get("Sealed_Entry_0005") + "\n";
            for (int i = 0; i < distinctCardPackIdList.Length; i++)
            {
                var cardPackId = distinctCardPackIdList[i];
                // Counts every occurrence of the id in the full array. For example, ["A", "A",
                // "B"] gives A formatted with count 2, then B by name alone, since a single pack
                // skips the count text.
                var numCardPacksOpened = cardPackIdList.Count(id => id == cardPackId);
                var cardPackName = Data.Master.CardSetNameMgr.Get(cardPackId).LongName;
                _cardPackListLabel.text +=
                    (numCardPacksOpened > 1
                        ? textData.Get("Sealed_Entry_0006", cardPackName, numCardPacksOpened.ToString())
                        : cardPackName) + "\n";
            }
            // The phantom pack line is always last and has no trailing newline.
            _cardPackListLabel.text += textData.Get("PhantomCardPackName_long");
        }

        private static void SetActiveSprites(UISprite[] sprites, bool isActive)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].gameObject.SetActive(isActive);
            }
        }
    }
}
