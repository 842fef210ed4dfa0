/*
 * Shows one deck slot in a room, either as an empty placeholder or as the chosen deck with its
 * class name, class icon, win marker, name, and deck and sleeve textures. Initialize must supply
 * the RoomBase and slot index first, because clicks call back into the room and OnDeckSelect
 * receives that index. Setup fills the view; for a deck it adds texture paths to the room's
 * RoomResourcePathList, loads them asynchronously through UIManager, and applies them in a
 * callback. Start wires the buttons and, unless Setup has already run, resets the slot to empty.
 */
namespace Wizard.RoomMatch
{
    using Cute;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class RoomDeckDisplay : MonoBehaviour
    {
        [SerializeField]
        private GameObject _selectDeckRoot;
        [SerializeField]
        private GameObject _noSelectDeckRoot;
        [SerializeField]
        private UILabel _deckWin;
        [SerializeField]
        private UISprite _deckClassIconSprite;
        [SerializeField]
        private UILabel _deckClassName;
        [SerializeField]
        private UILabel _deckClassName2;
        [SerializeField]
        private UILabel _deckName;
        [SerializeField]
        private UIButton _deckSelectButton;
        [SerializeField]
        private UIButton _deckSelectButton2;
        [SerializeField]
        private UIButton _deckViewButton;
        [SerializeField]
        private GameObject _deckSelectRoot;
        [SerializeField]
        private UITexture _deckTextureButton;
        [SerializeField]
        private UISprite _deckSelectFrame;
        [SerializeField]
        private UIButton _selectedDeckButton;
        [SerializeField]
        private GameObject _deckSleeve;
        [SerializeField]
        private UIButton _tweenButton;
        [SerializeField]
        private UIButton _tweenButton2;
        [SerializeField]
        private UILabel _deckNumberLabel;
        private DeckData _currentDeckData;
        private int _deckIndex;
        public Action<int> OnDeckSelect;
        public Action OnDeckChangeButton;
        private RoomBase _roomUI;
        private bool _disableStartSetActive;
        private bool _isLocalPlayerData;
        private const int CLASS_NAME_WIDTH_LIMIT = 100;

        /// <summary>
        /// Write-only: passing false greys out the deck select root and true restores it. Nothing
        /// happens while this object is inactive or the root is unassigned.
        /// </summary>
        public bool BattleDeckSelectEnable
        {
            set
            {
                if (base.gameObject.activeSelf && (this._deckSelectRoot != null))
                {
                    UIManager.SetObjectToGrey(this._deckSelectRoot, !value);
                }
            }
        }

        /// <summary>
        /// Scales the pressed object forward, waits frame by frame while the primary mouse button
        /// is held, then plays the scale in reverse. Objects without a TweenScale are left alone.
        /// </summary>
        private IEnumerator ButtonViewDeckPress(GameObject inTweenObject)
        {
            TweenScale scaleComponent = inTweenObject.GetComponent<TweenScale>();
            if (scaleComponent)
            {
                scaleComponent.PlayForward();
                while (Input.GetMouseButton(0))
                {
                    yield return null;
                }
                scaleComponent.PlayReverse();
            }
        }

        public void ClearWin()
        {
            if (this._deckWin != null)
            {
                this._deckWin.gameObject.SetActive(false);
            }
        }

        public void Disable()
        {
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// The local player's deck resolves its skin through GetSkinId(false); other players' decks
        /// use the raw stored skin id.
        /// </summary>
        private int GetSkinId(DeckData deck) => 
            this._isLocalPlayerData ? deck.GetSkinId(false) : deck.GetRawSkinId();

        /// <summary>
        /// Uses the deck's skin id when a character parameter exists for it. Otherwise it falls
        /// back to the skin_id of the class's character, looked up with the same local-player flag.
        /// The chosen id becomes a DeckListTexture path. isFetch is false when the path is queued
        /// for loading and true when the loaded texture is fetched.
        /// </summary>
        private string GetClassTextureForDeckPath(DeckData deck, bool isFetch = false)
        {
            int num = 0;
            if (GameMgr.GetIns().GetDataMgr().GetCharaPrmBySkinId(this.GetSkinId(deck)) != null)
            {
                num = this.GetSkinId(deck);
            }
            else
            {
                bool isLocalPlayerData = this._isLocalPlayerData;
                num = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(deck.GetDeckClassID(), isLocalPlayerData).skin_id;
            }
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(num.ToString(), ResourcesManager.AssetLoadPathType.DeckListTexture, isFetch);
        }

        private static string GetSleeveTexturePath(long sleeveId, bool isFetch = false)
        {
            // The sleeve id is first mapped to an existing sleeve, so the path always names a
            // sleeve the resource manager reports as present.
            sleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(sleeveId);
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture, isFetch);
        }

        /// <summary>
        /// Must be called before any click or texture load, since those paths dereference _roomUI
        /// without a null check.
        /// </summary>
        public void Initialize(RoomBase room, int deckIndex)
        {
            this._roomUI = room;
            this._deckIndex = deckIndex;
        }

        private void OnClickButtonDeckCardList()
        {
            // Ignored until Setup has given a deck; otherwise it plays the decide sound and asks
            // the room to show that deck's card list.
            if (this._currentDeckData != null)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                this._roomUI.DeckCardListView(this._currentDeckData);
            }
        }

