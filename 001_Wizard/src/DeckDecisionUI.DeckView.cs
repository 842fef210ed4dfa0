/*
 * Shows the top-page deck confirmation dialog and, on request, a full card list for that deck.
 * Initialize must run before the deck view opens, because the format behavior it creates supplies
 * the card master use type for the card detail. Start writes the default message and shows or
 * hides the simple-stage toggle. If SetText runs before Start, its text is kept.
 * OnClickCreateCardList builds the card detail and card list if they are missing, then starts
 * CardLoadCoroutine. That coroutine loads the card assets, fills the list, hides the background
 * dialogs and shows the list. DeckViewClose and OnDestroy unload the asset group and destroy the
 * created objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using Wizard.Dialog.Setting;
using Wizard.RoomMatch;

/// <summary>
/// TopPageのデッキ選択ダイアログのUI.
/// </summary>
public class DeckDecisionUI : MonoBehaviour
{
	/// <summary>テキスト.</summary>
	[SerializeField]
	private UILabel m_text;
	/// <summary>簡易ステージフラグ.</summary>
	[SerializeField]
	private ItemToggle m_simpleStageToggle;

	/// <summary>デッキリスト初期化に使用するカードアイテム.</summary>
	[SerializeField]
	private GameObject _uiCardListPrefab;
	/// <summary>デッキリスト表示の際に表示するカード詳細.</summary>
	[SerializeField]
	private GameObject _cardDetailPrefab;
	/// <summary>デッキリスト表示の際に読み込んだアセット.</summary>
	protected List<string> _loadCardAssetList = null;

	/// <summary>テキストのセットが終了したか.</summary>
	private bool _textSetEnd = false;

	/// <summary>デッキリスト表示時に設定するレイヤー.</summary>
	protected static int DetailLayer = 0;
	/// <summary>カード詳細表示の際のZ値.</summary>
	protected const float CARD_DETAIL_Z = -300.0f;

	/// <summary>
	/// Set only by Initialize. It is passed to FormatBehaviorManager.Create and later to
	/// UICardList.SetFormat.
	/// </summary>
	private ConventionDeckList conventionDeckList;

	/// <summary>フォーマットごとの動作設定.</summary>
	private IFormatBehavior _formatBehavior;

	/// <summary>表示するデッキ.</summary>
	public DeckData DeckData { get; private set; }

	/// <summary>デッキ名.</summary>
	public string DeckName { get; set; }

	/// <summary>カードリストのカスタマイズ処理.</summary>
	public Action<UICardList> CardListCustomize { get; set; }

	/// <summary>カード詳細.</summary>
	protected CardDetailUI CardDetail { get; set; }

	/// <summary>カードリスト.</summary>
	protected UICardList UiCardList { get; set; }

	/// <summary>カード詳細のカスタマイズ処理.</summary>
	public Action<CardDetailUI> CardDetailCustomize { get; set; }

	/// <summary>簡易ステージの設定を表示するか.</summary>
	public bool IsShowSimpleStageOption { get; set; }
	
	/// <summary>
	/// 表示にはフォーマットごとの動作設定を渡す必要があるのでその準備
	/// </summary>
	public void Initialize(DeckData deck, ConventionDeckList deckList)
	{
		DeckData = deck;
		this.conventionDeckList = deckList;
		_formatBehavior = FormatBehaviorManager.Create(deck.Format, this.conventionDeckList);
	}
	
	/// <summary>
	/// TopPageで使用するデッキを指定してもらうためのダイアログの初期化.
	/// </summary>
    public virtual void Start()
    {
		// DetailLayer is static, so every instance shares the layer looked up here. The card
		// detail and card list use it, so they depend on Start having run first.
		DetailLayer = LayerMask.NameToLayer( "MyPage" );

		UIWidget topui = this.GetComponent<UIWidget>();

		// テキストの初期化
		if ( _textSetEnd == false )
		{
			// Skipped when SetText ran earlier, so a caller's message is not replaced by the
			// default deck-name text.
			this.m_text.text = Data.SystemText.Get( "Card_0006", new string[] { this.DeckName } );
		}

		// 簡易ステージフラグ
		if ( this.IsShowSimpleStageOption == true )
		{
			this.SettingToggle_SimpleStage();

			topui.pivot = UIWidget.Pivot.Center;
		}
		else
		{
			// 表示しない
			this.m_simpleStageToggle.gameObject.SetActive( false );
			
			topui.pivot = UIWidget.Pivot.Bottom;
		}
    }


	/// <summary>
	/// テキストのセット.
	/// </summary>
	public void SetText( string text )
	{
		this.m_text.text = text;
		this._textSetEnd = true;
	}


	/// <summary>
	/// 破棄時の後始末.
	/// </summary>
	protected void OnDestroy()
	{
		// デッキビュー用に読み込んでいたカードのアンロード
		if ( this._loadCardAssetList != null )
		{
			Toolbox.ResourcesManager.RemoveAssetGroup( this._loadCardAssetList );
			this._loadCardAssetList = null;
		}

		// カードリスト
		if ( this.UiCardList != null )
		{
			UnityEngine.Object.Destroy( this.UiCardList.gameObject );
			this.UiCardList = null;
		}

		if ( this.CardDetail != null )
		{
			UnityEngine.Object.Destroy( this.CardDetail.gameObject );
			this.CardDetail = null;
		}
	}


	/// <summary>
	/// 簡易ステージフラグの設定.
	/// </summary>
	protected ItemToggle SettingToggle_SimpleStage( bool isSperatorUse = true )
	{
		SystemText text = Data.SystemText;
		ItemToggle item = this.m_simpleStageToggle;

		item.SetTitleLabel( text.Get( "OtherConfig_0022" ) );

		// PlayerPrefsに存在していればそれに合わせる
		item.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.SIMPLE_STAGE ) );

		// コールバックの設定
		item.AddChangeCallback( () => {
			bool isActive = item.GetValue();
			PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.SIMPLE_STAGE, isActive );
		} );

		// 境界線を表示
		if ( isSperatorUse == true )
		{
			item.SetActive_SeparatorLine( true );
		}

		return item;
	}


	/// <summary>
	/// デッキの確認ボタンを押したイベント.
	/// </summary>
	public void OnClickCreateCardList()
	{
		UIManager.GetInstance().createInSceneCenterLoading( false, false, true );

		// できていなければ作成する。できている場合も親の変更をして更新する
		if ( CardDetail == null )
		{
			CardDetail = UnityEngine.Object.Instantiate( _cardDetailPrefab ).GetComponent<CardDetailUI>();
			// Parenting to the dialog's grandparent keeps the detail outside the dialog that
			// DialogSetDisp hides. The Z value of -300 puts it in front.
			CardDetail.transform.parent = this.transform.parent.parent;
			CardDetail.transform.localPosition = new Vector3( 0, 0, CARD_DETAIL_Z );
			CardDetail.transform.localScale = Vector3.one;
			CardDetail.Initialize( DetailLayer, _formatBehavior.CardMasterUseType );
			CardDetail.IsShowFlavorTextButton = true;			// フレーバーテキストを表示
			CardDetail.IsShowVoiceButton = true;				// ボイス設定を表示
			CardDetail.IsShowEvolutionButton = true;			// 進化画像・アバター設定を表示
			CardDetail.IsCardTextDialogLayerSet = false;		// カードテキストダイアログのレイヤーは設定しない
			// The caller's customization runs after the defaults above, and only when the detail
			// is newly created.
			this.CardDetailCustomize.Call( this.CardDetail );

			UIManager.GetInstance().SetLayerRecursive( CardDetail.gameObject.transform, DetailLayer );
		}

		if ( UiCardList == null )
		{
			// シーンの取得
			bool isReplaceAvatar = false;
			// Avatar replacement is requested in every scene except MyPage.
			if ( UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage )
			{
				// マイページ以外ならアバター置き換わりを実行
				isReplaceAvatar = true;
			}

			UiCardList = UnityEngine.Object.Instantiate( _uiCardListPrefab ).GetComponent<UICardList>();
			// DeckViewClose is the close handler, so closing the list destroys both the list and
			// the detail and resets them to null.
			UiCardList.Init( this.transform.parent.parent.gameObject, CardDetail, null, this.DeckViewClose, LayerMask.LayerToName( DetailLayer ), isReplaceAvatar, null, 40 );	// 親のパネル間に
			// The list stays hidden until CardLoadCoroutine has filled it.
			UiCardList.SetActive( false );
		}

		// カスタマイズを行うと表示が更新できなくなるため上記ではなくこちらで変更
		this.CardListCustomize.Call( this.UiCardList );

		// The detail is hidden until a card in the list asks for it.
		CardDetail.gameObject.SetActive( false );

		// 一度非表示にしておいて、読み込み後に表示
		StartCoroutine( CardLoadCoroutine( this.DeckData ) );
	}


	/// <summary>
	/// カード画像の読み込み.
	/// </summary>
	private IEnumerator CardLoadCoroutine( DeckData inDeckData )
	{
		// Paired with FinishDiloagLoading at the end of the coroutine.
		RoomBase.StartDialogLoading();

		// デッキのカード配列取得
		IList<int> deckList = inDeckData.GetCardIdList();

		// デッキの名前取得
		string deckName = inDeckData.GetDeckName();

		// データ削除
		UiCardList.RemoveData();

		// 名前やクラスの指定
		UiCardList.SetDeckName( deckName );
		UiCardList.SetFormat( inDeckData.Format, conventionDeckList );		//	カードの表示文字設定に必要
		UiCardList.SetClan( (CardBasePrm.ClanType)inDeckData.GetDeckClassID() );						// クラス設定をしないとキャラクター得意カードをチェックできないので。

		// Set back to true only after the list is shown. It blocks a second load from starting
		// while this one runs.
		UiCardList._loadingEnd = false;	// これを切っておかないと、連続でやると、侵入してくる

		// カード画像のロード
		_loadCardAssetList = this.UiCardList.GetLoadFileList( deckList as List<int> );
		// Every card asset is loaded before any list item is added. The group is kept so it can be
		// unloaded on close or destroy.
		yield return this.StartCoroutine( Toolbox.ResourcesManager.LoadAssetGroupAsync( _loadCardAssetList, null ) );

		// ここからカードの追加
		foreach ( int card_id in deckList )
		{
			// One item per id, in deck order. Duplicate ids add duplicate items.
			UiCardList.addScrollItem( card_id );
		}

		// 最初の１フレームを待ってから以降に入る
		yield return null;

		// 背景のダイアログは非表示にしておく
		this.DialogSetDisp( false );

		// 一度非表示にしていたやつを表示状態に変更する
		this.UiCardList.SetActive( true );

		// インシーンを切る
		UIManager.GetInstance().closeInSceneCenterLoading( true );

		// 連打チェック終了
		UiCardList._loadingEnd = true;

		RoomBase.FinishDiloagLoading();
	}

		
	/// <summary>
	/// デッキ表示を閉じる場合に呼ばれる関数.
	/// </summary>
	protected void DeckViewClose()
	{
		// カードリストを閉じる
		UiCardList.SetActive( false );

		// 読み込んでいたアセットのアンロード
		if ( this._loadCardAssetList != null )
		{
			// The field is set to null after removal, so OnDestroy will not remove the same group
			// again.
			Toolbox.ResourcesManager.RemoveAssetGroup( this._loadCardAssetList );
			this._loadCardAssetList = null;
		}

		// 背景のダイアログを表示状態に戻す
		this.DialogSetDisp( true );
		
		// カード詳細・カードリストを削除する
		UnityEngine.Object.Destroy( UiCardList.gameObject );
		UnityEngine.Object.Destroy( CardDetail.gameObject );
		// Clearing both references makes the next OnClickCreateCardList build a fresh detail and
		// list.
		UiCardList = null;
		CardDetail = null;
	}


	/// <summary>
	/// インシーン・カードリスト・カード詳細以外を非表示にするメソッド.
	/// </summary>
	/// <param name="inDisp">true:表示する false:表示しない.</param>
	protected void DialogSetDisp( bool inDisp )
	{
		// 現在表示しているデッキ詳細ダイアログを非表示にする。
		for(int i=0; i<UIManager.GetInstance().DeckDialogList.Count; i++)
		{
			// Null entries in the shared dialog list are skipped.
			if( UIManager.GetInstance().DeckDialogList[i] != null )
			{
				UIManager.GetInstance().DeckDialogList[i].SetActive(inDisp);
			}
		}

		// 本人を表示状態に変更
		this.transform.parent.gameObject.GetComponent<DialogBase>().SetActive( inDisp );	
	}
	
}
