/*
 * Shows a list of banner textures as a carousel that reuses two UITexture objects: on each page
 * change the one not showing is moved beside the current one, given the next texture and centered
 * by UICenterOnChild, which animates the slide. Pages turn by drag, arrow buttons or a five-second
 * auto-advance in Update, and all of these go through ChangePage, which wraps the index at both
 * ends and updates the indicator toggles and dialog title. Init must run first; _isCreateEnd gates
 * Update until then, and _isAnimation blocks drags and auto-advance until centering finishes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// バナー表示クラス
	/// </summary>
	public class BannerDialog : MonoBehaviour
	{
		/// <summary>
		/// NGUIのUICenterOnChildをアニメーションさせる時に使用する
		/// 切り替えの時に必要なアニメーション
		/// </summary>
		[SerializeField]
		private UICenterOnChild _uiCenterOnChild;

		/// <summary>
		/// _uiCenterOnChildでアニメーションするバナーの管理に使用する
		/// _uiCenterOnChildでこの二つをアニメーションさせたい
		/// アニメーションのために二つ必要
		/// </summary>
		[SerializeField]
		private UITexture _bannerObj_1;
		[SerializeField]
		private UITexture _bannerObj_2;

		/// <summary>
		/// バナーのタップ、スワイプの受付に使用する
		/// </summary>
		[SerializeField]
		private BoxCollider _flickCollider;
		[SerializeField]
		private BoxCollider _leftButton;
		[SerializeField]
		private BoxCollider _rightButton;

		/// <summary>
		/// 現在バナーの何階を表示しているかわかるように丸を表示
		/// </summary>
		[SerializeField]
		private UIToggle indicatorBase;
		/// <summary>
		/// Holds indicatorBase plus one clone per extra banner, so with two or more banners its
		/// count equals the banner count.
		/// </summary>
		private List<UIToggle> _indicatorList = new List<UIToggle>();

		/// <summary>
		/// バナーサイズ
		/// </summary>
		[SerializeField]
		private int _widthContentSize = 830;

		/// <summary>
		/// 現在表示してるバナーオブジェクト
		/// _bannerObj_1か_bannerObj_2が入る
		/// </summary>
		private UITexture _currentBannerObj;

		/// <summary>
		/// 現在表示しているバナーのインデックス
		/// </summary>
		private int _currentTextureIndex;

		/// <summary>
		/// バナーのテクスチャリスト
		/// </summary>
		private List<Texture> _listBannerTexture;

		/// <summary>
		/// ドラック中に再度ドラックを動かないようにロック
		/// </summary>
		private bool _isAnimation = false;

		/// <summary>
		/// 各バナーのタイトルのリスト
		/// </summary>
		private List<string> _bannerTitleList;

		private DialogBase _dialog;

		/// <summary>
		/// Minimum x of a single drag delta that turns a page; smaller drags are ignored.
		/// </summary>
		private const float DRAG_DEGREE = 70f;

		private const float AUTO_SCROLL_TIME = 5f;
		private float _autoScrollTimer = 0f;
		/// <summary>
		/// Set at the end of Init; until then Update does nothing, so it never reads the texture
		/// list before it is assigned.
		/// </summary>
		private bool _isCreateEnd;

		private void Start()
		{
			UIEventListener.Get(_flickCollider.gameObject).onDrag += OnDragPanel;
			UIEventListener.Get(_rightButton.gameObject).onClick += delegate (GameObject g) { NextPage(); };
			UIEventListener.Get(_leftButton.gameObject).onClick += delegate (GameObject g) { PrevPage(); };
		}

		private void Update()
		{
			// エリアが2つ以上
			if (_isCreateEnd && _listBannerTexture.Count > 1 && _isAnimation == false)
			{
				// The timer only grows while no animation runs and is zeroed in ChangePage, so any
				// manual page turn restarts the five-second wait.
				_autoScrollTimer += Time.deltaTime;
				if (_autoScrollTimer >= AUTO_SCROLL_TIME)
				{
					NextPage();
				}
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="bannerTextureList">バナーのテクスチャリスト</param>
		/// <param name="bannerTitleList">バナーのタイトルリスト</param>
		/// <param name="dialog">タイトルを表示するダイアログ</param>
		public void Init(List<Texture> bannerTextureList, List<string> bannerTitleList, DialogBase dialog)
		{
			_listBannerTexture = bannerTextureList;
			_currentTextureIndex = 0;
			_currentBannerObj = _bannerObj_1;
			_bannerTitleList = bannerTitleList;
			_dialog = dialog;

			//初期状態を表示させる
			_uiCenterOnChild.onFinished = _OnFinishedCenterChild;
			// Banner 1 starts centered and banner 2 one content width (830 by default) to its
			// right.
			_bannerObj_1.transform.localPosition = Vector3.zero;
			_bannerObj_2.transform.localPosition = new Vector3(_widthContentSize, 0, 0);

			//もし丸要素が2つ要素なかったらGameObjectをactivateを解除
			GameObject indicatorRootObj = indicatorBase.transform.parent.gameObject;

			// With one banner there is nothing to page to, so indicators, arrows and the second
			// texture are hidden; ChangePage and Update also refuse to page.
			if (_listBannerTexture.Count <= 1)
			{
				indicatorRootObj.SetActive(false);

				//矢印ボタンを非表示
				_rightButton.gameObject.SetActive(false);
				_leftButton.gameObject.SetActive(false);

				//表示が一つしかない場合は_bannerObj_2を非表示に
				_bannerObj_2.gameObject.SetActive(false);
			}
			else
			{
				indicatorRootObj.SetActive(true);

				//矢印ボタン表示
				_rightButton.gameObject.SetActive(true);
				_leftButton.gameObject.SetActive(true);

				//indicatorを設置
				_indicatorList.Add(indicatorBase);
				// For 4 banners this adds 3 clones to the base toggle, giving 4 indicators.
				for (int realIndex = 1; realIndex < _listBannerTexture.Count; realIndex++)
				{
					_indicatorList.Add(NGUITools.AddChild(indicatorRootObj, indicatorBase.gameObject).GetComponent<UIToggle>());
				}

				indicatorRootObj.GetComponent<UIGrid>().Reposition();
				UpdateIndicator(_currentTextureIndex);
			}

			// Element 0 is read here, so the list needs at least one texture; titles are read by
			// the same index.
			_bannerObj_1.mainTexture = _listBannerTexture[_currentTextureIndex];
			UpdateDialogTitle(_currentTextureIndex);

			_isCreateEnd = true;
		}

		/// <summary>
		/// アニメーション完了
		/// </summary>
		private void _OnFinishedCenterChild()
		{
			_isAnimation = false;
		}

		private void OnDragPanel(GameObject obj, Vector2 dir)
		{
			if (_isAnimation)
			{
				return;
			}

			//ドラックの押された方向を判定
			if (dir.x >= DRAG_DEGREE)
			{
				// A rightward drag shows the previous banner, a leftward one the next.
				PrevPage();
			}
			else if (dir.x <= -DRAG_DEGREE)
			{
				NextPage();
			}
		}

		/// <summary>
		/// 次のバナーに変更する
		/// </summary>
		private void NextPage()
		{
			ChangePage(_currentTextureIndex + 1);
		}

		/// <summary>
		/// 以前のバナーに変更する
		/// </summary>
		private void PrevPage()
		{
			ChangePage(_currentTextureIndex - 1);
		}

		private void ChangePage(int index)
		{
			if (_currentTextureIndex == index)
			{
				return;
			}

			//操作できない時は除く
			if (_listBannerTexture.Count <= 1)
			{
				return;
			}

			//サウンド再生
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

			//自動スクロールタイマーをリセット
			_autoScrollTimer = 0;

			//リストの範囲と比較して、リストの最後の数以上だったら最初に戻す
			int next_index = index;

			// Wraps the index: with 3 banners, NextPage from 2 asks for 3 and lands on 0, and
			// PrevPage from 0 asks for -1 and lands on 2.
			if (_listBannerTexture.Count <= index)
			{
				next_index = 0;
			}
			else if (index < 0)
			{
				next_index = _listBannerTexture.Count - 1;
			}

			//現在表示してないほうのオブジェクトを表示する
			UITexture willChangeBannerObj = _currentBannerObj == _bannerObj_1 ? _bannerObj_2 : _bannerObj_1;

			//表示位置を現在画像の横の隣に移動する
			Vector3 willChangeBannerPosition = _currentBannerObj.transform.localPosition;
			// The side is chosen from the unwrapped index, so wrapping from 2 to 0 still places
			// the incoming banner to the right and the slide matches the gesture.
			if (_currentTextureIndex > index)
			{
				willChangeBannerPosition.x -= _widthContentSize;
			}
			else
			{
				willChangeBannerPosition.x += _widthContentSize;
			}
			willChangeBannerObj.transform.localPosition = willChangeBannerPosition;
			willChangeBannerObj.mainTexture = _listBannerTexture[next_index];

			//UICenterOnチャイルドを使用して、UIPanel以下の要素をアニメーションさせる
			//今回は2つのバナーの位置を入れ替えてアニメーションで表現している
			_uiCenterOnChild.CenterOn(willChangeBannerObj.transform);

			//アニメーション中にもう一度ドラックで入力できないように
			_isAnimation = true;

			//それぞれのindexを保存しておく
			_currentTextureIndex = next_index;
			// The two UITextures swap roles; their positions keep moving outward in the paging
			// direction and UICenterOnChild follows whichever is current.
			_currentBannerObj = willChangeBannerObj;

			//ダイアログのタイトルを書き換える
			UpdateDialogTitle(next_index);
			UpdateIndicator(_currentTextureIndex);
		}

		private void UpdateDialogTitle(int index)
		{
			// Skipped when no dialog or title list was given.
			if (_dialog != null && _bannerTitleList != null)
			{
				_dialog.SetTitleLabel(_bannerTitleList[index]);
			}
		}

		private void UpdateIndicator(int index)
		{
			// With no indicators, as with a single banner, nothing is toggled.
			if (_indicatorList.Count > 1)
			{
				_indicatorList[index].value = true;
			}
		}
	}
}