        private void OnClickDeckChangeButton()
        {
            if (this.OnDeckChangeButton != null)
            {
                this.OnDeckChangeButton();
            }
        }

        private void OnClickSelectedDeckButton()
        {
            if (this.OnDeckSelect != null)
            {
                // Reports the slot index given to Initialize, not a position derived from the
                // deck.
                this.OnDeckSelect(this._deckIndex);
            }
        }

        public void SetDeckIndexLabel(int index)
        {
            // The number is inserted into the RoomBattle_0084 text unchanged, so callers pass the
            // value to display (for example 1 for the first slot).
            this._deckNumberLabel.text = Data.SystemText.Get("RoomBattle_0084", new string[] { index.ToString() });
        }

        public void SetDeckSelectFrameVisible(bool visible)
        {
            if (this._deckSelectFrame != null)
            {
                this._deckSelectFrame.gameObject.SetActive(visible);
            }
        }

        private void Start()
        {
            // Setup sets _disableStartSetActive, so a Setup that runs before Unity's Start is not
            // overwritten here. Otherwise Setup(null) runs SetEmpty and the slot shows the empty
            // placeholder.
            if (!this._disableStartSetActive)
            {
                this._noSelectDeckRoot.SetActive(false);
                this.Setup(null, false, false);
            }
            this.SetDeckSelectFrameVisible(false);
            if (this._deckSelectButton != null)
            {
                // Both deck select buttons raise the same OnDeckChangeButton event.
                this._deckSelectButton.onClick.Add(new EventDelegate(delegate {
                    this.OnClickDeckChangeButton();
                }));
            }
            if (this._deckSelectButton2 != null)
            {
                this._deckSelectButton2.onClick.Add(new EventDelegate(delegate {
                    this.OnClickDeckChangeButton();
                }));
            }
            if (this._deckViewButton != null)
            {
                this._deckViewButton.onClick.Add(new EventDelegate(delegate {
                    this.OnClickButtonDeckCardList();
                }));
            }
            if (this._selectedDeckButton != null)
            {
                this._selectedDeckButton.onClick.Add(new EventDelegate(delegate {
                    this.OnClickSelectedDeckButton();
                }));
            }
            if (this._tweenButton != null)
            {
                // The handler ignores the pressed flag, so the scale coroutine starts on both
                // press and release. On release the mouse button is already up, so the wait loop
                // ends at once and the tween reverses.
                UIEventListener.Get(this._tweenButton.gameObject).onPress += (GameObject g, bool b) => base.StartCoroutine(this.ButtonViewDeckPress(g));
            }
            if (this._tweenButton2 != null)
            {
                UIEventListener.Get(this._tweenButton2.gameObject).onPress += (GameObject g, bool b) => base.StartCoroutine(this.ButtonViewDeckPress(g));
            }
        }

