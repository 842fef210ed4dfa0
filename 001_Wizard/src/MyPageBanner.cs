/*
 * Builds a looping banner carousel on top of the base class's image loading and click routing.
 * CreateBannerImage waits for the images to load and for the object to become active. It then
 * creates one item per banner under the wrap content, which hands each item to _OnInitializeItem,
 * moves the last item to the left of the first and builds the pager markers. Each frame, Update
 * turns a drag, the per-banner timer or a held left/right button into SlideStartSetting.
 * SlideStartSetting moves _bannerNo with wrap-around, recenters on that item and refreshes the
 * pager. Slides are gated by _isAnimation, which centering-finished or a button press clears, and
 * by _isCanSlide, which slideMoveUpdate restores once the animation is over.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// マイページバナーUI制御クラス
/// </summary>
public class MyPageBanner : MyPageBannerBase
{
	[SerializeField] protected UICenterOnChild	_uiCenterOnChild	= null;
	[SerializeField] protected GameObject		_pagerPrefab		= null;
	[SerializeField] protected UIWrapContent	_uiWrapContent		= null;
	[SerializeField] protected GameObject		_pagerBaseObject	= null;
	[SerializeField] protected GameObject		_buttonBase			= null;
	[SerializeField] protected GameObject		_buttonLeftObject	= null;
	[SerializeField] protected GameObject		_buttonRightObject	= null;

						protected bool				_isAnimation			= false;		// バナーアニメーション中か
						protected bool				_isCanSlide				= false;		// スワイプは可能か

	protected enum MoveSide
	{
		Left,
		Right,
	}

	[SerializeField]
	private GameObject _bgObject;

	// スワイプ
	private const int SLIDE_LIMIT_VALUE = 30;
	
	protected bool				_isClickStart;
	/// <summary>
	/// Screen position where the current press began, or where the last slide started; drags are
	/// measured from it.
	/// </summary>
	protected Vector3			_touchPoint;
	
	// バナーデータ
	protected int				_bannerNo;

	// スクロールインジケータ
	protected List<UISprite>	_pagerSpriteList;
	private const string PAGER_OFF_SPRITE_NAME	= "carousel_marker_off";
	private const string PAGER_ON_SPRITE_NAME	= "carousel_marker_on";

	// スライド
	protected			float			_updateTimer;
	/// <summary>
	/// Item currently centered; with two banners, the other item is placed beside it before each
	/// slide.
	/// </summary>
	protected			GameObject		_centerObject;
	
	// CSV
	private const string CSV_NAME = "banner";

	// 左右ボタン
	protected bool					_isLeftButtonPressed;
	protected bool					_isRightButtonPressed;

	#region - UnityEvent -
	// Use this for initialization
	void Start()
	{
		// 左右ボタンにイベントバインド
		UIEventListener.Get(_buttonLeftObject).onPress = LeftButtonOnPress;
		UIEventListener.Get(_buttonRightObject).onPress = RightButtonOnPress;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (IsCreateEnd)
		{
			// Runs first so that _isCanSlide is restored for this frame before the timer and
			// button checks read it.
			slideMoveUpdate();

			// バナーごとの切り替え間隔が経過したらスライド処理を行う
			if (_bannerList.Count > 1 && _isCanSlide)
			{
				// The timer only advances while no slide is running. Example: with the default
				// change time of 5, an untouched carousel advances one banner every 5 seconds plus
				// the centering time.
				_updateTimer += Time.deltaTime;
				float changeTime = _bannerList[_bannerNo]._changeTime;
				if (_updateTimer >= changeTime)
				{
					SlideStartSetting(MoveSide.Right);
				}
			}

			if (_isCanSlide)
			{
				// The flag stays set while the button is held, so a held button slides again each
				// time the previous centering finishes.
				if (_isLeftButtonPressed)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SLIDE_BTN );
					SlideStartSetting(MoveSide.Left);
				}
				else if (_isRightButtonPressed)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SLIDE_BTN );
					SlideStartSetting(MoveSide.Right);
				}
			}
		}
	}
	#endregion

	#region - Protected Method -
	/// <summary> バナー画像を読み込んで生成する </summary>
	protected override IEnumerator CreateBannerImage()
	{
		// Copies the list so later changes to the my-page data do not alter the carousel's
		// indices.
		_bannerList = new List<BannerInfo>(Data.MyPage.data._bannerList);
		
		//バナーが存在しない場合は何もしない
		if (!IsEnableBanner)
		{
			gameObject.SetActive(false);
			yield break;
		}

		yield return LoadBannerImage();
		
		// Item setup below needs the object active in the hierarchy, so creation pauses here while
		// the board is hidden.
		while (!gameObject.activeInHierarchy)
		{
			yield return null;
		}

		for (int i = 0; i < _bannerList.Count; i++)
		{
			GameObject newBanner = Instantiate(_bannerImagePrefab) as GameObject;
			newBanner.transform.SetParent(_uiWrapContent.transform);
			newBanner.transform.localScale = Vector3.one;
			newBanner.transform.localPosition = Vector3.zero;
		}

		_uiWrapContent.onInitializeItem = _OnInitializeItem;
		_uiWrapContent.SortBasedOnScrollMovement();

		//スライド終了時点のコールバック呼び出し
		_uiCenterOnChild.onFinished = _OnFinishedCenterChild;

		// 終わりと先頭のポジションを入れ替え
		if (_bannerList.Count > 1)
		{
			// Finds items by their index names, which _OnInitializeItem assigns during
			// SortBasedOnScrollMovement. Moving the last item one itemSize left of item 0 makes a
			// left slide from the first banner show the last one.
			GameObject orgTopBanner = _uiWrapContent.transform.Find("0").gameObject;
			GameObject orgEndBanner = _uiWrapContent.transform.Find((_bannerList.Count - 1).ToString()).gameObject;
			orgEndBanner.transform.localPosition = new Vector3(orgTopBanner.transform.localPosition.x - _uiWrapContent.itemSize,
																orgTopBanner.transform.localPosition.y,
																orgTopBanner.transform.localPosition.z);

			//ページャーを生成
			_pagerSpriteList = new List<UISprite>();
			for (int i = 0; i < _bannerList.Count; i++)
			{
				GameObject newPager = Instantiate(_pagerPrefab) as GameObject;
				newPager.transform.SetParent(_pagerBaseObject.transform);
				newPager.transform.localScale = Vector3.one;
				newPager.transform.localPosition = Vector3.zero;
				newPager.name = i.ToString();
				_pagerSpriteList.Add(newPager.GetComponent<UISprite>());
			}
			_PagerUpDate();

			//ページャーの座標変換
			UIGrid pagerGrid = _pagerBaseObject.GetComponent<UIGrid>();
			pagerGrid.enabled = true;
			// Centers the marker row on its original x. Example: 3 banners and cellWidth 20 shift
			// the row left by 20.
			float pagerPosX = pagerGrid.transform.localPosition.x - (pagerGrid.cellWidth * (_bannerList.Count - 1) / 2.0f);
			pagerGrid.transform.localPosition = new Vector3(pagerPosX,
															pagerGrid.transform.localPosition.y,
															pagerGrid.transform.localPosition.z);
		}
		else
		{
			// With a single banner there is nothing to slide to, so the arrows are hidden and no
			// pager is built.
			_buttonBase.SetActive(false);
		}
		
		//スライドの中心オブジェクトを取得
		_centerObject = _uiWrapContent.transform.Find(_bannerNo.ToString()).gameObject;
	}

	protected void BannerOnPress(GameObject inObject, bool inState)
	{
		// タッチ操作時
		if (inState && Input.GetMouseButtonDown(0))
		{
			_touchPoint = Input.mousePosition;
			_isClickStart = true;
			_isCanSlide = true;
			StartCoroutine(BannerPressAnimation(inObject));
		}
	}

	// スワイプ処理
	private void slideMoveUpdate()
	{
		if (!_isAnimation)
		{
			_isCanSlide = true;
		}

		

		//カーソルでの操作時のみ更新
		if (_isClickStart && Input.GetMouseButton(0) && _isCanSlide)
		{
			// Dragging more than SLIDE_LIMIT_VALUE pixels left shows the next banner, and dragging
			// right shows the previous one. Example: press at x=500 and move to x=469 goes right.
			// SlideStartSetting clears _isClickStart, so one drag gives at most one slide.
			if (Input.mousePosition.x < (_touchPoint.x - SLIDE_LIMIT_VALUE))
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SLIDE_BTN );
				SlideStartSetting(MoveSide.Right);
			}
			else if (Input.mousePosition.x > (_touchPoint.x + SLIDE_LIMIT_VALUE))
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SLIDE_BTN );
				SlideStartSetting(MoveSide.Left);
			}
		}
	}

	protected void LeftButtonOnPress(GameObject inObject, bool isPressed)
	{
		_isLeftButtonPressed = isPressed;
		// Clearing _isAnimation lets a button press start a slide on the next frame even while a
		// centering animation is still running.
		_OnFinishedCenterChild();
	}
	protected void RightButtonOnPress(GameObject inObject, bool isPressed)
	{
		_isRightButtonPressed = isPressed;
		_OnFinishedCenterChild();
	}

	// スライドはじめ
	protected void SlideStartSetting(MoveSide inMoveSide)
	{
		_isAnimation = true;
		_isCanSlide = false;
		_isClickStart = false;
		_touchPoint = Input.mousePosition;
		_updateTimer = 0.0f;
		
		if (inMoveSide == MoveSide.Left)
		{
			// Wraps in both directions. Example: with 3 banners, left from 0 gives 2 and right
			// from 2 gives 0.
			_bannerNo = ((_bannerNo - 1) >= 0) ? (_bannerNo - 1) : _bannerList.Count - 1;
		}
		else
		{
			_bannerNo = (_bannerNo + 1) % _bannerList.Count;
		}

		//ドラッグ操作時の裏側を表示
		if (_bannerList.Count == 2)
		{
			// With two items the target cannot already be on both sides of the center, so it is
			// moved to the side the slide comes from before centering.
			GameObject checkObject = _uiWrapContent.transform.Find(_bannerNo.ToString()).gameObject;
			Vector3 setPosition = _centerObject.transform.localPosition;

			if (inMoveSide == MoveSide.Left)
			{
				//左にずらす
				setPosition.x = setPosition.x - _uiWrapContent.itemSize;
				checkObject.transform.localPosition = setPosition;
			}
			else
			{
				//右にずらす
				setPosition.x = setPosition.x + _uiWrapContent.itemSize;
				checkObject.transform.localPosition = setPosition;
			}
		}

		//次の中心オブジェクトを取得
		_centerObject = _uiWrapContent.transform.Find(_bannerNo.ToString()).gameObject;
		_uiCenterOnChild.CenterOn(_centerObject.transform);
		_PagerUpDate();
	}
	
	/// <summary>バナーの初期化処理</summary>
	protected void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// The wrap index is used as the banner index and as the item's name, which
		// CreateBannerImage and SlideStartSetting look up with Find.
		int index = wrapIndex;
		//バナー処理のぶら下げを行う
		UIEventListener.Get(go).onPress = BannerOnPress;
		go.name = index.ToString();
		InitializeEventHandler(go, _bannerList[index]);
		
		// ボタン押下時の判定
		UIEventListener.Get(go).onClick += (gameobject) => {
			_isClickStart = false;
		};
	}

	protected void _OpenMission(NetworkTask.ResultCode error)
	{
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mission);
		// The view is switched before the missions are updated with the result code.
		Mission.UpdateMissions(error);
	}

	/// <summary>スライド終わり時のコールバック</summary>
	protected void _OnFinishedCenterChild()
	{
		_isAnimation = false;
	}

	protected void _PagerUpDate()
	{
		//中心オブジェクトによってページャーの表示を切り替える
		if (_bannerList.Count > 1)
		{
			// Turns on only the marker whose index equals _bannerNo. With one banner no markers
			// exist, hence the count check.
			for (int i = 0; i < _bannerList.Count; i++)
			{
				if (i == _bannerNo)
				{
					_pagerSpriteList[i].spriteName = PAGER_ON_SPRITE_NAME;
				}
				else
				{
					_pagerSpriteList[i].spriteName = PAGER_OFF_SPRITE_NAME;
				}
			}
		}
	}

	private IEnumerator BannerPressAnimation(GameObject inTweenObject)
	{
		TweenScale scale = inTweenObject.GetComponent<TweenScale>();
		if (!scale)
		{
			yield break;
		}

		scale.PlayForward();

		// Keeps the item enlarged for as long as the mouse button is held, then plays the scale
		// back.
		while (Input.GetMouseButton(0))
		{
			yield return null;
		}

		scale.PlayReverse();
	}

	/// <summary>
	/// Prevents a drag left open before the board was hidden from starting a slide when it is shown
	/// again.
	/// </summary>
	protected void OnDisable()
	{
		//無効になったらタッチ状態を解除しておく
		_isClickStart = false;
	}
	#endregion

	public void SetChild(GameObject obj)
	{
		// Reparents the given object under the background object.
		obj.transform.parent = _bgObject.transform;
	}
}
