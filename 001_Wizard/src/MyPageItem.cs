/*
 * Base behaviour for my-page menu screens that lay out a list of card panels. Initialize saves
 * each panel's position and passes the positions to the optional card animation component; the
 * panel objects are registered with it only once. Helper methods restore panels, slide objects
 * with iTween and fade panels with UITweenAlpha. Each move first removes any iTween already on the
 * object. ShowMenu combines these helpers: it moves the chosen panel left, fades out or hides the
 * others, and slides the menu root in from the right.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyPageItem : MonoBehaviour
{
	/// <summary>
	/// These values are used by AppearAnimationFromRight: it starts 1000 units right of the
	/// object's local x and takes 0.3s after a 0.1s delay.
	/// </summary>
	protected const float APPEAR_ANIMATION_DISTANCE_X = 1000f;
	protected const float APPEAR_ANIMATION_TIME = 0.3f;
	protected const float APPEAR_ANIMATION_DELAY = 0.1f;
	protected const float TWEEN_MOVE_TIME = 0.3f;
	protected const float TWEEN_DELAY_TIME = 0.1f;
	/// <summary>
	/// This is the local x that MoveCardPanelLeftPosition sends the selected panel to.
	/// </summary>
	private const float CARD_PANEL_LEFT_X = -328f;

	[SerializeField]
	private MyPageCardPanelAnimation _cardMove;
	[SerializeField]
	private MyPageCardPanel[] _cardPanelList;
	private MyPageMenu _parent;
	private bool _isAttachAtlasEnd;
	/// <summary>
	/// This stops the panel list from being passed to the animation again on later Initialize
	/// calls, while positions are still saved again each time.
	/// </summary>
	private bool cardAnimationInitialized = false;

	public MyPageCardPanel[] CardPanelList
	{
		get
		{
			return _cardPanelList;
		}
	}

	protected bool IsCardMoving
	{
		get
		{
			// This is false when no animation component is assigned, so subclasses can query it
			// without a null check.
			return null != _cardMove && _cardMove.IsCardMoving;
		}
	}

	public TopBar TopBar
	{
		get
		{
			return _parent.TopBar;
		}
	}

	protected MyPageCardPanelAnimation CardAnimation
	{
		get
		{
			return _cardMove;
		}
	}

	protected MyPageMenu Parent
	{
		get
		{
			return _parent;
		}
	}

	/// <summary>
	/// Show resets this to false every time the menu is shown.
	/// </summary>
	public bool IsEnableFooterCurrentMenu { get; set; }

	/// <summary>
	/// マイページメニューの初期化処理
	/// </summary>
	public virtual void Initialize(MyPageMenu parent)
	{
		_parent = parent;

		// Positions are saved again on every Initialize, before the one-time panel registration
		// below.
		SaveCardPanelDefaultPosition();

		if (!cardAnimationInitialized) {
			cardAnimationInitialized = true;
			if (_cardMove != null) {
				GameObject[] cardPanels = new GameObject[_cardPanelList.Length];
				for (int i = 0; i < _cardPanelList.Length; i++) {
					cardPanels[i] = _cardPanelList[i].gameObject;
				}
				_cardMove.SetCardPanelList(cardPanels);
			}
		}
	}

	public virtual void Show(bool skipCardAnimation = false)
	{
		gameObject.SetActive(true);
		IsEnableFooterCurrentMenu = false;
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnClose()
	{
	}

	public void AttachAtlas()
	{
		// The atlas is attached at most once per instance, because the flag is set before the
		// call.
		if(_isAttachAtlasEnd == true)
		{
			return;
		}
		_isAttachAtlasEnd = true;
		UIManager.GetInstance().AttachAtlas(gameObject, true);
	}

	protected void StartCardPanelAppearAnimation()
	{
		if (_cardMove != null)
		{
			_cardMove.StartCardPanelAnimation(false);
		}
	}

	/// <summary>
	/// カードパネルのデフォルトの位置を記憶する
	/// </summary>
	protected void SaveCardPanelDefaultPosition()
	{
		// An empty panel array saves nothing and leaves the animation's default positions
		// unchanged.
		int count = _cardPanelList.Length;
		if (count > 0)
		{
			Vector3[] pos = new Vector3[count];
			for (int i = 0; i < count; ++i)
			{
				pos[i] = _cardPanelList[i].SavePosition();
			}

			// Positions are handed to the animation only when one is assigned.
			if (CardAnimation != null)
			{
				CardAnimation.UpdateCardPanelDefaultPosition(pos);
			}
		}
	}

	/// <summary>
	/// カードパネルの位置を記憶してある位置に移動する
	/// </summary>
	protected void RestoreCardPanelPosition()
	{
		if( _cardPanelList != null )
		{
			for( int i = 0; i < _cardPanelList.Length; i ++ ){
				if( _cardPanelList[i] != null ){
					_cardPanelList[i].RestoreSavedPosition();
					_cardPanelList[i].gameObject.SetActive( true );
					// The effect is set off and then on, not just set to true, so each restore
					// passes through the off state.
					_cardPanelList[i].EffectActive = false;
					_cardPanelList[i].EffectActive = true;

					// カードパネルのボタンをグレー表示するか判定
					_cardPanelList[i].CheckMaintenanceType();

					// This removes any UITweenAlpha left by FadeOutCardPanel, so the restored
					// panel is no longer driven by an old fade.
					var tweenAlpha = _cardPanelList[i].GetComponent<UITweenAlpha>();
					if( tweenAlpha != null ){
						Destroy( tweenAlpha );
					}
				}
			}
		}
	}

	/// <summary>
	/// マイページ情報受け取り後の処理
	/// </summary>
	public virtual void OnMyPageInfoReceive()
	{
		if (_cardPanelList != null)
		{
			for (int i = 0; i < _cardPanelList.Length; i++)
			{
				if (_cardPanelList[i] != null)
				{
					// カードパネルのボタンをグレー表示するか判定
					_cardPanelList[i].CheckMaintenanceType();
				}
			}
		}
	}

	/// <summary>
	/// 時間で変化させるアニメーションを削除する
	/// objにiTweenを付けて動かしている場合、再度取得すると「無い」と判定されてしまうので、取得してObjectに依存しているスクリプトを削除する
	/// 上記の動作を防ぐために用意
	/// </summary>
	/// <param name="obj">削除するオブジェクト</param>
	protected void RemoveITween(GameObject obj)
	{
		iTween anim = obj.GetComponent<iTween>();
		if( anim != null ){
			Destroy( anim );
		}
	}

	/// <summary>
	/// X方向に移動
	/// </summary>
	/// <param name="obj">移動対象のオブジェクト</param>
	/// <param name="x">移動後の座標</param>
	protected void TweenMoveTo(GameObject obj, float x)
	{
		// Removing the existing iTween first discards any move still running, so the new tween is
		// the only one on the object.
		RemoveITween(obj);
		iTween.MoveTo(obj, iTween.Hash(
			"x", x,
			"time", TWEEN_MOVE_TIME,
			"delay", TWEEN_DELAY_TIME,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));
	}

	/// <summary>
	/// XY方向に移動
	/// </summary>
	/// <param name="obj">移動対象のオブジェクト</param>
	/// <param name="x">移動後の座標</param>
	protected void TweenMoveTo(GameObject obj, float x, float y)
	{
		RemoveITween(obj);
		iTween.MoveTo(obj, iTween.Hash(
			"x", x,
			"y", y,
			"time", TWEEN_MOVE_TIME,
			"delay", TWEEN_DELAY_TIME,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));
	}

	/// <summary>
	/// カードパネルを左に移動する
	/// </summary>
	/// <param name="moveObj">移動させるカードパネル</param>
	protected void MoveCardPanelLeftPosition(GameObject moveObj)
	{
		CardAnimation.StopMove();
		TweenMoveTo(moveObj, CARD_PANEL_LEFT_X);
	}

	/// <summary>
	/// 右から移動して表示する
	/// </summary>
	/// <param name="obj">移動させるオブジェクト</param>
	public void AppearAnimationFromRight(GameObject obj)
	{
		RemoveITween(obj);

		obj.gameObject.SetActive(true);
		// MoveFrom animates from the given x back to the current local x. For example, a local x
		// of 0 starts at 1000 and eases to 0.
		iTween.MoveFrom(obj, iTween.Hash(
			"x", obj.transform.localPosition.x + APPEAR_ANIMATION_DISTANCE_X,
			"time", APPEAR_ANIMATION_TIME,
			"delay", APPEAR_ANIMATION_DELAY,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));
	}

	/// <summary>
	/// スプライトを徐々に消す
	/// </summary>
	/// <param name="panel">徐々に消したいカードパネル</param>
	/// <param name="onFinish">フェードアウトが完了したら呼ばれる処理</param>
	protected void FadeOutCardPanel(MyPageCardPanel panel, Action onFinish)
	{
		panel.EffectActive = false;
		// AddMissingComponent reuses a UITweenAlpha already on the panel, so repeated fades do not
		// stack components.
		var tweenAlpha = NGUITools.AddMissingComponent<UITweenAlpha>(panel.gameObject);

		// onFinish is invoked without a null check, so callers must pass a delegate.
		FadeOutObject(tweenAlpha, () => {
			onFinish();
		});
	}

	/// <summary>
	/// スプライトを徐々に消して消したら非アクティブにする
	/// </summary>
	/// <param name="panel">徐々に消したいカードパネル</param>
	protected void FadeOutCardPanelAndNonActive(MyPageCardPanel panel)
	{
		FadeOutCardPanel(panel, () => {
			panel.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// スプライトを徐々に消す
	/// </summary>
	/// <param name="tweenAlpha">フェードアウトするオブジェクト</param>
	/// <param name="onFinish">フェードアウトが完了したら呼ばれる処理</param>
	protected static void FadeOutObject(UITweenAlpha tweenAlpha, Action onFinish = null)
	{
		// Any tween in progress is ended before the new fade starts.
		tweenAlpha.End();
		FadeUtility.FadeOutObject(tweenAlpha, onFinish);
	}

	/// <summary>
	/// スプライトを徐々に表示する
	/// </summary>
	/// <param name="tweenAlpha">徐々に表示するオブジェクト</param>
	/// <param name="onFinish">フェードインが完了したら呼ばれる処理</param>
	protected static void FadeInObject(UITweenAlpha tweenAlpha, Action onFinish = null)
	{
		tweenAlpha.End();
		FadeUtility.FadeInObject(tweenAlpha, onFinish);
	}

	/// <summary>
	/// スプライトをFadeIn,FadeOutで利用したアニメーションを削除し、alphaを1に戻す
	/// ※UITweenColorを継承している処理は非対応
	/// </summary>
	protected void ResetAlphaAndRemoveTween(UISprite spriteObj)
	{
		var tweenAlpha = spriteObj.GetComponent<UITweenAlpha>();
		if (tweenAlpha != null)
		{
			Destroy(tweenAlpha);
		}
		//UITweenAlphaを制御しているため、上記で削除されるまではalpha=1にはできない
		spriteObj.alpha = 1.0f;
	}

	/// <summary>
	/// メンテナンス表示処理
	/// </summary>
	public static CardPanelMaintenancePlate SetMaintenanceVisible(bool isMaintenance, UIButton button,
				CardPanelMaintenancePlate currentPlate, int buttonLabelDepth)
	{
		// The plate is created once, on the first maintenance call, as a child of the button. It
		// is then only toggled, and the returned plate must be kept by the caller and passed back
		// in.
		if (isMaintenance)
		{
			// メンテナンスボタンを出すよ
			if (currentPlate == null)
			{
				// Prefabを取得
				GameObject maintenancePlatePrefab = GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Menu/CardPanelMaintenancePlate");
				currentPlate = NGUITools.AddChild(button.gameObject, maintenancePlatePrefab).GetComponent<CardPanelMaintenancePlate>();
				// The plate is drawn one depth above the button label. For example, a label depth
				// of 5 gives a plate depth of 6.
				currentPlate.SetDepth(buttonLabelDepth + 1);
			}
			currentPlate.gameObject.SetActive(true);

			// 選択不可にする
			UIManager.SetObjectToGrey(button.gameObject, true);
			// The plate is a child of the button, so it is ungreyed after the button is greyed and
			// stays in full colour.
			UIManager.SetObjectToGrey(currentPlate.gameObject, false);
			button.isEnabled = false;
		}
		else
		{
			// メンテナンスボタン表示しないよ
			if (currentPlate != null)
			{
				currentPlate.gameObject.SetActive(false);
			}
			UIManager.SetObjectToGrey(button.gameObject, false);
			button.isEnabled = true;
		}

		return currentPlate;
	}

	/// <summary>
	/// Positions are stored by instance ID. Saving again overwrites the entry, and restoring an
	/// object that was never saved leaves it where it is.
	/// </summary>
	Dictionary<int, Vector3> _defaultPosition = new Dictionary<int, Vector3>();

	protected void SaveDefaultPosition(GameObject obj)
	{
		_defaultPosition[obj.GetInstanceID()] = obj.transform.localPosition;
	}

	protected void RestoreDefaultPosition(GameObject obj)
	{
		if (_defaultPosition.ContainsKey(obj.GetInstanceID()))
		{
			obj.transform.localPosition = _defaultPosition[obj.GetInstanceID()];
		}
	}

	/// <summary>
	/// アニメーションで開く表記（自分のいるページ以外のカードが消えるなど）
	/// </summary>
	protected void ShowMenu(MyPageCardPanel selectedPanel, GameObject menuRoot, bool isAnimate)
	{
		// カード押されたアニメーション
		int selectedCardIndex = selectedPanel.Index;

		// The selected panel is moved back to its saved spot before the leftward tween, so the
		// tween always starts from the same place.
		selectedPanel.RestoreSavedPosition();

		// 左に移動
		MoveCardPanelLeftPosition(selectedPanel.gameObject);

		if (isAnimate)
		{
			CardAnimation.OnClicked(selectedCardIndex, true);
		}

		// ページ遷移
		for (int i = 0; i < CardPanelList.Length; i++)
		{
			// The loop compares array positions with the panel's Index, so Index must match the
			// panel's place in CardPanelList.
			if (selectedCardIndex == i) continue;

			MyPageCardPanel panel = CardPanelList[i];

			// 既に消えているものは何もしない
			if (panel.gameObject.activeSelf == false) continue;

			if (isAnimate)
			{
				FadeOutCardPanelAndNonActive(panel);

			}
			else
			{
				// 遷移前のカードを非表示に
				panel.gameObject.SetActive(false);
			}
		}

		// メニュー表示
		menuRoot.SetActive(true);
		// MoveFrom offsets from the current position, so the saved position is restored first.
		// Otherwise the slide would start from wherever an earlier animation left the root.
		RestoreDefaultPosition(menuRoot);
		AppearAnimationFromRight(menuRoot);
	}
}
