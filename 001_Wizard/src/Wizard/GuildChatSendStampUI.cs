/*
 * Provides the guild chat stamp picker. Init stores the stamp IDs and callbacks and wires the
 * toggle button to open or close the panel. It also builds a wrap scroll view from eight pooled
 * UITextures cloned from a template. The wrap content maps visible items to stamp indices, and
 * each item loads its stamp texture when it is initialised; tapping an item reports its stamp ID.
 * The open and close callbacks let the caller coordinate this panel with others.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;
using UnityEngine.UI;

namespace Wizard
{
	public class GuildChatSendStampUI : MonoBehaviour
	{
		/// <summary>
		/// Size of the item pool; the wrap content recycles these items to cover any number of
		/// stamps.
		/// </summary>
		private const int SCROLL_OBJECT_NUM = 8;

		[SerializeField] private UIButton _buttonShowStampList;
		[SerializeField] private GuildChatOpenCloseAnimation _uiOpenCloseAnimation;
		[SerializeField] private UITexture _stampObjOrigin;
		[SerializeField] protected UIScrollView	_scrollView;	// 固定サイズメッセージ全体をスクロールさせるスクロールビュー
		[SerializeField] private UIWrapMuchContent _wrapContent;
		[SerializeField] private WrapContentsScrollBarSizeByDirection _wrapContentsScrollBarSize;

		private System.Action<GuildChatOpenCloseAnimation> _onCloseStampListUI;

		private System.Action<int> _OnClickStamp;					// スタンプボタン押下コールバック（スタンプID）
		
		private List<int> _stampList;

		/// <summary>
		/// SetupScrollView fills this list with exactly SCROLL_OBJECT_NUM entries, and Update
		/// indexes it without bounds checks.
		/// </summary>
		private List<UITexture> _listStampUITexture = new List<UITexture>(SCROLL_OBJECT_NUM);

		// 開いているかどうか
		public bool IsOpen
		{
			get { return _uiOpenCloseAnimation.IsOpen; }
		}
		


		public void Init(System.Action<int> onClickStamp, System.Action<GuildChatOpenCloseAnimation> onOpenStampListUI, System.Action<GuildChatOpenCloseAnimation> onCloseStampListUI, List<int> stampList)
		{
			_stampList = stampList;
			
			_onCloseStampListUI = onCloseStampListUI;

			_OnClickStamp = onClickStamp;
			
			_uiOpenCloseAnimation.Init(false);
			
			_buttonShowStampList.onClick.Clear();
			_buttonShowStampList.onClick.Add(new EventDelegate(() =>
			{
				// The state is toggled first, so the IsOpen check below sees the new state.
				_uiOpenCloseAnimation.ToggleStateAndStartAnimation();

				if (_uiOpenCloseAnimation.IsOpen)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
					// Reset on opening, because OnInitializeItem ignores items while the panel is
					// closed.
					ResetStampListScroll();
					onOpenStampListUI.Call(_uiOpenCloseAnimation);
				}
				else
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
					_onCloseStampListUI.Call(_uiOpenCloseAnimation);
				}
			}));
			
			CreateStampList();
		}

		public void CloseStampList(System.Action onAnimationEndCallBack = null)
		{
			// Does nothing when already closed, so the close callback fires once per close.
			if (!IsOpen)
			{
				return;
			}
			
			// The close callback below fires as soon as the animation starts, not when it ends.
			_uiOpenCloseAnimation.StartCloseAnimation(onAnimationEndCallBack);
			
			// アニメーションを加えるときは、UI側が閉じたことを知らせるアニメーション終了後にする
			_onCloseStampListUI.Call(_uiOpenCloseAnimation);
		}

		private void Update()
		{
			// While the open animation plays, every pooled texture is marked changed each frame so
			// it redraws.
			if (_uiOpenCloseAnimation.State == GuildChatOpenCloseAnimation.eState.OPENING)
			{
				for (int index = 0; index < SCROLL_OBJECT_NUM; ++index)
				{
					_listStampUITexture[index].MarkAsChanged();
				}
			}
		}


		// 自分のスタンプリストを作成
		void CreateStampList()
		{
			SetupScrollView();
		}

		// スクロールビューの初期化
		private void SetupScrollView()
		{
			_listStampUITexture.Clear();
			
			for (int index = 0; index < SCROLL_OBJECT_NUM; ++index)
			{
				var obj		= NGUITools.AddChild(_wrapContent.gameObject, _stampObjOrigin.gameObject);
				var uiTexture	= obj.GetComponent<UITexture>();

				_listStampUITexture.Add(uiTexture);
			}
			// The template is hidden only after all eight clones are made from it.
			_stampObjOrigin.gameObject.SetActive(false);

			_wrapContent.onInitializeItem = OnInitializeItem;
			_wrapContent.minIndex = 0;
			// The index range is 0 to Count - 1: 20 stamps give a maxIndex of 19, and an empty
			// list gives -1.
			_wrapContent.maxIndex = _stampList.Count - 1;

			ResetStampListScroll();
		}
		
		// スクロールＬＶのＵＩが初期化された時に呼ばれるコールバック
		private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			// Items reached while closed keep their old content until ResetStampListScroll runs on
			// the next opening.
			if(!_uiOpenCloseAnimation.IsOpen) return;
			
			go.SetActive(true);
			var textureID = _stampList[realIndex];
			// The stamp ID is converted to text to build its asset path, and the texture loads
			// when the item is shown.
			var texture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(textureID.ToString(), ResourcesManager.AssetLoadPathType.Stamp, true), true, false) as Texture;
			go.GetComponent<UITexture>().mainTexture = texture;
			// Assigning onClick replaces the earlier handler, so a recycled item reports only its
			// current stamp.
			UIEventListener.Get(go).onClick = clickedObject =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				_OnClickStamp(textureID);
			};
		}
		
		/// <summary>
		/// Sorts the items, resets the scroll position, rewraps the items, and then resizes the
		/// scroll bar to match.
		/// </summary>
		private void ResetStampListScroll()
		{
			_wrapContent.SortBasedOnScrollMovement();
			_scrollView.ResetPosition();
			_wrapContent.WrapContent();
			_wrapContentsScrollBarSize.ContentUpdate();
		}
	}
}
