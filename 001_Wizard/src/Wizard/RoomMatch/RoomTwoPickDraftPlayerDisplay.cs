/*
 * One player slot in the two-pick draft room, either the own slot or the opponent slot. It
 * switches between empty and occupied roots and shows deck-select and rebuild buttons, a card
 * counter, and a deck view that replaces the counter. Initialize must run before any click,
 * because both click handlers use the room and draft UI references it stores. Start begins with
 * everything hidden. Clicking deck-select hands off to the room's RoomTwoPickDeckSelect, and the
 * draft UI then hides the button on its own display.
 */
using UnityEngine;

namespace Wizard.RoomMatch
{
    public class RoomTwoPickDraftPlayerDisplay : RoomPlayerDisplayBase
    {
        /// <summary>
        /// SetExistEnemy switches between these two roots, and only on the enemy slot.
        /// </summary>
        [SerializeField] private GameObject _emptyRoot;
        [SerializeField] private GameObject _activeRoot;

        [SerializeField] private UIButton _deckSelectButton;

        /// <summary>
        /// The counter and the deck view replace each other. SetDeck hides the counter and
        /// SetDeckViewDisable shows it again.
        /// </summary>
        [SerializeField] private GameObject _cardCountRoot;
        [SerializeField] private GameObject _cardCountGreyRoot;
        [SerializeField] private UILabel _cardCountLabel;

        [SerializeField] private RoomDeckDisplay _deckView;

        /// <summary>
        /// Anchors whose world positions the ready label moves to.
        /// </summary>
        [SerializeField] private GameObject _readyLabelPositionNormal;
        [SerializeField] private GameObject _readyLabelPositionInviting;

        [SerializeField] private UIButton _deckReCreateButton;
        private RoomTwoPickDraftUI _twoPickDraftUI;
        private RoomTwoPickUI _roomUI;

        /// <summary>
        /// Moves the ready label to the inviting or normal anchor. It does nothing if either anchor
        /// is missing.
        /// </summary>
        protected override void SetInvitingDisplay(bool inviting)
        {
            if (_readyLabelPositionNormal == null || _readyLabelPositionInviting == null)
            {
                return;
            }

            if (inviting)
            {
                SetReadyLabelPosition(_readyLabelPositionInviting.transform.position);
            }
            else
            {
                SetReadyLabelPosition(_readyLabelPositionNormal.transform.position);
            }
        }

        void Awake()
        {

        }

        // Start is called before the first frame update
        private void Start()
        {
            // Starts with everything hidden. Later calls from the draft UI turn pieces back on.
            _activeRoot.SetActive(false);
            SetEnableDeckSelectButton(false);
            SetStageSettingButtonVisible(false);
            SetEnableDeckReCreateButton(false);
            SetDeckViewDisable();

            // Buttons may be absent in a given slot, so each is wired only when present.
            if(_deckSelectButton != null)
            {
                _deckSelectButton.onClick.Add(new EventDelegate(() => { OnClickDeckCreateStartButton(); }));
            }

            if (_deckReCreateButton != null)
            {
                _deckReCreateButton.onClick.Add(new EventDelegate(() => { OnClickDeckReCreateButton(); }));
            }
        }

        private void OnClickDeckReCreateButton()
        {
            // Seを再生する
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // _roomUI is set in Initialize.
            _roomUI.DeckCreateCheckDialog();
        }

        public void SetEnableDeckReCreateButton(bool enable)
        {
            if (_deckReCreateButton != null)
            {
                _deckReCreateButton.gameObject.SetActive(enable);
            }
        }

        public void SetEnableDeckSelectButton(bool enable)
        {
            if (_deckSelectButton != null)
            {
                _deckSelectButton.gameObject.SetActive(enable);
            }
        }

        public void SetTwoPickDeckReCreateButtonToGrey(bool grey)
        {
            if (_deckReCreateButton != null)
            {
                // Greys the rebuild button while keeping it visible.
                UIManager.SetObjectToGrey(_deckReCreateButton.gameObject, grey);
            }
        }

        //ドラフトの自分のカウント用（デバック用に表示）
        public void SetCardCountVisible(bool visible)
        {
            _cardCountRoot.SetActive(visible);
        }

        //ドラフトの自分のカウント用（デバック用に表示）
        public void SetCardCount(int count)
        {
            // For example, 29 shows normally and 30, a full deck, greys the counter.
            _cardCountLabel.text = count.ToString();

            bool greyCount = (count == 30);
            UIManager.SetObjectToGrey(_cardCountGreyRoot, greyCount);
        }

        public void Initialize(RoomTwoPickUI room, RoomTwoPickDraftUI draft)
        {
            _roomUI = room;
            // Sets up the shared base class with the room before the draft UI is stored.
            InitializeBase(room);
            _twoPickDraftUI = draft;

            if (_deckView != null )
            {
                // The deck view, when present, is set up with the room and 0.
                _deckView.Initialize(room, 0);
            }
        }

        #region 入退出

        /// <summary>
        /// 対戦相手が退出した
        /// </summary>
        public void OnLeaveOpponent()
        {
            SetDeckViewDisable();     // 相手デッキ欄をScaleを使って非表示

            SetStageSettingButtonVisible(false);  // 相手 -> ステージ設定ボタン
            SetEnableDeckReCreateButton(false);

            // デバック用
            SetCardCount(0);
            SetCardCountVisible(false);
        }

        #endregion

        public override void SetExistEnemy(bool exist)
        {
            // The base is updated first. The root switching below applies only to the enemy slot.
            base.SetExistEnemy(exist);

            if (!IsEnemy)
            {
                return;
            }

            _emptyRoot.SetActive(!exist);
            _activeRoot.SetActive(exist);

            if (!exist)
            {
                SetDeckViewDisable();
            }

            // The rebuild button is hidden whenever the opponent's presence changes.
            SetEnableDeckReCreateButton(false);
        }

        public void SetDeck(DeckData deck)
        {
            _deckView.gameObject.SetActive(true);
            // The third argument is true only for the non-enemy slot.
            _deckView.Setup(deck, false, !IsEnemy);
            if (_cardCountRoot != null)
            {
                _cardCountRoot.gameObject.SetActive(false);
            }
        }

        public void SetDeckViewDisable()
        {
            if (_deckView != null)
            {
                _deckView.gameObject.SetActive(false);
            }
            if (_cardCountRoot != null)
            {
                _cardCountRoot.gameObject.SetActive(true);
            }
        }

        public void OnEnterOpponent()
        {
            // A newly entered opponent enables deck selection and starts the count at 0.
            SetEnableDeckSelectButton(true);
            SetCardCount(0);
        }

        private void OnClickDeckCreateStartButton()
        {
            // Seを再生する
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Starts the server setup and class selection. The draft UI then hides the deck-select
            // button on its own display.
            _roomUI.RoomTwoPickDeckSelect.MoveFromRoomToClassSelect();
            _twoPickDraftUI.SetEnableDeckSelectButton(false);
        }
    }
}
