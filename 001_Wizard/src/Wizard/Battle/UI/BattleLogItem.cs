/*
 * Drives one row of the battle log UI. Setup first binds the row to a card, its player, the battle
 * manager and the log manager. One of the Set* methods then turns it into a particular kind of
 * entry: it records a LogType, writes the description label, and turns icons, the separator and a
 * right-hand value label on or off. Most skill setters go through _SetInnerOnSkillTarget, damage
 * and heal have their own helpers, and turn, cost, play and draw rows take simpler paths. Existing
 * rows can be changed in place by methods that reparse the label text already shown, and clicking
 * a row opens a detail panel for its card.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.UI
{
    /// <summary>
    /// The serialized isBuff flag splits rows into buff rows and main rows. It decides whether
    /// Setup writes the card name as the description, which selection slot on the log manager a
    /// click uses, and which detail panel opens and closes.
    /// </summary>
    public class BattleLogItem : MonoBehaviour
    {
        /// <summary>
        /// Sprite names for the left and right icons; the styling helpers assign them to _leftIcon
        /// or _rightIcon according to the log type.
        /// </summary>
        public const string BATTLE_LOG_ICON_PLAY = "battle_log_icon_play";
        public const string BATTLE_LOG_ICON_ENHANCE = "battle_log_icon_enhance";
        public const string BATTLE_LOG_ICON_ACCELERATE = "battle_log_icon_accelerate";
        public const string BATTLE_LOG_ICON_FIGHT = "battle_log_icon_fight";
        public const string BATTLE_LOG_ICON_DESTROY = "battle_log_icon_destroy";
        public const string BATTLE_LOG_ICON_NECROMANCE = "battle_log_icon_necromance";
        public const string BATTLE_LOG_ICON_DRAW = "battle_log_icon_draw";
        public const string BATTLE_LOG_ICON_OVERDRAW = "battle_log_icon_overdraw";
        public const string BATTLE_LOG_ICON_SUMMON = "battle_log_icon_summon";
        public const string BATTLE_LOG_ICON_BUFF = "battle_log_icon_buff";
        public const string BATTLE_LOG_ICON_DEBUFF = "battle_log_icon_debuff";
        public const string BATTLE_LOG_ICON_BANISH = "battle_log_icon_banish";

        /// <summary>
        /// Horizontal frame offsets returned by GetPosX: left for the listed action kinds, centre
        /// for card-list rows and right for everything else.
        /// </summary>
        const float FRAME_POS_X_LEFT = -30.0f;
        const float FRAME_POS_X_RIGHT = 30.0f;
        const float FRAME_POS_X_CENTER = 0.0f;
        /// <summary>
        /// Used only by SetTurn: a vertical shift added to the description position, and an
        /// absolute x that places the turn text when the row has no card frame.
        /// </summary>
        const float NO_FRAME_TEXT_OFFSET = -8.0f;
        const float DESC_LABEL_CENTER_POSITION_X = 42.0f;

        /// <summary>
        /// Deferred text builder for _SetInner, evaluated once inside it just before the text is
        /// wrapped to the label.
        /// </summary>
        private delegate string FuncDescText();
        /// <summary>
        /// Forwarded unchanged, together with the card, to the BattleLogTextureCache lookup and
        /// store calls in _SetupCardTexture.
        /// </summary>
        public enum CardTextureOption
        {
            Null = 0,
            ForceNormal,
            ForceEvolution,
            DestroyedFollower,
        }

        [SerializeField]
        private UISprite _frame;
        [SerializeField]
        private UIButton _frameButton;
        [SerializeField]
        private UISprite _selectCursor;
        [SerializeField]
        private TweenAlpha _selectTween;
        [SerializeField]
        private UISprite _separator;
        [SerializeField]
        private UITexture _cardTexture;
        [SerializeField]
        private UILabel _desc;
        [SerializeField]
        private UILabel _num;
        [SerializeField]
        private Transform _locator;
        [SerializeField]
        private UILabel _rightText;
        [SerializeField]
        private UISprite _leftIcon;
        [SerializeField]
        private UISprite _rightIcon;
        [SerializeField]
        private Transform _fightIcon;
        [SerializeField]
        private bool isBuff;

        /// <summary>
        /// Index into DESC_COL and DESC_PIVOT; Max is only the array length, and both style setters
        /// reject it.
        /// </summary>
        private enum DescStyle
        {
            Normal = 0,
            TurnSelf,
            TurnOpponent,
            Max
        }

        /// <summary>
        /// The values double as indexes into the three FRAMESPRITE arrays, so the entries in those
        /// arrays must stay in this order.
        /// </summary>
        enum FrameType
        {
            Unit = 0,
            Field,
            Spell,
            Class,
        }

        /// <summary>
        /// Frame sprites for the owner's side, the opponent's side and the selected state, each
        /// ordered Unit, Field, Spell, Class to match FrameType.
        /// </summary>
        static readonly string[] FRAMESPRITE_SELF = new string[] {
            "battle_log_chara_player",
            "battle_log_feeld_player",
            "battle_log_spell_player",
            "battle_log_user_player",
        };
        static readonly string[] FRAMESPRITE_OPPONENT = new string[]
        {
            "battle_log_chara_enemy",
            "battle_log_feeld_enemy",
            "battle_log_spell_enemy",
            "battle_log_user_enemy",
        };
        static readonly string[] FRAMESPRITE_SELECT = new string[]
        {
            "battle_log_chara_player_on",
            "battle_log_feeld_player_on",
            "battle_log_spell_player_on",
            "battle_log_user_player_on",
        };
        /// <summary>
        /// Description colour per DescStyle, in enum order: Normal, TurnSelf, TurnOpponent.
        /// </summary>
        static readonly Color[] DESC_COL = new Color[(int)DescStyle.Max]
        {
            new Color(255.0f/255.0f, 253.0f/255.0f, 235.0f/255.0f),
            new Color(169.0f/255.0f, 225.0f/255.0f, 244.0f/255.0f),
            new Color(230.0f/255.0f, 125.0f/255.0f, 132.0f/255.0f),
        };
        /// <summary>
        /// Pivot per DescStyle: normal rows are anchored left, and both turn header styles are
        /// centred.
        /// </summary>
        static readonly UIWidget.Pivot[] DESC_PIVOT = new UIWidget.Pivot[(int)DescStyle.Max]
        {
            UIWidget.Pivot.Left,
            UIWidget.Pivot.Center,
            UIWidget.Pivot.Center,
        };
        public static readonly Color DAMAGE_LABEL_COLOR = new Color(131.0f / 255.0f, 30.0f / 255.0f, 0.0f / 255.0f); // New Design 8D1E00 -> 83 1E 00
        public static readonly Color HEAL_LABEL_COLOR = new Color(93.0f / 255.0f, 142.0f / 255.0f, 110.0f / 255.0f); // New Design 5D8E6E -> 5D 8E 6E
        /// <summary>
        /// Applied by SetCardTextureColorToGrey to tint the card art.
        /// </summary>
        private static readonly Color32 CARD_COLOR_GREY = new Color32(160, 160, 160, 255);

        /// <summary>
        /// Static wrappers over the texture cache that every row shares, so cached textures are not
        /// tied to any single row.
        /// </summary>
        public static void ClearHeaderTextureCache()
        {
            BattleLogTextureCache.Clear();
        }

        public static int GetHeaderTextureCacheNum()
        {
            return BattleLogTextureCache.GetCachedTextureNum();
        }

        /// <summary>
        /// References bound by Setup. The Set* methods and the click handlers read them, so Setup
        /// must run before any of them.
        /// </summary>
        BattlePlayer _battlePlayer = null;
        BattleMgrBase _battleMgr = null;
        BattleLogManager _battleLogMgr = null;
        BattleCardBase _card = null;
        /// <summary>
        /// Setup resets this to Null, and the Set* method that styles the row replaces it. GetPosX
        /// and OnClickLog branch on it.
        /// </summary>
        LogType _logType;
        bool _isOwner = false;
        /// <summary>
        /// Skill that produced the entry. IsSameLog compares it by owner card.
        /// </summary>
        SkillBase _logSkill = null;

        private void Start()
        {
            // Noting to do as of yet
        }

        public bool IsOwner()
        {
            return _isOwner;
        }

        public BattleCardBase GetCard()
        {
            return _card;
        }

        /// <summary>
        /// Optional card shown in the buff detail panel instead of _card; GetDetailCard falls back
        /// to _card when it is null.
        /// </summary>
        BattleCardBase _detailCard = null; 
        public BattleCardBase GetDetailCard()
        {
            return _detailCard != null ? _detailCard : GetCard();
        }

        public SkillBase GetLogSkill()
        {
            return _logSkill;
        }


        /// <summary>
        /// Written by _SetupFrame from the explicit flag or from the card, and decides between the
        /// self and opponent frame sprites.
        /// </summary>
        public bool IsPlayer { get; set; }

        public Transform GetLocator() { return _locator; }

        public LogType GetLogType()
        {
            return _logType;
        }

        /// <summary>
        /// Example: a Play row returns -30 and a BattleLogCardList row returns 0. A DamageSkill row
        /// is not listed, so it falls to the default and returns 30.
        /// </summary>
        public float GetPosX()
        {
            LogType logType = _logType;
            switch (logType)
            {
                case LogType.PlayChoice:
                case LogType.Attack:
                case LogType.Play:
                case LogType.WhenPlay:
                case LogType.WhenDestroy:
                case LogType.OtherEffect:
                case LogType.Enhance:
                case LogType.Accelerate:
                case LogType.Crystallize:
                case LogType.OverDrawOnTurnStartDraw:
                case LogType.OpenDrawCard:
                case LogType.Turn:
                case LogType.Cost:
                case LogType.MulliganChanged:
                case LogType.AwakeByTurnStart:
                case LogType.BerserkByWar:
                case LogType.Heal:
                case LogType.Evolution:
                    return FRAME_POS_X_LEFT;
                case LogType.BattleLogCardList:
                    return FRAME_POS_X_CENTER;
                default:
                    return FRAME_POS_X_RIGHT;
            }
        }

        public GameObject GetSeparator() { return _separator.gameObject; }

        /// <summary>
        /// Rebinds this row to a card and resets it to a neutral state. The row is left inactive,
        /// so the caller must activate it after styling it. detailCard overrides the card shown in
        /// the buff detail panel. isPlayer, when given, overrides card.IsPlayer for the frame
        /// colour.
        /// </summary>
        public void Setup(BattleCardBase card, BattlePlayer battlePlayer, BattleMgrBase battleMgr, BattleLogManager battleLogMng, bool isOwner, CardTextureOption textureOption = CardTextureOption.Null, BattleCardBase detailCard=null, bool? isPlayer = null)
        {
            _card = card;
            _detailCard = detailCard;
            _battlePlayer = battlePlayer;
            _battleMgr = battleMgr;
            _battleLogMgr = battleLogMng;
            _isOwner = isOwner;

            _logType = LogType.Null;

            gameObject.SetActive(false);

            // The click list is cleared before OnClickLog is added, so a row that is set up again
            // does not handle one click twice.
            _frameButton.onClick.Clear();
            _frameButton.onClick.Add(new EventDelegate(OnClickLog));
            _SetupFrame(card, isPlayer);

            _SetupCardTexture(card, textureOption);
            // Buff rows start with the card name as their description; main rows start empty and
            // get their text from a Set* method.
            _desc.text = (isBuff)? BattleLogUtility.GetCardName(card): string.Empty;
            _num.text = string.Empty;

            UIManager.GetInstance().AttachAtlas(gameObject, true);

            // Drag gestures that start on the frame are forwarded to the log window's handlers, so
            // a drag that begins on a row still reaches the window.
            UIEventListener.Get(_frame.gameObject).onDragStart =        _battleLogMgr._logWindow.LogOnDragStart;
            UIEventListener.Get(_frame.gameObject).onDrag =             _battleLogMgr._logWindow.LogOnDrag;
            UIEventListener.Get(_frame.gameObject).onDragEnd =          _battleLogMgr._logWindow.LogOnDragEnd;
        }

        /// <summary>
        /// Swaps the row's card for the first listed card that is still in the deck. With a null or
        /// empty list, or with no card in the deck, _card is kept. Only _card changes: the texture,
        /// frame and text stay as they were set up.
        /// </summary>
        public void ReplaceDeckSummonLogCard(List<BattleCardBase> deckSummonCards)
        {
            if (deckSummonCards == null || !deckSummonCards.Any())
            {
                return;
            }

            var replaceCard = deckSummonCards.FirstOrDefault(c => c.IsInDeck);
            if (replaceCard == null)
            {
                return;
            }

            _card = replaceCard;
        }

        /// <summary>
        /// Looks the texture up in the shared cache and, on a miss, passes the UITexture to
        /// CacheTexture. A null card leaves the current texture untouched.
        /// </summary>
        private void _SetupCardTexture(BattleCardBase card, CardTextureOption textureOption)
        {
            if (card == null)
            {
                return;
            }

            _cardTexture.mainTexture = BattleLogTextureCache.GetCachedTexture(card, textureOption);
            if (null == _cardTexture.mainTexture)
            {
                BattleLogTextureCache.CacheTexture(card, textureOption, _cardTexture);
            }
        }

        /// <summary>
        /// Used to set up the log table card frame
        /// </summary>
        private void _SetupFrame(BattleCardBase card, bool? isPlayer = null, bool isOpponentAllHandSpellCostChange = false)
        {
            // The all-hand spell cost flag forces the owner's unit frame and skips the card check,
            // so this path works with a null card and leaves IsPlayer unchanged.
            if(isOpponentAllHandSpellCostChange)
            {
                _frame.spriteName = _GetFrameSpriteName(card, FRAMESPRITE_SELF, isOpponentAllHandSpellCostChange);
                return;
            }

            // Without a card, the frame sprite and IsPlayer keep their previous values.
            if (card == null)
            {
                return;
            }

            // An explicit isPlayer wins; otherwise the card's own side picks between the opponent
            // and self sprite sets.
            IsPlayer = isPlayer.HasValue ? isPlayer.Value : card.IsPlayer;
            _frame.spriteName = _GetFrameSpriteName(card, !IsPlayer ? FRAMESPRITE_OPPONENT : FRAMESPRITE_SELF, isOpponentAllHandSpellCostChange);
        }

        /// <summary>
        /// Used to set up the log table card frame when it is selected
        /// </summary>
        private void _SetupFrameSelect(BattleCardBase card)
        {
            // A null card leaves the select cursor sprite unchanged.
            if (card == null)
            {
                return;
            }

            _selectCursor.spriteName = _GetFrameSpriteName(card, FRAMESPRITE_SELECT);
        }

        /// <summary>
        /// Used to get and return the name of the sprite to display based on the card and style passed in and it occurring in your deck or your opponents.
        /// </summary>
        private string _GetFrameSpriteName(BattleCardBase card, string[] spriteNameList, bool isOpponentAllHandSpellCostChange=false)
        {
            // This flag returns before card is read, so a null card is allowed only on this path.
            if(isOpponentAllHandSpellCostChange)
            {
                return spriteNameList[(int)BattleLogItem.FrameType.Unit];
            }

            // Normal and evolved units share the unit frame, and both field kinds share the field
            // frame. Any type not listed falls back to the unit frame.
            switch (card.BaseParameter.CharType)
            {
                case CardBasePrm.CharaType.NORMAL:
                case CardBasePrm.CharaType.EVOLUTION:
                    return spriteNameList[(int)BattleLogItem.FrameType.Unit];
                case CardBasePrm.CharaType.FIELD:
                case CardBasePrm.CharaType.CHANT_FIELD:
                    return spriteNameList[(int)BattleLogItem.FrameType.Field];
                case CardBasePrm.CharaType.SPELL:
                    return spriteNameList[(int)BattleLogItem.FrameType.Spell];
                case CardBasePrm.CharaType.CLASS:
                    return spriteNameList[(int)BattleLogItem.FrameType.Class];
                default:
                    return spriteNameList[(int)BattleLogItem.FrameType.Unit];
            }
        }

        /// <summary>
        /// Sets colour and pivot together. Out-of-range styles, Max included, are ignored and leave
        /// the label as it was.
        /// </summary>
        private void _SetupDescStyle(DescStyle style)
        {
            if (style < DescStyle.Normal || style >= DescStyle.Max)
            {
                return;
            }

            _desc.color = DESC_COL[(int)style];
            _desc.pivot = DESC_PIVOT[(int)style];
        }

        /// <summary>
        /// Colour-only variant used by SetCost, which keeps the label's current pivot.
        /// </summary>
        private void _SetupDescColor(DescStyle style)
        {
            if (style < DescStyle.Normal || style >= DescStyle.Max)
            {
                return;
            }

            _desc.color = DESC_COL[(int)style];
        }

        /// <summary>
        /// Turns the row into a turn header with no frame sprite and no card art. The vertical
        /// offset is added to the current position while x is assigned outright. The text therefore
        /// ends at x 42 whatever its previous x was, but each call moves it another 8 units down.
        /// </summary>
        public void SetTurn(bool isSelfTurn)
        {
            _logType = LogType.Turn;

            _frame.spriteName = string.Empty;
            _separator.gameObject.SetActive(true);
            _cardTexture.gameObject.SetActive(false);

            _desc.text = BattleLogUtility.BuildTextTurn(isSelfTurn);
            _desc.transform.localPosition += new Vector3(0, NO_FRAME_TEXT_OFFSET, 0);
            _SetupDescStyle(isSelfTurn ? DescStyle.TurnSelf : DescStyle.TurnOpponent);
            var pos = _desc.transform.localPosition;
            pos.x = DESC_LABEL_CENTER_POSITION_X;
            _desc.transform.localPosition = pos;
        }

        /// <summary>
        /// Marks a cost row: the separator is shown and the text comes from the cost. The text
        /// takes the owning side's turn colour, without the shift or pivot change that SetTurn
        /// applies. The frame and card art are not touched.
        /// </summary>
        public void SetCost(int cost, bool isPlayer)
        {
            _logType = LogType.Cost;
            _separator.gameObject.SetActive(true);
            _desc.text = BattleLogUtility.BuildTextCost(cost);
            _SetupDescColor(isPlayer ? DescStyle.TurnSelf : DescStyle.TurnOpponent);
        }

        /// <summary>
        /// Shared path for plain action rows. It records the type, wraps the built text to the
        /// label, applies the Normal style and hides the separator. Only the listed types set a
        /// left icon; any other type leaves the icon as it already was. An empty rightValueText,
        /// the default, leaves the right label as it was.
        /// </summary>
        private void _SetInner(LogType logType, FuncDescText funcText, string rightValueText = "")
        {
            _logType = logType;
            _desc.text = Global.GetConvertWrapText(_desc, funcText());
            _SetupDescStyle(DescStyle.Normal);
            _separator.gameObject.SetActive(false);

            switch(logType)
            {
                case LogType.DrawCard:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_DRAW;
                    break;
                case LogType.OverDraw:
                case LogType.OverDrawOnTurnStartDraw:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_OVERDRAW;
                    break;
                case LogType.Crystallize:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_ACCELERATE;
                    break;
                case LogType.Play:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_PLAY;
                    break;
            }
            if (rightValueText != string.Empty)
            {
                _rightText.gameObject.SetActive(true);
                _rightText.text = rightValueText;
            }
        }

        /// <summary>
        /// Shared path for skill timing rows. The text is built from the card, then
        /// UpdateLogTypeOnWhenPlay records the type again and picks the left icon. The necromance
        /// right icon is added only when the skill is non-null and one of its preprocess steps is a
        /// SkillPreprocessNecromance.
        /// </summary>
        private void _SetInnerOnSkillTiming(LogType logType, SkillBase skill)
        {
            _logType = logType;
            _desc.text = Global.GetConvertWrapText(_desc, BattleLogUtility.BuildTextTimingCallSkill(_card));
            _SetupDescStyle(DescStyle.Normal);
            _separator.gameObject.SetActive(false);

            UpdateLogTypeOnWhenPlay(logType);

            if (skill != null && skill.PreprocessList.Any(s => s is SkillPreprocessNecromance))
            {
                _rightIcon.gameObject.SetActive(true);
                _rightIcon.spriteName = BATTLE_LOG_ICON_NECROMANCE;
            }
        }

        /// <summary>
        /// Public so a row can be retagged after it was created. It sets the left icon for Enhance,
        /// for Accelerate or Crystallize, and for WhenPlay. For any other type it only records the
        /// type and leaves the icons as they are.
        /// </summary>
        public void UpdateLogTypeOnWhenPlay(LogType logType)
        {
            _logType = logType;

            switch (logType)
            {
                case LogType.Enhance:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_ENHANCE;
                    break;
                case LogType.Accelerate:
                case LogType.Crystallize:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_ACCELERATE;
                    break;
                case LogType.WhenPlay:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_PLAY;
                    break;
            }
        }

        /// <summary>
        /// Adds the necromance marker to an existing row without changing its type or text.
        /// </summary>
        public void AddNecromanceLog()
        {
            _rightIcon.gameObject.SetActive(true);
            _rightIcon.spriteName = BATTLE_LOG_ICON_NECROMANCE;
        }

        /// <summary>
        /// Styles a damage row; a damageNum of -1 means no number is drawn. If the target is dead
        /// afterwards, the right icon shows destroy or banish instead of a number. Which one
        /// depends on the card with the same Index in the owner's cemetery and banish lists. If no
        /// card matches, neither an icon nor a number appears.
        /// </summary>
        private void _SetInnerOnDamage(LogType logType, BattleCardBase afterCard, int damageNum)
        {
            _logType = logType;
            _desc.text = Global.GetConvertWrapText(_desc, BattleLogUtility.GetCardName(_card));
            _SetupDescStyle(DescStyle.Normal);
            _separator.gameObject.SetActive(false);

            // For a class target, the row's card is replaced with the owning player's Class
            // object, so later GetCard calls and clicks use it. The description was already taken
            // from the old reference.
            if (_card.IsClass)
            {
                _card = _card.SelfBattlePlayer.Class;
            }
            switch(logType)
            {
                case LogType.AttackCounter:
                    _fightIcon.gameObject.SetActive(true);
                    break;
                case LogType.DamageSkill:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_DEBUFF;
                    break;
            }

            if (afterCard.IsDead)
            {
                BattleCardBase beforeCard = null;
                // The cemetery list is copied and the banish list appended to it, so one lookup
                // covers both.
                List<BattleCardBase> list = afterCard.SelfBattlePlayer.CemeteryList.ToList();
                list.AddRange(afterCard.SelfBattlePlayer.BanishList);
                beforeCard = list.FirstOrDefault(c => c.Index == afterCard.Index);

                if (beforeCard != null)
                {
                    _rightIcon.gameObject.SetActive(true);
                    _rightIcon.spriteName = !beforeCard.DeathTypeInfo.BanishDestroy ? BATTLE_LOG_ICON_DESTROY : BATTLE_LOG_ICON_BANISH;
                }
            }
            else if(damageNum != -1)
            {
                // Example: a damageNum of 3 gives the text "-3" in the damage colour.
                _rightText.effectColor =  DAMAGE_LABEL_COLOR;
                _rightText.gameObject.SetActive(true);
                _rightText.text = "-" + damageNum.ToString();
            }
        }

        /// <summary>
        /// Styles a heal row. Every path shows the right label; for example, a healNum of 4 gives
        /// "+4" in the heal colour.
        /// </summary>
        private void _SetInnerOnHeal(LogType logType, int healNum = -1)
        {
            _logType = logType;
            _desc.text = Global.GetConvertWrapText(_desc, BattleLogUtility.GetCardName(_card));
            _SetupDescStyle(DescStyle.Normal);
            _separator.gameObject.SetActive(false);

            // Same class substitution as in the damage path.
            if (_card.IsClass)
            {
                _card = _card.SelfBattlePlayer.Class;
            }
            switch (logType)
            {
                case LogType.HealSkill:
                    _leftIcon.gameObject.SetActive(true);
                    _leftIcon.spriteName = BATTLE_LOG_ICON_BUFF;
                    break;
            }

             _rightText.effectColor = HEAL_LABEL_COLOR;
            _rightText.gameObject.SetActive(true);
            _rightText.text = "+" + healNum.ToString();
        }

        /// <summary>
        /// Common path for skill-target rows; a null logText means the card name is used. The left
        /// icon is always shown: summon, overdraw or draw for those types, otherwise buff or debuff
        /// according to isMinus. A dead card gets a destroy or banish right icon, except for
        /// ChantCount. A living card gets the banish icon only for Banish and BanishHand. A null or
        /// empty rightValueText leaves the right label alone.
        /// </summary>
        private void _SetInnerOnSkillTarget(LogType logType, bool isMinus=false, string logText=null, string rightValueText=null)
        {
            _logType = logType;
            if (logText == null) { logText = BattleLogUtility.GetCardName(_card); }
            _desc.text = Global.GetConvertWrapText(_desc, logText);
            _SetupDescStyle(DescStyle.Normal);
            _separator.gameObject.SetActive(false);

            _leftIcon.gameObject.SetActive(true);
            switch (logType)
            {
                case LogType.Summon:
                    _leftIcon.spriteName = BATTLE_LOG_ICON_SUMMON;
                    break;
                case LogType.OverDraw:
                    _leftIcon.spriteName = BATTLE_LOG_ICON_OVERDRAW;
                    break;
                case LogType.DrawToken:
                    _leftIcon.spriteName = BATTLE_LOG_ICON_DRAW;
                    break;
                default:
                    _leftIcon.spriteName = isMinus ? BATTLE_LOG_ICON_DEBUFF : BATTLE_LOG_ICON_BUFF;
                    break;
            }
            if (_card.IsDead)
            {
                switch(logType)
                {
                    case LogType.ChantCount:
                        break;
                    default:
                        _rightIcon.gameObject.SetActive(true);
                        _rightIcon.spriteName = !_card.DeathTypeInfo.BanishDestroy ? BATTLE_LOG_ICON_DESTROY : BATTLE_LOG_ICON_BANISH;
                        break;
                }
            }
            else
            {
                switch (logType)
                {
                    case LogType.Banish:
                    case LogType.BanishHand:
                        _rightIcon.gameObject.SetActive(true);
                        _rightIcon.spriteName = BATTLE_LOG_ICON_BANISH;
                        _leftIcon.spriteName = isMinus ? BATTLE_LOG_ICON_DEBUFF : BATTLE_LOG_ICON_BUFF;
                        break;
                }
            }

            if (rightValueText != null && rightValueText != string.Empty)
            {
                _rightText.gameObject.SetActive(true);
                _rightText.text = rightValueText;
            }
        }

        /// <summary>
        /// Adds to the signed number already in the right label. Because the label is reparsed, it
        /// must hold a plain integer with an optional sign. Example: "+2" with 3 gives "+5", and
        /// "+2" with -4 gives "-2". A result of 0 is shown without a sign.
        /// </summary>
        public void AddUpRightValue(int addValue)
        {
            var value = int.Parse(_rightText.text);
            value += addValue;

            var strVal = value <= 0 ? value.ToString() : "+" + value;
            _rightText.text = strVal;
        }

        /// <summary>
        /// Turns a damage row into a destroy row by showing the destroy icon and hiding the number.
        /// </summary>
        public void ChangeDamageLogToDestroy()
        {
            _rightIcon.gameObject.SetActive(true);
            _rightIcon.spriteName = BATTLE_LOG_ICON_DESTROY;
            _rightText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reparses the right label; heals add to the parsed value and damage subtracts from it.
        /// Heal example: "+5" plus 2 gives 7, shown as "+7". Damage example: "-5" parses to -5, and
        /// minus 2 gives -7, shown as "-7". A damage result that is not negative gets a "-" prefix.
        /// </summary>
        public void AddDamageAmount(int damage,bool isDamage)
        {
            var amount = !isDamage ? int.Parse(_rightText.text) + damage : int.Parse(_rightText.text) - damage;

            var strVal = string.Empty;
            if (amount >= 0)
            {
                strVal = (!isDamage ? "+" : "-") + amount;
            }
            else
            {
                strVal = amount.ToString();
            }

            _rightText.text = strVal;
        }

        /// <summary>
        /// Raises the count that follows the last '×' in the description; text without a '×' counts
        /// as 1. Example: text ending in "×2" with summonCount 3 is rebuilt with a count of 5.
        /// Plain text with summonCount 1 is rebuilt with a count of 2. The segment after the last
        /// '×' must parse as an integer.
        /// </summary>
        public void AddSummonCount(int summonCount)
        {
            var descSplit = _desc.text.Split('×');
            var current = 1;
            if(descSplit.Length >= 2)
            {
                current = int.Parse(descSplit[descSplit.Length - 1]);
            }

            current += summonCount;

            _desc.text = BattleLogUtility.GetCardWithCountText(_card, current);
        }

        /// <summary>
        /// Card-list rows show the raw card name with a separate '×' count in _num, and set no
        /// icons.
        /// </summary>
        private void _SetInnerCard(LogType logType, int num)
        {
            _logType = logType;
            _desc.text = Global.GetConvertWrapText(_desc, _card.BaseParameter.CardName);
            UpdateBattleLogCardCount(num);

            _SetupDescStyle(DescStyle.Normal);
            _separator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Card-list row; its type centres it in GetPosX, and a click on it opens the destroy-log
        /// detail.
        /// </summary>
        public void SetBattleLogCardList(int num = 1)
        {
            _SetInnerCard(LogType.BattleLogCardList, num);
        }

        /// <summary>
        /// Deck summon list row; a click on it opens the deck summon card list detail.
        /// </summary>
        public void SetDeckSummonCardList(int num = 1)
        {
            _SetInnerCard(LogType.DeckSummonCardList, num);
        }

        /// <summary>
        /// Example: a num of 3 shows "×3".
        /// </summary>
        public void UpdateBattleLogCardCount(int num)
        {
            _num.text = "×" + num.ToString();
        }

        public void SetMulliganChanged(int changedNum)
        {
            _SetInner(LogType.MulliganChanged, () => { return BattleLogUtility.BuildTextMulliganChanged(changedNum); });
        }

        public void SetPlay(LogType logType = LogType.Play)
        {
            _SetInner(logType, () => { return BattleLogUtility.BuildTextPlay(_card); });
        }

        public void SetSummon(int count, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.Summon, false, BattleLogUtility.GetCardWithCountText(_card, count), null);
        }

        /// <summary>
        /// When isDamageDraw is false, -1 is passed and no damage number is drawn. Example: life 5
        /// before and 2 after gives 3, shown as "-3".
        /// </summary>
        public void SetAttack(BattleCardBase attackerAfter, bool isDamageDraw)
        {
            int num = !isDamageDraw ? -1 : _card.Life - attackerAfter.Life;
            _SetInnerOnDamage(LogType.Attack, attackerAfter, num);
        }
        /// <summary>
        /// Counter rows always compute the life difference and show the fight icon.
        /// </summary>
        public void SetAttackCounter(BattleCardBase attackerAfter)
        {
            int num = _card.Life - attackerAfter.Life;
            _SetInnerOnDamage(LogType.AttackCounter, attackerAfter, num);
        }

        /// <summary>
        /// Shows the number of cards drawn on the right; for example, three cards give "+3".
        /// </summary>
        public void SetDrawCard(List<BattleCardBase> drawCards, bool isOverDraw= false)
        {
            _SetInner(!isOverDraw ? LogType.DrawCard : LogType.OverDraw, () => { return BattleLogUtility.GetCardName(_card); }, "+" + drawCards.Count);
        }

        public void SetOverDraw(bool isTurnStartDraw)
        {
            _SetInner(!isTurnStartDraw ? LogType.OverDraw : LogType.OverDrawOnTurnStartDraw, () => { return BattleLogUtility.GetCardName(_card); });
        }

        /// <summary>
        /// Sets _isOwner after styling, so the row counts as owned whatever isOwner Setup received.
        /// </summary>
        public void SetOpenDraw()
        {
            _SetInnerOnSkillTiming(LogType.OtherEffect, null);
            _isOwner = true;
        }

        /// <summary>
        /// The count goes into the description text, not into the right label.
        /// </summary>
        public void SetDrawToken(int count, bool isOverDraw= false)
        {
            _SetInnerOnSkillTarget(!isOverDraw ? LogType.DrawToken : LogType.OverDraw, false, BattleLogUtility.GetCardWithCountText(_card, count), null);
        }

        public void SetReturnCard(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.ReturnCard, false, null, null);
        }

        public void SetDiscardCardNum(List<BattleCardBase> discardCards, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.Discard, true, null, null);
        }

        public void SetDiscardCard(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.Discard, true, null, null);
        }

        public void SetBanishHandCardNum(List<BattleCardBase> discardCards, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BanishHand, true, null, null);
        }

        public void SetBanishDeckCardNum(List<BattleCardBase> discardCards, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BanishDeck, true, null, null);
        }

        public void SetBanishDeckCard(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BanishDeck, true, null, null);
        }

        public void SetBanishHandCard(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BanishHand, true, null, null);
        }

        /// <summary>
        /// Signed text: 3 gives "+3", 0 gives "0", and -2 gives "-2".
        /// </summary>
        public void SetChangeCemetery(int num, SkillBase skill)
        {
            _logSkill = skill;
            string str = num <= 0 ? num.ToString() : "+" + num;
            _SetInnerOnSkillTarget(LogType.ChangeCemetery, false, null, str);
        }

        /// <summary>
        /// Signed like SetChangeCemetery. A dead card still gets no right icon here, because
        /// ChantCount is excluded from that branch.
        /// </summary>
        public void SetChangeChantCount(int num, SkillBase skill)
        {
            _logSkill = skill;
            string str = num <= 0 ? num.ToString() : "+" + num;
            _SetInnerOnSkillTarget(LogType.ChantCount, false, null, str);
        }

        /// <summary>
        /// isTotal selects TotalCost instead of CostInfo; the value is signed the same way as in
        /// SetChangeCemetery.
        /// </summary>
        public void SetChangePP(int num, bool isTotal, SkillBase skill)
        {
            _logSkill = skill;
            string str = num <= 0 ? num.ToString() : "+" + num;
            _SetInnerOnSkillTarget(!isTotal ? LogType.CostInfo : LogType.TotalCost, false, null, str);
        }

        public void SetEP(int ep, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.EP, false, null, null);
        }

        public void SetEvolution()
        {
            _SetInner(LogType.Evolution, () => { return BattleLogUtility.BuildTextEvolve(); });
        }

        public void SetEvolutionBySkill(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.EvolutionSkill, false, null, null);
        }

        public void SetCantAttack(CantAttackType type, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.CantAttack, true, null, null);
        }

        public void SetAttackCountRecovery(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.AttackCountRecovery, false, null, null);
        }

        public void SetChangeDeck(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.ChangeDeck, false, null, null);
        }

        public void SetAddDeck(int count, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.ChangeDeck, false, BattleLogUtility.GetCardWithCountText(_card, count), null);
        }

        /// <summary>
        /// The buff text is built from the four values and shown on the right. isMinus is passed as
        /// true, so the left icon is the debuff sprite.
        /// </summary>
        public void SetBuffAdd(int addAttack, int addLife, bool isMinusZeroAttack, bool isMinusZeroLife, SkillBase skill)
        {
            _logSkill = skill;
            var buffStateText = BattleLogUtility.BuildTextBuffAdd(addAttack, addLife, isMinusZeroAttack, isMinusZeroLife);
            _SetInnerOnSkillTarget(LogType.BuffAdd, true, null, buffStateText);
        }

        /// <summary>
        /// Attack and life each take -gain when the add value is -1 or a gain is given, and the add
        /// value otherwise. Example: add 2 with gain -1 gives 2; add -1 with gain 3 gives -3.
        /// isInHand picks InHandStatusUp over InDeckStatusUp.
        /// </summary>
        public void SetBuffAdd(int addAttack, int addLife, int gainAttack, int gainLife, SkillBase skill, bool isInHand)
        {
            _logSkill = skill;
            var buffStateAttack = -1;
            var buffStateHP = -1;
            buffStateAttack = addAttack == -1 || gainAttack != -1 ? -gainAttack : addAttack;
            buffStateHP = addLife == -1 || gainLife != -1 ? -gainLife : addLife;
            var buffStateText = BattleLogUtility.BuildTextBuffAdd(buffStateAttack, buffStateHP, false, false);

            var logtype = !isInHand ? LogType.InDeckStatusUp : LogType.InHandStatusUp;
            _SetInnerOnSkillTarget(logtype, false, null, buffStateText);
        }

        public void SetBuffMultiply(int multiplyAttack, int multiplyLife, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BuffMultiply, false, null, BattleLogUtility.BuildTextBuffMultiply(multiplyAttack, multiplyLife));
        }

        public void SetBuffSetAttack(int setAttack, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BuffSetAttack, false, null, null);
        }

        public void SetBuffSetLife(int setLife, bool isClass, SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BuffSetLife, false, null, null);
        }

        public void SetBuffInHandAdd(int addAttack, int addLife, SkillBase skill = null, bool isTargetInOpponentHand = false)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BuffInHandAdd, false, null, null);
        }

        public void SetBuffInDeckAdd(SkillBase skill, bool isPlayer, int addAttack, int addLife)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.BuffInHandAdd, false, null, null);
        }

        public void SetHeal(int healAmount)
        {
            _SetInnerOnHeal(LogType.Heal, healAmount);
        }

        public void SetHealSkill(SkillBase skill, int healAmount)
        {
            _logSkill = skill;
            _SetInnerOnHeal(LogType.HealSkill, healAmount);
        }

        public void SetDamage(BattleCardBase damageAfter, SkillBase skill)
        {
            int num = _card.Life - damageAfter.Life;
            _logSkill = skill;
            _SetInnerOnDamage(LogType.DamageSkill, damageAfter, num);
        }

        public void SetDestroy()
        {
            _SetInnerOnSkillTarget(LogType.Destroy, true, null, null);
        }

        public void SetBanish()
        {
            _SetInnerOnSkillTarget(LogType.Banish, true, null, null);
        }

        public void SetMetamorphose(BattleCardBase oldCard, SkillBase skill = null, bool isTargetInOpponentHand = false, int metamorphoseCardID=0)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.Metamorphose, false, null, null);
        }

        public void SetUniteMaterial()
        {
            _SetInnerOnSkillTarget(LogType.UniteMaterial, false, null, null);
        }

        public void SetBerserkBySkill()
        {
            _SetInnerOnSkillTarget(LogType.BerserkBySkill, false, null, null);
        }

        public void SetLose(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.Lose, false, null, null);
        }

        public void SetLoseLastWords(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.LoseLastWords, true, null, null);
        }

        public void SetChangeClan(CardBasePrm.ClanType newClan, SkillBase skill, bool isTargetInOpponentHand = false)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.ChangeClan, false, null, null);
        }

        public void SetChangeTribe(CardBasePrm.TribeType newTribe, SkillBase skill, bool isTargetInOpponentHand = false)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.ChangeTribe, false, null, null);
        }

        public void SetChangePlayCount(int num, SkillBase skill)
        {
            _logSkill = skill;
            string str = num <= 0 ? num.ToString() : "+" + num;
            _SetInnerOnSkillTarget(LogType.ChangePlayCount, false, null, str);
        }

        /// <summary>
        /// CantActivateFanfare and CantPlayUnit gains count as negative and get the debuff icon;
        /// all other gain types get the buff icon.
        /// </summary>
        public void SetGain(SkillGainType type, BattleCardBase gainFrom, int val1 = 0, SkillBase skill = null)
        {
            bool isMinus = (type == SkillGainType.CantActivateFanfare || type == SkillGainType.CantPlayUnit);
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.Gain, isMinus, null, null);
        }

        public void SetAttachSkill(SkillBase attachedSkill, SkillBase skill, bool isTargetInOpponentHand = false)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.AttachSkill, false, null, null);
        }

        public void SetShortageDeckWin(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.ShortageDeckWin, false, null, null);
        }

        public void SetTimingWhenPlay(LogType logType, SkillBase skill)
        {
            _SetInnerOnSkillTiming(logType, skill);
        }

        public void SetTimingWhenDestroy(SkillBase skill)
        {
            _SetInnerOnSkillTiming(LogType.WhenDestroy, skill);
        }

        public void SetTimingOther(SkillBase skill)
        {
            _SetInnerOnSkillTiming(LogType.OtherEffect, skill);
        }

        /// <summary>
        /// Signs the value: 2 gives "+2" and -2 gives "-2". Zero takes its own branch with a minus
        /// prefix, giving "-0".
        /// </summary>
        public void SetCostChangeCalculate(int num, SkillBase skill = null, bool isTargetInOpponentHand = false)
        {
            string str;
            if (num > 0)
            {
                str = "+" + num.ToString();
            }
            else if (num == 0)
            {
                str = "-" + num.ToString();
            }
            else
            {
                str = num.ToString();
            }

            _SetInnerOnSkillTarget(LogType.AddCost, false, null, str);
        }

        public void SetCostChange(SkillBase skill)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.SetCost, false, null, null);
        }

        public void SetRandomArray(int[] randomArray)
        {
            _SetInnerOnSkillTarget(LogType.RandomArray, false, BattleLogUtility.BuildTextRandomArray(randomArray), null);
        }

        public void SetCardTextureColorToGrey()
        {
            _cardTexture.color = CARD_COLOR_GREY;
        }

        public void SetTokenDrawModifier(TokenDrawModifier modifier)
        {
            _SetInnerOnSkillTarget(LogType.Gain, false, null, null);
        }

        /// <summary>
        /// The PP value is shown as it is, with no plus sign.
        /// </summary>
        public void SetUsePp(SkillBase skill, int usePp)
        {
            _logSkill = skill;
            _SetInnerOnSkillTarget(LogType.UsePp, false, null, usePp.ToString());
        }

        /// <summary>
        /// When both skills are non-null, they match if they have the same owner card. Otherwise
        /// the result is true only when both are null.
        /// </summary>
        public static bool IsSameSkillOwner(SkillBase skillA, SkillBase skillB)
        {
            if (skillA != null && skillB != null)
            {
                return skillA.SkillPrm.ownerCard == skillB.SkillPrm.ownerCard;
            }
            else
            {
                return skillA == skillB;
            }
        }

        /// <summary>
        /// Rows count as the same when they share the card reference, the description text, both
        /// icon sprite names and the skill owner. The log type and the right label are not
        /// compared.
        /// </summary>
        public bool IsSameLog(BattleLogItem logItem)
        {
            return  _card == logItem._card
                  && _desc.text == logItem._desc.text
                  && _leftIcon.spriteName == logItem._leftIcon.spriteName
                  && _rightIcon.spriteName == logItem._rightIcon.spriteName
                  && (IsSameSkillOwner(logItem._logSkill, _logSkill));
        }

        /// <summary>
        /// Reports whether a right-hand value is on display, which the parsing Add methods rely on.
        /// </summary>
        public bool IsUseRightText()
        {
            return _rightText.gameObject.activeSelf;
        }

        /// <summary>
        /// Buff rows and main rows use separate selection slots on the manager, and the slot's
        /// previous holder is unselected first. The slot is updated even when _card is null, but
        /// then no panel or cursor is shown.
        /// </summary>
        private void OnClickLog()
        {
            if (isBuff)
            {
                if (_battleLogMgr._clickSubLogItem != null)
                {
                    _battleLogMgr._clickSubLogItem.OnUnClickLog();
                }
                _battleLogMgr._clickSubLogItem = this;
            }
            else
            {
                if (_battleLogMgr._clickLogItem != null)
                {
                    _battleLogMgr._clickLogItem.OnUnClickLog();
                }
                _battleLogMgr._clickLogItem = this;
            }

            if (_card == null)
            {
                return;
            }

            // The buff detail appears only while the log manager is not open; class cards stop
            // here, with no cursor shown.
            bool showBuffDetail = (!BattleLogManager.GetInstance().IsOpen && isBuff);

            if (showBuffDetail)
            {
                if (_card.IsClass)
                {
                    return;
                }
                // The sub detail panel is hidden before the buff detail opens.
                _battlePlayer.PlayerBattleView.HideSubDetailPanel();
                _battlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, GetDetailCard(), DetailPanelControl.ShowRequest.BUFF_DETAIL);
            }
            else
            {
                // Main path: hide the current panel, set its size to 100, and pick the request
                // from the row type. Any type not listed uses BATTLELOG.
                _battlePlayer.PlayerBattleView.HideDetailPanel();
                _battleMgr.DetailMgr.DetailPanelControl.SetSize(100.0f);

                var showRequest = DetailPanelControl.ShowRequest.BATTLELOG;
                switch(_logType)
                {
                    case LogType.BattleLogCardList:
                        showRequest = DetailPanelControl.ShowRequest.DESTROYLOG;
                        break;
                    case LogType.DeckSummonCardList:
                        showRequest = DetailPanelControl.ShowRequest.DECK_SUMMON_CARD_LIST;
                        break;
                }

                _battlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, _card, showRequest);
            }
            // Selection visuals come last, after a panel has been requested.
            _selectCursor.gameObject.SetActive(true);
            _selectTween.PlayForward();
            _SetupFrameSelect(_card);
        }

        /// <summary>
        /// Hides the panel that belongs to this row's kind and hides the cursor. The manager's slot
        /// still points at this row until the next OnClickLog replaces it.
        /// </summary>
        public void OnUnClickLog()
        {
            if (isBuff)
            {
                _battlePlayer.PlayerBattleView.HideSubDetailPanel();
            }
            else
            {
                _battlePlayer.PlayerBattleView.HideDetailPanel();
            }
            _selectCursor.gameObject.SetActive(false);
        }
    }
}
