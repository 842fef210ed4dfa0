using Cute;
using System;
using UnityEngine;
using Wizard;
using static Wizard.Data;

// デッキリストのデッキ一覧.
public class DeckListDeck :MonoBehaviour
{
	#region static

	/// <summary>
	/// 壊れた時のステート.
	/// </summary>
	private static readonly Color32 DECK_COLOR_GREY = new Color32(0x66, 0x66, 0x66, 0xFF);

	/// <summary>
	/// 通常時のステート.
	/// </summary>
	private static readonly Color32 DECK_COLOR_DEFAULT = new Color32(0xFF, 0xFF, 0xFF, 0xFF);

	#endregion static

	#region constant

	/// <summary>
	/// ロングタップ判定の時間.
	/// </summary>
	const float LONG_TAP_TIME_SECOND = 1f;

	#endregion constant

	#region property

	/// <summary>
	/// ロングタップ時のイベントをセットする.
	/// </summary>
	public Action<DeckListDeck> OnLongPress { get; set; }

	/// <summary>
	/// デッキデータ.
	/// </summary>
	public DeckData Deck { get { return _deck; } }

	#endregion property

	#region field

	/// <summary>
	/// クラスのテクスチャ.
	/// </summary>
	[SerializeField]
	public UITexture _classTexture;

	/// <summary>
	/// スリーブ.
	/// </summary>
	[SerializeField]
	public UITexture _sleeve;

	/// <summary>
	/// デッキ名.
	/// </summary>
	[SerializeField]
	public UILabel _deckName;
    
    /// <summary>
    /// ワーニングアイコン.
    /// </summary>
    [SerializeField]
    private UISprite _warningSprite;

	/// <summary>
	/// ワーニングアイコン(新).
	/// </summary>
	[SerializeField]
	public GameObject _warningRoot;

	/// <summary>
	/// ワーニング文言
	/// </summary>
	[SerializeField]
	public UILabel _warningLabel;

	/// <summary>
	/// カスタムネーム.
	/// </summary>
	[SerializeField]
	public UILabel _customLabel;

	/// <summary>
	/// UIEventListener.Getでクラス毎にListener作る場合に当たり判定
	/// </summary>
	[SerializeField]
	public BoxCollider _collider;

    /// <summary>
    /// チェックマークのスプライト.
    /// </summary>
    [SerializeField]
    private UISprite _checkMark;

    /// <summary>
    /// 赤枠のスプライト.
    /// </summary>
    [SerializeField]
    private UISprite _redFrame;

    /// <summary>
    /// ボタン.
    /// </summary>
    [SerializeField]
    private UIButton _button;

    /// <summary>
    /// フォーマットのスプライト.
    /// </summary>
    [SerializeField]
    private UISprite _formatIcon;

	/// <summary>
	/// おすすめの文言
	/// </summary>
	[SerializeField]
	private GameObject _recommendMarkLabel;

	/// <summary>
	/// 「最後に選んだデッキ」
	/// </summary>
	[SerializeField]
	private GameObject _lastDeckRoot;

	/// <summary>
	/// 長押し判定管理変数
	/// </summary>
	private bool _isPressBefore;

	/// <summary>
	/// 長押し時間計測
	/// </summary>
	private float _pressTime;

	/// <summary>
	/// デッキデータ.
	/// </summary>
	private DeckData _deck;

	/// <summary>
	/// 明るさを暗くしているかどうか
	/// </summary>
	private bool _isGreyOut;

    #endregion field

    #region property

	/// <summary>
	/// チェックマークON/OFF.
	/// </summary>
	public bool CheckMarkVisible
	{
		get                     { return _checkMark.gameObject.activeSelf; }
		set                     { _checkMark.gameObject.SetActive(value); }
	}

	/// <summary>
	/// 赤枠ON/OFF.
	/// </summary>
	public bool RedFrameVisible
	{
		get                     { return _redFrame.gameObject.activeSelf; }
		set                     { _redFrame.gameObject.SetActive(value); }
	}

	public bool LastDeckVisible
	{
		get { return _lastDeckRoot.activeSelf; }
		set { _lastDeckRoot.SetActive(value); }
	}

	/// <summary>
	/// Colorの値を変えると全部のスプライトに反映されます.
	/// </summary>
	public Color Color
	{
		set
		{
			_button.hover = value;
			_button.pressed = value;
			_button.defaultColor = value;
			// Applies the new colour at once instead of fading in from the old state colour.
			_button.UpdateColor(true);

			_sleeve.color = value;            
            _warningSprite.color = value;
		}
	}

	public void SetColorToGrey(bool isGrey)
	{
		// Skip when the state is unchanged. _isGreyOut starts false, so a first call with false
		// leaves the prefab's own colours in place.
		if (_isGreyOut == isGrey) { return; }

		_isGreyOut = isGrey;
		_deckName.color = isGrey ? LabelDefine.TEXT_COLOR_BUTTON_DISABLE : LabelDefine.TEXT_COLOR_BUTTON_ENABLE;
		_warningLabel.color = isGrey ? LabelDefine.TEXT_COLOR_BUTTON_DISABLE : LabelDefine.TEXT_COLOR_BUTTON_ENABLE;
		// Goes through the Color setter, which tints the button states, the sleeve and the warning
		// icon together.
		Color = isGrey ? DECK_COLOR_GREY : DECK_COLOR_DEFAULT;
	}    

