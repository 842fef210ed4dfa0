/*
 * Runs a loading screen that, while resources load, shows either a browsable set of sample cards
 * or a browsable set of eight character classes, chosen in Start from the tutorial resource flag.
 * Start builds the data for the chosen mode from system text keys and Resources assets, binds the
 * left and right cursor buttons, and shows the first entry. Button clicks, and per-frame drags
 * routed through onMove into slideMoveUpdate, start a coroutine that steps a wrapping index and
 * animates the change. In card mode ChangeLoadCardInfo fills the labels and effects, then
 * SetCardDetailText splits ten guide lines between the normal and evolved text blocks. The
 * isAnimatingNow and isSlide flags are shared between the swipe check and both animation
 * coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;
using Wizard;

public class LoadingDownLoad : LoadingBase
{
    /// <summary>
    /// Holds one sample card read from system text and Resources, built from a zero-based index.
    /// </summary>
    private class LoadSceneCardData
    {
        private const string FORMAT_CARD_NAME = "LoadCard_{0:0000}";
        private const string FORMAT_IMAGE_NAME = "pre_{0:0000}";
        private const string FORMAT_EFFECT_COLOR = "CardColor_{0:0000}";

        private const string FORMAT_ATK_NORMAL = "CardAtkN_{0:0000}";
        private const string FORMAT_LIFE_NORMAL = "CardLifeN_{0:0000}";
        private const string FORMAT_DESC_NORMAL = "CardDescN_{0:0000}";

        private const string FORMAT_ATK_EVO = "CardAtkE_{0:0000}";
        private const string FORMAT_LIFE_EVO = "CardLifeE_{0:0000}";
        private const string FORMAT_DESC_EVO = "CardDescE_{0:0000}";

        private const string FORMAT_CARD_TYPE = "CardType_{0:0000}";
        private const string CARD_TYPE_FOLLOWER = "Follower";
        private const string CARD_TYPE_SPELL = "Spell";
        private const string CARD_TYPE_AMULET = "Amulet";

        private Color _cardEffectColor = new Color();

        public LoadSceneCardData(int index)
        {
            SystemText systemText = Data.SystemText;

            // Keys are one-based and zero-padded to four digits, so index 0 reads "LoadCard_0001",
            // "CardType_0001" and the sprite "Images/Loading/pre_0001".
            int dataIndex = index + 1;
            CardType = ParseCardType(systemText.Get(string.Format(FORMAT_CARD_TYPE, dataIndex)));
            bool isFollower = CardType == CardBasePrm.CharaType.NORMAL;
            CardName = systemText.Get(string.Format(FORMAT_CARD_NAME, dataIndex));
            CardSprite = Resources.Load<Sprite>(loadPrefix + string.Format(FORMAT_IMAGE_NAME, dataIndex));

            CardNormalAtk = systemText.Get(string.Format(FORMAT_ATK_NORMAL, dataIndex));
            CardNormalLife = systemText.Get(string.Format(FORMAT_LIFE_NORMAL, dataIndex));
            CardNormalDesc = systemText.Get(string.Format(FORMAT_DESC_NORMAL, dataIndex));

            // Only followers read evolved values; spells, amulets and any unrecognised type text
            // parsed as a follower still differ, because non-followers get empty evolved strings
            // here.
            if (isFollower) {
                CardEvolAtk = systemText.Get(string.Format(FORMAT_ATK_EVO, dataIndex));
                CardEvolLife = systemText.Get(string.Format(FORMAT_LIFE_EVO, dataIndex));
                CardEvolDesc = systemText.Get(string.Format(FORMAT_DESC_EVO, dataIndex));
            } else {
                CardEvolAtk = string.Empty;
                CardEvolLife = string.Empty;
                CardEvolDesc = string.Empty;
            }

            // The color text is parsed as an HTML color string; if parsing fails, white is used
            // instead.
            string colorText = systemText.Get(string.Format(FORMAT_EFFECT_COLOR, dataIndex));
            if (!ColorUtility.TryParseHtmlString(colorText, out _cardEffectColor))
                _cardEffectColor = DEFAULT_EFFECT_COLOR;
        }

        public string CardName { get; private set; }
        public Sprite CardSprite { get; private set; }
        public string CardNormalAtk { get; private set; }
        public string CardNormalLife { get; private set; }
        public string CardNormalDesc { get; private set; }
        public string CardEvolAtk { get; private set; }
        public string CardEvolLife { get; private set; }
        public string CardEvolDesc { get; private set; }
        public Color CardEffectColor { get { return _cardEffectColor; } }
        public CardBasePrm.CharaType CardType { get; private set; }

        /// <summary>
        /// Maps "Follower" to NORMAL, "Spell" to SPELL and "Amulet" to FIELD; any other text,
        /// including a missing key, falls back to NORMAL and so is treated as a follower.
        /// </summary>
        private CardBasePrm.CharaType ParseCardType(string text)
        {
            if (text == CARD_TYPE_FOLLOWER) {
                return CardBasePrm.CharaType.NORMAL;
            } else if (text == CARD_TYPE_SPELL) {
                return CardBasePrm.CharaType.SPELL;
            }else if (text == CARD_TYPE_AMULET) {
                return CardBasePrm.CharaType.FIELD;
            }

            return CardBasePrm.CharaType.NORMAL;
        }

        private static readonly Color DEFAULT_EFFECT_COLOR = Color.white;
    }

    /// <summary>
    /// Card count used when "LoadCard_Number" is missing or not an integer.
    /// </summary>
    private const int DEFAULT_CARD_NUM = 8;

    [SerializeField] private UIToggle indicatorBase;
    [SerializeField] private NguiObjs CardSelectCircle;
    [SerializeField] protected Transform CardSprite;
    [SerializeField] private ParticleSystem[] LoadingEffects;
    [SerializeField] private UIPanel CardDetailPanel;
    [SerializeField] private UILabel _cardNameLabel;
    [SerializeField] protected SpriteRenderer _cardSpriteRenderer;
    [SerializeField] private UIGrid _normalTextLineGrid;
    [SerializeField] private UIGrid _evoTextLineGrid;
    [SerializeField] private GameObject _evoLineRootObject;
    [SerializeField] private GameObject[] _followerOnlyObject;
    [SerializeField] private GameObject[] _nonFollowerOnlyObject;
    [SerializeField] private UILabel _cardTypeLabel;
    [SerializeField] private UILabel _spellOrAmuletDetail;
    /// <summary>
    /// Names longer than the language threshold in ChangeLoadCardInfo are moved 18.6 units right
    /// and narrowed to 314, while short names stay centred at width 415.
    /// </summary>
    private static readonly Vector3 LONG_NAME_POSITION = new Vector3(18.6f, 1.85f, 0f);
    private static readonly Vector3 SHORT_NAME_POSITION = new Vector3(0f, 1.85f, 0f);
    private const int LONG_NAME_WIDTH = 314;
    private const int SHORT_NAME_WIDTH = 415;

    /// <summary>
    /// The standard block is five lines at 140 height, which is 28 per line, the same per-line
    /// height SetCardDetailText uses when it resizes the normal text label.
    /// </summary>
    private const int STANDARD_TEXT_LINES = 5;
    private const int STANDARD_TEXT_HEIGHT = 140;

    // キャラクター.
    [SerializeField] private NguiObjs CharacterDetailObjs;				// 最初にアタッチしたオブジェクトの子オブジェクトにつけたneguiオブジェクト
    [SerializeField] private TweenPosition TweenPosCloseUpTexture;
    [SerializeField] private TweenAlpha TweenAlphaName;
    [SerializeField] private TweenAlpha TweenAlphaDescription;
    [SerializeField] private UILabel LabelClassName;
    [SerializeField] private UILabel LabelClassDesc;
    /// <summary>
    /// The one class texture path that gets "_0" appended before loading.
    /// </summary>
    private const string PREFIX_FILE_TARGET = "class_03_base";

    [SerializeField] private NguiObjs CharacterSelectCircle;
    /// <summary>
    /// Texture and display name for one class, filled once in Start.
    /// </summary>
    class ClassDetail
    {
        public Texture TextureBase;
        public string strName;
    }
    /// <summary>
    /// Pairs a class ID from 1 to 8 with its detail; ID stays -1 only until Start assigns it.
    /// </summary>
    class ClassPack
    {
        public ClassDetail Detail;
        public int ID = -1;
    }


    /// <summary>
    /// Card count in card mode; the data list and the indicator toggles both have this many
    /// entries, and ChangeCardAnm wraps the index within it.
    /// </summary>
    private int _cardNum = DEFAULT_CARD_NUM;

    /// <summary>
    /// Card data indexed by LoadTextureIndex; entry i was built from key number i + 1.
    /// </summary>
    private List<LoadSceneCardData> _loadSceneCardDataList = new List<LoadSceneCardData>();
    /// <summary>
    /// One toggle per card; it stays empty in character mode, so UpdateIndicator does nothing
    /// there.
    /// </summary>
    private List<UIToggle> _indicatorList = new List<UIToggle>();

    private const string loadPrefix = "Images/Loading/";

    // キャラクター.
    private Dictionary<int, ClassPack> m_DicPack;
    /// <summary>
    /// Selected class ID, one-based from 1 to 8; SetCharacterDisp subtracts one to pick the
    /// selection circle.
    /// </summary>
    private int m_SelectCharacterIndex;
    /// <summary>
    /// Baseline Y captured once in Start; SetCardDetailText subtracts the normal text label's
    /// position and height from it to place the evolved block.
    /// </summary>
    private float _defaultEvoLineRootY;
    /// <summary>
    /// Indexed by class ID minus one, so ID 1 loads "class_01_base".
    /// </summary>
    private readonly string[] CharacterTexturePath = new string[] { "class_01_base", "class_02_base", "class_03_base", "class_04_base", "class_05_base", "class_06_base", "class_07_base", "class_08_base" };

    /// <summary>
    /// The class texture slides in from 50 units right when moving right, or 50 left when moving
    /// left, and ends at this default position.
    /// </summary>
    private Vector3 m_CharacterDefaultPos = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 m_CharacterLeftFromPos = new Vector3(-50.0f, 0.0f, 0.0f);
    private Vector3 m_CharacterRightFromPos = new Vector3(50.0f, 0.0f, 0.0f);
    private const float CHARACTER_TWEEN_TIME = 0.1f;		// キャラクター送りトゥイーンにかかる時間
    private const int CHARACTER_MAX = 9;	// キャラクター数(enum CLASS_TYPEの数が基準)
    private const int CHARACTER_ID_START = 1;	// キャラクターIDの最小値
    private const int CHARACTER_ID_END = 8;	// キャラクターの数(enum CLASS_TYPEの最後)

    [SerializeField] private UIButton[] CursorButton;

    /// <summary>
    /// Starts as CardDetail, the first enum member, and becomes CharacterDetail in Start when the
    /// tutorial flag does not require all resources.
    /// </summary>
    private eType Type;
    /// <summary>
    /// Screen position where the current press began, or where the last swipe fired.
    /// </summary>
    private Vector3 TouchPoint;

    /// <summary>
    /// Allows one swipe per press; cleared when a swipe fires and set again only after release with
    /// no animation running.
    /// </summary>
    bool isSlide = true;                   // スライド可能か？
    bool isAnimatingNow = false;        // スライド中か？

    /// <summary>
    /// Current card index from 0 to _cardNum - 1; it stays 0 in character mode.
    /// </summary>
    private int LoadTextureIndex;

    /// <summary>
    /// Rest poses keyed by "DetailPanel" (stored once in Start) and "CardSprite" (stored at the
    /// start of each card animation) so the tweens can return to them.
    /// </summary>
    IDictionary<string, Vector3> DefaultPosList = new Dictionary<string, Vector3>();
    IDictionary<string, Quaternion> DefaultRotList = new Dictionary<string, Quaternion>();

    protected override void Start()
    {
        base.Start();

        // Combines the evolved root's Y with the title label's Y and height into one baseline
        // before any layout changes move the root.
        UILabel evoTitleText = CardSelectCircle.labels[1];
        _defaultEvoLineRootY = _evoLineRootObject.transform.localPosition.y + evoTitleText.transform.localPosition.y + evoTitleText.height;

        if (!(Data.Load.data.user_tutorial.NeedAllResource))
            Type = eType.CharacterDetail;

        isLabelUpdate = false;

        LoadTitleLabel.text = Data.SystemText.Get("Load_0001");
        LoadTextLabel.text = Data.SystemText.Get("Load_0002");

        // In card mode a TryParse failure sets _cardNum to 0, which is why the default of 8 is
        // assigned again on failure.
        if (Type == eType.CardDetail) {

            // 表示枚数.
            if (!int.TryParse(Data.SystemText.Get("LoadCard_Number"), out _cardNum))
                _cardNum = DEFAULT_CARD_NUM;

            CardSelectCircle.gameObject.SetActive(true);
            CharacterDetailObjs.gameObject.SetActive(false);

            CardSelectCircle.labels[4].text = Data.SystemText.Get("Card_0038");
            DefaultPosList["DetailPanel"] = CardDetailPanel.transform.localPosition;

            // ロードエフェクト消去.
            LoadingEffects[2].gameObject.SetActive(false);
            // Effects 2 to 4 stay hidden until the first card change, where ChangeCardAnm restarts
            // them by turning them off and on.
            LoadingEffects[3].gameObject.SetActive(false);
            LoadingEffects[4].gameObject.SetActive(false);

            // ロード完了時、表示するカードの切り替え.
            TweenAlpha.Begin(CardSprite.gameObject, 0.0f, 1.0f);

            // The list is built before the first ChangeLoadCardInfo call, because that call and
            // SetCardDetailText both read entries by LoadTextureIndex, which is 0 here.
            for (int i = 0; i < _cardNum; ++i) {
                _loadSceneCardDataList.Add(new LoadSceneCardData(i));
            }

            ChangeLoadCardInfo(_loadSceneCardDataList[LoadTextureIndex]);
            

            // ここから5行、インスペクター上の <LeftButton> <RightButton> をクリック時便利処理.
            var eventDelegate = new EventDelegate(this, "CursorButtonClickFromCardDetail");
            eventDelegate.parameters[0].value = false;
            CursorButton[0].onClick.Add(eventDelegate);

            eventDelegate = new EventDelegate(this, "CursorButtonClickFromCardDetail");
            eventDelegate.parameters[0].value = true;
            CursorButton[1].onClick.Add(eventDelegate);

            GameObject parentObject = indicatorBase.transform.parent.gameObject;
            _indicatorList.Add(indicatorBase);

            // The existing indicator counts as the first one, so clones start at 1; e.g. 8 cards
            // give the base plus 7 siblings, which the grid then lays out.
            for (int i = 1; i < _cardNum; ++i) {
                _indicatorList.Add(NGUITools.AddChild(parentObject, indicatorBase.gameObject).GetComponent<UIToggle>());
            }

            // After layout, the first card's toggle is turned on.
            parentObject.GetComponent<UIGrid>().Reposition();

            // 最初は1枚目が見えるようにする
            UpdateIndicator(LoadTextureIndex);
        } else {

            indicatorBase.gameObject.SetActive(false);
            CardSelectCircle.gameObject.SetActive(false);
            CharacterDetailObjs.gameObject.SetActive(true);
            m_SelectCharacterIndex = CHARACTER_ID_START;

            // Class IDs 1 to 8, matching the eight texture paths.
            IList<int> CLASS_TYPE = new List<int>();

            // キャラクターのコンテンツを全て追加.
            for (int i = CHARACTER_ID_START; i <= CHARACTER_ID_END; ++i) {
                CLASS_TYPE.Add(i);
            }

            // The packs are built only once; the first pass creates empty packs, and the second
            // loads each texture from Resources and reads each name from system text.
            if (m_DicPack == null) {

                m_DicPack = new Dictionary<int, ClassPack>();
                foreach (var n in CLASS_TYPE) {
                    var pack = new ClassPack();
                    pack.ID = n;
                    pack.Detail = null;
                    m_DicPack.Add(n, pack);
                }
                foreach (var n in m_DicPack) {
                    var pack = n.Value;
                    var dt = new ClassDetail();
                    dt.TextureBase = null;
                    dt.strName = null;

                    int i = n.Key;
                    string path = this.CharacterTexturePath[i - 1];
                    if (path == PREFIX_FILE_TARGET) {
                        path += "_0";
                    }
                    dt.TextureBase = Resources.Load<Texture>(loadPrefix + path);
                    dt.strName = this.getTextCharacterName(i);

                    pack.Detail = dt;
                }
            }

            // インスペクター上の <LeftButton> <RightButton> をクリック時便利処理
            var characterDelegate = new EventDelegate(this, "CursorButtonClickFromCharacterDetail");
            characterDelegate.parameters[0].value = false;
            CursorButton[0].onClick.Add(characterDelegate);

            characterDelegate = new EventDelegate(this, "CursorButtonClickFromCharacterDetail");
            characterDelegate.parameters[0].value = true;
            CursorButton[1].onClick.Add(characterDelegate);

            // m_SelectCharacterIndex is set to 1 first, because SetCharacterDisp reads it for the
            // circle and description.
            SetCharacterDisp(m_DicPack[CHARACTER_ID_START]);
        }
    }

    /// <summary>
    /// ドラッグ時処理(毎フレーム呼ばれる)
    /// </summary>
    public override void onMove()
    {
        // The swipe check runs before the base drag handling on every drag frame.
        slideMoveUpdate();
        base.onMove();
    }

    // ロードの進捗情報を取得.
    protected override float CalculateProgress()
    {
        // Progress is the sum of the manager's downloaded size and its loading-completed value.
        return ResourcesManager.GetDownloadCompletedSize() + ResourcesManager.GetLoadingCompleted();
    }

    // ロード画面のフェードアウト.
    public override void fadeOutLoading()
    {
        // After the base fade, the card sprite fades to transparent over one second and every
        // particle effect is stopped and cleared so no particles remain.
        base.fadeOutLoading();
        TweenAlpha.Begin(this.CardSprite.gameObject, 1f, 0f);

        for (int i = 0; i < this.LoadingEffects.Length; i++) {
            this.LoadingEffects[i].Stop();
            this.LoadingEffects[i].Clear();
        }
    }

    protected override void OnDestroy()
    {
        // Adds nothing beyond the base cleanup.
        base.OnDestroy();
    }

    /// <summary>
    /// Turns a horizontal mouse or touch drag of more than 50 pixels into one card or class step,
    /// unless a dialog is open.
    /// </summary>
    private void slideMoveUpdate()
    {
        // ダイアログ表示中は画像切り替えない.
        if (UIManager.GetInstance().isOpenDialog())
            return;

        #region ボタン押下時のスライド防止
        // Presses that land on an active, enabled UIButton do not count as swipes, so tapping a
        // cursor button does not also start a slide.
        if (UICamera.lastHit.collider != null) { // ヒットしたオブジェクトがあるか？
            // ボタン押したらここで止める
            var hitButton = UICamera.lastHit.collider.gameObject.GetComponent<UIButton> ();
            if (null != hitButton && hitButton.isActiveAndEnabled) { // ボタンクリックのときは何もしない
            return;
            }
        }
        #endregion

        // One swipe per press: the flag is set again only once the button is released and no
        // animation is running.
        if (isAnimatingNow == false && Input.GetMouseButton(0) == false) {
            isSlide = true;
        }

        // Press and release both reset the reference point, so each press measures movement from
        // where it began.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) {
            TouchPoint = Input.mousePosition;
        } else if (Input.GetMouseButton(0)) {
            Vector3 mousePos = Input.mousePosition;

            // Dragging right moves to the previous entry; for example, a press at x=300 dragged to
            // 351 starts the step left and moves the reference point to 351.
            if (mousePos.x > TouchPoint.x + 50.0f) {
                if (LoadTextureIndex >= 0 && isSlide == true) {
                    isSlide = false;
                    if (Type == eType.CardDetail) {
                        StartCoroutine(ChangeCardAnm(false));
                    } else {
                        StartCoroutine(ChangeCharacterAnm(false));
                    }
                    TouchPoint = Input.mousePosition;
                }
            } else if (Input.mousePosition.x < TouchPoint.x - 50.0f && LoadTextureIndex < _cardNum && isSlide == true) {
                // Dragging left by more than 50 pixels moves to the next entry.
                isSlide = false;
                if (Type == eType.CardDetail) {
                    StartCoroutine(ChangeCardAnm(true));
                } else {
                    StartCoroutine(ChangeCharacterAnm(true));
                }
                TouchPoint = Input.mousePosition;
            }
        }
    }

    /// <summary>
    /// Puts one card's sprite, name, type, stats, text layout and effect color on screen, then
    /// selects its indicator.
    /// </summary>
    private void ChangeLoadCardInfo(LoadSceneCardData cardData)
    {
        _cardSpriteRenderer.sprite = cardData.CardSprite;
        _cardNameLabel.text = cardData.CardName;

        // Name length limit for the centred wide layout: 5 characters, or 11 in alphabet
        // languages; e.g. a 6-letter name stays centred in English but takes the long layout
        // otherwise.
        int shortLinesByLanguage = 5;
        if (Global.IsAlphabetLanguage())
            shortLinesByLanguage = 11;

        if (_cardNameLabel.text.Length <= shortLinesByLanguage) {
            _cardNameLabel.transform.localPosition = SHORT_NAME_POSITION;
            _cardNameLabel.width = SHORT_NAME_WIDTH;
        } else {
            _cardNameLabel.transform.localPosition = LONG_NAME_POSITION;
            _cardNameLabel.width = LONG_NAME_WIDTH;
        }


        // Followers show no type label; amulets use "Card_0046" and spells use "Card_0045".
        bool isFollower = cardData.CardType == CardBasePrm.CharaType.NORMAL;
        switch (cardData.CardType) {
            case CardBasePrm.CharaType.FIELD:
                _cardTypeLabel.text = Data.SystemText.Get("Card_0046");
                break;
            case CardBasePrm.CharaType.SPELL:
                _cardTypeLabel.text = Data.SystemText.Get("Card_0045");
                break;
            default:
                _cardTypeLabel.text = string.Empty;
                break;
        }

        // Follower-only objects and non-follower objects are toggled as opposite sets.
        foreach (var obj in _followerOnlyObject) {
            obj.SetActive(isFollower);
        }

        foreach (var obj in _nonFollowerOnlyObject) {
            obj.SetActive(!isFollower);
        }



        // カード情報.
        CardSelectCircle.labels[(int)eCardLabel.Name].text = cardData.CardName;
        CardSelectCircle.labels[(int)eCardLabel.NormalParamAtk].text = cardData.CardNormalAtk;
        CardSelectCircle.labels[(int)eCardLabel.NormalParamLife].text = cardData.CardNormalLife;
        CardSelectCircle.labels[(int)eCardLabel.NormalDetail].SetWrapText(cardData.CardNormalDesc);

        // The normal description also goes to the spell or amulet label, which is the one visible
        // for non-followers.
        _spellOrAmuletDetail.text = cardData.CardNormalDesc;

        CardSelectCircle.labels[(int)eCardLabel.EvoParamAtk].text = cardData.CardEvolAtk;
        CardSelectCircle.labels[(int)eCardLabel.EvoParamLife].text = cardData.CardEvolLife;
        CardSelectCircle.labels[(int)eCardLabel.EvoDetail].SetWrapText(cardData.CardEvolDesc);

        //カード情報によってテキストの状態を変更する
        SetCardDetailText(this._loadSceneCardDataList[this.LoadTextureIndex]);

        // Each particle in effects 0 and 1 gets the card's color and is restarted so the new start
        // color applies at once.
        foreach (ParticleSystem emitter in LoadingEffects[0].gameObject.GetComponentsInChildren<ParticleSystem>()) {
            ParticleSystem.MainModule mainModule = emitter.main;
            mainModule.startColor = new ParticleSystem.MinMaxGradient(cardData.CardEffectColor);
            emitter.Stop();
            emitter.Play();
        }

        foreach (ParticleSystem emitter in LoadingEffects[1].gameObject.GetComponentsInChildren<ParticleSystem>()) {
            ParticleSystem.MainModule mainModule = emitter.main;
            mainModule.startColor = new ParticleSystem.MinMaxGradient(cardData.CardEffectColor);
            emitter.Stop();
            emitter.Play();
        }

        // Selects the toggle for the current index.
        UpdateIndicator(LoadTextureIndex);
    }

    /// <summary>
    /// Splits ten ruled guide lines between the normal and evolved text by their wrapped line
    /// counts, resizes the labels, and moves the evolved block under the normal text.
    /// </summary>
    void SetCardDetailText(LoadSceneCardData cardData)
    {
        UILabel normalTextLabel = CardSelectCircle.labels[(int)eCardLabel.NormalDetail];
        UILabel evoTextLabel = CardSelectCircle.labels[(int)eCardLabel.EvoDetail];
        int normalLines;
        int evoLines;
        // The two blocks share ten lines in total, five each by default.
        int normalShowLine = STANDARD_TEXT_LINES;
        int evoShowLine = STANDARD_TEXT_LINES;

        //UILabelのオーバーフロー設定を調べるために一度ShrinkContentを解除する
        normalTextLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        evoTextLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        // The labels switch to ResizeHeight and are reprocessed, so the wrap below measures the
        // full text without shrinking.
        normalTextLabel.ProcessText();
        evoTextLabel.ProcessText();

        string normalText;
        // Wrap writes the text as it would be broken within the label width; the line counts come
        // from this wrapped form.
        normalTextLabel.Wrap(cardData.CardNormalDesc, out normalText);
        string evoText;
        evoTextLabel.Wrap(cardData.CardEvolDesc, out evoText);

        //行数を数える
        normalLines = Global.GetTextLineCount(normalText);
        // Empty label text counts as zero lines regardless of what the line counter returns.
        evoLines = Global.GetTextLineCount(evoText);

        //テキストが空の場合に0行計算しないと現在の仕様と齟齬が生まれるので
        if (normalTextLabel.text == string.Empty)
            normalLines = 0;
        if (evoTextLabel.text == string.Empty)
            evoLines = 0;

        //行数と既存の仕様により、細かに条件を分けて行を分配する
        if ((normalLines >= STANDARD_TEXT_LINES && evoLines >= STANDARD_TEXT_LINES)
                || (normalLines <= STANDARD_TEXT_LINES && evoLines <= STANDARD_TEXT_LINES)) {
            // When both blocks are at or over five lines, or both at or under five, each gets five
            // lines at height 140 and shrinks to fit.
            normalTextLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            evoTextLabel.overflowMethod = UILabel.Overflow.ShrinkContent;

            normalShowLine = STANDARD_TEXT_LINES;
            normalTextLabel.height = STANDARD_TEXT_HEIGHT;
            normalTextLabel.overflowMethod = UILabel.Overflow.ShrinkContent;

            evoShowLine = STANDARD_TEXT_LINES;
            evoTextLabel.height = STANDARD_TEXT_HEIGHT;
            evoTextLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        } else if (normalLines > STANDARD_TEXT_LINES) {
            // The normal text gets its full line count and the evolved block keeps the rest; e.g.
            // 7 and 2 lines give 7 and 3, and the normal label keeps ResizeHeight so it grows.
            normalShowLine = normalLines;
            evoShowLine = 10 - normalShowLine;
        } else if (evoLines > STANDARD_TEXT_LINES) {
            // The mirror case; e.g. evolved 6 and normal 3 give 6 and 4, with the normal label
            // shrunk into 28 × 4 = 112 height.
            evoShowLine = evoLines;
            normalShowLine = 10 - evoShowLine;

            normalTextLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            normalTextLabel.height = 28 * normalShowLine;
        }

        // The inactive sprites are included; each grid must hold at least ten sprites, because the
        // loop indexes 0 to 9.
        var normalSprites = _normalTextLineGrid.gameObject.GetComponentsInChildren<UISprite>(true);
        var evoSprites = _evoTextLineGrid.gameObject.GetComponentsInChildren<UISprite>(true);
        // Index i is active only while i is below that block's line count, so a count of 7 shows
        // sprites 0 to 6.
        for (int i = 0; i < 10; i++) {
            if (i < normalShowLine) {
                normalSprites[i].gameObject.SetActive(true);
            } else {
                normalSprites[i].gameObject.SetActive(false);
            }

            if (i < evoShowLine) {
                evoSprites[i].gameObject.SetActive(true);
            } else {
                evoSprites[i].gameObject.SetActive(false);
            }
        }

        // The grids are laid out again because children were just shown or hidden.
        _normalTextLineGrid.Reposition();
        _evoTextLineGrid.Reposition();

        // カード情報.
        CardSelectCircle.labels[(int)eCardLabel.NormalDetail].SetWrapText(cardData.CardNormalDesc);
        // Text is set again after the overflow mode changes, then reprocessed so the label heights
        // reflect the final layout.
        CardSelectCircle.labels[(int)eCardLabel.EvoDetail].SetWrapText(cardData.CardEvolDesc);

        //進化のレイアウトを再計算する為にProcessTextで再計算
        normalTextLabel.ProcessText();
        evoTextLabel.ProcessText();

        // The evolved root's new Y is the baseline minus the normal label's Y and its final
        // height, so the evolved block starts below the normal text.
        float posX = _defaultEvoLineRootY - normalTextLabel.transform.localPosition.y - normalTextLabel.height;
        _evoLineRootObject.transform.localPosition = new Vector3(_evoLineRootObject.transform.localPosition.x, posX);
    }

    /// <summary>
    /// カード送りが押された場合の処理(右ボタン押されたらright = true に)
    /// </summary>
    void CursorButtonClickFromCardDetail(bool isRight)
    {
        // Called through the EventDelegate bound in Start.
        StartCoroutine(ChangeCardAnm(isRight));
    }

    // カード送りのアニメーション.
    IEnumerator ChangeCardAnm(bool isRight)
    {
        // Steps the card index with wraparound and animates the change: fade and slide out for 0.2
        // s, swap content, fade and slide in for 0.2 s.
        this.isAnimatingNow = true;

        // Wraps at both ends; with 8 cards, left from 0 goes to 7 and right from 7 goes to 0.
        if (!isRight) {
            if (LoadTextureIndex > 0) {
                LoadTextureIndex--;
            } else {
                LoadTextureIndex = _cardNum - 1;
            }
        } else {
            if (LoadTextureIndex < _cardNum - 1) {
                LoadTextureIndex++;
            } else {
                LoadTextureIndex = 0;
            }
        }

        // SE.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

        // The sprite's own idle position and rotation tweens are disabled so iTween controls the
        // transform, and are enabled again at the end.
        TweenPosition tp = CardSprite.GetComponent<TweenPosition>();
        TweenRotation tr = CardSprite.GetComponent<TweenRotation>();

        // The rest pose is captured at each call's start and is the target every tween below
        // returns to.
        DefaultPosList["CardSprite"] = CardSprite.transform.localPosition;
        DefaultRotList["CardSprite"] = CardSprite.transform.localRotation;

        tp.enabled = false;
        tr.enabled = false;

        // Effect 2 is turned off and on so it plays again from the start.
        this.LoadingEffects[1].gameObject.SetActive(false);
        this.LoadingEffects[2].gameObject.SetActive(false);
        this.LoadingEffects[2].gameObject.SetActive(true);

        // Moving right slides the old card 50 units left while it fades; the detail panel moves 20
        // units the same way.
        TweenAlpha.Begin(CardSprite.gameObject, 0.2f, 0.0f);
        TweenAlpha.Begin(_cardNameLabel.gameObject, 0.2f, 0.0f);

        if (isRight) {
            iTween.MoveTo(CardSprite.gameObject, iTween.Hash("position", DefaultPosList["CardSprite"] + Vector3.left * 50.0f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        } else {
            iTween.MoveTo(CardSprite.gameObject, iTween.Hash("position", DefaultPosList["CardSprite"] + Vector3.right * 50.0f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        }

        TweenAlpha.Begin(CardDetailPanel.gameObject, 0.2f, 0.0f);

        if (isRight) {
            iTween.MoveTo(CardDetailPanel.gameObject, iTween.Hash("position", DefaultPosList["DetailPanel"] + Vector3.left * 20f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        } else {
            iTween.MoveTo(CardDetailPanel.gameObject, iTween.Hash("position", DefaultPosList["DetailPanel"] + Vector3.right * 20f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        }

        // Content changes only after the fade-out has finished.
        yield return new WaitForSeconds(0.2f);

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DL_CARD_APPEAR);

        // Effect 1 is turned back on, and effects 3 and 4 are restarted around the content swap.
        this.LoadingEffects[1].gameObject.SetActive(true);

        ChangeLoadCardInfo(_loadSceneCardDataList[LoadTextureIndex]);

        this.LoadingEffects[3].gameObject.SetActive(false);
        this.LoadingEffects[3].gameObject.SetActive(true);
        this.LoadingEffects[4].gameObject.SetActive(false);
        this.LoadingEffects[4].gameObject.SetActive(true);

        TweenAlpha.Begin(CardSprite.gameObject, 0.2f, 1.0f);
        TweenAlpha.Begin(_cardNameLabel.gameObject, 0.2f, 1.0f);

        // The new card starts 20 units below rest, turned 90 degrees around Y and 10 around Z,
        // then moves and rotates back to the stored rest pose.
        CardSprite.transform.localPosition = DefaultPosList["CardSprite"] + Vector3.down * 20f;
        CardSprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, 10.0f));

        iTween.MoveTo(CardSprite.gameObject, iTween.Hash("position", DefaultPosList["CardSprite"], "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.RotateTo(CardSprite.gameObject, iTween.Hash("rotation", DefaultRotList["CardSprite"].eulerAngles, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));

        TweenAlpha.Begin(CardDetailPanel.gameObject, 0.2f, 1.0f);

        // The panel enters from the side opposite to where it left: from the right when moving
        // right.
        if (isRight) {
            CardDetailPanel.transform.localPosition = DefaultPosList["DetailPanel"] + Vector3.right * 20f;
            iTween.MoveTo(CardDetailPanel.gameObject, iTween.Hash("position", DefaultPosList["DetailPanel"], "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        } else {
            CardDetailPanel.transform.localPosition = DefaultPosList["DetailPanel"] + Vector3.left * 20f;
            iTween.MoveTo(CardDetailPanel.gameObject, iTween.Hash("position", DefaultPosList["DetailPanel"], "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        }

        // After the return tweens have had time to finish, the exact rest pose is set directly.
        yield return new WaitForSeconds(0.2f);

        CardSprite.transform.localPosition = DefaultPosList["CardSprite"];
        CardDetailPanel.transform.localPosition = DefaultPosList["DetailPanel"];

        // Idle tweens and swipe input resume only after the transform is back at rest.
        tp.enabled = true;
        tr.enabled = true;

        this.isAnimatingNow = false;
    }

    /// <summary>
    /// キャラ送りが押された場合の処理(右ボタン押されたらright = true に)
    /// </summary>
    void CursorButtonClickFromCharacterDetail(bool isRight)
    {
        // Called through the EventDelegate bound in Start.
        StartCoroutine(ChangeCharacterAnm(isRight));
    }


    /// <summary>
    /// Steps the class ID with wraparound, shows the new class at once, and plays 0.1 s slide and
    /// fade-in tweens before clearing the animating flag.
    /// </summary>
    IEnumerator ChangeCharacterAnm(bool isRight = true)
    {
        this.isAnimatingNow = true;

        float time = 0.0f;

        // SE.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

        // 配列番号を加算.
        if (!isRight) {
            // IDs wrap between 1 and 8: left from 1 goes to 8, right from 8 goes to 1.
            if (m_SelectCharacterIndex > CHARACTER_ID_START) {
                m_SelectCharacterIndex--;
            } else {
                m_SelectCharacterIndex = CHARACTER_ID_END;
            }
        } else {
            if (m_SelectCharacterIndex < CHARACTER_ID_END) {
                m_SelectCharacterIndex++;
            } else {
                m_SelectCharacterIndex = CHARACTER_ID_START;
            }
        }

        // 現在のキャラクター情報を取得.
        var pack = m_DicPack[m_SelectCharacterIndex];

        // SelectUI変更.
        SetCharacterDisp(pack);

        // トゥイーンする.
        {
            // ポジションTweenの設定.
            TweenPosition tp = this.TweenPosCloseUpTexture;

            // The texture slides in from the side it is moving toward: 50 units right of default
            // when moving right.
            if (isRight) {
                tp.from = this.m_CharacterRightFromPos;
            } else {
                tp.from = this.m_CharacterLeftFromPos;
            }
            tp.to = this.m_CharacterDefaultPos;
            tp.duration = CHARACTER_TWEEN_TIME;
            tp.ResetToBeginning();
            tp.PlayForward();
        }
        {
            // 透明度Tweenの設定.
            TweenAlpha ta = this.TweenAlphaName;
            // The name and description fade in from 0 to 1 over the same 0.1 s.
            ta.from = 0.0f;
            ta.to = 1.0f;
            ta.duration = CHARACTER_TWEEN_TIME;
            ta.ResetToBeginning();
            ta.PlayForward();
        }
        {
            // 透明度Tweenの設定.
            TweenAlpha ta = this.TweenAlphaDescription;
            ta.from = 0.0f;
            ta.to = 1.0f;
            ta.duration = CHARACTER_TWEEN_TIME;
            ta.ResetToBeginning();
            ta.PlayForward();
        }

        // ロード読み込み.
        StartCoroutine(assetSetting());

        // The elapsed time starts counting from the next frame.
        yield return null;

        // Frame times are added until they reach 0.1 s, so swipes are not re-enabled before the
        // tweens end.
        while (true) {
            time += Time.deltaTime;

            // 既定時間以内ならループ.
            if (time < CHARACTER_TWEEN_TIME) {
                yield return null;
            } else {
                break;
            }
        }

        // Releasing the flag lets slideMoveUpdate enable swiping again once the press is released.
        this.isAnimatingNow = false;
    }
    #region UI設定系
    /// <summary>
    /// キャラクター詳細画面の表示設定
    /// </summary>
    void SetCharacterDisp(ClassPack in_Pack)
    {
        //選択中の丸枠を対象のキャラクターの場所になるように変更
        for (int i = 0; i < CharacterSelectCircle.objs.Count; i++) {
            // Every circle is hidden, then the one for the current ID minus one is shown; this
            // needs at least eight circle objects.
            CharacterSelectCircle.objs[i].SetActive(false);
        }
        // The circle and description come from m_SelectCharacterIndex while the texture and name
        // come from in_Pack, so the index must be updated before this call.
        CharacterSelectCircle.objs[this.m_SelectCharacterIndex - 1].SetActive(true);

        UITexture target_UI = null;

        target_UI = CharacterDetailObjs.textures[(int)eCharacterObjsIndex.Character];

        target_UI.mainTexture = in_Pack.Detail.TextureBase;

        LabelClassName.text = in_Pack.Detail.strName;
        LabelClassDesc.SetWrapText(this.getTextClassDescription(this.m_SelectCharacterIndex));
    }

    /// <summary>
    /// キャラクター説明のコンテンツ
    /// </summary>
    /// <returns>
    /// The text class description.
    /// </returns>
    /// <param name='classID'>
    /// キャラクター種類
    /// </param>
    string getTextClassDescription(int classID)
    {
        // IDs 1 to 7 map to "Load_0010" through "Load_0016" and ID 8 maps to "Load_0018"; any
        // other ID returns null.
        SystemText systemText = Data.SystemText;
        switch (classID) {	// キャラクターによって、説明文言ID変更
            case 1:
                return systemText.Get("Load_0010");
            case 2:
                return systemText.Get("Load_0011");
            case 3:
                return systemText.Get("Load_0012");
            case 4:
                return systemText.Get("Load_0013");
            case 5:
                return systemText.Get("Load_0014");
            case 6:
                return systemText.Get("Load_0015");
            case 7:
                return systemText.Get("Load_0016");
            case 8:
                return systemText.Get("Load_0018");
            default:
                return null;
        }
    }

    /// <summary>
    /// キャラクター名前のコンテンツ
    /// </summary>
    /// <returns>
    /// The text character name.
    /// </returns>
    /// <param name='classID'>
    /// キャラクタ種類
    /// </param>
    string getTextCharacterName(int classID)
    {
        // IDs 1 to 7 map to "Load_0003" through "Load_0009" and ID 8 maps to "Load_0017"; any
        // other ID returns null.
        SystemText systemText = Data.SystemText;
        switch (classID) {	// キャラクターによって、名前文言ID変更
            case 1:
                return systemText.Get("Load_0003");
            case 2:
                return systemText.Get("Load_0004");
            case 3:
                return systemText.Get("Load_0005");
            case 4:
                return systemText.Get("Load_0006");
            case 5:
                return systemText.Get("Load_0007");
            case 6:
                return systemText.Get("Load_0008");
            case 7:
                return systemText.Get("Load_0009");
            case 8:
                return systemText.Get("Load_0017");
            default:
                return null;
        }
    }
    #endregion

    private void UpdateIndicator(int index)
    {
        // Nothing happens with a single card or in character mode, where the list is empty.
        if (_indicatorList.Count > 1)
            _indicatorList[index].value = true;
    }

    /// <summary>
    /// Selects which browser Start builds; CardDetail is the default.
    /// </summary>
    enum eType
    {
        CardDetail,
        CharacterDetail,
    }

    enum eCharacterObjsIndex
    {
        Character = 0,
    }

    enum eSide
    {
        Left,
        Right
    }


    /// <summary>
    /// Values index CardSelectCircle.labels directly, so this order must match the order of the
    /// label list.
    /// </summary>
    enum eCardLabel
    {
        Name,
        NormalDetail,
        NormalParamAtk,
        NormalParamLife,
        EvoName,
        EvoDetail,
        EvoParamAtk,
        EvoParamLife,
    }
}