        public void Setup(DeckData deck, bool isWin, bool isLocalPlayerData)
        {
            // Set before anything else so that a later Start keeps what this call displays.
            this._disableStartSetActive = true;
            this._currentDeckData = deck;
            this._isLocalPlayerData = isLocalPlayerData;
            // A null deck shows the empty placeholder, and the stored deck is cleared, so the card
            // list button then does nothing.
            if (deck == null)
            {
                this.SetEmpty();
            }
            else
            {
                if (this._noSelectDeckRoot != null)
                {
                    this._noSelectDeckRoot.SetActive(false);
                }
                if (this._selectDeckRoot != null)
                {
                    this._selectDeckRoot.SetActive(true);
                }
                if (this._deckWin != null)
                {
                    // The win marker follows isWin on every call with a deck; ClearWin hides it
                    // separately.
                    this._deckWin.gameObject.SetActive(isWin);
                }
                // The deck's class id is cast to the clan enum so that the same value can drive
                // the name lookup, the label styling and the icon sprite.
                CardBasePrm.ClanType deckClassID = (CardBasePrm.ClanType) deck.GetDeckClassID();
                string clanNameByKey = GameMgr.GetIns().GetDataMgr().GetClanNameByKey((int) deckClassID);
                if (this._deckClassName != null)
                {
                    this._deckClassName.text = clanNameByKey;
                }
                if (this._deckClassName2 != null)
                {
                    this._deckClassName2.text = clanNameByKey;
                }
                if (this._deckClassIconSprite != null)
                {
                    // Label styling is applied to the first class name label only when the icon
                    // sprite is assigned.
                    ClassCharaPrm.SetClassLabelSetting(this._deckClassName, deckClassID);
                    this._deckClassIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName(deckClassID);
                }
                // Caps the label at 100 units and switches it to shrink mode, so a 140-wide class
                // name is scaled down to fit rather than pushing out the layout.
                if ((this._deckClassName != null) && (this._deckClassName.width > 100))
                {
                    this._deckClassName.overflowMethod = UILabel.Overflow.ShrinkContent;
                    this._deckClassName.width = 100;
                }
                // Name and textures are filled in only after the asynchronous load finishes, so
                // they briefly keep their previous content.
                this.SetDeckTextureWithLoad(deck);
            }
        }

        public void SetDeckTextureWithLoad(DeckData deck)
        {
            // Two paths are queued: the class or skin deck texture and the sleeve texture, both
            // with isFetch false.
            List<string> list1 = new List<string> { this.GetClassTextureForDeckPath(deck, false), GetSleeveTexturePath(deck.GetDeckSleeveID(), false) };
            // The paths are also added to the room's shared resource list, which builds up with
            // each call.
            this._roomUI.RoomResourcePathList.AddRange(list1);
            // The coroutine runs on UIManager rather than on this component, so it does not depend
            // on this object being active. The callback captures the deck passed in here, not
            // _currentDeckData.
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(list1, () => this.SetDeckViewButtonTexture(deck), true));
        }

        private void SetDeckViewButtonTexture(DeckData deck)
        {
            // Fetches the texture loaded in the previous step, rebuilding the same path with
            // isFetch true.
            if (this._deckTextureButton != null)
            {
                this._deckTextureButton.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(this.GetClassTextureForDeckPath(deck, true), true, false);
            }
            if (this._deckSleeve != null)
            {
                UITexture component = this._deckSleeve.GetComponent<UITexture>();
                // The sleeve goes through the card manager's non-premium setter using the deck's
                // sleeve id, not the path queued for loading.
                UIManager.GetInstance().getUIBase_CardManager().SetSleeveTextureWithoutPremium(component, deck.GetDeckSleeveID());
            }
            if (this._deckName != null)
            {
                this._deckName.text = deck.GetDeckName();
            }
        }

        /// <summary>
        /// Unlike Setup, this dereferences both roots without null checks, so both must be
        /// assigned.
        /// </summary>
        public void SetEmpty()
        {
            this._noSelectDeckRoot.SetActive(true);
            this._selectDeckRoot.SetActive(false);
        }
    }
}