    #endregion property

    #region public

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="deck">Deck.</param>
    public void Initialize(DeckData deck)
	{
		// Must run before SetFormatIcon(true) or SetDisplayByDeckData, since both read _deck.
		_deck = deck;

        // フォーマットアイコンのデフォルトをOFFに。
		SetFormatIcon(false);

		// 初期化時は常にfalse
		LastDeckVisible = false;
	}

	/// <summary>
	/// フォーマットアイコンのセット.
	/// </summary>
	/// <param name="isShow">Is show.</param>
	public void SetFormatIcon(bool isShow)
	{
		// The format icon may be absent from the prefab. Every other call then does nothing.
		if(_formatIcon == null) return;

		_formatIcon.gameObject.SetActive(isShow);

		// 表示しないなら何もしない.
		if(isShow == false) return;

		// Formats without their own icon, including unset ones, hide the icon again even when
		// isShow is true.
		switch(_deck.Format)
		{
		case Format.Rotation   : _formatIcon.spriteName = "icon_rotation_s";   break; //( ローテ )
		case Format.Unlimited  : _formatIcon.spriteName = "icon_unlimited_s";  break; //( アンリミ )
        default                : _formatIcon.gameObject.SetActive(false);      break; //( 未設定 )
		}
	}

	/// <summary>
	/// おすすめ文言表示ON/OFF
	/// </summary>
	/// <param name="isShow"></param>
	public void SetRecommendLabelVisible(bool isShow)
	{
		_recommendMarkLabel.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// デッキデータからの見た目を設定.
	/// </summary>
	/// <param name="isDefaultSkin">Is default skin.</param>
	public void SetDisplayByDeckData(bool isDefaultSkin)
    {
        // 名前.
        _deckName.text = _deck.GetDeckName();

		// クラスアイコン.
		int skin_id = _deck.GetSkinId(isDefaultSkin);
		// The skin id, as a string, names the deck list texture to load.
		string path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(skin_id.ToString(), Cute.ResourcesManager.AssetLoadPathType.DeckListTexture, true);
		_classTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(path, true, false);

		// スリーブ.
		Sleeve sleeve = Wizard.Data.Master.SleeveMgr.Get(_deck.GetDeckSleeveID());
		UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(_sleeve, sleeve.sleeve_id);

        // ワーニング.
		_warningRoot.SetActive( !_deck.IsUsable);
        // The checks below run in order. The over-40 check must come before the plain incomplete
        // check, or oversized decks would get the incomplete message.
        if (!_deck.IsUsable)
        {
            // 表示内容を
            string contents = "";
            if (_deck.IsMaintenanceDeck)
            {
				// デッキ整備対象
                contents = "System_0038";
            }
			else if(!_deck.GetDeckIsComplete() && _deck.GetCardIdList().Count > 40)
            {
                // 最大枚数を超えている
                contents = "Card_0139";
            }
			else if(!_deck.GetDeckIsComplete())
			{
				// 未完成
				contents = "Card_0070";
			}
            else
            {
                // 現状あり得ないけど、使用不可(ローテーションを通らない
                contents = "Card_0193";
            }
            // contents is a text key, not the displayed text.
            _warningLabel.text = Data.SystemText.Get(contents);
        }
	}

	#endregion public

	#region private

	/// <summary>
	/// UIEventListenerセット.
	/// </summary>
	void Start()
	{
		// 初期はOFF
		CheckMarkVisible = false;
		RedFrameVisible = false;

		// 長押しイベント時のリスナー取得
		UIEventListener.Get( _button.gameObject ).onPress += ( g, b ) =>
		{
			OnPress( b );
		};
	}

	/// <summary>
	/// 長押しリスナー
	/// </summary>
	/// <param name="press"></param>
	void OnPress(bool press)
	{
		if (press)
		{
			// ボタン押下
			_pressTime = Time.realtimeSinceStartup;
		}

		// A release clears the flag, so Update stops timing and no long press fires.
		_isPressBefore = press;
	}

	/// <summary>
	/// 長押し判定
	/// </summary>
	void Update()
	{
		if (_isPressBefore == true)
		{
			// 現在時刻取得
			float now_time = Time.realtimeSinceStartup;
			// Elapsed seconds. For example, pressed at 10.0 and now 11.2 gives 1.2, which passes
			// the 1-second limit.
			float ECT = now_time - _pressTime;

			// 判定
			if (ECT > LONG_TAP_TIME_SECOND)
			{
				// 長押し時のコールバックとステート更新
				OnLongPress.Call(this);
				// Clearing makes the callback fire once per hold instead of every frame after the
				// limit.
				ClearLongPress();
			}
		}
	}

	/// <summary>
	/// Freeze対策
	/// </summary>
	public void ClearLongPress()
	{
		// Lets callers drop a pending long press, for example when the press never reports a
		// release.
		_isPressBefore = false;
	}

	#endregion private
}
