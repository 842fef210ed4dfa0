/*
 * Base of the shop pages that sell one product series at a time. onFirstStart connects the
 * recycled product rows to the subclass's OnInitializeItem. The loadSeriesImages coroutine loads
 * each series' title and drumroll textures into lists in series order, and ResetProductListScroll
 * sizes the list. Asset paths kept in _loadedResourceList and _cacheResourceList are released in
 * onClose, so the page holds those assets until it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// ショップのシリーズごとの商品購入画面(スリーブ、構築済みデッキ)の基底。上部バー、シリーズの
	/// タイトルとドラムロールの画像の読み込み、商品一覧の行の使い回し、読み込んだアセットの解放を行う。
	/// </summary>
	public abstract class BaseShopPurchasePage : UIBase
	{
		[SerializeField] protected UITexture _titleLogoTexture;
		[SerializeField] protected UILabel _labelSeriesDescription;
		[SerializeField] private UIScrollView _productScrollView;
		[SerializeField] private UIWrapContent _productWrapContent;

		/// <summary>シリーズのタイトル画像(シリーズの並び順)</summary>
		protected List<Texture> _seriesTitleImageList = new List<Texture>();
		/// <summary>シリーズのドラムロール画像(シリーズの並び順)</summary>
		protected List<Texture> _drumrollSeriesImageList = new List<Texture>();
		/// <summary>この画面で読み込んだアセット</summary>
		protected List<string> _loadedResourceList = new List<string>();
		/// <summary>商品の絵を読み込んでおくシリーズと、その参照数と、読み込んだアセット</summary>
		protected List<int> _cacheSeriesIdList = new List<int>();
		protected List<int> _cacheRefCountList = new List<int>();
		protected List<string> _cacheResourceList = new List<string>();

		public override void onFirstStart()
		{
			// A page built without these serialized references gets bare child objects made at
			// runtime. The wrap content goes under the scroll view's object so that it scrolls
			// with it.
			if (_titleLogoTexture == null)
			{
				_titleLogoTexture = NGUITools.AddChild(gameObject).AddComponent<UITexture>();
				_labelSeriesDescription = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_productScrollView = NGUITools.AddChild(gameObject).AddComponent<UIScrollView>();
				_productWrapContent = NGUITools.AddChild(_productScrollView.gameObject).AddComponent<UIWrapContent>();
			}
			// Every recycled row is filled through the subclass's OnInitializeItem.
			_productWrapContent.onInitializeItem = OnInitializeItem;
			base.onFirstStart();
		}

		protected override void onClose()
		{
			Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
			Toolbox.ResourcesManager.RemoveAssetGroup(_cacheResourceList);
			_loadedResourceList.Clear();
			_cacheResourceList.Clear();
			// The three cache lists are emptied together, after their assets were released above.
			_cacheSeriesIdList.Clear();
			_cacheRefCountList.Clear();
			base.onClose();
		}

		/// <summary>上部バーを作り、戻るボタンでonBackを呼ぶ</summary>
		protected TopBar CreateTopBar(string title, Action onBack)
		{
			TopBar topBar = UIManager.GetInstance().CreateTopBar(gameObject, title);
			topBar.SetBackButtonEvent(gameObject, UIManager.ViewScene.None, new EventDelegate(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
				onBack();
			}));
			return topBar;
		}

		/// <summary>シリーズのタイトルとドラムロールの画像を、シリーズの並び順に読み込む</summary>
		protected IEnumerator loadSeriesImages(ResourcesManager.AssetLoadPathType type, List<int> seriesIdList, Dictionary<int, BaseSeriesData> seriesDataDic, Action onLoaded)
		{
			ResourcesManager resources = Toolbox.ResourcesManager;
			var pathList = new List<string>();
			// Two paths are added per series, title first, then drumroll: series [3, 7] give
			// title3, drum3, title7, drum7.
			foreach (int seriesId in seriesIdList)
			{
				// The dictionary indexer throws KeyNotFoundException if a series id has no data.
				BaseSeriesData series = seriesDataDic[seriesId];
				pathList.Add(resources.GetAssetTypePath(series.TitlePath, type, false));
				pathList.Add(resources.GetAssetTypePath(series.DrumrollPath, type, false));
			}
			yield return StartCoroutine(resources.LoadAssetGroupAsync(pathList));
			// The paths are recorded only after the group load finishes, so that onClose can
			// release them.
			_loadedResourceList.AddRange(pathList);

			// New lists are made rather than cleared, so a list taken earlier keeps its old
			// textures; index i here matches seriesIdList[i].
			_seriesTitleImageList = new List<Texture>();
			_drumrollSeriesImageList = new List<Texture>();
			foreach (int seriesId in seriesIdList)
			{
				BaseSeriesData series = seriesDataDic[seriesId];
				_seriesTitleImageList.Add(resources.LoadObject<Texture>(resources.GetAssetTypePath(series.TitlePath, type, true)));
				_drumrollSeriesImageList.Add(resources.LoadObject<Texture>(resources.GetAssetTypePath(series.DrumrollPath, type, true)));
			}
			onLoaded.Call();
		}

		/// <summary>商品一覧をcount件で並べ直し、先頭に戻す</summary>
		protected void ResetProductListScroll(int count)
		{
			// Real indexes run from 0 down to -(count - 1): count 5 gives -4 to 0, the range that
			// OnInitializeItem receives.
			_productWrapContent.minIndex = -(count - 1);
			_productWrapContent.maxIndex = 0;
			_productWrapContent.SortBasedOnScrollMovement();
			_productScrollView.ResetPosition();
		}

		/// <summary>商品一覧の行goにrealIndex番目の商品を出す</summary>
		protected abstract void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
	}
}
