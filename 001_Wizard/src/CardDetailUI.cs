/*
 * Shows an enlarged detail view of one card, with its 3D model, ability or flavor text, owned
 * count and action buttons, and runs crafting, liquefying, favoriting, premium conversion, the
 * evolved-form toggle, voice playback and a browser of related cards. Initialize must run first:
 * it builds the unit, spell and field card objects, wires every click and drag handler and caches
 * the buttons. ShowCardDetail opens the view from a tapped list object that carries a CharIdx, and
 * SetCardDetail rebuilds image, text, buttons, count and relations from CardData, which every
 * later handler reads. IsAnimationPlaying and isAnimation act as shared locks that most handlers
 * check first; OnAnimationOver or the end of an effect coroutine clears them. The nested
 * CardVoiceManager and CardVoiceData collect a card's voice ids, load and unload them, and cycle
 * through playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard;
using Wizard.Battle.View;

/// <summary>
/// Lives on a scene object that also carries a CardMake component. CardData stays null until the
/// first SetCardDetail, so members that read it, such as IsAbleToCraft, only work after a card has
/// been shown.
/// </summary>
public class CardDetailUI : UIBase {

	/// <summary>
	/// ゴブリンのカードID
	/// </summary>
	private const int	GOBRIN_CARD_ID					= 100011010;

	//***************************************************
	[SerializeField]	private GameObject		DarkPanel;
	[SerializeField]	private GameObject		Frame;
	[SerializeField]	private GameObject		CardTexture;
	[SerializeField]	private GameObject		CardNum;
	[SerializeField]	private GameObject		CardText;
	[SerializeField]	private GameObject		CardViewBG;
	[SerializeField]	private GameObject		CardShadow;

	/// <summary>
	/// Each card kind has a status panel (ability text) and an introduction panel (flavor text).
	/// UpdateCardText turns on one panel of each pair, and only for the kind of card being shown.
	/// </summary>
	[SerializeField]	private GameObject		UnitCardStatusObj;
	[SerializeField]	private GameObject		UnitCardIntroductionObj;
	[SerializeField]	private GameObject		SettingCardStatusObj;
	[SerializeField]	private GameObject		SettingCardIntroductionObj;
	[SerializeField]	private GameObject		SpellCardStatusObj;
	[SerializeField]	private GameObject		SpellCardIntroductionObj;

	/// <summary>
	/// At most one of these is active at a time, the one that matches the card kind.
	/// GetKeyWordLabel uses that to decide which skill label a keyword tap refers to.
	/// </summary>
	[SerializeField]	private UIScrollView	UnitCardTextScrollView;
	[SerializeField]	private UIScrollView	SpellCardTextScrollView;
	[SerializeField]	private UIScrollView	SettingCardTextScrollView;

	[SerializeField] 	UILabel					UnitCardSkill;
	[SerializeField] 	UILabel					UnitCardEvoSkill;
	[SerializeField] 	UILabel					UnitCardAtkRight;
	[SerializeField] 	UILabel					UnitCardLifeRight;
	[SerializeField] 	UILabel					UnitCardEvoAtkRight;
	[SerializeField] 	UILabel					UnitCardEvoLifeRight;
	[SerializeField] 	UILabel					UnitCardIntroduction;

	[SerializeField] 	UILabel					SpellCardSkill;
	[SerializeField] 	UILabel					SpellCardIntroduction;

	[SerializeField] 	UILabel					SettingCardSkill;
	[SerializeField] 	UILabel					SettingCardIntroduction;

	/// <summary>
	/// Raised with the card id at the end of RunCardDestruct, after the count and buttons have been
	/// refreshed; OnCardBuy is the matching hook at the end of RunCardCraft.
	/// </summary>
	public				Action<int>				OnCardSellId;
	public				Action					OnCardBuy;

	
	[SerializeField]	private GameObject		ReturnButton;
	/// <summary>
	/// Raised as the last step of CloseDefault, after the dialog object and the loaded assets have
	/// been released.
	/// </summary>
	public				Action					OnClose;
	[SerializeField]	private GameObject		CardIntroductionButton;
	[SerializeField]	private UIButton		_favoriteButton ;
	[SerializeField]	private UIButton		_voiceButton;
	[SerializeField]	private GameObject		CardEvolButton;
	[SerializeField]	private UIButton		_premiumCardConversionButton;
	[SerializeField]	private GameObject        RelationWrapperObj;
	[SerializeField]	private GameObject        RelationCardButton;
	[SerializeField]	private GameObject        RightButton;
	[SerializeField]	private GameObject        LeftButton;
	[SerializeField]	private GameObject        RelationBackButton;

	[SerializeField]	private UILabel				DialogTitleLabel;
    [SerializeField] 	private UILabel				_cardNumLabel;
	[SerializeField] 	private UILabel				_nameValueLabel;
	[SerializeField] 	private UILabel				_classValueLabel;
	[SerializeField] 	private UILabel				_typeValueLabel;
	[SerializeField] 	private UILabel				_redEtherHaveValueLabel;
	[SerializeField] 	private UILabel				_evolutionButtonLabel;
	[SerializeField]	private GameObject			_cardVoiceLabelRoot;
	[SerializeField] 	private UILabel				_cardVoiceValueLabel;
	[SerializeField]	private GameObject			_cardSetLabelRoot;
	[SerializeField]	private UILabel				_cardSetValueLabel;
	[SerializeField]	private GameObject			RedEtherFrame;
	[SerializeField]	private GameObject			RedEtherIcon;
	[SerializeField]	private GameObject			QuestionMark;
	/// <summary>
	/// A fresh copy is made for every craft or liquefy confirmation in CreateDialog and handed to
	/// that dialog.
	/// </summary>
	[SerializeField]	private PurchaseConfirm		PurchaseConfirmPrefab;

	[SerializeField] 	private PremiumCardConversionDialogParts	_premiumCardConversionDialogPrefab;

	/// <summary>
	/// Given the craft and liquefy callbacks once in SetButtonEvent; shown only when
	/// IsShowCraftButtons is set and no related card is being viewed.
	/// </summary>
	[SerializeField]	private CardCraftPanel		_craftPanel;
	
	/// <summary>
	/// カードの拡大率
	/// </summary>
	private static readonly float	kCARD_SCALE						= 90f;
	/// <summary>
	/// カードのZ軸位置
	/// </summary>
	private static readonly float	kCARD_POS_Z						= -4f;

	/// <summary>
	/// Duration in seconds shared by the open, view-mode and close tweens; IsAnimationPlaying stays
	/// set for about this long after each of them starts.
	/// </summary>
	private const float CARD_ANIMATION_TIME						= 0.3f;
	private const float CARD_ROTATION							= 0f;
	/// <summary>
	/// Loaded only on the first evolution click, then the instance is reused until CloseDefault
	/// destroys it.
	/// </summary>
	private const string EVO_EFFECT_PATH						= "cmn_deckedit_evo_1";
	private const float EVO_EFFECT_SCALE						= 600f;
	/// <summary>
	/// 破壊エフェクトの開始位置のズレ
	/// </summary>
	private static readonly Vector3	CARD_DESTROY_PARTICLE_OFFSET	= new Vector3(0f, 0f, -1f);
	/// <summary>
	/// The liquefy and create colors hold the same value; premium conversion uses its own color.
	/// </summary>
	private static readonly Color	CARD_LIQUEFY_PARTICLE_COLOR		= new Color(1f, 0.2509804f, 0.2509804f);
	private static readonly Color	CARD_CREATE_PARTICLE_COLOR		= new Color(1f, 0.2509804f, 0.2509804f);
	private static readonly Color	PREMIUM_CARD_CONVERSION_PARTICLE_COLOR	= new Color(0.16470589f, 0.3764706f, 0.5568628f);

	/// <summary>
	/// Seconds during which further favorite clicks are ignored, so one tap cannot send two protect
	/// requests.
	/// </summary>
	private const float FAVORITE_BUTTON_INVALID_TIME = 0.9f;
	
	/// <summary>
	/// プレミアムカード変換時のパーティクル数
	/// </summary>
	private const int	PREMIUM_CARD_CONVERSION_PARTICLE_NUM	= 4;

	

	/// <summary>
	/// Created once in InitializeCardObject as children of CardTexture; UpdateCardImage keeps only
	/// the one matching the current card active.
	/// </summary>
	private GameObject		UnitCardObject;
	private GameObject		SpellCardObject;
	private GameObject		FieldCardObject;
	
	/// <summary>
	/// Clone of the active card object used for the full-screen view; it exists only while
	/// isCardViewMode is true and is destroyed in RemoveCardViewMode.
	/// </summary>
	private GameObject		ViewCardObject;

	/// <summary>
	/// Found by child name inside the decoration prefabs in InitializeCardDecoration and filled in
	/// UpdateCardImage.
	/// </summary>
	private UILabel			UnitCost;
	private UILabel			UnitAtk;
	private UILabel			UnitLife;
	private UILabel			UnitName;

	private UILabel			SpellCost;
	private UILabel			SpellName;

	private UILabel			FieldCost;
	private UILabel			FieldName;

	/// <summary>
	/// Added in InitializeCardObject so taps and drags reach the card objects; OnAnimationOver sets
	/// their size again after each tween.
	/// </summary>
	private BoxCollider		UnitCardCollider;
	private BoxCollider		SpellCardCollider;
	private BoxCollider		FieldCardCollider;

	/// <summary>
	/// The card currently on screen. In relation view it is the related card, while _originalCardId
	/// keeps the card the view was opened for.
	/// </summary>
	public CardParameter	CardData{ get;private set;}

	
	private bool			_isFavorite;
	private bool			_isFavoriteButtonEnabled;
	/// <summary>
	/// True while the evolved form is shown; it selects evolved art, stats, flavor text and voices.
	/// SetCardDetail resets it to false for every new card.
	/// </summary>
	private bool			_isEvolCard;
	/// <summary>
	/// Set when ability text has been shown, so the next switch to flavor text resets the scroll
	/// views once.
	/// </summary>
	private bool 			_shouldResetTextScrollView;
	private readonly	Vector3	CardViewScale = new Vector3(110f, 110f, 1f);

	/// <summary>
	/// True while the enlarged clone is shown; CloseDefault then only leaves this mode instead of
	/// closing the detail.
	/// </summary>
	private bool isCardViewMode = false;
	/// <summary>
	/// Lock held by the craft, liquefy and conversion coroutines; CloseDefault, CreateDialog and
	/// the view and conversion handlers do nothing while it is set.
	/// </summary>
	private bool isAnimation = false;

	private static readonly string RELATION_CARD_DISABLE_CARD_ID_HEADER = "80"; // 召喚トークン、播種カードはリレーション無し
	/// <summary>
	/// For these exact ids UpdateRelation hides the relation button and leaves the relation list
	/// empty.
	/// </summary>
	private static readonly int[] RELATION_CARD_BUTTON_DISABLE_CARD_IDS = new int[] { 810014010, 810034010 };
	/// <summary>
	/// Position in _relationCardIds of the related card on screen; the arrow handlers wrap it
	/// around both ends.
	/// </summary>
	private int       _relationIndex;
	private List<int> _relationCardIds = new List<int>();

	/// <summary>
	/// The list object the non-relation card was opened from, kept so the back button can restore
	/// the owned count that list showed.
	/// </summary>
	private GameObject _relationCardBaseGameObject;

	/// <summary>
	/// Rendering layer for the detail view; Initialize overwrites this default before any object is
	/// created.
	/// </summary>
	private int     LayerDetail = 14;

	/// <summary>
	/// True from a successful ShowCardDetail until CloseDefault or OnDisable; while set,
	/// ShowCardDetail closes instead of opening.
	/// </summary>
	private bool isDetailOn = false;

	/// <summary>
	/// Holds the evolution effect path; released in CloseDefault and OnDestroy.
	/// </summary>
	private List<string> _assetPathList = new List<string>();
	/// <summary>
	/// Material paths loaded for the related card on screen; released before the next related card
	/// loads and when the view closes.
	/// </summary>
	private List<string> _assetTokenPathList = new List<string>();

	/// <summary>
	/// True shows ability text with the keyword button, false shows flavor text with voice actor
	/// and card set.
	/// </summary>
	private bool _isShowCardAblityText = true;
	private ParticleSystem	_evolEffect;
	/// <summary>
	/// Static, so Shader.Find runs at most once for each shader across all instances.
	/// </summary>
	private static Shader	 _normalShader = null;
	private static Shader	 _premiumShader = null;
	/// <summary>
	/// Lock for the open, view-mode and relation tweens; cleared only by OnAnimationOver, which the
	/// tweens call by name when they finish.
	/// </summary>
	private bool			 IsAnimationPlaying;
	/// <summary>
	/// Raised by SetCardDetail only for non-relation cards. Initialize assigns it through
	/// SetDisableArrowButton, so a caller that wants its own handler must set it afterwards.
	/// </summary>
	public Action OnDetailCardUpdate { get; set; }
	public Action OnCardNumChange    { get; set; }

	/// <summary>
	/// Receives the drag vector when no related cards are browsed; the arrow buttons send -70 or
	/// +70 on x in its place.
	/// </summary>
	public Action<Vector2>	OnDragCard;

	public Action<CardParameter> OnLiquefyAllCard;
	public Action OnChangeCardFavoriteState;
	public Action<CardParameter> OnConvertedPremiumCard;
	public Action OnCreateFirstCard;
	private		CardVoiceManager	_cardVoiceManager = new CardVoiceManager();

	/// <summary>
	/// Checked in OnSwipeCard so a swipe cannot change cards while the craft or liquefy
	/// confirmation is open.
	/// </summary>
	private DialogBase _craftDialog ;

	/// <summary>
	/// Keyword dialog opened from the question mark; closed by Hide and OnDestroy.
	/// </summary>
	private DialogBase _keyWordDialog;

	/// <summary>
	/// Created by UIManager on every open. It is destroyed before a new one is made and on close,
	/// so at most one exists.
	/// </summary>
	private DialogBase      _dialogForClose ;

	
	/// <summary>
	/// This component's own copy of the card art material; the previous copy is destroyed each time
	/// UpdateCardImage makes a new one, and in OnDestroy.
	/// </summary>
	private Material		 _cardMaterial;
	/// <summary>
	/// Card the relation list was built from; the owned count in relation view and the relation
	/// title both read it.
	/// </summary>
	private	int 			 _originalCardId;
	private CardMaster.UseType _cardMasterUseType;

	/// <summary>
	/// Every UIButton under this object, inactive ones included, captured at Initialize so
	/// SetEnableButtons can switch all of them.
	/// </summary>
	private UIButton[] _enableButtonList;
	
	/// <summary>
	/// Needs enough red ether for UseRedEther, a non-foil card, and fewer than 3 copies owned
	/// counting spot cards; with 2 owned plus 1 spot card it is false.
	/// </summary>
	private bool IsAbleToCraft {
		get {
			return	PlayerStaticData.UserRedEtherCount >= CardData.UseRedEther && !CardData.IsFoil && GetPossessionCardNum(true) < 3;
		}
	}
	
	/// <summary>
	/// Counts only non-spot copies, so a card held only as spot cards cannot be liquefied.
	/// </summary>
	private bool IsAbleToDestruct {
		get {
			return	GetPossessionCardNum() > 0;
		}
	}
    /// <summary>
    /// フレーバーテキストを表示するボタンの表示状態
    /// </summary>
    public bool IsShowFlavorTextButton { get; set; }
    /// <summary>
    /// お気に入り登録ボタンの表示状態
    /// </summary>
    public bool IsShowFavoriteButton { get; set; }
    /// <summary>
    /// ボイス再生ボタンの表示状態
    /// </summary>
    public bool IsShowVoiceButton { get; set; }
    /// <summary>
    /// 進化ボタンの表示状態
    /// </summary>
    public bool IsShowEvolutionButton { get; set; }
    /// <summary>
    /// カードの購入/売却ボタンの表示状態
    /// </summary>
    public bool IsShowCraftButtons { get; set; }
    /// <summary>
    /// プレミアムカードへの変換ボタンの表示状態
    /// </summary>
    public bool IsShowPremiumCardConversionButton { get; set; }
	
	/// <summary>
	/// Defaults to true, so the keyword dialog is moved onto the detail layer in the scenes listed
	/// in SetButtonEvent unless a caller turns it off.
	/// </summary>
	private bool _isCardTextDialogLayerSet = true;
    /// <summary>
    /// カードテキストダイアログのレイヤーをバトル用に設定するかどうか
    /// </summary>
	public bool IsCardTextDialogLayerSet {
		get { return _isCardTextDialogLayerSet; }
		set { _isCardTextDialogLayerSet = value; }
	}

	/// <summary>
	/// Mirrors the last SetEnableButtons call; while false, taps on the question mark, the card and
	/// the close targets are ignored.
	/// </summary>
	private bool _isAbleTapDialogObject = true;
	/// <summary>
	/// When set, owned counts for non-relation cards come from this object instead of DataMgr.
	/// </summary>
	private IFormatBehavior _formatBehaviorForCardPoolChange = null;

	
	/// <summary>
	/// When true, UpdateCardNum shows the player's own counts even if a list object supplied one.
	/// </summary>
	private bool _isOwnCardNum = false;
	public bool IsOwnCardNum {
		get { return _isOwnCardNum; }
		set { _isOwnCardNum = value; }
	}

    /// <summary>
    /// When true, the unowned shadow stays hidden after liquefying the last copy.
    /// </summary>
    public bool IsShortageUI { get; set; }

	/// <summary>
	/// Order matters: the mesh and decoration steps look inside the objects InitializeCardObject
	/// creates.
	/// </summary>
	private void InitializeCard() {
		InitializeCardObject();
		InitializeCardMesh();
		InitializeCardDecoration();
	}

	private void InitializeCardObject() {
		// These calls return the prefabs; AddChild below replaces each reference with an instance
		// placed under CardTexture.
		UnitCardObject  = (GameObject)Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath("Unit",  Cute.ResourcesManager.AssetLoadPathType.HandCard, true), true, false);
		SpellCardObject = (GameObject)Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath("Spell", Cute.ResourcesManager.AssetLoadPathType.HandCard, true), true, false);
		FieldCardObject = (GameObject)Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath("Field", Cute.ResourcesManager.AssetLoadPathType.HandCard, true), true, false);
		UnitCardObject  = NGUITools.AddChild(CardTexture, UnitCardObject);
		UnitCardObject.SetActive( false);
		SpellCardObject = NGUITools.AddChild(CardTexture, SpellCardObject);
		SpellCardObject.SetActive( false);
		FieldCardObject = NGUITools.AddChild(CardTexture, FieldCardObject);
		FieldCardObject.SetActive( false);
		// Spell and field start far back at z -500 while the unit keeps its prefab position;
		// OpenCardAnimation later moves whichever is shown to kCARD_POS_Z.
		FieldCardObject.transform.localPosition = SpellCardObject.transform.localPosition = new Vector3( 0, 0, -500);

		// Puts every child on the detail layer so the camera drawing this view renders the cards.
		UIManager.GetInstance().SetLayerRecursive(UnitCardObject.transform, LayerDetail);
		UIManager.GetInstance().SetLayerRecursive(SpellCardObject.transform, LayerDetail);
		UIManager.GetInstance().SetLayerRecursive(FieldCardObject.transform, LayerDetail);

		// Each card gets a 3.6 by 5.5 collider in local units, which the card's own scale later
		// enlarges.
		UnitCardCollider  = UnitCardObject.AddComponent<BoxCollider>();
		SpellCardCollider = SpellCardObject.AddComponent<BoxCollider>();
		FieldCardCollider = FieldCardObject.AddComponent<BoxCollider>();
		UnitCardCollider.size = FieldCardCollider.size = SpellCardCollider.size = new Vector3( 3.6f, 5.5f, 1.0f);

		UIWidget UnitWidget  = UnitCardObject.AddComponent<UIWidget>();
		UIWidget SpellWidget = SpellCardObject.AddComponent<UIWidget>();
		UIWidget FieldWidget = FieldCardObject.AddComponent<UIWidget>();

		// Widget depth 1 lets NGUI include the card in its hit ordering.
		UnitWidget.depth = SpellWidget.depth = FieldWidget.depth = 1;
	}

	private void InitializeCardMesh() {
		// Each card prefab must hold at least two mesh filters: index 0 gets the full mesh and
		// index 1 the low-detail one.
		MeshFilter[] UnitMeshFilter  = UnitCardObject.GetComponentsInChildren<MeshFilter>();
		Mesh Unitmesh = Toolbox.ResourcesManager.LoadObject<Mesh>(Toolbox.ResourcesManager.GetAssetTypePath("md_card_unit", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true));
		Mesh Unitmesh_low = Toolbox.ResourcesManager.LoadObject<Mesh>(Toolbox.ResourcesManager.GetAssetTypePath("md_card_unit_low", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true));
		UnitMeshFilter[0].sharedMesh = Unitmesh;
		UnitMeshFilter[1].sharedMesh = Unitmesh_low;
		// rotation.y is the quaternion's y component, so for an unrotated prefab (component 0)
		// both filters become Euler(0, 180, 0), turned half round about Y.
		UnitMeshFilter[0].transform.rotation = UnitMeshFilter[1].transform.rotation = Quaternion.Euler( 0f, UnitMeshFilter[0].transform.rotation.y + 180, 0);

		MeshFilter[] SpellMeshFilter = SpellCardObject.GetComponentsInChildren<MeshFilter>();
		Mesh Spellmesh = Toolbox.ResourcesManager.LoadObject<Mesh>(Toolbox.ResourcesManager.GetAssetTypePath("md_card_spell", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true));
		Mesh Spellmesh_low = Toolbox.ResourcesManager.LoadObject<Mesh>(Toolbox.ResourcesManager.GetAssetTypePath("md_card_spell_low", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true));
		SpellMeshFilter[0].sharedMesh = Spellmesh;
		SpellMeshFilter[1].sharedMesh = Spellmesh_low;
		SpellMeshFilter[0].transform.rotation = SpellMeshFilter[1].transform.rotation = Quaternion.Euler(0f, SpellMeshFilter[0].transform.rotation.y + 180, 0);

		MeshFilter[] FieldMeshFilter = FieldCardObject.GetComponentsInChildren<MeshFilter>();
		Mesh fieldmesh = Toolbox.ResourcesManager.LoadObject<Mesh>(Toolbox.ResourcesManager.GetAssetTypePath("md_card_field", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true));
		Mesh fieldmesh_low = Toolbox.ResourcesManager.LoadObject<Mesh>(Toolbox.ResourcesManager.GetAssetTypePath("md_card_field_low", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true));
		FieldMeshFilter[0].sharedMesh = fieldmesh;
		FieldMeshFilter[1].sharedMesh = fieldmesh_low;
		FieldMeshFilter[0].transform.rotation = FieldMeshFilter[1].transform.rotation = Quaternion.Euler(0f, FieldMeshFilter[0].transform.rotation.y + 180, 0);
	}

	private void InitializeCardDecoration() {
		// Loaded once and shared by all three cards; unit cards alone get attack and life
		// decorations.
		GameObject CostPrefab = (GameObject)Resources.Load("Prefab/CardDeco/Cost");
		GameObject AtkPrefab = (GameObject)Resources.Load("Prefab/CardDeco/Atk");
		GameObject LifePrefab = (GameObject)Resources.Load("Prefab/CardDeco/Life");
		GameObject NamePrefab = (GameObject)Resources.Load("Prefab/CardDeco/Name");
		GameObject UnitCostObj = NGUITools.AddChild(UnitCardObject, CostPrefab);
		GameObject UnitAtkObj = NGUITools.AddChild(UnitCardObject, AtkPrefab);
		GameObject UnitLifeObj = NGUITools.AddChild(UnitCardObject, LifePrefab);
		GameObject UnitNameObj = NGUITools.AddChild(UnitCardObject, NamePrefab);
		GameObject SpellCostObj = NGUITools.AddChild(SpellCardObject, CostPrefab);
		GameObject SpellNameObj = NGUITools.AddChild(SpellCardObject, NamePrefab);

		GameObject FieldCostObj = NGUITools.AddChild(FieldCardObject, CostPrefab);
		GameObject FieldNameObj = NGUITools.AddChild(FieldCardObject, NamePrefab);

		// All three kinds place cost and name at the same shared Global positions and scales, so
		// they line up across card kinds.
		FieldCostObj.transform.localPosition = SpellCostObj.transform.localPosition = UnitCostObj.transform.localPosition = Global.POSITION_COST_ICON;
		FieldCostObj.transform.localScale = SpellCostObj.transform.localScale = UnitCostObj.transform.localScale = Global.SCALE_CARD_ICON;
		FieldNameObj.transform.localPosition = SpellNameObj.transform.localPosition = UnitNameObj.transform.localPosition = Global.POSITION_NAME_TEXT;
		FieldNameObj.transform.localScale = SpellNameObj.transform.localScale = UnitNameObj.transform.localScale = Global.SCALE_NAME_TEXT;
		UnitAtkObj.transform.localPosition = Global.POSITION_ATK_ICON;
		UnitLifeObj.transform.localPosition = Global.POSITION_LIFE_ICON;
		UnitAtkObj.transform.localScale = UnitLifeObj.transform.localScale = Global.SCALE_CARD_ICON;
		// The labels are found by child name, so renaming CostLabel, AtkLabel, LifeLabel or
		// NameLabel in the prefabs leaves these fields null.
		UnitCost = UnitCostObj.transform.Find("CostLabel").GetComponent<UILabel>();
		UnitAtk = UnitAtkObj.transform.Find("AtkLabel").GetComponent<UILabel>();
		UnitLife = UnitLifeObj.transform.Find("LifeLabel").GetComponent<UILabel>();
		UnitName = UnitNameObj.transform.Find("NameLabel").GetComponent<UILabel>();
		SpellCost = SpellCostObj.transform.Find("CostLabel").GetComponent<UILabel>();
		SpellName = SpellNameObj.transform.Find("NameLabel").GetComponent<UILabel>();

		FieldCost = FieldCostObj.transform.Find("CostLabel").GetComponent<UILabel>();
		FieldName = FieldNameObj.transform.Find("NameLabel").GetComponent<UILabel>();
	}

	/// <summary>
	/// Handlers are added with +=, so this must run once, from Initialize, and after InitializeCard
	/// has created the card objects.
	/// </summary>
	private void SetButtonEvent() {
		// Return button, dark panel and frame all go through OnPushCardDetailOn; because
		// isDetailOn is already true, ShowCardDetail closes the view.
		UIEventListener.Get(ReturnButton).onClick += new UIEventListener.VoidDelegate(OnPushCardDetailOn);
		UIEventListener.Get(DarkPanel.gameObject).onClick += new UIEventListener.VoidDelegate(OnPushCardDetailOn);
		UIEventListener.Get(Frame.gameObject).onClick += new UIEventListener.VoidDelegate(OnPushCardDetailOn);
		UIEventListener.Get(CardIntroductionButton).onClick += new UIEventListener.VoidDelegate(OnClickChangeCardTextTypeButton);


		// Tapping a card enlarges it and tapping the view background shrinks it back; both paths
		// share the animation lock.
		UIEventListener.Get(CardViewBG).onClick		+= OnCloseCardViewMode;
		UIEventListener.Get(UnitCardObject).onClick += OnOpenCardViewMode;
		UIEventListener.Get(SpellCardObject).onClick += OnOpenCardViewMode;
		UIEventListener.Get(FieldCardObject).onClick += OnOpenCardViewMode;
		
		UIEventListener.Get(_favoriteButton.gameObject).onClick += OnClickFavoriteButton;
		UIEventListener.Get(_voiceButton.gameObject).onClick += OnClickVoiceButton;
		UIEventListener.Get(_premiumCardConversionButton.gameObject).onClick += OnClickPremiumCardConversionButton;
		UIEventListener.Get(CardEvolButton).onClick	+=	OnClickEvolutionButton;

		// Drags on the card, frame, text and question mark all reach OnSwipeCard, so swiping works
		// anywhere on the panel.
		UIEventListener.Get(UnitCardObject).onDrag	+= OnSwipeCard;
		UIEventListener.Get(SpellCardObject).onDrag	+= OnSwipeCard;
		UIEventListener.Get(FieldCardObject).onDrag	+= OnSwipeCard;
		UIEventListener.Get(Frame).onDrag			+= OnSwipeCard;
		UIEventListener.Get(CardText).onDrag		+= OnSwipeCard;
		UIEventListener.Get(QuestionMark).onDrag	+= OnSwipeCard;

		UIEventListener.Get (RelationCardButton).onClick += OnPushRelationCardButton;
		UIEventListener.Get (RelationBackButton).onClick += OnPushRelationBackButton;
		UIEventListener.Get (RightButton).onClick += OnPushRightButton;
		UIEventListener.Get (LeftButton).onClick += OnPushLeftButton;

		// Each craft panel button plays the decide sound and opens a confirmation whose OK runs
		// StartCardCraft or StartCardDestruct.
		Action OnCraftCard= () =>{
			GameMgr.GetIns().GetSoundMgr().PlaySe (Se.TYPE.SYS_BTN_DECIDE);
			CreateDialog (StartCardCraft, true);
		};
		
		Action OnDestructs= () =>{
			GameMgr.GetIns().GetSoundMgr().PlaySe (Se.TYPE.SYS_BTN_DECIDE);
			CreateDialog (StartCardDestruct, false);
		};

		_craftPanel.Init (OnCraftCard, OnDestructs);

		// Assigned with = rather than +=, so this replaces any earlier click handler. The label
		// comes from the tap position and the text joins normal and evolved skill text.
		UIEventListener.Get (QuestionMark).onClick = delegate(GameObject g) {
			if ( !_isAbleTapDialogObject ) {
				return;
			}

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

			UILabel keyWordLabel	= GetKeyWordLabel();
			string cardText			= CardData.ConvertedSkillDescription + CardData.ConvertedEvoSkillDescription;
			_keyWordDialog		= BattlePlayerView.CreateKeyPanel(cardText, keyWordLabel, _cardMasterUseType);

			// Only in these scenes, and only when IsCardTextDialogLayerSet is true, is the dialog
			// moved onto the detail layer and raised in depth; elsewhere it keeps its defaults.
			if ( UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle
				|| UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.LoginBonus
				|| UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Colosseum
				|| UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.LotteryPage
			) {
				if( IsCardTextDialogLayerSet ) {
					// Depth 120 and z -5 put the dialog and its back view in front of the card,
					// which sits at z -4.
					int panelDepth = 120;
					_keyWordDialog.SetPanelDepth(panelDepth);
					var p = _keyWordDialog.gameObject.transform.localPosition;
					p.z = -5.0f;
					p.y = 0f;
					_keyWordDialog.gameObject.transform.localPosition = p;
					ChangeLayer(_keyWordDialog.gameObject, LayerDetail);
					_keyWordDialog.SetBackViewLayer(LayerDetail);
					_keyWordDialog.SetBackViewPosition(new Vector3(0f, 0f, -5f));
					// Adds the same 120 to every inner panel, so the panels keep their order
					// relative to each other.
					foreach (UIPanel panel in _keyWordDialog.InsideObject.GetComponentsInChildren<UIPanel>()) {
						panel.depth += panelDepth;
					}
				}
			}
		};

		// Press highlights the chosen label's keywords and release removes the highlight; with no
		// keyword label nothing happens.
		UIEventListener.Get (QuestionMark).onPress += delegate(GameObject g, bool b) {
			UILabel keyWorldLabel = GetKeyWordLabel();
			if ( keyWorldLabel != null ) {
				BattlePlayerView.PressKeyWordColorChange(keyWorldLabel.gameObject, b);
			}
		};

		// A drag cancels the tap, so the keyword color is set back; on unit cards both labels are
		// reset because the pressed one is not tracked.
		UIEventListener.Get (QuestionMark).onDragStart += delegate(GameObject g) {
			if (UnitCardTextScrollView.gameObject.activeInHierarchy) {
				BattlePlayerView.SetKeyWordLabelColor(UnitCardSkill.gameObject, "[ffcd45]");
				BattlePlayerView.SetKeyWordLabelColor(UnitCardEvoSkill.gameObject, "[ffcd45]");
			} else {
				UILabel keyWorldLabel = GetKeyWordLabel();
				if ( keyWorldLabel != null ) {
					BattlePlayerView.SetKeyWordLabelColor(keyWorldLabel.gameObject, "[ffcd45]");
				}
			}
		};
	}

	/// <summary>
	/// Returns the skill label the last tap most likely meant. On unit cards it compares distances
	/// to both skill labels; spell and amulet cards have a single label; null when no text view is
	/// active or both unit labels are blank.
	/// </summary>
	private UILabel GetKeyWordLabel() {
		if (UnitCardTextScrollView.gameObject.activeInHierarchy) {
			Transform unitCardSkillParent = UnitCardSkill.transform.parent;
			Transform unitCardEvoSkillParent = UnitCardEvoSkill.transform.parent;
			// Both labels are moved under this transform for a moment, so their positions share
			// one space, then returned to their parents.
			UnitCardSkill.transform.SetParent(transform);
			UnitCardEvoSkill.transform.SetParent(transform);

			// The reference point of each label is half its printed height below its position;
			// e.g. a label at y 20 printed 60 high gives y -10.
			var unitCardSkillTopLocalPos = UnitCardSkill.transform.localPosition - new Vector3(0f, UnitCardSkill.printedSize.y / 2, 0f);
			var unitCardEvoSkillTopLocalPos = UnitCardEvoSkill.transform.localPosition - new Vector3(0f, UnitCardEvoSkill.printedSize.y / 2, 0f);

			UnitCardSkill.transform.SetParent(unitCardSkillParent);
			UnitCardEvoSkill.transform.SetParent(unitCardEvoSkillParent);

			// The hit point in the same local space; e.g. with points at y -10 and y -130, a tap
			// at y -40 picks the normal skill label.
			var localPos = transform.InverseTransformPoint(UICamera.lastHit.point);

			// The closer label wins when it has text other than empty or a single space; otherwise
			// the other label is returned if it has text.
			if ((localPos - unitCardSkillTopLocalPos).sqrMagnitude < (localPos - unitCardEvoSkillTopLocalPos).sqrMagnitude) {
				if (!string.IsNullOrEmpty(UnitCardSkill.text) && UnitCardSkill.text != " ") {
					return UnitCardSkill;
				} else if (!string.IsNullOrEmpty(UnitCardEvoSkill.text) && UnitCardEvoSkill.text != " ") {
					return UnitCardEvoSkill;
				}
			} else {
				if (!string.IsNullOrEmpty(UnitCardEvoSkill.text) && UnitCardEvoSkill.text != " ") {
					return UnitCardEvoSkill;
				} else if (!string.IsNullOrEmpty(UnitCardSkill.text) && UnitCardSkill.text != " ") {
					return UnitCardSkill;
				}
			}
		} else if (SpellCardTextScrollView.gameObject.activeInHierarchy) {
			return SpellCardSkill;
		} else if (SettingCardTextScrollView.gameObject.activeInHierarchy) {
			return SettingCardSkill;
		}

		// Reached when no scroll view is active or both unit labels are blank; every caller checks
		// for null except the click handler, which passes it on.
		return null;
	}
	
	/// <summary>
	/// Used both to open from a list object and, through the close targets, to close; the info
	/// sound plays only when a card was opened.
	/// </summary>
	public void OnPushCardDetailOn(GameObject g) {
		if ( !_isAbleTapDialogObject ) {
			return;
		}

		if (ShowCardDetail(g)) {
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO);
		}
	}

	public bool IsEnableShowDetail {
		get {
			// カード詳細アニメーション中はタップしても反応しないようにする
			if (IsAnimationPlaying) {
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Toggles the view: when open it closes and returns false. Returns false without opening
	/// during an animation or when g carries no CharIdx.
	/// </summary>
	public bool ShowCardDetail(GameObject g) {
		if (isDetailOn) {
			CloseDefault(true);
			return false;
		}
		if (!IsEnableShowDetail) {
			return false;
		}
		
		// The card id comes from the CharIdx on the tapped list object, which also feeds the owned
		// count in UpdateCardNum.
		CharIdx idx = g.GetComponent<CharIdx>();
		if (!idx) {
			return false;
		}
		// The flags are set before loading so repeated taps during the open animation are refused.
		isDetailOn = true;
		IsAnimationPlaying = true;
		gameObject.SetActive(true);
		DarkPanel.SetActive(true);
		
		// Any close dialog left from an earlier open is destroyed before a new one is created.
		DestroyDialogObject();
		_dialogForClose = UIManager.GetInstance().CreateDialogBaseOpenCardDetail(this);
		SetCardDetail(idx.GetCardId(), g,true);
		OpenCardAnimation();

		return true;
	}
	
	/// <summary>
	/// Pops the owned-count badge from 0.01 scale when any copy is owned, then scales the card from
	/// 1 to 90 and moves it to (0, 0, -4) in 0.3 s.
	/// </summary>
	private void OpenCardAnimation () {
		iTween.Stop(CardNum.gameObject);
		// Counts spot cards too; with nothing owned the badge is set to full size with no pop.
		if (GetPossessionCardNum(true) > 0) {
			CardNum.transform.localScale = new Vector3(0.01f, 0.01f, 1);
			iTween.ScaleTo(CardNum.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", CARD_ANIMATION_TIME));
		}
		else {
			CardNum.transform.localScale = new Vector3(1, 1, 1);
		}

		// Same follower, spell, otherwise field choice as UpdateCardImage, so the tween drives the
		// card that is visible.
		GameObject card = null;
		CardBasePrm.CharaType charType = CardData.CharType;
		if (CardBasePrm.IsFollowerCard(charType)) {
			card = UnitCardObject;
		} else if (CardBasePrm.IsSpellCard(charType)) {
			card = SpellCardObject;
		} else {
			card = FieldCardObject;
		}

		// The scale restarts at 1 each time, so every open or card change replays the growth.
		card.transform.localScale = new Vector3(1, 1, 1);
		iTween.Stop(card);
		iTween.ScaleTo(card, iTween.Hash("islocal", true, "scale", new Vector3(kCARD_SCALE, kCARD_SCALE, 1), "time", CARD_ANIMATION_TIME, "easetype", iTween.EaseType.easeOutExpo));
		// Only the move tween names OnAnimationOver as its completion target; the scale tween runs
		// alongside it.
		iTween.MoveTo(card, iTween.Hash("islocal", true, "x", 0f, "y", 0f, "z", kCARD_POS_Z, "time", CARD_ANIMATION_TIME, "oncompletetarget", gameObject, "oncomplete", "OnAnimationOver", "easetype", iTween.EaseType.easeOutExpo));
	}
	
	/// <summary>
	/// Called by iTween through the name string "OnAnimationOver", so renaming this method stops
	/// the lock from clearing.
	/// </summary>
	private void OnAnimationOver() {
		IsAnimationPlaying = false;
		UnitCardCollider.size  = FieldCardCollider.size = SpellCardCollider.size = new Vector3( 3.6f, 5.5f, 1.0f);
	}
	
	/// <summary>
	/// Does nothing while closed or during either lock. In view mode it only leaves view mode, so
	/// closing the whole detail takes a second call.
	/// </summary>
	public void CloseDefault(bool playSe) {
		// The close request is dropped, not queued, while a tween or craft effect runs.
		if (!isDetailOn || isAnimation || IsAnimationPlaying) {return;}
		if (isCardViewMode) {
			OnCloseCardViewMode();
			return;
		}
		isDetailOn = false;
		DarkPanel.SetActive(false);
		// The cancel sound plays only when the panel was actually visible.
		if (gameObject.activeSelf) {
			if (playSe) {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
			}
		}
		gameObject.SetActive(false);
		// Unity's overloaded == makes the destroyed effect compare equal to null afterwards, so
		// the next evolution click loads a fresh one.
		if(_evolEffect != null)
		{
			Destroy(_evolEffect.gameObject);
		}
		// Releases the evolution effect and the related card materials this view loaded.
		Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList);
		Toolbox.ResourcesManager.RemoveAssetGroup(_assetTokenPathList);
		_assetTokenPathList.Clear();
		
		DestroyDialogObject();

		EventExtension.Call(OnClose);
	}

	private void DestroyDialogObject() {
		if (_dialogForClose != null) {
			Destroy (_dialogForClose.gameObject);
			_dialogForClose = null;
		}
	}
	
	/// <summary>
	/// Central refresh: loads CardData, then redraws image, labels, text, buttons and count from
	/// it. isUpdateRelation false keeps the relation wrapper and list unchanged while browsing
	/// related cards.
	/// </summary>
	private void SetCardDetail(int cardId, GameObject card2dObj = null, bool isUpdateRelation = true) {
		// Everything below reads CardData, so it must be replaced first.
		CardData = CardMaster.GetInstance(_cardMasterUseType).GetCardParameterFromId(cardId);
		// Hiding the wrapper here makes IsRelationCardViewing false for the rest of this refresh,
		// so the count and buttons treat the card as the main one.
		if (isUpdateRelation) {
			RelationWrapperObj.SetActive(false);
		}
		// Stops tweens on this object, including a running red ether count-up from a craft or
		// liquefy.
		iTween.Stop(gameObject);
		_isEvolCard = false;
		_isShowCardAblityText = true;
		
		// Card image
		UpdateCardImage();
		
		// Information
        SystemText sysText = Data.SystemText;
		// Class and type lines are filled from the master data of the card just loaded.
		_nameValueLabel.text = CardData.CardName;
		int textIdOffset = (int)CardData.Clan;
		// The class text key is "Common_01" plus Clan + 4 as two digits; Clan 2 gives
		// "Common_0106".
		string textId = "Common_01" + (textIdOffset + 4).ToString("00");
		_classValueLabel.text = sysText.Get(textId);
		_typeValueLabel.text = CardData.TribeName;
		// A tribe of "ALL" is shown as "-".
		if (_typeValueLabel.text == "ALL") {
			_typeValueLabel.text = "-";
		}
		
		UpdateCardText();
		
		// Clears any favorite debounce left over from the previous card.
		_isFavoriteButtonEnabled = true;
		UpdateButtonState();
		UpdateCreateLiquefyButton();

		// Only a normal open rebuilds the relation list and restores the default title; relation
		// browsing keeps the relation title.
		if (isUpdateRelation) {
			UpdateRelation(cardId);
			DialogTitleLabel.text = Data.SystemText.Get("Card_0135");
		}

		// Must run after the relation state is settled, because the count reads
		// IsRelationCardViewing.
		UpdateCardNum(card2dObj);

		// Related cards do not replace the base list object or raise OnDetailCardUpdate.
		if (!IsRelationCardViewing) {
			_relationCardBaseGameObject = card2dObj;

			EventExtension.Call (OnDetailCardUpdate);
		}
	}
	
	/// <summary>
	/// Rebuilds _relationCardIds for cardId and records it as the original. Ids collected from
	/// skill strings and summon tokens are then ordered by where they appear in keyword text.
	/// </summary>
	private void UpdateRelation(int cardId) {
		_relationCardIds.Clear();
		_relationIndex = 0;
		_originalCardId = cardId;
		
		var ids = RELATION_CARD_BUTTON_DISABLE_CARD_IDS;
		// For these ids the button is hidden and the list stays empty.
		if (ids.Contains(cardId)) {
			RelationCardButton.SetActive(false);
			return;
		}

		// Copies every card parameter into a list that ParseIdsFunc searches linearly on every
		// level of its recursion.
		var allparams = CardMaster.GetInstance(_cardMasterUseType);
		if (allparams != null) {
			List<CardParameter> cardparams = new List<CardParameter>(allparams.GetAllParameters());
			ParseIdsFunc(cardparams, cardId);
		}
		// Sorting runs even when nothing was added; lists shorter than two come back unchanged.
		_relationCardIds = SortRelationCardByKeyWordTextOrder(_relationCardIds);
	}
	/// <summary>
	/// For each keyword in the shown card's text, takes the first card that defines it; if that
	/// card is in the list it is added, then every listed card reached through that card's own
	/// keywords. Remaining ids follow in their original order.
	/// </summary>
	private List<int> SortRelationCardByKeyWordTextOrder(List<int> originalList) {
		if (originalList.Count < 2) {
			return originalList;
		}

		var newList = new List<int>();
		// Keywords are read from CardData, which at this point is the card whose relations are
		// being built.
		List<string> keywordList = GetKeywordListInCard(CardData.CardId);
		for (int i = 0; i < keywordList.Count; i++) {
			List<int> firstDescriptionCardIdList = GetCardIdsInKeyword(keywordList[i]);
			if (firstDescriptionCardIdList.Count > 0) {
				int firstDescriptionCardId = firstDescriptionCardIdList [0];
				if (originalList.Contains (firstDescriptionCardId)) {

					if (!newList.Contains(firstDescriptionCardId)) {
						newList.Add(firstDescriptionCardId);
					}


					// One extra level: keywords in the defining card pull in more listed cards
					// right behind it.
					List <string> firstCardDescriptionKeywordList = GetKeywordListInCard(firstDescriptionCardId);
					for (int j = 0; j < firstCardDescriptionKeywordList.Count; j++) {
						List<int> cardIdList = GetCardIdsInKeyword(firstCardDescriptionKeywordList[j]);
						for (int k = 0; k < cardIdList.Count; k++) {
							var id = cardIdList [k];
							if (originalList.Contains(id) && !newList.Contains(id)) {
								newList.Add(id);
							}
						}
					}
				}
			}
		}

		// Keeps every original id, so the result always has the same members as the input, only
		// reordered.
		foreach(var id in originalList) {
			if( !newList.Contains(id) ) newList.Add( id );
		}

		return newList;
	}
	/// <summary>
	/// Keywords from the card's skill text; evolved skill keywords are added when the card on
	/// screen (CardData) is a follower, whatever kind cardId is.
	/// </summary>
	private List<string> GetKeywordListInCard(int cardId)
	{
		var cardPrm = CardMaster.GetInstance(_cardMasterUseType).GetCardParameterFromId(cardId);
		var cardtext = BattlePlayerView.GetKeyWordList(cardPrm.ConvertedSkillDescription);

		if (CardBasePrm.IsFollowerCard(CardData.CharType)) {
			cardtext.AddRange(BattlePlayerView.GetKeyWordList(cardPrm.ConvertedEvoSkillDescription));
		}

		return cardtext;
	}

	/// <summary>
	/// Returns the card ids listed in the description of a keyword's battle entry, or an empty list
	/// for an unknown keyword.
	/// </summary>
	private List<int> GetCardIdsInKeyword(string keyword)
	{
		var list = new List<int>();
		if (Data.Master.BattleKeyWordDic.ContainsKey(keyword)) {
			list.AddRange(BattleKeywordInfoListMgr.GetCardIdsInDesc(Data.Master.BattleKeyWordDic[keyword]));
		}
		return list;
	}
	
	/// <summary>
	/// Shows the object for the card kind, loads its art material, fills cost, stats and name, and
	/// builds the three-slot material array: frame, art copy, class icon.
	/// </summary>
	private void UpdateCardImage () {
		CardMaster master					= CardMaster.GetInstance(_cardMasterUseType);
		int cardId							= CardData.CardId;
		CardParameter param					= master.GetCardParameterFromId(cardId);
		int cardResourceId					= param.ResourceCardId;
		int rarity							= CardData.Rarity;
		CardBasePrm.CharaType charType = CardData.CharType;
		GameObject card = null;
		Material cardMaterial = null;
		bool isUnit		= CardBasePrm.IsFollowerCard(charType);
		bool isSpell	= CardBasePrm.IsSpellCard(charType);
		bool isField	= CardBasePrm.IsAmuletCard(charType);
		// Each object turns on only when exactly one kind test matches, so a card matching none or
		// several shows no card object.
		UnitCardObject.SetActive(isUnit && !isSpell && !isField);
		SpellCardObject.SetActive(!isUnit && isSpell && !isField);
		FieldCardObject.SetActive(!isUnit && !isSpell && isField);

		// Spells and amulets both look up art in the spell material path; units use the unit path
		// with the evolved flag.
		if (isSpell) {
			card = SpellCardObject;
			try {
				// A failed material lookup is logged and cardMaterial stays null, so the art slot
				// below becomes null while the labels are still filled.
				cardMaterial = Toolbox.ResourcesManager.FindCardMaterial(cardResourceId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false, CardMaster.IsMutationCardCheck(master.GetCardParameterFromId(cardId).BaseCardId));
				CardShaderDefine.ReplaceShader(cardMaterial);
			}
			catch (Exception e) {
				Debug.LogError(e.ToString());
				LocalLog.AccumulateTraceLog(e.ToString());
			}
			SpellCost.text = CardData.Cost.ToString();
			SpellName.text = CardData.CardName;
			Global.SetRepositionNameLabel(SpellName, CardData.CardName, false);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(SpellCost, CardData.IsFoil);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle( SpellName, CardData.IsFoil);
		}
		else if (isField) {
			card = FieldCardObject;
			try {
				cardMaterial = Toolbox.ResourcesManager.FindCardMaterial(cardResourceId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false, CardMaster.IsMutationCardCheck(master.GetCardParameterFromId(cardId).BaseCardId));
				CardShaderDefine.ReplaceShader(cardMaterial);
			} catch (Exception e) {
				Debug.LogError(e.ToString());
				LocalLog.AccumulateTraceLog(e.ToString());
			}
			FieldCost.text = CardData.Cost.ToString();
			FieldName.text = CardData.CardName;
			Global.SetRepositionNameLabel(FieldName, CardData.CardName, false);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(FieldCost, CardData.IsFoil);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(FieldName, CardData.IsFoil);
		}
		else if (isUnit) {
			card = UnitCardObject;
			try {
				// _isEvolCard selects the evolved art, and the attack and life labels below follow
				// the same flag.
				cardMaterial = Toolbox.ResourcesManager.FindCardMaterial(cardResourceId, Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, _isEvolCard, false);
				CardShaderDefine.ReplaceShader(cardMaterial);
			}
			catch (Exception e) {
				Debug.LogError(e.ToString());
				LocalLog.AccumulateTraceLog(e.ToString());
			}
			UnitCost.text = CardData.Cost.ToString();
			UnitAtk.text = _isEvolCard ? CardData.EvoAtk.ToString() : CardData.Atk.ToString();
			UnitLife.text = _isEvolCard ? CardData.EvoLife.ToString() : CardData.Life.ToString();
			UnitName.text = CardData.CardName;
			Global.SetRepositionNameLabel(UnitName, CardData.CardName, false);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(UnitCost, CardData.IsFoil);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(UnitAtk, CardData.IsFoil);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(UnitLife, CardData.IsFoil);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(UnitName, CardData.IsFoil);
		}

		// The shader follows the foil flag of the card, and the color is reset to white only when
		// the shader actually changes.
		if ( cardMaterial != null ) {
			if (param.IsFoil) {
				// Found once and cached in the static field for all later cards.
				if ( _premiumShader == null ) {
					_premiumShader = Shader.Find("Wizard/VariantCardShader");
				}

				if ( cardMaterial.shader != _premiumShader ) {
					cardMaterial.shader = _premiumShader;
					cardMaterial.color = Color.white;
				}
			} else {
				if (_normalShader == null) {
					_normalShader = Shader.Find("Wizard/Card/Basic_Front0_Back0_Normal");
				}

				if( cardMaterial.shader != _normalShader ) {
					cardMaterial.shader = _normalShader;
					cardMaterial.color = Color.white;
				}
			}
		}

		// The previous copy is destroyed before a new one is made, so each refresh leaves only one
		// material copy alive.
		if ( _cardMaterial != null ) {
			Destroy( _cardMaterial );
		}
		
		// A copy, so this view owns the material it destroys later; with no material loaded the
		// slot stays null.
		Material cardMat = cardMaterial == null ? null : Instantiate(cardMaterial);
		// Slot order is fixed: 0 frame, 1 card art, 2 class icon.
		Material[] materials = new Material[3];
		materials[0]= UIManager.GetInstance().getUIBase_CardManager()._3dCardFrameManager.GetFrameMaterial (param.IsPhantomCard, charType, rarity);
		materials[1] = _cardMaterial = cardMat;
		materials[2] = CardCreatorBase.getSharedClassIconMaterial (CardData.Clan);
			
		LODGroup obj_lod = card.GetComponent<LODGroup>();
		LOD[] lods= obj_lod.GetLODs();
		// Every LOD level gets the same array on its first renderer, so the card prefab must have
		// a LODGroup with renderers.
		foreach(var lod in lods) {
			lod.renderers[0].sharedMaterials = materials;
		}
		// The shadow moves under the active card each time, then shows only in the all-cards list
		// for cards owned in no form.
		AttachShadow(card, CardShadow.gameObject);
		// Counts spot cards, so a spot-only card gets no shadow.
		bool isCardShadow = (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.CardAllList && GetPossessionCardNum(true) <= 0);
		CardShadow.SetActive(isCardShadow);
	}
	
	/// <summary>
	/// Reparents the shadow under the card, just behind it in local z, on the card's layer.
	/// </summary>
	private static void AttachShadow (GameObject parentObj, GameObject shadowObj) {
		Transform parentTrans = parentObj.transform;
		Transform shadowTrans = shadowObj.transform;
		shadowTrans.parent = parentTrans;
		shadowTrans.localPosition = new Vector3(0, 0, kCARD_POS_Z - 1.0f);
		shadowTrans.localRotation = Quaternion.identity;
		// 1 / kCARD_SCALE cancels the card's scale of 90, so the shadow keeps its own size once
		// parented.
		shadowTrans.localScale = new Vector3(1 / kCARD_SCALE, 1 / kCARD_SCALE, 1);
		shadowObj.layer = parentObj.layer;
	}
	
	/// <summary>
	/// Picks the count source: the player's data when _isOwnCardNum is set or no list object is
	/// given, else the list object's own number.
	/// </summary>
	private void UpdateCardNum(GameObject card2dObj = null) {
        DataMgr mng = GameMgr.GetIns().GetDataMgr();

		// Spot cards show as a second figure; with 2 owned and 1 spot card the label reads 2+1 in
		// the tag color.
		if (_isOwnCardNum || card2dObj == null) {
			int num = GetPossessionCardNum();
			bool isExistSpotCard = mng.SpotCardData.ExistsSpotCard (CardData.CardId);
			if( isExistSpotCard ) {
				int spotCardNum = mng.SpotCardData.GetSpotCardNum (CardData.CardId);
				SetCardNumLabel (num, spotCardNum);
			} else {
				SetCardNumLabel (num);
			}
			return;
		}

		// A list object that hides its number, or has no CardListTemplate, makes the badge read 0
		// and hide.
		CardListTemplate cardListTemplate = card2dObj.GetComponent<CardListTemplate>();
		if (cardListTemplate != null && cardListTemplate.IsShowNum()) {
			if (cardListTemplate.IsIncludingSpotCard ) {
				SetCardNumLabel (cardListTemplate.GetNum (), cardListTemplate.GetSpotCardNum ());
			} else {
				SetCardNumLabel (cardListTemplate.GetNum ());
			}

		} else {
			SetCardNumLabel(0);
		}
	}

	/// <summary>
	/// Integer division by 100000000 keeps the leading digit of a nine-digit id: 900011010 gives 9
	/// and is a token, 100011010 gives 1 and is not.
	/// </summary>
	private static bool IsTokenId(int cardId) {
		return cardId / 100000000 == 9;
	}

	/// <summary>
	/// For a token, returns the owned count of the original card. Otherwise returns 1 when either
	/// the original or this card is owned, else 0, so with 2 originals owned the result is 1.
	/// </summary>
	private int GetPossessionCardNumOnRelationCard(bool isIncludingSpotCard) {
		if (IsTokenId(CardData.CardId)) {
			return GameMgr.GetIns().GetDataMgr().GetPossessionCardNum (_originalCardId, isIncludingSpotCard);
		}

		int relationCardNum = GameMgr.GetIns().GetDataMgr().GetPossessionCardNum (_originalCardId, isIncludingSpotCard);
		int asItselfCardNum = GameMgr.GetIns().GetDataMgr().GetPossessionCardNum (CardData.CardId, isIncludingSpotCard);

		// Non-token related cards only yield a 0 or 1 flag; callers only compare it against 0.
		if ((relationCardNum > 0) || (asItselfCardNum > 0)) {
			return 1;
		}

		return 0;
	}
	
	/// <summary>
	/// Related cards first, then the format override when one was given, else the player's counts
	/// from DataMgr.
	/// </summary>
	private int GetPossessionCardNum(bool isIncludingSpotCard = false) {
        DataMgr mng = GameMgr.GetIns().GetDataMgr();
        if (IsRelationCardViewing) {
			return GetPossessionCardNumOnRelationCard (isIncludingSpotCard);
		}

        // Initialize sets the override once; null means the player's normal card pool.
        if (_formatBehaviorForCardPoolChange == null) {
            return mng.GetPossessionCardNum(CardData.CardId, isIncludingSpotCard);
        }
        return _formatBehaviorForCardPoolChange.GetPossessionCardNum(CardData.CardId, isIncludingSpotCard);
    }
	
	/// <summary>
	/// A count of 0 hides the badge while still writing "0".
	/// </summary>
	private void SetCardNumLabel(int num) {
		SetCardNumActive(num > 0);
		_cardNumLabel.text = num.ToString();
	}

    private void SetCardNumLabel(int cardNum, int spotCardNum) {
		SetCardNumActive(cardNum + spotCardNum > 0);
		// The bracket code is an NGUI color tag, so the spot number shows in that color after the
		// plus sign.
		_cardNumLabel.text = string.Format("{0}[fcd24a]+{1}", cardNum, spotCardNum);
	}

    /// <summary>
    /// In relation view the badge is always hidden, whatever count is passed.
    /// </summary>
    private void SetCardNumActive(bool isEnabled) {
		if ( IsRelationCardViewing ) {
			CardNum.SetActive(false);
		} else {
			CardNum.SetActive(isEnabled);
		}
	}
	
	/// <summary>
	/// Ability mode refills the text, resets scrolling one frame later once layout is done, and
	/// flags that flavor mode must reset once too. Then only the scroll view for the card kind is
	/// shown, with its status or introduction panel.
	/// </summary>
	private void UpdateCardText () {
		// Both branches need CardData set; the flavor branch also reads the owned count.
		if (_isShowCardAblityText) {
			UpdateCardAbilityText();
			StartCoroutine(DelayResetScrollViewPosition());
			_shouldResetTextScrollView = true;
		} else {
			// The reset in this branch runs only on the first flavor view after ability text was
			// shown.
			UpdateCardFlavorText();
			if (_shouldResetTextScrollView) {
				ResetScrollViewPosition();
				_shouldResetTextScrollView = false;
			}
		}
		
		CardBasePrm.CharaType charType = CardData.CharType;
		bool isUnit		= CardBasePrm.IsFollowerCard(charType);
		bool isSpell	= CardBasePrm.IsSpellCard(charType);
		bool isField	= CardBasePrm.IsAmuletCard(charType);
		UnitCardTextScrollView.gameObject.SetActive(isUnit && ! isSpell && ! isField);
		if (UnitCardTextScrollView.gameObject.activeSelf) {
			UnitCardStatusObj.gameObject.SetActive(_isShowCardAblityText);
			UnitCardIntroductionObj.gameObject.SetActive(!_isShowCardAblityText);
		}
		SpellCardTextScrollView.gameObject.SetActive(!isUnit && isSpell && !isField);
		if (SpellCardTextScrollView.gameObject.activeSelf) {
			SpellCardStatusObj.gameObject.SetActive(_isShowCardAblityText);
			SpellCardIntroductionObj.gameObject.SetActive(!_isShowCardAblityText);
		}
		SettingCardTextScrollView.gameObject.SetActive(!isUnit && !isSpell && isField);
		if (SettingCardTextScrollView.gameObject.activeSelf) {
			SettingCardStatusObj.gameObject.SetActive(_isShowCardAblityText);
			SettingCardIntroductionObj.gameObject.SetActive(!_isShowCardAblityText);
		}
        // The voice row shows only in flavor mode and only when the card has a voice text; the
        // card set row shows in every flavor view.
        _cardVoiceLabelRoot.gameObject.SetActive(!_isShowCardAblityText && CardData.CardVoice != string.Empty);
        _cardSetLabelRoot.gameObject.SetActive(!_isShowCardAblityText);
    }
	
	private void UpdateCardAbilityText () {
		// Card ability
		CardBasePrm.CharaType charType = CardData.CharType;
		string desc = CardData.ConvertedSkillDescription;
		if (CardBasePrm.IsFollowerCard(charType)) {
			UnitCardSkill.SetWrapText(desc);
			UnitCardEvoSkill.SetWrapText(CardData.ConvertedEvoSkillDescription);
			// The side labels always show both base and evolved stats, whichever form the card
			// image shows.
			UnitCardAtkRight.text = CardData.Atk.ToString();
			UnitCardLifeRight.text = CardData.Life.ToString();
			UnitCardEvoAtkRight.text = CardData.EvoAtk.ToString();
			UnitCardEvoLifeRight.text = CardData.EvoLife.ToString();

            //幅をもとに戻すとなぜか描画できなくなる
            UnitCardSkill.gameObject.SetActive(false);
            UnitCardSkill.gameObject.SetActive(true);
            UnitCardEvoSkill.gameObject.SetActive(false);
            UnitCardEvoSkill.gameObject.SetActive(true);
		} else if (CardBasePrm.IsSpellCard(charType)) {			
			SpellCardSkill.SetWrapText(desc);

            //幅をもとに戻すとなぜか描画できなくなる
            SpellCardSkill.gameObject.SetActive(false);
            SpellCardSkill.gameObject.SetActive(true);
		} else if (CardBasePrm.IsAmuletCard(charType)) {
			SettingCardSkill.SetWrapText(desc);

            //幅をもとに戻すとなぜか描画できなくなる
            SettingCardSkill.gameObject.SetActive(false);
            SettingCardSkill.gameObject.SetActive(true);
		}


	}
	
	/// <summary>
	/// Unowned cards show "???" centered; owned cards show the evolved or normal flavor text
	/// left-aligned, chosen by _isEvolCard.
	/// </summary>
	private void UpdateCardFlavorText () {
		// Get flavor text
		string description		= "???";
		NGUIText.Alignment alig = NGUIText.Alignment.Center;
		// Spot cards count as owned here.
		if (GetPossessionCardNum(true) > 0) {
			description	= _isEvolCard ? CardData.EvoDescription : CardData.Description;
			alig		= NGUIText.Alignment.Left;
		}

		CardBasePrm.CharaType charType = CardData.CharType;
		UILabel CardIntroduction = null;
		if (CardBasePrm.IsFollowerCard(charType)) {
			CardIntroduction = UnitCardIntroduction;
		} else if (CardBasePrm.IsSpellCard(charType)) {
			CardIntroduction = SpellCardIntroduction;
		} else if (CardBasePrm.IsAmuletCard(charType)) {
			CardIntroduction = SettingCardIntroduction;
		}

		// CardIntroduction is chosen by card kind above, so a card that is none of the three kinds
		// leaves it null.
		CardIntroduction.SetWrapText(description);
		CardIntroduction.alignment = alig;

		_cardVoiceValueLabel.text = CardData.CardVoice;
        // The card set's long name comes from master data by CardSetId.
        _cardSetValueLabel.text   = Data.Master.CardSetNameMgr.Get(CardData.CardSetId).LongName;
	}
	
	/// <summary>
	/// Recomputes the visibility of favorite, voice, flavor text, evolution, conversion and keyword
	/// buttons from CardData and the current toggles.
	/// </summary>
	private void UpdateButtonState () {
		// Favorite Button
		UpdateFavoriteButton();
		
		// Voice Button
		UpdateVoiceButton();
		
		// Card Text button
		CardIntroductionButton.SetActive(IsShowFlavorTextButton);

		// Evolution Button
		UpdateEvolutionButton();

		// Premium card conversion button
		UpdatePremiumCardConversionButton();

		// The keyword button appears only while ability text is shown and the card text contains a
		// keyword.
		QuestionMark.SetActive(_isShowCardAblityText && BattlePlayerView.HasKeyword(CardData));
	}
	
	/// <summary>
	/// In relation view with more than one related card, a drag x of at least 70 goes back and at
	/// most -70 goes forward; dir.x 85 shows the previous card. Otherwise the drag goes to
	/// OnDragCard unless animating or a craft dialog is open.
	/// </summary>
	private void OnSwipeCard(GameObject g, Vector2 dir) {

		if (IsRelationCardViewing) {
			if (_relationCardIds.Count > 1) {
				// Drag events arrive repeatedly during one gesture; the arrow handlers' animation
				// lock stops all but the first from changing cards.
				if (dir.x >= 70f) {
					OnPushLeftButton(LeftButton);
				}
				if (dir.x <= -70f) {
					OnPushRightButton(RightButton);
				}
			}
		} else if (!IsAnimationPlaying) {
			// A craft dialog that exists but is closed does not block swiping.
			if (_craftDialog == null || !_craftDialog.IsOpen ()) {
				if (OnDragCard != null) {
					OnDragCard(dir);
				}
			}
		}
	}

	//データ展開
	private	void	ParseIdsFunc ( List<CardParameter> allparams ,int cardId ) {
		// Linear search for cardId; its four skill strings are scanned and the loop stops at the
		// first match.
		foreach( var param in allparams )
		{
			if(param.CardId == cardId)
			{
				
				ParseIds(allparams,param.SkillCondition, cardId);
				ParseIds(allparams,param.SkillOption, cardId);
				ParseIds(allparams,param.SkillPreprocess, cardId);
				ParseIds(allparams,param.SkillTarget, cardId);

                // Card ids are unique, so stopping here skips the rest of the list.
                break;
			}
		}
	}
	
	/// <summary>
	/// Collects relation ids from one skill string and from the card's summon token lists; the
	/// token lists are walked again on each of the four calls, and duplicates are dropped in
	/// ValidateAddId.
	/// </summary>
	private void ParseIds(List<CardParameter> allparams ,string str, int cardId) {
		CardParameter prm = CardMaster.GetInstance(_cardMasterUseType).GetCardParameterFromId(cardId);
		string skillDescription = Global.ConvertToWithoutBBCode(prm.SkillDescription);
		string evoSkillDescription = Global.ConvertToWithoutBBCode (prm.EvoSkillDescription);

        // Every run of nine digits counts as a card id; a longer digit run is split into
        // consecutive nine-digit matches.
        MatchCollection matchs = Regex.Matches(str, @"\d{9}");
        foreach (Match m in matchs) {
			// int.Parse cannot overflow here, since nine digits stay below int.MaxValue.
			int num = int.Parse( m.Value );

			ValidateAddId(num, cardId, prm, skillDescription, evoSkillDescription, allparams);
		}

		// Summon tokens are added even when their ids are not written in the skill strings.
		var skillTargetList = prm.SummonTokenId;
		foreach( var id in skillTargetList ) {
			ValidateAddId(id, cardId, prm, skillDescription, evoSkillDescription, allparams);
		}
		var skillEvoList = prm.EvoSummonTokenId;
		foreach( var id in skillEvoList ) {
			ValidateAddId(id, cardId, prm, skillDescription, evoSkillDescription, allparams);
		}

		// Runs at the end of every call, recursive ones included, so the button ends up matching
		// the final list.
		if( _relationCardIds.Count > 0 ) {
			RelationCardButton.SetActive(true);
			UpdateRelationCount();
		} else {
			RelationCardButton.SetActive(false);
		}
    }

	/// <summary>
	/// Adds id to the relation list and recurses into it, skipping the original's own variants, 0,
	/// duplicates, the card itself and its normal version. The id in GOBRIN_CARD_ID is kept only
	/// when its plain name appears in the skill text.
	/// </summary>
	private void ValidateAddId(int id, int cardId, CardParameter baseCardParam, string normalSkillText, string evolSkillText, List<CardParameter> allParams) {
		var originalParams = CardMaster.GetInstance (_cardMasterUseType).GetCardParameterFromId (_originalCardId);
		var parsedCardParams = CardMaster.GetInstance (_cardMasterUseType).GetCardParameterFromId (id);
		// A shared base card id marks another version of the original card, so it is neither
		// listed nor searched.
		if (parsedCardParams.BaseCardId == originalParams.BaseCardId) {
			//基本カードが同じ場合は再帰処理に入らない
			return;
		}
		// Already listed ids are skipped, which also stops recursion through them.
		if (id != 0
		    && !_relationCardIds.Contains (id)
			&& id != cardId
		    && id != baseCardParam.NormalCardId) {
			bool isIgnored = false;
			// BBCode is stripped from the name and both skill texts before comparing, so markup
			// cannot hide a match.
			if ( id == GOBRIN_CARD_ID ) {
				var gobrinCardParams = CardMaster.GetInstance(_cardMasterUseType).GetCardParameterFromId(id);
				var gobrinName = Global.ConvertToWithoutBBCode(gobrinCardParams.CardName);
				isIgnored = !normalSkillText.Contains(gobrinName) && !evolSkillText.Contains(gobrinName);
			}
			if(!isIgnored) {
				// Ids whose text starts with the header are left out of the list but still
				// searched, so cards they refer to are collected.
				if (!id.ToString().StartsWith(RELATION_CARD_DISABLE_CARD_ID_HEADER, StringComparison.Ordinal)) {
					_relationCardIds.Add (id);
				}

				// Depth-first: each accepted id's own skill strings and tokens are scanned before
				// the caller's loop continues.
				ParseIdsFunc (allParams, id);
			}
		}
	}
	
	/// <summary>
	/// Enters relation view at index 0; turning on the wrapper is what makes IsRelationCardViewing
	/// true.
	/// </summary>
	private void OnPushRelationCardButton (GameObject g) {
		// The toggle sound plays even when the animation lock drops the tap.
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
		if (IsAnimationPlaying) {return;}
		IsAnimationPlaying = true;
		RelationCardButton.SetActive(false);
		RelationWrapperObj.SetActive(true);
		// The lock set here is cleared only by OnAnimationOver once the related card's open tween
		// ends.
		_relationIndex = 0;
		RereshRelation(g);
	}
	
	/// <summary>
	/// Leaves relation view and reopens the original card with its base list object, which also
	/// rebuilds the relation list.
	/// </summary>
	private void OnPushRelationBackButton (GameObject g) {
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SWITCH_MENU);
		if (IsAnimationPlaying) {return;}
		RelationWrapperObj.SetActive(false);
		IsAnimationPlaying = true;
		_relationIndex = 0;
		// Uses the default isUpdateRelation true, so relation ids and title are recomputed from
		// scratch.
		SetCardDetail(_originalCardId, _relationCardBaseGameObject);
		OpenCardAnimation();
		DialogTitleLabel.text = Data.SystemText.Get("Card_0135");
	}
	
	/// <summary>
	/// In relation view, moves to the next related card, wrapping from the last to the first: with
	/// 3 cards, index 2 becomes 0. Otherwise it acts like a leftward swipe.
	/// </summary>
	private void OnPushRightButton (GameObject g) {
		if( IsRelationCardViewing ) {
			if (IsAnimationPlaying) {return;}
			IsAnimationPlaying = true;
			_relationIndex++;
			// The index is checked after the increment, so it never leaves the list.
			if (_relationIndex >= _relationCardIds.Count) {
				_relationIndex = 0;
			}
			RereshRelation(g);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
		} else {
			if ( OnDragCard != null ) {
				// -70 matches the swipe threshold in OnSwipeCard, so callers treat the button like
				// a swipe.
				OnDragCard(new Vector2(-70f, 0));
			}
		}
	}
	
	/// <summary>
	/// In relation view, moves to the previous related card, wrapping from the first to the last.
	/// Otherwise it acts like a rightward swipe of +70.
	/// </summary>
	private void OnPushLeftButton (GameObject g) {
		if( IsRelationCardViewing ) {
			if ( IsAnimationPlaying ) {return;}
			IsAnimationPlaying = true;
			_relationIndex--;
			// Index 0 minus one becomes Count - 1; with 4 cards that is 3.
			if ( _relationIndex < 0 ) {
				_relationIndex = _relationCardIds.Count - 1;
			}
			RereshRelation(g);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
		} else {
			if ( OnDragCard != null ) {
				OnDragCard(new Vector2(70f, 0));
			}
		}
	}
	
	/// <summary>
	/// Title shows the original card's name with a counter; index 0 of 4 related cards adds
	/// "(1/4)".
	/// </summary>
	private void UpdateRelationCount() {
		CardParameter param = CardMaster.GetInstance(_cardMasterUseType).GetCardParameterFromId (_originalCardId);
		// The Card_0217 text fills slot {0} with the name; {1} and {2} go into the appended
		// counter.
		DialogTitleLabel.text = string.Format(Data.SystemText.Get("Card_0217") + "　({1}/{2})", param.CardName, _relationIndex + 1, _relationCardIds.Count);
	}

	/// <summary>
	/// Shows the related card at _relationIndex: releases the previous one's assets, loads the new
	/// material group, then refreshes and animates. Buttons and the card texture stay off until
	/// loading completes.
	/// </summary>
	private void RereshRelation(GameObject g) {
		UpdateRelationCount();
		// Arrows show only with more than one related card; with one, swiping does nothing either.
		if ( IsRelationCardViewing ) {
			var isActive = _relationCardIds.Count > 1;
			RightButton.SetActive(isActive);
			LeftButton.SetActive(isActive);
		}
		
		// Only the previous related card's assets are released; the evolution effect list is not
		// touched.
		Toolbox.ResourcesManager.RemoveAssetGroup(_assetTokenPathList);
		_assetTokenPathList.Clear();
		var param = CardMaster.GetInstance(_cardMasterUseType).GetCardParameterFromId (_originalCardId);
		int cardId = _relationCardIds[_relationIndex];
		CardParameter cardParam = CardMaster.GetInstance(_cardMasterUseType).GetCardParameterFromId (cardId);
		// When the original is foil, the foil version of the related card is displayed, while its
		// assets are loaded from the normal version's resource id.
		if (param.IsFoil) {
			cardId	= cardParam.FoilCardId;
		}
		AddResourceList(cardParam);
		// Hidden while loading, so the previous card's image is not shown under the new data.
		CardTexture.SetActive(false);
		SetEnableButtons( false );
		// The callback shows the related card without rebuilding relations, which keeps the
		// wrapper on and relation mode active.
		Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(_assetTokenPathList, () => {
			CardTexture.SetActive(true);
			SetCardDetail(cardId, g, false);
			OpenCardAnimation();
			SetEnableButtons( true );
		}, true);
	}
	
	/// <summary>
	/// Adds one material path for the card's normal version to _assetTokenPathList. NORMAL cards
	/// use the unit path and every other kind the spell path, matching UpdateCardImage's choice.
	/// </summary>
	private void AddResourceList(CardParameter CardPrm) {
		// Art always loads from the normal card's resource id, so foil and normal share one asset
		// path.
		int ResourceCardId = CardMaster.GetInstance(_cardMasterUseType).GetCardParameterFromId (CardPrm.NormalCardId).ResourceCardId;
		CardBasePrm.CharaType charType = CardPrm.CharType;
		// Any kind other than NORMAL and SPELL, amulets included, falls to the default branch.
		switch (charType) {
			case CardBasePrm.CharaType.NORMAL : {
				string path = Toolbox.ResourcesManager.GetAssetTypePath(ResourceCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial);
				_assetTokenPathList.Add(path);
				break;
			}
			case CardBasePrm.CharaType.SPELL : {
				string path = Toolbox.ResourcesManager.GetAssetTypePath(ResourceCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial);
				_assetTokenPathList.Add(path);
				break;
			}
			// Same path type as SPELL; both cases produce the same lookup.
			default : {
				string path = Toolbox.ResourcesManager.GetAssetTypePath(ResourceCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial);
				_assetTokenPathList.Add(path);
				break;
			}
		}
	}
	
	/// <summary>
	/// Enlarges a clone of the current card over the view. It is refused while taps are disabled,
	/// during either lock, when already open, and in the all-cards list for cards owned in no form.
	/// </summary>
	private void OnOpenCardViewMode(GameObject g) {
		if ( !_isAbleTapDialogObject ) {
			return;
		}

		if (IsAnimationPlaying) {return;}
		if (isAnimation) {return;}
		if (isCardViewMode) {return;}
		// Spot cards count as owned, so a spot-only card can still be enlarged there.
		if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.CardAllList) {
			if ( GetPossessionCardNum(true) <= 0 ) return;
		}

		isCardViewMode = true;
		IsAnimationPlaying = true;
		CardViewBG.SetActive(true);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO);

		CardBasePrm.CharaType charType = CardData.CharType;
		// The clone copies whichever card object matches the kind, including its current
		// materials.
		if(CardBasePrm.IsSpellCard(charType)){
			ViewCardObject = NGUITools.AddChild(gameObject, SpellCardObject);
		} else if(CardBasePrm.IsAmuletCard(charType)){
			ViewCardObject = NGUITools.AddChild(gameObject, FieldCardObject);
		} else if(CardBasePrm.IsFollowerCard(charType)){
			ViewCardObject = NGUITools.AddChild(gameObject, UnitCardObject);
		}

		// The scale tween uses the key "Scale"; the rotation tween carries the completion callback
		// that clears the lock.
		iTween.ScaleTo(ViewCardObject, iTween.Hash("Scale", CardViewScale, "time", CARD_ANIMATION_TIME));
		iTween.RotateTo(ViewCardObject, iTween.Hash("z", 0f, "time", CARD_ANIMATION_TIME, "oncompletetarget", gameObject, "oncomplete", "OnAnimationOver"));
		
		// z -100 puts the clone in front of the card, which stays at z -4.
		ViewCardObject.transform.localPosition = new Vector3(0f, 0f, -100f);
	}
	
	/// <summary>
	/// Destroys the clone at once, then runs a z-only tween on the real card so OnAnimationOver
	/// clears the lock when it ends.
	/// </summary>
	private void OnCloseCardViewMode() {
		if (IsAnimationPlaying) {return;}
		if (!isCardViewMode) {return;}
		IsAnimationPlaying = true;
		// Clears the view flag before the tween, so CloseDefault treats the detail as normal again
		// straight away.
		RemoveCardViewMode();
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
		CardBasePrm.CharaType charType = CardData.CharType;
		GameObject card = null;
		if (CardBasePrm.IsSpellCard(charType)) {
			card = SpellCardObject;
		} else if (CardBasePrm.IsAmuletCard(charType)) {
			card = FieldCardObject;
		} else if (CardBasePrm.IsFollowerCard(charType)) {
			card = UnitCardObject;
		}
		
		// The card is already at this z, so the tween mainly serves as a timer for the lock.
		iTween.MoveTo(card, iTween.Hash("islocal", true, "z", kCARD_POS_Z, "time", CARD_ANIMATION_TIME, "oncompletetarget", gameObject, "oncomplete", "OnAnimationOver"));
	}
	
	/// <summary>
	/// Safe to call repeatedly; it only acts while view mode is on.
	/// </summary>
	private void RemoveCardViewMode() {
		if (isCardViewMode) {
			Destroy(ViewCardObject);
			CardViewBG.SetActive(false);
			isCardViewMode = false;
		}
	}
	/// <summary>
	/// UIEventListener needs a GameObject parameter; this overload forwards to the parameterless
	/// version.
	/// </summary>
	private void OnCloseCardViewMode(GameObject g) {
		OnCloseCardViewMode();
	}
	
	/// <summary>
	/// Reads the favorite state from the player's list and shows the button only for owned,
	/// favoritable cards outside relation view.
	/// </summary>
	private void UpdateFavoriteButton () {
		DataMgr mng = GameMgr.GetIns().GetDataMgr();
		_isFavorite = mng.FavoriteCardList.Contains(CardData.CardId);
		// Counts exclude spot cards, so a spot-only card cannot be favorited.
		_favoriteButton.gameObject.SetActive(IsShowFavoriteButton && GetPossessionCardNum()> 0 && CardData.IsEnableFavorite && !IsRelationCardViewing);
		SetFavoriteButtonSprite(_isFavorite);
	}

	/// <summary>
	/// The pressed sprite shows the opposite state as a preview: when favorite, normal is
	/// btn_favorite_on and pressed is btn_favorite_off.
	/// </summary>
	private void SetFavoriteButtonSprite(bool isFavorite) {
		string prefix = "btn_favorite_";
		string off = "off";
		string on = "on";

		_favoriteButton.normalSprite  = prefix + (isFavorite ? on : off);
		// Prefix and suffix strings must match the sprite names in the atlas.
		_favoriteButton.pressedSprite = prefix + (isFavorite ? off : on);
	}
	
	/// <summary>
	/// Ignores clicks during the 0.9 s window and for unowned cards, then sends a request to flip
	/// the state.
	/// </summary>
	private void OnClickFavoriteButton (GameObject g) {
		if (!_isFavoriteButtonEnabled) {
			return;
		}
		if (GetPossessionCardNum() <= 0) {
			return;
		}

		// The timer sets the flag back after FAVORITE_BUTTON_INVALID_TIME even if the request is
		// still pending.
		_isFavoriteButtonEnabled = false;
		StartCoroutine(Timer.DelayMethod(FAVORITE_BUTTON_INVALID_TIME, () => {
			_isFavoriteButtonEnabled = true;
		}));

		// The sound follows the target state: a non-favorite card plays the star-on sound.
		bool isFavorite = ! _isFavorite;
		GameMgr.GetIns().GetSoundMgr().PlaySe(isFavorite ? Se.TYPE.SYS_CARD_STAR_ON : Se.TYPE.SYS_CARD_STAR_OFF);
		ChangeFavoriteState();
	}

	/// <summary>
	/// Sends the inverse of _isFavorite to the server. _isFavorite is not flipped here; it is
	/// re-read from FavoriteCardList when a callback runs UpdateButtonState.
	/// </summary>
	private void ChangeFavoriteState()
	{
		// Reads the state as it is now, so two calls before a response would send the same value
		// twice.
		bool isFavorite = ! _isFavorite;
		CardProtectTask apiTask = new CardProtectTask();
		apiTask.SetParameter(CardData.CardId, isFavorite);
		StartCoroutine(Toolbox.NetworkManager.Connect( apiTask,
		                                      OnSuccessProtectCard, null, OnErrorProtectCard
		                                      , true, false, true ));
	}
	
	/// <summary>
	/// Refreshes buttons from the updated favorite list, then raises OnChangeCardFavoriteState,
	/// which premium conversion may have subscribed to.
	/// </summary>
	private void OnSuccessProtectCard(NetworkTask.ResultCode code) {
		UpdateButtonState();
		UpdateCreateLiquefyButton();
		
		EventExtension.Call(OnChangeCardFavoriteState);
	}
	
	/// <summary>
	/// On error the buttons are refreshed but the event is not raised, so a pending conversion
	/// stays subscribed and does not run.
	/// </summary>
	private void OnErrorProtectCard (int code) {
		UpdateButtonState();
		UpdateCreateLiquefyButton();
	}
	
	/// <summary>
	/// Builds fresh voice data on every refresh, so the button matches the form shown.
	/// </summary>
	private void UpdateVoiceButton() {
		CardVoiceData voiceData				= new CardVoiceData(CardData, _cardMasterUseType);
		// The voice list for the current form must be non-empty; owning a spot card is enough for
		// the count check.
		bool isVoiceExists					= ((!_isEvolCard && voiceData._voiceListBeforeEvo.Count > 0) || (_isEvolCard && voiceData._voiceListAfterEvo.Count > 0));
		_voiceButton.gameObject.SetActive(isVoiceExists && IsShowVoiceButton && GetPossessionCardNum(true)>0);
	}

	
	/// <summary>
	/// Each click plays the next voice of this card; see CardVoiceManager.SequentiallyPlay.
	/// </summary>
	private void OnClickVoiceButton(GameObject g) {
		_cardVoiceManager.SequentiallyPlay( CardData, _isEvolCard, _cardMasterUseType );
	}
	
	/// <summary>
	/// Switches between ability and flavor text; UpdateButtonState follows because the keyword
	/// button depends on the mode.
	/// </summary>
	private void OnClickChangeCardTextTypeButton (GameObject g) {
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
		_isShowCardAblityText = ! _isShowCardAblityText;
		UpdateCardText();
		UpdateButtonState();
	}
	
	/// <summary>
	/// Only followers get the button, and it needs an owned copy; the label names the form a click
	/// switches to.
	/// </summary>
	private void UpdateEvolutionButton () {
		if (CardBasePrm.IsFollowerCard(CardData.CharType)) {
			CardEvolButton.SetActive(IsShowEvolutionButton && GetPossessionCardNum(true) > 0);
			_evolutionButtonLabel.text = Data.SystemText.Get(_isEvolCard ? "Card_0067" : "Card_0030");
		} else {
			CardEvolButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Flips the displayed form, redraws everything that depends on it, stops any voice, then plays
	/// the evolution effect, loading it asynchronously on first use.
	/// </summary>
	private void OnClickEvolutionButton (GameObject g) {
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MYPAGE_EVOLVE);
		_isEvolCard = ! _isEvolCard;
		UpdateCardImage();
		UpdateCardText();
		UpdateButtonState();
		_cardVoiceManager.Stop();
		
		// A destroyed effect compares equal to null in Unity, so a close in between leads to a
		// reload here.
		if(_evolEffect != null)
		{	
			_evolEffect.Play();
		}
		else
		{
			// The path is recorded so CloseDefault and OnDestroy release the loaded effect.
			string path = Toolbox.ResourcesManager.GetAssetTypePath(EVO_EFFECT_PATH,  Cute.ResourcesManager.AssetLoadPathType.Effect2D);
			_assetPathList.Add(path);
			StartCoroutine(Toolbox.ResourcesManager.LoadAssetAsync(path, () => {
				GameObject prefab = (GameObject)Toolbox.ResourcesManager.LoadObject( Toolbox.ResourcesManager.GetAssetTypePath(EVO_EFFECT_PATH, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false);
				if(prefab != null)
				{
					ParticleSystem ps = prefab.GetComponent<ParticleSystem>();
					// playOnAwake is switched off on the loaded prefab before copying, so the copy
					// waits for the explicit Play below.
					ParticleSystem.MainModule main = ps.main;
					main.playOnAwake = false;
					_evolEffect = Instantiate(ps);
					_evolEffect.transform.parent = CardTexture.transform;
					_evolEffect.transform.localPosition = Vector3.back * 10f;
					_evolEffect.transform.localRotation = Quaternion.identity;
					_evolEffect.transform.localScale = Vector3.one * EVO_EFFECT_SCALE;
					// The effect and all its children take this object's layer so the detail
					// camera draws them.
					_evolEffect.gameObject.layer = gameObject.layer;
					Transform[] effectTransforms = _evolEffect.GetComponentsInChildren<Transform>();
					foreach(Transform t in effectTransforms) {
						t.gameObject.layer = gameObject.layer;
					}

					// Plays once the UI particle shader is applied; the check skips a copy
					// destroyed by closing in the meantime.
					GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(new List<GameObject>{_evolEffect.gameObject}, delegate() {
						if( _evolEffect ) {
							_evolEffect.gameObject.SetActive(true);
							_evolEffect.Play();
						}
					}, true, false);
				}
			}));
		}
	}
	
	/// <summary>
	/// The button greys out when the player has no orbs but stays visible; it is hidden in relation
	/// view, for unowned or foil cards, and for cards that cannot be crafted or liquefied unless
	/// pre-release.
	/// </summary>
	private void UpdatePremiumCardConversionButton () {
		GameObject button = _premiumCardConversionButton.gameObject;
		// 虹へ変換できる
		UIManager.SetObjectToGrey(button, PlayerStaticData.UserOrbNum <= 0);

		// IsNotCraftDestruct hides the button only when IsPreReleaseCard is false.
		if (IsShowPremiumCardConversionButton == false ||
		    IsRelationCardViewing ||
		    GetPossessionCardNum() <= 0 ||
		    CardData.IsFoil == true ||
		    (CardData.IsNotCraftDestruct && CardData.IsPreReleaseCard == false)) {
			button.SetActive(false);
			return ;
		}

		button.SetActive(true);
	}

	/// <summary>
	/// Checks run in order: owned copies, animation lock, orbs, then at most 2 foil copies owned;
	/// each failure but the first two shows a dialog and stops.
	/// </summary>
	private void OnClickPremiumCardConversionButton(GameObject g) {
		if (GetPossessionCardNum() <= 0) {
			return;
		}

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		// The decide sound has already played even when the lock drops the click.
		if (isAnimation) {return;}

		// Only a favorite card gets the extra warning; its OK leads to the same confirmation as
		// the direct path.
		var sysText = Data.SystemText;
		// 虹へ変換できない場合、お断りダイアログを表示して変換しない
		if(PlayerStaticData.UserOrbNum <= 0) {
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(sysText.Get("Card_0163_1"));
			dialog.SetText( sysText.Get("Card_0163_2") );
			dialog.SetButtonLayout (DialogBase.ButtonLayout.OkBtn);
			return;
		}

		// 虹カード３枚持っていた場合、お断りダイアログを表示して変換しない
		if( GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(CardData.FoilCardId, true) >= 3 ) {
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(sysText.Get( "Card_0164_1"));
			dialog.SetText( sysText.Get("Card_0164_2"));
			dialog.SetButtonLayout (DialogBase.ButtonLayout.OkBtn);
			return;
		}

		// おきにいりに設定していた場合、警告ダイアログを表示する
		if (_isFavorite) {
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(sysText.Get("Card_0165_1"));
			dialog.SetText( sysText.Get("Card_0165_2"));
			dialog.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText( sysText.Get("Card_0165_3") );
			// Confirming the warning opens the conversion dialog; cancelling leaves everything
			// unchanged.
			dialog.onPushButton1 = () => {
				CreatePremiumCardConversionDialog();
			};
			return;
		}

		// ここまで問題なかったら、ダイアログ表示
		CreatePremiumCardConversionDialog();
	}

	/// <summary>
	/// 通常カードを虹カードへ変換するか確認するダイアログを作成します。
	/// </summary>
	private void CreatePremiumCardConversionDialog() {
		// Builds the confirmation around a copy of the conversion parts prefab, set up from
		// CardData.
		var sysText = Data.SystemText;
		var dialog = UIManager.GetInstance().CreateDialogClose(false);
		// A new parts copy is made for each dialog and handed to it.
		var parts = UnityEngine.Object.Instantiate(_premiumCardConversionDialogPrefab);
		parts.Initialize(CardData);

		dialog.SetObj(parts.gameObject);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(sysText.Get("Card_0162_1"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText( sysText.Get("Card_0162_7") );
		// For a non-favorite card the conversion starts at once; for a favorite one the favorite
		// is removed first.
		dialog.onPushButton1 = () => {
			if (_isFavorite == false) {
				ConvertPremiumCard();
				return;
			}
			// ConvertPremiumCard is subscribed so it runs when the unfavorite succeeds; it removes
			// itself first so it runs once.
			ChangeFavoriteState();
			OnChangeCardFavoriteState += ConvertPremiumCard;
		};
	}

	/// <summary>
	/// 通常カードを虹カードへ変換します。
	/// </summary>
	private void ConvertPremiumCard() {
		// Removing first keeps one conversion per subscription, even when called directly without
		// a prior subscription.
		OnChangeCardFavoriteState -= ConvertPremiumCard;

		var apiTask = new PremiumCardConversionTask();
		// Sends the count of non-spot copies owned, read before the request.
		apiTask.SetParameter(CardData.CardId, GetPossessionCardNum());
		StartCoroutine(
			Toolbox.NetworkManager.Connect(apiTask, OnSuccessPremiumCardConversion, null, null, true, false, true));
	}

	
	/// <summary>
	/// SUCCESS取れた時の処理
	/// </summary>
	/// <param name="code"></param>
	private void OnSuccessPremiumCardConversion(NetworkTask.ResultCode code) {
		// Listeners are told before the animation starts; the animation then reloads the detail
		// with the foil id.
		EventExtension.Call(OnConvertedPremiumCard, CardData);
		StartCoroutine(StartPremiumCardConversionAnimation());
	}

	/// <summary>
	/// PremiumCardConversionAnimation開始
	/// </summary>
	private IEnumerator StartPremiumCardConversionAnimation() {
		// The lock blocks closing and new dialogs until the foil card is shown.
		isAnimation	= true;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_USE_RED_ETHER);
		yield return StartCoroutine(PlayCardCreateEffect(PREMIUM_CARD_CONVERSION_PARTICLE_COLOR,
		                                                 _premiumCardConversionButton.transform.position,
		                                                 _cardNumLabel.transform.position,
		                                                 PREMIUM_CARD_CONVERSION_PARTICLE_NUM));

		// Without a list object, the new count comes from the player's data.
		SetCardDetail(CardData.FoilCardId);	// フォイルカードのものでセットし直し
		isAnimation	= false;
	}
	
	/// <summary>
	/// Creates/Liquefies All Buttonを更新
	/// </summary>
	private void UpdateCreateLiquefyButton(bool isUpdateHaveRedether = true) {
		// isUpdateHaveRedether false keeps the panel's red ether figure unchanged while the
		// count-up tween runs.
		if (IsShowCraftButtons && !IsRelationCardViewing) {
			_craftPanel.gameObject.SetActive(true);
			_craftPanel.UpdateCraftPanel (CardData, isUpdateHaveRedether);

		} else {
			_craftPanel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// カードを売却
	/// </summary>
	private void StartCardDestruct() {
		// Requires at least one non-spot copy; otherwise nothing happens.
		if (!IsAbleToDestruct) {return;}

		// CardMake must be on the same GameObject; the callback set here runs when CardMake
		// reports the sale.
		var cardMake = gameObject.GetComponent<CardMake>();
		cardMake.OnCardSell = delegate () {
			// Checked when the callback runs, so OnLiquefyAllCard fires only when no non-spot
			// copies remain.
			if (GetPossessionCardNum() <= 0) {
				if (OnLiquefyAllCard != null) {
					OnLiquefyAllCard (CardData);
				}
			}
			StartCoroutine(RunCardDestruct());
		};
		cardMake.StartCardDestruct(CardData.CardId);
	}

	/// <summary>
	/// カード売却演出を実行する
	/// </summary>
	private IEnumerator RunCardDestruct() {
		// The lock covers the particles, the count refresh and the final 0.2 s wait.
		isAnimation = true;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_GET_RED_ETHER);
		yield return StartCoroutine(PlayCardLiquefyEffect(CARD_LIQUEFY_PARTICLE_COLOR,
		                                                  _cardNumLabel.transform.position,
		                                                  RedEtherIcon.transform.position,
		                                                  CardData.Rarity));

		// Counts the label up from the number it shows to the new total over 0.5 s; the label must
		// hold a plain integer for int.Parse, and the callbacks are found by name.
		iTween.ValueTo(gameObject, iTween.Hash("from", int.Parse(_redEtherHaveValueLabel.text), "to", PlayerStaticData.UserRedEtherCount, "time", 0.5f, "onupdate", "OnUpdateRedEther", "oncomplete", "OnCompleteRedEther", "easetype", iTween.EaseType.easeOutQuad));
		UpdateCardNum();
		// The unowned shadow returns only when no copies remain, spot cards included, and
		// IsShortageUI is false.
		CardShadow.gameObject.SetActive(GetPossessionCardNum(true) <= 0 && !IsShortageUI);
		UpdateCardText();
		UpdateButtonState();
		EventExtension.Call(OnCardNumChange);
		UpdateCreateLiquefyButton(false);
		EventExtension.Call(OnCardSellId, CardData.CardId);
		// A short pause after the refresh before new taps are accepted.
		yield return new WaitForSeconds(0.2f);
		isAnimation = false;
	}
	
	/// <summary>
	/// カード破壊時のパーティクル飛ばしを実行する
	/// </summary>
	/// <param name="particleColor">パーティクルの色</param>
	/// <param name="particleStartPos">破壊時の飛ばし出す位置</param>
	/// <param name="particleEndPos">レッドエーテルアイコンの位置</param>
	/// <param name="particleNum">パーティクルの数</param>
	private IEnumerator PlayCardLiquefyEffect(Color particleColor, Vector3 particleStartPos, Vector3 particleEndPos, int particleNum) {
		// Both ends are moved 1 unit toward the camera so the particles draw in front of the UI.
		particleStartPos += CARD_DESTROY_PARTICLE_OFFSET;
		particleEndPos += CARD_DESTROY_PARTICLE_OFFSET;

		EffectMgr effectMgr = GameMgr.GetIns().GetEffectMgr();
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_CARD_1);
		// The track effect is stopped once per card rarity, clearing leftovers from an earlier
		// run.
		for(int i = 0; i < CardData.Rarity; i++) {
			effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_TRACK_1);
		}
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_ICON_1);
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_1);
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_2);
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_3);
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_4);

		effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_CARD_1, CardTexture.transform.position).ChangeParticleColor(particleColor);

		for(int i = 0; i < particleNum; i++) {
			Effect p = effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_TRACK_1, particleStartPos);
			p.ChangeParticleColor(particleColor);
			// Each particle gets a random control point up to 1.5 units off on x and y and 1 unit
			// forward, so the streams spread apart.
			Vector3 offset = new Vector3(UnityEngine.Random.value * 3f - 1.5f, UnityEngine.Random.value * 3f - 1.5f, -1f);
			// Quadratic Bezier from start through the offset point to the end, sampled at 10
			// points and followed in 0.5 s.
			Vector3[] path = MotionUtils.GetBezierQuad(particleStartPos, particleStartPos + offset, particleEndPos, 10);
			iTween.MoveTo(p.GetGameObjIns(), iTween.Hash("path", path, "time", 0.5f, "movetopath", false, "easetype", iTween.EaseType.linear));
		}

		yield return new WaitForSeconds(0.5f);

		effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_ICON_1, particleEndPos).ChangeParticleColor(particleColor);
		EffectMgr.EffectType splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
		// Particle counts 1 to 4 pick the matching splash; any other count keeps SPLASH_1.
		switch(particleNum) {
			case 1: {
				splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
				break;
			}
			case 2: {
				splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_2;
				break;
			}
			case 3: {
				splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_3;
				break;
			}
			case 4: {
				splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_4;
				break;
			}
		}
		effectMgr.Start(splashEffectType, particleEndPos).ChangeParticleColor(particleColor);
	}


	/// <summary>
	/// カードを生成
	/// </summary>
	private void StartCardCraft() {
		// Needs enough red ether, a non-foil card and fewer than 3 copies; otherwise nothing
		// happens.
		if (!IsAbleToCraft) {return;}

		CardMake cardMake = gameObject.GetComponent<CardMake>();
		cardMake.OnCardBuy = delegate () {
			// OnCreateFirstCard fires only when this craft made the count exactly 1, spot cards
			// included.
			if (GetPossessionCardNum(true) == 1 && OnCreateFirstCard != null) {
				OnCreateFirstCard ();
			}
			StartCoroutine(RunCardCraft());
		};
		cardMake.StartCardCraft(CardData.CardId);
	}

	/// <summary>
	/// カード生成演出を実行する
	/// </summary>
	private IEnumerator RunCardCraft() {
		// Same sequence as RunCardDestruct with the particles reversed, from the ether icon to the
		// count badge.
		isAnimation = true;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_USE_RED_ETHER);
		yield return StartCoroutine(PlayCardCreateEffect(CARD_CREATE_PARTICLE_COLOR,
		                                                 RedEtherIcon.transform.position,
		                                                 _cardNumLabel.transform.position,
		                                                 CardData.Rarity));

		iTween.ValueTo(gameObject, iTween.Hash("from", int.Parse(_redEtherHaveValueLabel.text), "to", PlayerStaticData.UserRedEtherCount, "time", 0.5f, "onupdate", "OnUpdateRedEther", "oncomplete", "OnCompleteRedEther", "easetype", iTween.EaseType.easeOutQuad));
		UpdateCardNum();
		// At least one copy is owned after crafting, so the shadow is simply hidden.
		CardShadow.gameObject.SetActive(false);
		UpdateCardText();
		UpdateButtonState();
		UpdateCreateLiquefyButton(false);
		EventExtension.Call(OnCardNumChange);
		EventExtension.Call(OnCardBuy);
		yield return new WaitForSeconds(0.2f);
		isAnimation = false;
	}
	
	/// <summary>
	/// カード生成時のパーティクル飛ばしを実行する
	/// </summary>
	/// <param name="particleColor">パーティクルの色</param>
	/// <param name="particleStartPos">生成時の飛ばし出す位置</param>
	/// <param name="particleEndPos">カードの位置</param>
	/// <param name="particleNum">パーティクルの数</param>
	private IEnumerator PlayCardCreateEffect(Color particleColor, Vector3 particleStartPos, Vector3 particleEndPos, int particleNum) {
		// Mirror of PlayCardLiquefyEffect: the icon burst starts at the source, tracks fly to the
		// card, then the card effect and splash play.
		EffectMgr effectMgr = GameMgr.GetIns().GetEffectMgr();
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_ICON_1);
		for(int i=0; i < particleNum; i++) {
			effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_TRACK_1);
		}
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_CARD_2);
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_1);
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_2);
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_3);
		effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_4);
		
		// No position offset here, unlike the liquefy effect.
		effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_ICON_1, particleStartPos).ChangeParticleColor(particleColor);

		for(int i = 0; i < particleNum; i++) {
			Effect p = effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_TRACK_1, particleStartPos);
			p.ChangeParticleColor(particleColor);
			Vector3 offset = new Vector3(UnityEngine.Random.value * 3f - 1.5f, UnityEngine.Random.value * 3f - 1.5f, -1f);
			Vector3[] path = MotionUtils.GetBezierQuad(particleStartPos, particleStartPos + offset, particleEndPos, 10);
			iTween.MoveTo(p.GetGameObjIns(), iTween.Hash("path", path, "time", 0.5f, "movetopath", false, "easetype", iTween.EaseType.linear));
		}

		yield return new WaitForSeconds(0.5f);

		// The card effect starts 1 unit in front of CardTexture.
		effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_CARD_2, CardTexture.transform.position + Vector3.back);
		EffectMgr.EffectType splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
		switch(particleNum) {
			case 1: {
				splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
				break;
			}
			case 2: {
				splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_2;
				break;
			}
			case 3: {
				splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_3;
				break;
			}
			case 4: {
				splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_4;
				break;
			}
		}
		effectMgr.Start(splashEffectType, particleEndPos).ChangeParticleColor(particleColor);
	}
	
	/// <summary>
	/// Called by iTween by name on every step of the red ether count-up.
	/// </summary>
	private void OnUpdateRedEther(int value) {
		_redEtherHaveValueLabel.text = value.ToString();
	}
	
	/// <summary>
	/// The final value comes from the stored total, so rounding in the tween cannot leave a wrong
	/// number shown.
	/// </summary>
	private void OnCompleteRedEther() {
		_redEtherHaveValueLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
	}
	
	/// <summary>
	/// Opens the craft (buy true) or liquefy confirmation with onOk on its first button; refused
	/// while an effect runs.
	/// </summary>
	private void CreateDialog(Action onOk, bool buy) {
		if (isAnimation) {return;}
		
		_craftDialog = UIManager.GetInstance().CreateDialogClose(false);
		_craftDialog.onPushButton1 = onOk;
		PurchaseConfirm obj = Instantiate(PurchaseConfirmPrefab);
		_craftDialog.SetObj(obj.gameObject);
		
		int havRedEther = PlayerStaticData.UserRedEtherCount;
		
		// Crafting shows the cost from UseRedEther, liquefying shows the gain from GetRedEther.
		if (buy) {
			_craftDialog.SetTitleLabel(Data.SystemText.Get("Card_0081"));
			_craftDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			_craftDialog.SetButtonText( Data.SystemText.Get("Dia_CardList_003_Button") );
			int usedRedEther = CardData.UseRedEther;
			obj.SetCardBuy( Data.SystemText.Get("Common_0205"), havRedEther, usedRedEther, CardData);
		} else {
			_craftDialog.SetTitleLabel(Data.SystemText.Get("Card_0080"));
			_craftDialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
			_craftDialog.SetButtonText( Data.SystemText.Get("Dia_CardList_002_Button") );
			int size = CardData.GetRedEther;
			obj.SetCardSell( Data.SystemText.Get("Common_0205"), havRedEther , size, CardData.CardName, CardData.IsFoil);
		}
	}

	
	/// <summary>
	/// Waits one frame so the new text has been laid out before the scroll views measure it.
	/// </summary>
	private IEnumerator DelayResetScrollViewPosition () {
		// yield null resumes on the next frame.
		yield return null;
		ResetScrollViewPosition();
	}
	
	/// <summary>
	/// Resets all three scroll views, inactive ones included, so a later kind switch starts at the
	/// top.
	/// </summary>
	private void ResetScrollViewPosition () {
		UnitCardTextScrollView.ResetPosition();
		SpellCardTextScrollView.ResetPosition();
		SettingCardTextScrollView.ResetPosition();
		
		UnitCardTextScrollView.UpdateScrollbars(true);
		SpellCardTextScrollView.UpdateScrollbars(true);
		SettingCardTextScrollView.UpdateScrollbars(true);
	}
	
	/// <summary>
	/// Relation mode is read from the wrapper's active state, so turning that object on or off is
	/// what switches the mode.
	/// </summary>
	public bool IsRelationCardViewing {
		get {
			return RelationWrapperObj.activeSelf;
		}
	}
	
	/// <summary>
	/// Recursive; every descendant gets the layer.
	/// </summary>
	private void ChangeLayer(GameObject o ,int layer) {
		o.layer = layer;
		// 全ての子のレイヤを動かす
		for (int i=0;i<o.transform.childCount;i++){
			ChangeLayer(o.transform.GetChild(i).gameObject, layer );
		}
	}
	
	/// <summary>
	/// Write-only; SetDisableArrowButton uses these setters after each non-relation refresh.
	/// </summary>
	public bool LeftButtonVisible {
		set {
			LeftButton.SetActive(value);
		}
	}
	
	public bool RightButtonVisible {
		set {
			RightButton.SetActive(value);
		}
	}

	public bool IsEvolCard {
		get { return _isEvolCard; }
	}

	public bool GetIsDetailOn(){
		return isDetailOn;
	}

	/// <summary>
	/// Clears the view clone and isDetailOn, so the next ShowCardDetail opens instead of closing;
	/// assets stay loaded and OnClose is not raised.
	/// </summary>
	private void OnDisable() {
		if (isCardViewMode) {
			RemoveCardViewMode();
		}
		isDetailOn = false;
	}
	
	/// <summary>
	/// Only deactivates; the detail flag is cleared by OnDisable and the keyword dialog is closed
	/// here.
	/// </summary>
	public void Hide(){
		gameObject.SetActive (false);
		if (_keyWordDialog != null) {
			_keyWordDialog.Close ();
		}
	}

	/// <summary>
	/// Releases both asset lists, stops voices and unloads them after the stop fade, closes the
	/// keyword dialog and destroys the material copy and close dialog.
	/// </summary>
	protected override void OnDestroy() {
		Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList);
		_assetPathList.Clear();
		Toolbox.ResourcesManager.RemoveAssetGroup(_assetTokenPathList);
		_assetTokenPathList.Clear();

		// The fade-out time returned by Stop delays the unloads so a fading voice is not cut off.
		float stopWaitTime = _cardVoiceManager.Stop();
		_cardVoiceManager.UnloadAll(stopWaitTime);
		if (_keyWordDialog != null) {
			_keyWordDialog.Close ();
		}
		if (_cardMaterial != null) {
			Destroy (_cardMaterial);
		}
		DestroyDialogObject();
		base.OnDestroy();
	}
	#region CardDetailUI.CardVoiceManager

	/// <summary>
	/// カードボイス管理クラス
	/// </summary>
	private class CardVoiceManager {
		/// <summary>
		/// カードボイスのデータプレフィクス
		/// </summary>
		private const string VOICE_DATA_PREFIX	= "vo_";

		/// <summary>
		/// 最後に指定されたカードのID
		/// </summary>
		private int _cardId;
		/// <summary>
		/// 進化カードのボイスを再生するか
		/// </summary>
		private bool _isPlayEvoVoice;
		/// <summary>
		/// 最後に指定されたカードのボイスデータ
		/// </summary>
		private CardVoiceData _voiceData;
		/// <summary>
		/// 順次再生での再生中インデックス
		/// </summary>
		private int _playIndex;
		/// <summary>
		/// Points to the before-evolution or after-evolution list of _voiceData, selected by
		/// _isPlayEvoVoice.
		/// </summary>
		private List<string> _playVoiceList;
		/// <summary>
		/// 加速スキルボイスの読み込みリスト
		/// </summary>
		private List<string> _loadVoiceIdList	= new List<string>();
		/// <summary>
		/// 加速スキルボイスの削除リスト
		/// </summary>
		private List<string> _unloadVoiceIdList	= new List<string>();
		/// <summary>
		/// 読み込み済み加速スキルボイスのリスト
		/// </summary>
		private List<string> _loadedVoiceIdList	= new List<string>();

		/// <summary>
		/// カードのIDとそれに紐づくボイスを順次再生する
		/// </summary>
		/// <param name="cardParam">カードIDに紐づくカードデータ</param>
		/// <param name="isPlayEvoVoice">進化カードのボイスを再生するか</param>
		/// <param name="cardMasterUseType">カードマスターを使っている場面</param>
		public void SequentiallyPlay(CardParameter cardParam, bool isPlayEvoVoice, CardMaster.UseType cardMasterUseType ) {
			// 一度ボイスを再生したことのあるカードなら続きから再生
			int cardId = cardParam.CardId;
			// Same card: a changed form restarts at index 0 of the other list; otherwise the index
			// advances with wrap-around.
			if(cardId == _cardId) {
				if(isPlayEvoVoice != _isPlayEvoVoice) {
					_isPlayEvoVoice = isPlayEvoVoice;
					_playIndex = 0;
					_playVoiceList = (isPlayEvoVoice ? _voiceData._voiceListAfterEvo : _voiceData._voiceListBeforeEvo);
				}
				else {
					// With 3 voices, index 2 wraps to 0.
					_playIndex = (_playIndex + 1) % _playVoiceList.Count;
				}

				Stop();
				Play();
			}
			// 新しいカードならボイスの読込み/削除を行い、直後に再生
			else {
				// A new card: its voices load first and the old card's voices unload after the
				// stop fade; playback starts once all loads have finished.
				_cardId = cardId;
				_isPlayEvoVoice = isPlayEvoVoice;

				// The previous card's data, null on first use, becomes the unload set.
				CardVoiceData unloadVoiceData = _voiceData;
				_voiceData = new CardVoiceData(cardParam, cardMasterUseType);
				_playIndex = 0;
				_playVoiceList = (isPlayEvoVoice ? _voiceData._voiceListAfterEvo : _voiceData._voiceListBeforeEvo);

				// The stop happens before loading so the old voice can fade while the new ones
				// load.
				float stopWaitTime = Stop();
				LoadAndUnload(_voiceData, unloadVoiceData, stopWaitTime, () => {
					Play();
				});
			}
		}

		/// <summary>
		/// 指定カードのボイス再生を行う
		/// </summary>
		private void Play() {
			// Voice ids are stored without the prefix, which is added here and in every load and
			// unload.
			GameMgr.GetIns().GetSoundMgr().PlayVoiceScenario(VOICE_DATA_PREFIX + _playVoiceList[_playIndex], 0.5f);
		}

		/// <summary>
		/// ボイス再生を停止する
		/// </summary>
		/// <returns>停止までにかかる時間</returns>
		public float Stop() {
			// Returns the fade time that callers use to delay unloading.
			return GameMgr.GetIns().GetSoundMgr().StopVoiceAll(0.5f);
		}

		/// <summary>
		/// カードのボイスをメモリに読込/削除する
		/// </summary>
		/// <param name="loadData">新しいボイスデータ</param>
		/// <param name="unloadData">古いボイスデータ</param>
		/// <param name="unloadWaitTime">削除実行までの待ち時間(秒)</param>
		/// <param name="onFinishLoad">読込完了時のコールバック</param>
		private void LoadAndUnload(CardVoiceData loadData, CardVoiceData unloadData, float unloadWaitTime = 0f, Action onFinishLoad = null) {
			// 読み込み・削除対象のリスト初期化
			_loadVoiceIdList.Clear();
			// Load set: the main voice id plus accelerated voice ids, with duplicates removed; the
			// unload set is built the same way from the old data.
			if(loadData != null) {
				_loadVoiceIdList.Add(loadData.MainVoiceId);
				_loadVoiceIdList.AddRange(loadData._acceleratedVoiceIdList);
				_loadVoiceIdList = _loadVoiceIdList.Distinct().ToList();	// remove duplicates
			}

			_unloadVoiceIdList.Clear();
			if(unloadData != null) {
				_unloadVoiceIdList.Add(unloadData.MainVoiceId);
				_unloadVoiceIdList.AddRange(unloadData._acceleratedVoiceIdList);
				_unloadVoiceIdList = _unloadVoiceIdList.Distinct().ToList();// remove duplicates
			}

			// 新しいが古い加速スキルボイスは削除せず、リストからも除外する
			List<string> intersection = _loadVoiceIdList.Intersect(_unloadVoiceIdList).ToList();
			// Ids in both sets stay loaded and are removed from both lists: load {a, b} and unload
			// {b, c} become load {a} and unload {c}.
			if(intersection.Count > 0) {
				_loadVoiceIdList = _loadVoiceIdList.Except(intersection).ToList();
				_unloadVoiceIdList = _unloadVoiceIdList.Except(intersection).ToList();
			}

			// 読込実行
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			// With nothing to load, onFinishLoad runs at once.
			int loadTargetCount = _loadVoiceIdList.Count;
			if(loadTargetCount <= 0) {
				if(onFinishLoad != null) {
					onFinishLoad();
				}
			} else {
				// All callbacks share this counter; onFinishLoad runs once, when the last load
				// reports back.
				int loadedCount = 0;
				for(int i=0; i < loadTargetCount; i++) {
					string loadId = _loadVoiceIdList[i];
					soundMgr.LoadVoice(VOICE_DATA_PREFIX + loadId, () => {
						// Assumes each LoadVoice callback fires exactly once.
						if((++loadedCount) == loadTargetCount) {
							if(onFinishLoad != null) {
								onFinishLoad();
							}
						}
					});
				}
				// Recorded at request time so UnloadAll can release them even if loading has not
				// finished.
				_loadedVoiceIdList.AddRange(_loadVoiceIdList);
			}

			// 削除実行
			for(int i=0; i < _unloadVoiceIdList.Count; i++) {
				string unloadId = _unloadVoiceIdList[i];
				// Scheduled on UIManager, so the delayed unload still runs after this view is
				// destroyed.
				UIManager.GetInstance().StartCoroutine(Timer.DelayMethod(unloadWaitTime, () => {
					soundMgr.UnloadVoice(VOICE_DATA_PREFIX + unloadId);
				}));
				// Remove drops only the first match; duplicates were removed when the lists were
				// built.
				_loadedVoiceIdList.Remove(unloadId);
			}
		}

		/// <summary>
		/// すべてのカードボイスをメモリから削除する
		/// </summary>
		/// <param name="unloadWaitTime">削除実行までの待ち時間(秒)</param>
		public void UnloadAll(float unloadWaitTime = 0f) {
			// Schedules an unload of every tracked voice after the wait, then clears the tracking
			// list.
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			for(int i=0; i < _loadedVoiceIdList.Count; i++) {
				string unloadId = _loadedVoiceIdList[i];
				UIManager.GetInstance().StartCoroutine(Timer.DelayMethod(unloadWaitTime, () => {
					soundMgr.UnloadVoice(VOICE_DATA_PREFIX + unloadId);
				}));
			}
			_loadedVoiceIdList.Clear();
		}
	}
	#endregion

	#region CardDetailUI.CardVoiceData
	
	/// <summary>
	/// カードのボイスデータクラス
	/// </summary>
	private class CardVoiceData {
		/// <summary>
		/// Named group used to read the digits out of each match.
		/// </summary>
		private const string ACC_CARD_ID_GROUP	= "ACC_CARD_ID";
		/// <summary>
		/// Matches "card_id=" followed by a digit run beginning with 80 in the card's SkillOption
		/// text.
		/// </summary>
		private const string ACC_CARD_ID_REGEX	= "card_id=(?<" + ACC_CARD_ID_GROUP + ">80\\d*)";

		/// <summary>
		/// メインのボイスID
		/// </summary>
		public readonly string MainVoiceId;
		/// <summary>
		/// Filled once in the constructor and read directly by CardVoiceManager and
		/// UpdateVoiceButton.
		/// </summary>
		public readonly List<string> _voiceListBeforeEvo;
		public readonly List<string> _voiceListAfterEvo;
		/// <summary>
		/// 加速スキルボイスのIDリスト
		/// </summary>
		public readonly List<string> _acceleratedVoiceIdList	= new List<string>();
		private CardMaster.UseType _cardMasterUseType;

		/// <summary>
		/// Normal list: play, attack, destroy and skill voices, plus play voices of cards
		/// referenced in SkillOption. Evolved list: evolved play, attack, destroy and evolved skill
		/// voices not already in the normal list. Both drop ids on the ignore list.
		/// </summary>
		public CardVoiceData(CardParameter cardParam, CardMaster.UseType cardMasterUseType)
		{
			_cardMasterUseType = cardMasterUseType;
			VoiceDictionaries voiceDictionaries = new VoiceDictionaries(cardParam.CardId, _cardMasterUseType);
			MainVoiceId = voiceDictionaries.VoiceId;

			List<string> tempVoiceList				= new List<string>();
			tempVoiceList.AddRange(voiceDictionaries.playVoices.GetAllVoiceList());
			tempVoiceList.AddRange(voiceDictionaries.atkVoices.GetAllVoiceList());
			tempVoiceList.AddRange(voiceDictionaries.destroyVoices.GetAllVoiceList());
			AddVoiceList(tempVoiceList, voiceDictionaries.skillVoices);

			// Each referenced card adds its play voices to the normal list and its voice id to the
			// accelerated list when non-empty.
			Regex acceleriteSkillCardIdRegex		= new Regex(ACC_CARD_ID_REGEX);
			MatchCollection cardIdMatches			= acceleriteSkillCardIdRegex.Matches(cardParam.SkillOption);
			_acceleratedVoiceIdList.Clear();
			for(int i=0; i < cardIdMatches.Count; i++) {
				// Group values always begin with 80, so int.Parse always has digits to read.
				int accelatedSkillCardId		= int.Parse(cardIdMatches[i].Groups[ACC_CARD_ID_GROUP].Value);
				VoiceDictionaries voiceDic		= new VoiceDictionaries(accelatedSkillCardId, _cardMasterUseType);
				tempVoiceList.AddRange(voiceDic.playVoices.GetAllVoiceList());

				string accVoiceId				= voiceDic.VoiceId;
				if(String.IsNullOrEmpty(accVoiceId) == false) {
					_acceleratedVoiceIdList.Add(accVoiceId);
				}
			}

			// Ignored ids are filtered only in the copy kept here, so the unfiltered list still
			// feeds the duplicate check below.
			_voiceListBeforeEvo = GetPlayableVoiceList(tempVoiceList);

			// The normal list is kept aside so evolved skill voices already played in normal form
			// are skipped.
			List<string> normalVoiceList			= tempVoiceList;
			tempVoiceList							= new List<string>();
			tempVoiceList.AddRange(voiceDictionaries.evoVoices.GetAllVoiceList());
			tempVoiceList.AddRange(voiceDictionaries.evoAtkVoices.GetAllVoiceList());
			tempVoiceList.AddRange(voiceDictionaries.evoDestroyVoices.GetAllVoiceList());
			// Evolved skill voices found in the normal list are left out; evolved play, attack and
			// destroy voices are added regardless.
			AddVoiceList(tempVoiceList, voiceDictionaries.evoSkillVoices, normalVoiceList);

			_voiceListAfterEvo = GetPlayableVoiceList(tempVoiceList);
		}

		/// <summary>
		/// 再生可能なボイスリストを生成する
		/// </summary>
		/// <param name="voiceList">リスト作成元のボイスリスト</param>
		/// <returns>再生専用のボイスリスト</returns>
		private List<string> GetPlayableVoiceList(List<string> voiceList) {
			// Returns a new list without ids on the master ignore list; order is preserved.
			List<string> playableList = new List<string>();
			for(int i=0; i < voiceList.Count; i++) {
				if(Data.Master.CardDetailVoiceIgnoreList.Contains(voiceList[i])) {
					continue;
				}
				playableList.Add(voiceList[i]);
			}

			return playableList;
		}

		/// <summary>
		/// スキルボイスリストを追加する
		/// </summary>
		/// <param name="tempVoiceList">リストの作成元になるボイスリスト</param>
		/// <param name="voices">スキルボイスリスト</param>
		/// <param name="normalVoiceList">normalボイスのリスト(曖昧)</param>
		private void AddVoiceList(List<string> tempVoiceList, List<VoiceDictionary> voices, List<string> normalVoiceList = null) {
			// A null or empty skill list adds nothing.
			if((voices != null) && (voices.Count > 0)) {
				for(int i=0; i < voices.Count; i++) {
					foreach(string skillVoice in voices[i].GetAllVoiceList()) {
						// Ids containing "none" and ids already in the target list are skipped, so
						// each skill voice appears once.
						if(!skillVoice.Contains("none") && !tempVoiceList.Contains(skillVoice)) {
							if(normalVoiceList == null) {
								tempVoiceList.Add(skillVoice);
							} else if(!normalVoiceList.Contains(skillVoice)) {
								tempVoiceList.Add(skillVoice);
							}
						}
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Assigns rather than adds, so each non-relation refresh hides both arrows and any earlier
	/// handler is dropped.
	/// </summary>
	public void SetDisableArrowButton() {
		OnDetailCardUpdate = delegate() {
			RightButtonVisible = false;
			LeftButtonVisible = false;
		};
	}

	/// <summary>
	/// Must run once before use. The layer is set before InitializeCard because the card objects
	/// take it, and SetButtonEvent follows because it hooks those objects.
	/// </summary>
	public void Initialize(int DetailLayer, CardMaster.UseType useType = CardMaster.UseType.Default, IFormatBehavior formatBehaviorForCardPoolChange = null) {
		_formatBehaviorForCardPoolChange = formatBehaviorForCardPoolChange;
		ChangeCardMaster(useType);
		LayerDetail = DetailLayer;
		// Only this object's own layer is set here; the card objects get theirs recursively in
		// InitializeCardObject.
		gameObject.layer = LayerDetail;
		InitializeCard();
		SetButtonEvent();
		SetDisableArrowButton();
		// Captured last so the list holds every button, inactive ones included.
		_enableButtonList = GetComponentsInChildren<UIButton>(true);
	}

	public void ChangeCardMaster(CardMaster.UseType useType) {
		_cardMasterUseType = useType;
	}

	/// <summary>
	/// Switches every cached button and the tap flag together; enabling also recomputes button
	/// visibility, because isEnabled alone does not restore the per-card rules.
	/// </summary>
	public void SetEnableButtons(bool isEnable) {
		for( int i = 0; i < _enableButtonList.Length; i++ ) {
			_enableButtonList[i].isEnabled = isEnable;
		}
		// The same flag gates the question mark, close targets and card view taps, which are not
		// UIButtons.
		_isAbleTapDialogObject = isEnable;
		if( isEnable ) {
			UpdateButtonState();
			UpdateCreateLiquefyButton();
		}
	}
}
