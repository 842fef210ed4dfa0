/*
 * Drives an NGUI UIWrapContent list that shows any number of rows with a fixed pool of
 * SCROLL_OBJECT_NUM plates cloned from a template. CreateScrollView stores the row count and a
 * per-row fill callback, hides the old plates, builds the pool on first use and resets the scroll.
 * As plates wrap into view, OnInitializeItem maps each plate's position to a row index and calls
 * the callback to fill it. Later CreateScrollView calls reuse the same pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard {
	public class GuildScrollViewUI : MonoBehaviour {
		[SerializeField]
		private int SCROLL_OBJECT_NUM = 6;

		[SerializeField]
		private UIScrollView _scrollView;

		[SerializeField]
		private UIWrapContent _wrapContent;

		[SerializeField]
		private UIScrollBarWrapContent _scrollBarWrapContent;

		[SerializeField]
		private WrapContentsScrollBarSize _wrapContentScrollBarSize;

		[SerializeField]
		private GameObject _plateOriginal;

		/// <summary>
		/// Set once the pool is built, so later calls reuse the same plates instead of adding more
		/// children.
		/// </summary>
		private bool _isGeneratedPlate;

		private List<GameObject> _plateList = new List<GameObject>();
		private int _contentsNum;

		private Action<int, GameObject> _initializePlate;

		public int ScrollObjectNum {
			get { return this.SCROLL_OBJECT_NUM; }
		}

		public void CreateScrollView( int contentsNum, Action<int, GameObject> InitializePlate ) {
			this._contentsNum = contentsNum;
			this._initializePlate = InitializePlate;
			this.InitPlateList();
			this.SetScrollView();
		}

		public void SetVisiable( bool isVisiable ) {
			this._scrollView.gameObject.SetActive( isVisiable );
			this._scrollBarWrapContent.gameObject.SetActive( isVisiable );
			// The template is toggled here as well; InitPlateList hides it again whenever a list
			// is built.
			this._plateOriginal.gameObject.SetActive( isVisiable );
		}

		private void InitPlateList() {
			for ( int index = 0; index < this._plateList.Count; ++index ) {
				this._plateList[ index ].gameObject.SetActive( false );
			}
			this._plateOriginal.gameObject.SetActive( false );
		}

		private void SetScrollView() {
			this._scrollView.gameObject.SetActive( true );
			this._scrollBarWrapContent.gameObject.SetActive( true );
			this._wrapContent.gameObject.SetActive( false );

			// カリングを有効にしていると、前回のリストが残ってしまうのでここで無効にしておく
			this._wrapContent.cullContent = false;

			if ( !this._isGeneratedPlate ) {
				for ( int index = 0; index < this.SCROLL_OBJECT_NUM; ++index ) {
					GameObject newChild = NGUITools.AddChild( this._wrapContent.gameObject, this._plateOriginal );
					newChild.SetActive( false );
					this._plateList.Add( newChild );
				}

				this._isGeneratedPlate = true;
			}

			// Rows count downward: for 10 rows the range is -9 to 0, and OnInitializeItem negates
			// realIndex to get rows 0 to 9.
			this._wrapContent.minIndex = -( this._contentsNum - 1 );
			this._wrapContent.maxIndex = 0;

			// Reassigned on each build, and the handler reads the current _contentsNum.
			this._wrapContent.onInitializeItem = this.OnInitializeItem;

			this._wrapContent.gameObject.SetActive( true );
			this._wrapContent.enabled = true;

			this.ResetScrollView();
		}

		private void ResetScrollView() {
			this._wrapContentScrollBarSize.ContentUpdate();
			this._wrapContent.SortBasedOnScrollMovement();
			this._scrollView.ResetPosition();
			// Runs last, after the position reset, to place the plates for the new row count.
			this._wrapContent.WrapContent();
		}

		private void OnInitializeItem( GameObject obj, int wrapIndex, int realIndex ) {
			int index = -realIndex;

			// Pool slots past the last row are hidden, so a list shorter than the pool shows no
			// blank plates.
			if ( index >= this._contentsNum || index < 0 ) {
				obj.SetActive( false );
				return;
			}

			obj.SetActive( true );
			this._initializePlate(index, obj);
		}
	}
}
