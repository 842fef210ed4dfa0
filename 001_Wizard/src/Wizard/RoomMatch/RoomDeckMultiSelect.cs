/*
 * Runs a deck picker that fills a fixed number of slots, each with a different deck and no two
 * decks of the same class. Create builds a host GameObject, copies the current picks, and opens a
 * single-format deck dialog whose frames are styled by DeckSelectHandler and whose taps go to
 * OnSelectDeck. Tapping a chosen deck removes it and closes the gap. Filling the last slot asks
 * for confirmation: deciding hands the list to OnDecide and tears everything down, while
 * cancelling empties every slot.
 */
namespace Wizard.RoomMatch
{
    using Cute;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RoomDeckMultiSelect : MonoBehaviour
    {
        public Action<List<DeckData>> OnDecide { get; set; }

        public Action OnClose;
        private List<DeckData> _multiDeckRuleDeck;
        private DialogBase _deckSelectDialog;
        private int _deckCount;
        private int _deckIndex;

        /// <summary>
        /// currentSelect must hold at least deckCount entries; null entries count as empty slots.
        /// </summary>
        public static RoomDeckMultiSelect Create(int deckCount, List<DeckData> currentSelect, RoomBase room)
        {
            GameObject obj1 = new GameObject();
            RoomDeckMultiSelect deckMultiSelect = obj1.AddComponent<RoomDeckMultiSelect>();
            deckMultiSelect.Initialize(deckCount, currentSelect, room);
            return deckMultiSelect;
        }

        public void Close()
        {
            if (this._deckSelectDialog != null)
            {
                this._deckSelectDialog.Close();
            }
        }

        /// <summary>
        /// Decides how each deck frame in the list appears. A deck already picked shows its 1-based
        /// slot, so index 0 displays as 1, and stays selectable while greyed so it can be tapped
        /// off. A different deck of an already-picked class gets the RoomBattle_0085 text and
        /// cannot be selected. Once all slots are full, every other deck is blocked.
        /// </summary>
        public DeckListMenuUI.DeckFrameCustomise DeckSelectHandler(DeckData deck)
        {
            DeckListMenuUI.DeckFrameCustomise customise = new DeckListMenuUI.DeckFrameCustomise();
            int num = this.SearchDeckIndex(deck);
            if (num >= 0)
            {
                customise.SetText(Data.SystemText.Get("RoomBattle_0084", new string[] { (num + 1).ToString() }), LabelDefine.TEXT_COLOR_NORMAL);
                customise._graySelectable = true;
                return customise;
            }
            if (!this.AddableCheck(deck))
            {
                customise.SetText(Data.SystemText.Get("RoomBattle_0085"), LabelDefine.TEXT_COLOR_NORMAL);
                customise._notSelect = true;
                return customise;
            }
            if (this._deckIndex >= this._deckCount)
            {
                customise._notSelect = true;
            }
            return customise;
        }

        private void Initialize(int deckCount, List<DeckData> currentSelect, RoomBase room)
        {
            this._deckCount = deckCount;
            this._multiDeckRuleDeck = new List<DeckData>();
            // _deckIndex counts non-null picks and is where OnSelectDeck writes the next pick. For
            // example, picks [A, B, null] give 2, so the next pick fills slot 2.
            for (int i = 0; i < deckCount; i++)
            {
                this._multiDeckRuleDeck.Add(currentSelect[i]);
                if (currentSelect[i] != null)
                {
                    this._deckIndex++;
                }
            }
            ConventionInfo conventionInfo = null;
            bool isConvention = false;
            // Without a ConnectController the dialog opens with no convention info.
            if (RoomBase.ConnectController != null)
            {
                isConvention = RoomBase.ConnectController.IsConvention;
                conventionInfo = RoomBase.ConnectController.ConventionInfo;
            }
            // Any convention deck list the dialog's menu receives is forwarded to the room.
            this._deckSelectDialog = UIManager.GetInstance().CreateDeckDialogSingleFormat(null, false, null, new Action<DeckData>(this.OnSelectDeck), true, new Func<DeckData, DeckListMenuUI.DeckFrameCustomise>(this.DeckSelectHandler), false, conventionInfo, Format.Max, deckListMenu => deckListMenu.OnGetConventionDeckList = conventionDeckList => room.OnReceiveConventionDeckList(conventionDeckList), false);
        }

        /// <summary>
        /// A default deck and a non-default deck never match, even if their ids are equal;
        /// otherwise decks match by deck id.
        /// </summary>
        private static bool IsSameDeck(DeckData deck1, DeckData deck2)
        {
            if (deck1.IsDefaultDeck() != deck2.IsDefaultDeck())
            {
                return false;
            }
            return deck1.GetDeckID() == deck2.GetDeckID();
        }

        private void OnCancelDeckList()
        {
            // Empties every slot but keeps the list length, then refreshes the dialog's frame
            // handler so the slot labels and blocks are redrawn.
            for (int i = 0; i < this._multiDeckRuleDeck.Count; i++)
            {
                this._multiDeckRuleDeck[i] = null;
            }
            this._deckIndex = 0;
            UIManager.GetInstance().DeckDialogCustomHandlerRefresh();
        }

        private void OnDecideDeckList()
        {
            // The live list is passed on, not a copy. Unity destroys the GameObject at the end of
            // the frame, so the OnClose call after it still runs.
            this.OnDecide(this._multiDeckRuleDeck);
            this._deckSelectDialog.Close();
            UnityEngine.Object.Destroy(base.gameObject);
            this.OnClose.Call();
        }

        private void OnSelectDeck(DeckData deck)
        {
            int index = this.SearchDeckIndex(deck);
            if (index >= 0)
            {
                // Removal shifts later picks left, so slots stay packed at the front. For example,
                // [A, B, C] minus A becomes [B, C, null] and _deckIndex drops from 3 to 2.
                this._multiDeckRuleDeck[index] = null;
                for (int i = index + 1; i < this._multiDeckRuleDeck.Count; i++)
                {
                    this._multiDeckRuleDeck[i - 1] = this._multiDeckRuleDeck[i];
                    this._multiDeckRuleDeck[i] = null;
                }
                this._deckIndex--;
            }
            else
            {
                this._multiDeckRuleDeck[this._deckIndex] = deck;
                this._deckIndex++;
                // Reaching the last slot passes the decide and cancel callbacks to deckSelectEnd
                // for confirmation.
                if (this._deckIndex >= this._deckCount)
                {
                    deckSelectEnd.OnSelectDeckInMultiDeckRoom(new Action(this.OnDecideDeckList), new Action(this.OnCancelDeckList));
                }
            }
        }

        /// <summary>
        /// Returns the slot of a matching pick, skipping empty slots, or -1 if the deck is not
        /// picked.
        /// </summary>
        private int SearchDeckIndex(DeckData deck) => 
            this._multiDeckRuleDeck.FindIndex(tempDeck => (tempDeck != null) && IsSameDeck(tempDeck, deck));

        private bool AddableCheck(DeckData deck)
        {
            // Looks for a different picked deck of the same class. The deck is addable only if
            // none is found, and the deck itself never blocks its own class.
            int index = this._multiDeckRuleDeck.FindIndex(tempDeck => (tempDeck != null) && (IsSameDeck(tempDeck, deck) ? false : tempDeck.GetDeckClassID() == deck.GetDeckClassID()));
            return (index < 0);
        }
    }
}
