/*
 * Runs a two-side card pick screen that holds four candidate cards, two per side. Init wires the
 * buttons, fills the deck labels from the subclass's deck, loads the class art and, after a short
 * delay, starts CardSet. CardSet loads the candidates into the left and right containers, and
 * RunCardIn animates them in. A pick (a button click or NextCardSelect) goes through CardDecide,
 * which plays RunCardOut, updates the tallies and, after a delay, passes the chosen pair's id to
 * the subclass's ConnectTask. Once 30 or more cards are held, CardSet instead runs RunSceneNext
 * and ends with CardSelectEndAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// 2PICKカードセレクト基底クラス
/// </summary>
public abstract class TwoPickCardSelectBase : MonoBehaviour
{
    /// <summary>
    /// Two sides with two cards each, so the four cards dealt per round match maxDrawCard.
    /// </summary>
    public const int PICK_SIDE_NUM = 2;
    public const int PICK_CARD_NUM = 2;

    /// <summary>
    /// Fetched from this GameObject in Init, and every UI access goes through it, so Init must run
    /// before any other public method.
    /// </summary>
    protected TwoPickCardSelectView _viewData;

    /// <summary>
    /// Both are assigned from outside; UiCardList is used in Init and SetUiCardList, and
    /// UiCardDetail by the tap event on each card.
    /// </summary>
    public UICardList UiCardList { get; set; }
    public CardDetailUI UiCardDetail { get; set; }
    public int SelectedClassId { get; set; }

    public enum PICK_SIDE { LEFT, RIGHT }
    public enum MoveType{ LEFT, RIGHT, UP, DOWN }

    /// <summary>
    /// Layer handed to CardLoadSelect for the loaded card objects.
    /// </summary>
    int scene_layer = 24;

    /// <summary>
    /// Filled by CardSet in deal order: cards 0 and 1 go left, cards 2 and 3 go right. RunCardIn
    /// and RunCardOut stop when either list is empty.
    /// </summary>
    IList<GameObject> LeftObjs = new List<GameObject>();
    IList<GameObject> RightObjs = new List<GameObject>();
    /// <summary>
    /// cardObjList holds the card manager's objects for the current four candidates, indexed like
    /// downloadList; cardObjListSpell is only destroyed and cleared here.
    /// </summary>
    List<UIBase_CardManager.CardObjData> cardObjList = new List<UIBase_CardManager.CardObjData>();
    List<UIBase_CardManager.CardObjData> cardObjListSpell = new List<UIBase_CardManager.CardObjData>();
    /// <summary>
    /// Asset paths loaded for this screen, the class art from Init and card assets from CardSet,
    /// all released together in RemoveData.
    /// </summary>
    List<string> _loadAssetList = new List<string>();

    /// <summary>
    /// Card ids held so far; CardSet compares its count against 30 to end the selection.
    /// </summary>
    protected List<int> _selectedCardList = new List<int>();

    const int maxDrawCard = 4;

    // カードが入ってくるアニメーションの時間
    const float CARD_IN_ANIMATION_TIME = 0.5f;

    /// <summary>
    /// Set in OnDestroy so the asset-load callback started in Init returns without touching the
    /// destroyed view.
    /// </summary>
    private bool _bOnDestory;
    /// <summary>
    /// Count at the last SetUiCardList rebuild. It starts at 0, so an empty deck never triggers a
    /// rebuild.
    /// </summary>
    private int _lastTimeCardNum;

    /// <summary>
    /// Running type tallies that DeckInfoCardNumUpdate increments; only NextCardSelect resets them.
    /// </summary>
    protected int _followerNum;
    protected int _amuletNum;
    protected int _spellNum;

    /// <summary>
    /// IsButtonEnable gates OnClickSelectBtn and decides whether the select buttons show after
    /// RunCardIn; IsTitleEnable is read once in Init.
    /// </summary>
    public bool IsButtonEnable { get; set; }
    public bool IsTitleEnable { get; set; }
    
    /// <summary>
    /// Indexes into DeckInfoObjs. ICON and CLASS_NAME can share 0 because one indexes the sprites
    /// array and the other the labels array.
    /// </summary>
    private const int DECK_INFO_ICON = 0;
    private const int DECK_INFO_CLASS_NAME = 0;
    private const int DECK_INFO_CARD_NUM = 1;
    private const int DECK_INFO_CARD_MAX = 2;
    private const int DECK_INFO_FOLLOWER_NUM = 3;
    private const int DECK_INFO_SPELL_NUM = 4;
    private const int DECK_INFO_AMULET_NUM = 5;
    /// <summary>
    /// Local y that the deck info panel slides to on the first CardSet.
    /// </summary>
    private const float DECK_INFO_TWEEN_Y = -151f;


    /// <summary>
    /// Objects with running iTween motion; these are stopped and cleared before the next deal and
    /// before a card-out.
    /// </summary>
    private List<GameObject> _tweenObjectList = new List<GameObject>();
    /// <summary>
    /// Final x of each dealt card, reapplied every frame by ForceSetCardPosX.
    /// </summary>
    private List<CardPosXInfo> cardPosXInfoList = new List<CardPosXInfo>();

    /// <summary>
    /// Pairs a card's transform with the x it had when its entry animation ended.
    /// </summary>
    private class CardPosXInfo
    {
        public CardPosXInfo(Transform t, float posX)
        {
            Transform = t;
            PosX = posX;
        }

        /// <summary>
        /// トランスフォーム
        /// </summary>
        public Transform Transform { get; private set; }
        /// <summary>
        /// ポジションX
        /// </summary>
        public float PosX { get; private set; }
    }

    /// <summary>
    /// isCardSetFirst limits the deck-info slide and fade to the first deal; IsFirstCardDisp
    /// becomes true once RunCardIn has shown the first cards.
    /// </summary>
    private bool isCardSetFirst = true;
    public bool IsFirstCardDisp { get; set; }

    /// <summary>
    /// Frame particle tints, blue for left cards and orange for right. _effects keeps the frame
    /// effects so that RunCardOut and OnDestroy can stop them.
    /// </summary>
    private readonly Color EFFECT_COLOR_BLUE = new Color(64f / 255f, 128f / 255f, 255f / 255f);
    private readonly Color EFFECT_COLOR_ORANGE = new Color(255f / 255f, 96f / 255f, 0f);
    private List<Effect> _effects = new List<Effect>();

    /// <summary>
    /// Subclasses overriding Awake must call this base, or all three flags stay at the bool default
    /// of false.
    /// </summary>
    protected virtual void Awake()
    {
        IsButtonEnable = true;
        IsTitleEnable = true;
        IsFirstCardDisp = false;
    }

    /// <summary>
    /// UiCardList must already be set, since SetClan is called on it below.
    /// </summary>
    public void Init()
	{
		_viewData = transform.GetComponent<TwoPickCardSelectView>();
		_viewData.TitlePanel.gameObject.SetActive(IsTitleEnable);

		// The cost curve uses the card master type of the default behaviour for Format.Max.
		_viewData.CostCurveClass.Initialize(FormatBehaviorManager.GetDefaultBehaviour(Format.Max).CardMasterUseType);

        _viewData.DeckBtnObj.labels[0].text = Wizard.Data.SystemText.Get("Arena_0009");
        _viewData.SelectBtnObjs[0].labels[0].text = Wizard.Data.SystemText.Get("Arena_0029");
        _viewData.SelectBtnObjs[1].labels[0].text = Wizard.Data.SystemText.Get("Arena_0029");

        // Both select buttons get the same handler; OnClickSelectBtn tells the sides apart by the
        // clicked button's name.
        for(int i = 0; i < PICK_SIDE_NUM; i++)
        {
            _viewData.SelectBtnObjs[i].buttons[0].onClick.Clear();
            _viewData.SelectBtnObjs[i].buttons[0].onClick.Add(new EventDelegate(delegate ()
            {
                OnClickSelectBtn();
            }));
        }
        _viewData.DeckBtnObj.buttons[0].onClick.Clear();
        _viewData.DeckBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            DeckViewOpen();
        }));

        UiCardList.SetClan(GetSelectedClassId());

        // クラスアイコンセット
        var clanType = GetSelectedClassId();
        _viewData.DeckInfoObjs.sprites[DECK_INFO_ICON].spriteName = ClassCharaPrm.GetIconSpriteName(clanType);
        _viewData.DeckInfoObjs.labels[DECK_INFO_CLASS_NAME].text = ClassCharaPrm.GetNameText(clanType);
        ClassCharaPrm.SetClassLabelSetting(_viewData.DeckInfoObjs.labels[DECK_INFO_CLASS_NAME], clanType);

        // 使用カード数ラベルセット
        if (GetDeckInfo().cardIds.Length == 0)
        {
            _viewData.DeckInfoObjs.labels[DECK_INFO_CARD_NUM].text = "0";
            _viewData.DeckInfoObjs.labels[DECK_INFO_CARD_MAX].text = "/" + 30;

            _viewData.DeckInfoObjs.labels[DECK_INFO_FOLLOWER_NUM].text = "0";
            _viewData.DeckInfoObjs.labels[DECK_INFO_SPELL_NUM].text = "0";
            _viewData.DeckInfoObjs.labels[DECK_INFO_AMULET_NUM].text = "0";
        }

        // Hidden here; the title fades in at the end of Init, and the deck info fades in during
        // the first CardSet.
        _viewData.TitlePanel.alpha = 0;
        _viewData.DeckInfoObjs.GetComponent<UIPanel>().alpha = 0;

        // カードオブジェクトリストセット
        LeftObjs   = new List<GameObject>();
        RightObjs  = new List<GameObject>();

        Deck deckInfo = GetDeckInfo();

        // 取るカードリストをセット
        _selectedCardList = new List<int>();
        // Copies the existing deck so a resumed selection continues from it.
        if (deckInfo.cardIds.Length != 0)
        {
            _selectedCardList.AddRange(deckInfo.cardIds);
        }
		
		// Each existing card adds to the type tallies and the cost curve, and the count label gets
		// the full total every time; with 4 cards there are four calls, each with deckNow 4.
		for( int i = 0; i < _selectedCardList.Count; i++)
		{
			DeckInfoCardNumUpdate(_selectedCardList.Count, 30, _selectedCardList[ i ] );
		}

		// The deck button stays disabled until at least one card is held; CardDecide enables it.
		if( _selectedCardList.Count == 0 )
		{
			_viewData.DeckBtnObj.buttons[ 0 ].isEnabled = false;
			_viewData.DeckBtnObj.labels[ 0 ].color = LabelDefine.TEXT_COLOR_BUTTON_DISABLE;
		}
		else
		{
			_viewData.DeckBtnObj.buttons[ 0 ].isEnabled = true;
			_viewData.DeckBtnObj.labels[ 0 ].color = LabelDefine.TEXT_COLOR_BUTTON_ENABLE;
		}

		// After CARD_IN_ANIMATION_TIME this closes the loading overlay and deals the first cards
		// without calling ConnectTask.
		StartCoroutine( cardChoosePost_NonTask() );

		// Kept hidden until RunCardIn has dealt the cards.
		_viewData.SelectBtnObjs[0].gameObject.SetActive(false);
		_viewData.SelectBtnObjs[1].gameObject.SetActive(false);
        
        _viewData.CardContainer[(int)PICK_SIDE.LEFT].SetActive(false);
        _viewData.CardContainer[(int)PICK_SIDE.RIGHT].SetActive(false);

		// クラス画像セット
		TweenAlpha.Begin(_viewData.BaseObj, 0, 0);

        // The skin id is formatted as two digits, e.g. 3 becomes "03". Adding the path to
        // _loadAssetList lets RemoveData release it.
        _loadAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(GetSelectedSkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase));

        // 画像ロード
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        // The load runs on UIManager, so it outlives this component; that is why the callback
        // checks _bOnDestory before using the view.
        UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(
            _loadAssetList, delegate()
        {
            UIManager.GetInstance().closeInSceneCenterLoading();
            if (_bOnDestory)
            {
                return;
            }
            Texture texture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(GetSelectedSkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true) as Texture;
            UITexture target = _viewData.ClassObj.textures[ 0 ];
            target.mainTexture	= texture;
            target.material		= null;
            TweenAlpha.Begin(_viewData.BaseObj, 0, 1);
        }, true));

        _viewData.TitlePanel.alpha = 0;
        TweenAlpha.Begin(_viewData.TitlePanel.transform.parent.gameObject, 0.5f, 1f);

        // Keeps running for as long as this component's coroutines do.
        StartCoroutine(ForceSetCardPosX());
    }

    /// <summary>
    /// Stops the arcane and frame effects, and closes the loading overlay in case a load or post
    /// was still pending.
    /// </summary>
    protected virtual void OnDestroy()
    {
        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_ARENA_ARCANE_1);
        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_ARENA_ARCANE_2);
        foreach (var effect in _effects)
        {
            effect.Stop();
        }
        _effects.Clear();

        _bOnDestory = true;

        UIManager.GetInstance().closeInSceneCenterLoading();
    }

    /// <summary>
    /// Removes the data.
    /// </summary>
    public void RemoveData()
    {
        // Destroys the dealt card objects and clears the candidate lists, so a later deal cannot
        // reuse stale entries.
        for (int i = 0; i < LeftObjs.Count; i++)
        {
            Destroy(LeftObjs[i]);
        }
        LeftObjs.Clear();

        for (int i = 0; i < RightObjs.Count; i++)
        {
            Destroy(RightObjs[i]);
        }
        RightObjs.Clear();

        // カードリストを時間差でロードしないようにする
        cardObjList.Clear();
        cardObjListSpell.Clear();

        // Releases every gathered path: the class art from Init and the card assets moved over by
        // CardSet.
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadAssetList);
        _loadAssetList.Clear();
    }

    /// <summary>
    /// Cards the choose post coroutine.
    /// </summary>
    private IEnumerator cardChoosePost(int selectedId)
    {
        // The overlay stays up while the card-out animation plays. ConnectTask then receives the
        // candidate pair's id, not a card id.
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

        yield return new WaitForSeconds(CARD_IN_ANIMATION_TIME);

        ConnectTask(selectedId);
    }

    public void NextCardSelect(PICK_SIDE inPickSide)
    {
        // Rebuilds the list and tallies from RoomTwoPickInfo.deckData, then plays the pick without
        // adding cards, because that data already contains them.
        _selectedCardList.Clear();
        _selectedCardList.AddRange(Wizard.Data.RoomTwoPickInfo.deckData.cardIds);

        // Tallies and cost curve are reset first, so replaying the whole deck below does not count
        // any card twice.
        _followerNum = 0;
        _amuletNum = 0;
        _spellNum = 0;
        _viewData.CostCurveClass.Refresh();

        for (int i = 0; i < Wizard.Data.RoomTwoPickInfo.deckData.cardIds.Length; i++)
        {
            DeckInfoCardNumUpdate(_selectedCardList.Count, 30, Wizard.Data.RoomTwoPickInfo.deckData.cardIds[i]);
        }

        CardDecide(inPickSide, false);
    }

    /// <summary>
    /// Cards the choose post non task coroutine.
    /// </summary>
    /// <returns>The choose post non task.</returns>
    private IEnumerator cardChoosePost_NonTask()
    {
        yield return new WaitForSeconds(CARD_IN_ANIMATION_TIME);

        returnPost();
    }

    /// <summary>
    /// Returns the post.
    /// </summary>
    private void returnPost()
    {
        UIManager.GetInstance().closeInSceneCenterLoading();

        StartCoroutine(CardSet());
    }

    private IEnumerator CardSet()
    {
        // Stops leftover tweens from the previous round; any exception is swallowed so the deal
        // still proceeds.
        try
        {
            for (int i = 0; i < _tweenObjectList.Count; i++)
            {
                if (_tweenObjectList[i] != null)
                {
                    iTween.Stop(_tweenObjectList[i]);
                }
            }
            _tweenObjectList.Clear();
        }
        catch { }

        // At 30 or more cards, no new deal happens: the screen moves on. Starting from an empty
        // deck, 15 picks of two cards each reach 30.
        if (_selectedCardList.Count >= 30){
            StartCoroutine(RunSceneNext());
            yield break;
        }

        // Cleared without destroying, because these same objects are destroyed through cardObjList
        // just below.
        LeftObjs.Clear();
        RightObjs.Clear();

        _viewData.CardContainer[(int)PICK_SIDE.LEFT].SetActive(true);
        _viewData.CardContainer[(int)PICK_SIDE.RIGHT].SetActive(true);

        if (isCardSetFirst)
        {
            isCardSetFirst = false;
            iTween.MoveTo(_viewData.DeckInfoObjs.gameObject, iTween.Hash("y", DECK_INFO_TWEEN_Y, "time", 0.25f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            TweenAlpha.Begin(_viewData.DeckInfoObjs.gameObject, 0.25f, 1f);
            _tweenObjectList.Add(_viewData.DeckInfoObjs.gameObject);
        }

        for (int i = 0; i < cardObjList.Count; i++)
        {
            Destroy(cardObjList[i].CardObj);
        }
        cardObjList.Clear();
        for (int i = 0; i < cardObjListSpell.Count; i++)
        {
            Destroy(cardObjListSpell[i].CardObj);
        }
        cardObjListSpell.Clear();

        cardPosXInfoList.Clear();

        // Left pair first, then right pair. Index i here matches cardObjList[i], the side
        // assignment in the loop below, and posList in RunCardIn.
        int[] downloadList = {
            GetCardInfo().candidateCards[ 0 ].cardId1,
            GetCardInfo().candidateCards[ 0 ].cardId2,
            GetCardInfo().candidateCards[ 1 ].cardId1,
            GetCardInfo().candidateCards[ 1 ].cardId2
        };

        // ここでカードの３D情報を取得させます！
        UIManager.GetInstance().CardLoadSelect(gameObject, downloadList,
                                               scene_layer, false);

        // ロード
        while (!UIManager.GetInstance().getUIBase_CardManager().getCreateEndFlag() || !UIManager.GetInstance().getUIBase_CardManager().isAssetAllReady)
        {
            yield return null;
        }

        // The loop below reads the first maxDrawCard entries, expecting them in downloadList
        // order.
        cardObjList = UIManager.GetInstance().getSelectCardListObjs();
        // Moves the card asset paths into this screen's list so RemoveData frees them; clearing
        // the shared list keeps them from being collected twice.
        _loadAssetList.AddRange(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
        Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();

        for (int i = 0; i < maxDrawCard; i++)
        {
            GameObject cardObj = cardObjList[i].CardObj;

            // First parented to this object, then moved into its side's container.
            cardObj.transform.parent  = transform;

            cardObj.GetComponent<CharIdx>().SetCardId(downloadList[i]);

            switch (i)
            {
                case 0:
                case 1:
                    cardObj.transform.parent = _viewData.CardContainer[(int)PICK_SIDE.LEFT].transform;
                    LeftObjs.Add(cardObj);
                    break;
                case 2:
                case 3:
                    cardObj.transform.parent = _viewData.CardContainer[(int)PICK_SIDE.RIGHT].transform;
                    RightObjs.Add(cardObj);
                    break;
            }

			// Each card starts above its container, turned 90 degrees about y, at scale 50, and
			// hidden until RunCardIn moves it into place.
			cardObj.transform.localPosition		= Vector3.up * 100.0f;
			cardObj.transform.localRotation		= Quaternion.Euler(Vector3.up * 90.0f);
			cardObj.transform.localScale		= new Vector3(50.0f, 50.0f, 50.0f);

			// A tap on the card's CardBase child opens the card detail for that card.
			UIButton btn = cardObj.transform.Find("CardBase").gameObject.AddComponent<UIButton>();
			btn.onClick.Add(CreateCardDetailEvent( cardObj ));

			cardObj.SetActive(false);
		}

		StartCoroutine(RunCardIn());
	}

    /// <summary>
    /// カード詳細イベント作成
    /// </summary>
    /// <returns>The card detail event.</returns>
    /// <param name="cardObject">Card object.</param>
    private EventDelegate CreateCardDetailEvent(GameObject cardObject)
    {
        return new EventDelegate(delegate ()
        {
            UiCardDetail.OnPushCardDetailOn(cardObject);
        });
    }

    /// <summary>
    /// Runs the card in.
    /// </summary>
    private IEnumerator RunCardIn()
	{
		// Both lists are indexed by deal order: 0 and 1 are left, 2 and 3 are right. The second
		// card of each side sits lower, at y 160, and at z 100.
		Vector3[] posList = new Vector3[]{
			new Vector3(-100.0f, 200.0f, 0.0f),
			new Vector3( 110.0f, 160.0f, 100.0f),
			new Vector3(110.0f, 200.0f, 0.0f),
			new Vector3(-100.0f, 160.0f, 100.0f)
		};

		Vector3[] rotList = new Vector3[]{
			new Vector3(0.0f, 0.0f,  5.0f),
			new Vector3(0.0f, 0.0f, -5.0f),
			new Vector3(0.0f, 0.0f, -5.0f),
			new Vector3(0.0f, 0.0f,  5.0f)
		};
        
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DL_CARD_APPEAR);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_ARCANE_1, _viewData.CardContainer[(int)PICK_SIDE.LEFT].transform.position, null);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_ARCANE_2, _viewData.CardContainer[(int)PICK_SIDE.RIGHT].transform.position, null);
        
		// The per-card loop, with pauses placed so that card 0 appears, then cards 1 and 2
		// together, then card 3.
		for (int i = 0; i < maxDrawCard; i++)
		{
			// Stops if RemoveData or a new deal emptied the lists during the pauses.
			if (LeftObjs.Count == 0 || RightObjs.Count == 0)
			{
				break;
			}

            GameObject cardObj;
            Color color;
            // For i of 0 or 1 this is LeftObjs[i] in blue; for i of 2 or 3 it is RightObjs[i % 2],
            // index 0 or 1, in orange.
            if (i < PICK_CARD_NUM)
            {
                cardObj = LeftObjs[i];
                color = EFFECT_COLOR_BLUE;
            }
            else
            {
                cardObj = RightObjs[i % PICK_CARD_NUM];
                color = EFFECT_COLOR_ORANGE;
            }

            cardObj.SetActive(true);

			// カードを移動
			iTween.MoveTo(cardObj,iTween.Hash("position", posList[i], "time", 0.5f,
				"islocal", true, "easetype", iTween.EaseType.easeOutExpo));
			iTween.RotateTo(cardObj, iTween.Hash("rotation", rotList[i], "time", 0.5f,
				"islocal", true, "easetype", iTween.EaseType.easeOutExpo,
				"oncomplete", string.Empty));

            // カードをふわふわ浮かんでいるように動かす
            iTween.MoveAdd(cardObj, iTween.Hash(
                "y", UnityEngine.Random.value * 0.03f + 0.03f,
                "time", UnityEngine.Random.value * 2 + 2,
                "looptype", iTween.LoopType.pingPong,
                "easetype", iTween.EaseType.easeInOutQuad));

            // Fires after CARD_IN_ANIMATION_TIME, the same 0.5 s as the move tween, to settle the
            // card.
            StartCoroutine(CardInAnimationEndAction(cardObj, posList[i], rotList[i]));

            Effect cardFrameEffect;

            // The frame effect depends on card type: NORMAL gets frame 1, SPELL gets frame 3, and
            // any other type gets frame 2.
            if (cardObjList[i].cardType == CardBasePrm.CharaType.NORMAL)
            {
                cardFrameEffect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_ARENA_FRAME_1, cardObj);
            }
            else if (cardObjList[i].cardType == CardBasePrm.CharaType.SPELL)
            {
                cardFrameEffect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_ARENA_FRAME_3, cardObj);
            }
            else
            {
                cardFrameEffect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_ARENA_FRAME_2, cardObj);
            }

            // A null effect ends the deal early, but the buttons below are still shown.
            if (cardFrameEffect == null)
            {
                break;
            }

            cardFrameEffect.ChangeParticleColor(color);
            _effects.Add(cardFrameEffect);

            // Waits 0.1 s only after even indexes, which produces the paired pacing.
            if (i % 2 == 0) { 
                yield return new WaitForSeconds(0.1f);
            }
		}

		// Reached even after an early break, so the buttons show once the loop ends.
		_viewData.SelectBtnObjs[0].gameObject.SetActive(IsButtonEnable);
		_viewData.SelectBtnObjs[1].gameObject.SetActive(IsButtonEnable);

        IsFirstCardDisp = true;
	}

    /// <summary>
    /// Cards the in animation end action.
    /// </summary>
    private IEnumerator CardInAnimationEndAction(GameObject cardObject,
                                                 Vector3 position, Vector3 rotation)
    {
        yield return new WaitForSeconds(CARD_IN_ANIMATION_TIME);

        // Unity's null check also catches a card destroyed during the wait.
        if (cardObject != null)
        {
            // カードを止める
            cardObject.transform.localPosition = position;

            // Replaces the iTween rotation with a ping-pong tween. It swings from the dealt
            // rotation to a near-zero rotation, within ±0.02, ±0.04 and ±0.01 on x, y and z, over
            // 2 to 4 s.
            var tweenRotaiton = cardObject.AddComponent<TweenRotation>();

            // 引数の回転情報からランダムに揺らす
            tweenRotaiton.from = rotation;

            float Ax = UnityEngine.Random.value * 0.04f - 0.02f;
            float Ay = UnityEngine.Random.value * 0.08f - 0.04f;
            float Az = UnityEngine.Random.value * 0.02f - 0.01f;

            tweenRotaiton.to = new Vector3(Ax, Ay, Az);
            tweenRotaiton.style = UITweener.Style.PingPong;
            tweenRotaiton.method = UITweener.Method.EaseInOut;
            tweenRotaiton.duration = UnityEngine.Random.value * 2 + 2;

            // Registering the card means the next deal or card-out stops its iTween motion.
            _tweenObjectList.Add(cardObject);

            // Records the final x so ForceSetCardPosX keeps it fixed while the floating MoveAdd
            // moves only y.
            cardPosXInfoList.Add(new CardPosXInfo(cardObject.transform, position.x));
        }
    }

    /// <summary>
    /// Runs the card out.
    /// </summary>
    /// <returns>The card out.</returns>
    /// <param name="isLeft">If set to <c>true</c> is left.</param>
    private IEnumerator RunCardOut(bool isLeft)
    {
        // Nothing is animated if no cards were dealt.
        if (LeftObjs.Count == 0 || RightObjs.Count == 0)
        {
            yield break;
        }

        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_ARENA_ARCANE_1);
        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_ARENA_ARCANE_2);
        foreach (var effect in _effects)
        {
            effect.Stop();
        }
        _effects.Clear();

        // The two CardTweenTarget objects take the place of the chosen side's cards, copying their
        // parent, position and rotation. Both sides' cards are then hidden, with 0.1 s between the
        // two pairs.
        for (int i = 0; i < 2; i++)
        {
            if (i != 0)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (LeftObjs.Count == 0 || RightObjs.Count == 0) {
                break;
            }

            if (isLeft)
            {
                _viewData.CardTweenTarget[i].transform.SetParent(LeftObjs[i].transform.parent);
                _viewData.CardTweenTarget[i].transform.localPosition = LeftObjs[i].transform.localPosition;
                _viewData.CardTweenTarget[i].transform.rotation = LeftObjs[i].transform.rotation;
                
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_DECIDE_1, _viewData.CardTweenTarget[i].transform.localPosition, _viewData.CardTweenTarget[i]);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_DECIDE_3, LeftObjs[i].transform.position, null);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_DECIDE_2, RightObjs[i].transform.position, null);
            }
            else
            {
                _viewData.CardTweenTarget[i].transform.SetParent(RightObjs[i].transform.parent);
                _viewData.CardTweenTarget[i].transform.localPosition = RightObjs[i].transform.localPosition;
                _viewData.CardTweenTarget[i].transform.rotation = RightObjs[i].transform.rotation;

                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_DECIDE_2, LeftObjs[i].transform.position, null);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_DECIDE_1, _viewData.CardTweenTarget[i].transform.localPosition, _viewData.CardTweenTarget[i]);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_DECIDE_3, RightObjs[i].transform.position, null);
            }

            LeftObjs[i].SetActive(false);
            RightObjs[i].SetActive(false);
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_2PICK_SELECT);

        try
        {
            for (int i = 0; i < _tweenObjectList.Count; i++)
            {
                if (_tweenObjectList[i] != null)
                {
                    iTween.Stop(_tweenObjectList[i]);
                }
            }
            _tweenObjectList.Clear();
        }
        catch { }



        // Point offsets the Bezier control point from the start, and Target is the end. For the
        // right side both are mirrored: Point becomes (-100,100,0) and Target (-340,140,0).
        var Point = new Vector3(100, 100, 0);
        var Target = new Vector3(340, 140, 0);
        if (!isLeft)
        {
            Point.x *= -1;
            Target.x *= -1;
        }

        for (int i = 0; i < 2; i++)
        {
            // Each target flies along a quadratic Bezier path for 0.25 s while rotating to z -180.
            Vector3[] path = MotionUtils.GetBezierQuad(_viewData.CardTweenTarget[i].transform.localPosition,
                                                       _viewData.CardTweenTarget[i].transform.localPosition + Point,
                                                       Target, 10);
            iTween.MoveTo(_viewData.CardTweenTarget[i], iTween.Hash(
                "path", path,
                "time", 0.25f, "islocal", true,
                "movetopath", false,
                "easetype", iTween.EaseType.linear));
            iTween.RotateTo(_viewData.CardTweenTarget[i], iTween.Hash(
                "z", -180f,
                "time", 0.25f, "islocal", true,
                "easetype", iTween.EaseType.linear));
            _tweenObjectList.Add(_viewData.CardTweenTarget[i]);
        }

        // Plays at the deck info panel, where the chosen cards fly to.
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_DECK_1, _viewData.DeckInfoObjs.transform.position, null);
    }

    /// <summary>
    /// Runs the scene next.
    /// </summary>
    private IEnumerator RunSceneNext()
	{
		// The card list is filled before the fade. Deactivating the object after the fade also
		// stops this component's other coroutines, including ForceSetCardPosX.
		SetUiCardList();
		TweenAlpha.Begin(gameObject, CARD_IN_ANIMATION_TIME, 0);

        yield return new WaitForSeconds(CARD_IN_ANIMATION_TIME);

        gameObject.SetActive(false);
        CardSelectEndAction();
    }

	/// <summary>
	/// Deck the info card number update.
	/// </summary>
	/// <param name="deckNow">Deck now.</param>
	/// <param name="deckMax">Deck max.</param>
	public void DeckInfoCardNumUpdate(int deckNow, int deckMax, int inCardId)
	{
		// The count labels just take the arguments, while the tallies grow by one for inCardId's
		// type. NORMAL counts as a follower, FIELD and CHANT_FIELD as an amulet, and anything else
		// as a spell. Passing the same card twice counts it twice.
		_viewData.DeckInfoObjs.labels[ DECK_INFO_CARD_NUM ].text = deckNow.ToString();
		_viewData.DeckInfoObjs.labels[ DECK_INFO_CARD_MAX ].text = "/" + deckMax.ToString();
		
        var charType = CardMaster.GetInstance(CardMaster.UseType.Default).GetCardParameterFromId(inCardId).CharType;
        if (charType == CardBasePrm.CharaType.NORMAL)
        {
            _followerNum++;
        }
        else if (charType == CardBasePrm.CharaType.FIELD ||
                 charType == CardBasePrm.CharaType.CHANT_FIELD)
        {
            _amuletNum++;
        }
        else
        {
            _spellNum++;
        }

        _viewData.DeckInfoObjs.labels[DECK_INFO_FOLLOWER_NUM].text = _followerNum.ToString();
		_viewData.DeckInfoObjs.labels[ DECK_INFO_SPELL_NUM    ].text = _spellNum.ToString();
		_viewData.DeckInfoObjs.labels[ DECK_INFO_AMULET_NUM   ].text = _amuletNum.ToString();
        
        // The cost curve also receives the card. Example: picking a follower and spell pair at 4
        // cards makes two calls, each with deckNow 6, raising followers and spells by one each.
        _viewData.CostCurveClass.Add(inCardId, false);
    }

    /// <summary>
    /// クリック選択イベント
    /// </summary>
    private void OnClickSelectBtn()
    {
        // ボタン非活性条件
        if (!IsButtonEnable)
        {
            return;
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        PICK_SIDE pickSide;
        // "SelectBtn0" picks the left side, and a button with any other name picks the right.
        if (UIButton.current.name == "SelectBtn0")
        {
            pickSide = PICK_SIDE.LEFT;
        }
        else
        {
            pickSide = PICK_SIDE.RIGHT;
        }

        CardDecide(pickSide, true);
    }

    /// <summary>
    /// カードディサイド
    /// </summary>
    protected void CardDecide(PICK_SIDE inPickSide, bool isCardListUpdate)
    {
        int cardId1 = 0;
        int cardId2 = 0;

        // The card-out animation and the delayed post start together. The post waits 0.5 s, which
        // outlasts the 0.25 s card-out tweens.
        switch (inPickSide)
        {
            case PICK_SIDE.LEFT:
                cardId1 = GetCardInfo().candidateCards[(int)PICK_SIDE.LEFT].cardId1;
                cardId2 = GetCardInfo().candidateCards[(int)PICK_SIDE.LEFT].cardId2;

                StartCoroutine(RunCardOut(true));
                StartCoroutine(cardChoosePost(
                    GetCardInfo().candidateCards[(int)PICK_SIDE.LEFT].id
                ));
                break;
            case PICK_SIDE.RIGHT:
                cardId1 = GetCardInfo().candidateCards[(int)PICK_SIDE.RIGHT].cardId1;
                cardId2 = GetCardInfo().candidateCards[(int)PICK_SIDE.RIGHT].cardId2;

                StartCoroutine(RunCardOut(false));
                StartCoroutine(cardChoosePost(
                    GetCardInfo().candidateCards[(int)PICK_SIDE.RIGHT].id
                ));
                break;
        }

        // Only clicks add cards here; both updates run after both adds, so both calls show the
        // same total.
        if (isCardListUpdate)
        {
            _selectedCardList.Add(cardId1);
            _selectedCardList.Add(cardId2);

            DeckInfoCardNumUpdate(_selectedCardList.Count, 30, cardId1);
            DeckInfoCardNumUpdate(_selectedCardList.Count, 30, cardId2);
        }

        // The select buttons are hidden to block a second pick. The deck button is enabled, since
        // the deck now has cards.
        _viewData.SelectBtnObjs[0].gameObject.SetActive(false);
        _viewData.SelectBtnObjs[1].gameObject.SetActive(false);
        _viewData.DeckBtnObj.buttons[0].isEnabled = true;
        _viewData.DeckBtnObj.labels[0].color = LabelDefine.TEXT_COLOR_BUTTON_ENABLE;
    }
    
    /// <summary>
    /// Every frame this reapplies each recorded x, skipping destroyed transforms; CardSet clears
    /// the list before each deal.
    /// </summary>
    private IEnumerator ForceSetCardPosX()
    {
        while (true)
        {
            for (int i = 0; i < cardPosXInfoList.Count; i++)
            {
                var info = cardPosXInfoList[i];
                var trans = info.Transform;

                if (trans == null)
                {
                    continue;
                }
                
                var p = trans.localPosition;
                p.x = info.PosX;
                trans.localPosition = p;
            }

            yield return null;
        }
    }

    /// <summary>
    /// デッキ表示画面を開く
    /// </summary>
    protected void DeckViewOpen()
    {
        // SetUiCardList rebuilds the list only if picks were made since it last ran.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        UiCardList.SetActive(true);
        SetUiCardList();
        UiCardList.ResetScroll();
	}

	/// <summary>
	/// UIカードリストをセットする
	/// </summary>
	protected void SetUiCardList()
	{
		// Rebuilds only when the count has changed since the last call. Example: the first open
		// with 6 cards rebuilds and stores 6, and reopening without a new pick skips the rebuild.
		if( _lastTimeCardNum != _selectedCardList.Count)
		{
			if( _selectedCardList.Count != 0 )
			{
				UiCardList.RemoveData();
			}

			// The list is replaced by its sorted copy, so _selectedCardList order changes from
			// here on.
			_selectedCardList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(_selectedCardList);

			for( int i = 0; i < _selectedCardList.Count; i++)
			{
				UiCardList.addScrollItem( _selectedCardList[ i ] );
			}

			_lastTimeCardNum = _selectedCardList.Count;
		}
	}

    /// <summary>
    /// Subclass hooks. GetCardInfo must supply two candidates, each with cardId1, cardId2 and id.
    /// ConnectTask gets the chosen id, and CardSelectEndAction runs after the final fade.
    /// </summary>
    protected abstract CardBasePrm.ClanType GetSelectedClassId();
    protected abstract int GetSelectedSkinId();
    protected abstract Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck GetDeckInfo();

    protected abstract Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo GetCardInfo();

    protected abstract void CardSelectEndAction();
    protected abstract void ConnectTask(int selectedCardId);
}
