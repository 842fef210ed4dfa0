/*
 * Player panel for single-deck rooms. On the opponent's side it swaps between an empty slot and an
 * active slot depending on whether an opponent is present. It also shows a deck-creation counter
 * out of 30 that greys out when full. Showing or hiding that counter resizes the inherited ready
 * label so the state text takes the space the counter leaves.
 */
using UnityEngine;

namespace Wizard.RoomMatch
{
    public class RoomSingleDeckPlayerDisplay : RoomPlayerDisplayBase
    {
        [SerializeField]
        GameObject _emptyRoot;

        [SerializeField]
        GameObject _activeRoot;

        [SerializeField]
        GameObject _deckNumberRoot;

        [SerializeField]
        UILabel _deckNumberLabel;

        [SerializeField]
        UILabel _deckNumberMaxLabel;

        /// <summary>
        /// Ready-label widths: the narrower one applies while the deck counter is shown, the wider
        /// one while it is hidden.
        /// </summary>
        private const int STATE_TEXT_WIDTH_DEFAULT = 217;

        private const int STATE_TEXT_WIDTH_INVITE = 400;

        public void Initialize(RoomBase room)
        {
            InitializeBase(room);
        }

        public override void SetExistEnemy(bool exist)
        {
            if (!IsEnemy) return; // 対面以外には適用しない
            base.SetExistEnemy(exist);
            // The empty and active roots are set as opposites, so exactly one of them is visible
            // in the opponent slot.
            _emptyRoot.SetActive(!exist);
            _activeRoot.SetActive(exist);
        }

        /// <summary>
        /// デッキ作成数の更新
        /// </summary>
        /// <param name="deckNumber">デッキ作成数</param>
        public void UpdateDeckCreateNumber(int deckNumber)
        {
            _deckNumberLabel.text = deckNumber.ToString();
            _deckNumberMaxLabel.text = "/" + 30.ToString();
            // Only a count equal to 30 greys the counter; any other value, including one above 30,
            // shows it normally.
            if (deckNumber == 30)
            {
                UIManager.SetObjectToGrey(_deckNumberRoot, true);
            }
            else
            {
                UIManager.SetObjectToGrey(_deckNumberRoot, false);
            }
        }

        /// <summary>
        /// デッキ作成数の表示、非表示設定
        /// </summary>
        public void SetDeckCreateNumberDisp(bool inDisp)
        {
            if (_deckNumberRoot != null)
            {
                _deckNumberRoot.SetActive(inDisp);
            }
            if (_readyLabel != null && _deckNumberRoot != null)
            {
                // This reads activeSelf after the toggle above, so the width follows the state
                // just set; if _deckNumberRoot is unassigned, the width is left as it was.
                if (_deckNumberRoot.activeSelf)
                {
                    _readyLabel.width = STATE_TEXT_WIDTH_DEFAULT;
                }
                else
                {
                    _readyLabel.width = STATE_TEXT_WIDTH_INVITE;
                }
            }
        }
    }
}
