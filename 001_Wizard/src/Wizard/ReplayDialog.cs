/*
 * Lists replay entries in a recycled scroll list and manages the opponent emblem and country
 * textures they show. SetupContents creates only as many rows as fit the panel, loads the textures
 * of those first rows as a group, and queues the remaining items' textures to load after that
 * group finishes. Rows get their item through OnInitializeItem, and all loaded texture paths are
 * collected so they can be released when the dialog is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using ResourcesManager = Cute.ResourcesManager;

namespace Wizard
{
    using static Cute.Toolbox;
    public class ReplayDialog : MonoBehaviour
    {
        [SerializeField] private GameObject _replayDialogContent;
        [SerializeField] private GameObject _noReplayLabel;
        [SerializeField] private UIWrapContent _wrapContent;
        [SerializeField] private UIScrollView _scrollView;

        /// <summary>
        /// Item list set by SetupContents; OnInitializeItem indexes into it.
        /// </summary>
        private List<ReplayInfoItem> _items;

        /// <summary>
        /// Paths loaded up front for the first visible rows, without duplicates.
        /// </summary>
        private List<string> _initTextures = new List<string>();
        /// <summary>
        /// Every path loaded so far; rows read it, and it is released on destroy.
        /// </summary>
        private List<string> _loadedTextures = new List<string>();
        private LoadQueue _loadQueue = new LoadQueue();

        public Action OnClickReplayButton;

        public void SetupContents(List<ReplayInfoItem> items, Action onLoaded)
        {
            _items = items;

            _wrapContent.onInitializeItem = OnInitializeItem;

            _noReplayLabel.SetActive(items.Count == 0);

            // Indices run from -(count-1) to 0, so realIndex is zero or negative and its negation
            // gives the item index.
            _wrapContent.minIndex = -(items.Count - 1);
            _wrapContent.maxIndex = 0;
            // Rows needed to fill the panel plus one, for example height 500 and item size 120
            // give 4 + 1 = 5.
            int numCreateContents = (int)(_scrollView.panel.height / _wrapContent.itemSize) + 1;

            // Scrolling is enabled only when the items fill at least the computed row count; then
            // the count is capped at the item total, so an empty list creates no rows.
            var isScroll = numCreateContents <= items.Count;
            numCreateContents = Math.Min(numCreateContents, items.Count);

            for (var i = 0; i < numCreateContents; i++)
            {
                var emblemTex = GetEmblemTexturePath(_items[i]);
                var countryTex = GetCountryTexturePath(_items[i]);
                if (!_initTextures.Contains(emblemTex))
                    _initTextures.Add(emblemTex);
                if (!string.IsNullOrEmpty(countryTex) && !_initTextures.Contains(countryTex))
                    _initTextures.Add(countryTex);
            }

            List<string> needLoadTextures = new List<string>();
            // Items beyond the first rows only queue textures not already in the initial group or
            // the queue.
            for (var i = numCreateContents; i < items.Count; i++)
            {
                var emblemTex = GetEmblemTexturePath(_items[i]);
                var countryTex = GetCountryTexturePath(_items[i]);
                if (!_initTextures.Contains(emblemTex) && !needLoadTextures.Contains(emblemTex))
                    needLoadTextures.Add(emblemTex);
                if (!string.IsNullOrEmpty(countryTex) && !_initTextures.Contains(countryTex) && !needLoadTextures.Contains(countryTex))
                    needLoadTextures.Add(countryTex);
            }

            for (var i = 0; i < needLoadTextures.Count; i++)
            {
                var path = needLoadTextures[i];
                _loadQueue.AddToLast(path, new List<string>() { path }, null, (id) =>
                {
                    _loadedTextures.Add(path);
                });
            }

            // With a single row, content goes directly under the scroll view and is set up with
            // the first item here rather than through the wrap content.
            if (numCreateContents == 1)
            {
                var dialogContent = AddContent(_scrollView.gameObject);
                StartCoroutine(dialogContent.GetComponent<ReplayDialogContent>().Setup(_items[0], _loadedTextures));
            }
            else
            {
                for (var i = 0; i < numCreateContents; i++)
                {
                    AddContent(_wrapContent.gameObject);
                }
            }

            _scrollView.ResetPosition();

            _scrollView.enabled = isScroll;
            _scrollView.verticalScrollBar.gameObject.SetActive(isScroll);

            // The queue starts only after the initial group has loaded, so visible rows get their
            // textures first, and onLoaded runs at that point.
            StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_initTextures, () =>
            {
                _loadedTextures.AddRange(_initTextures);
                _loadQueue.StartLoad();

                onLoaded.Call();
            }, true));
        }

        void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            // realIndex is zero or negative, for example -2 selects the third item.
            var item = _items[-realIndex];
            StartCoroutine(go.GetComponent<ReplayDialogContent>().Setup(item, _loadedTextures));
        }

        private string GetEmblemTexturePath(ReplayInfoItem item, bool isfetch = false)
        {
            return ResourcesManager.GetAssetTypePath(
                item.opponent_emblem_id, Cute.ResourcesManager.AssetLoadPathType.Emblem_S, isfetch);
        }

        private string GetCountryTexturePath(ReplayInfoItem item, bool isfetch = false)
        {
            // No country code gives an empty path, which callers skip.
            if (string.IsNullOrEmpty(item.opponent_country_code)) return string.Empty;

            return ResourcesManager.GetAssetTypePath(
                item.opponent_country_code, Cute.ResourcesManager.AssetLoadPathType.Country_S, isfetch);
        }

        void OnDestroy()
        {
            // Runs on the UIManager because coroutines on this object stop once it is destroyed.
            UIManager.GetInstance().StartCoroutine(UnloadTextures());
        }

        IEnumerator UnloadTextures()
        {
            _loadQueue.Clear();
            // Waits for the queue to finish clearing before releasing, so in-flight loads are not
            // left behind.
            while (_loadQueue.IsClearing)
            {
                yield return null;
            }

            ResourcesManager.RemoveAssetGroup(_loadedTextures);
        }

        GameObject AddContent(GameObject gameObject)
        {
            var go = NGUITools.AddChild(gameObject, _replayDialogContent);
            var content = go.GetComponent<ReplayDialogContent>();
            content.GetComponent<UIDragScrollView>().scrollView = _scrollView;
            // Each row's click is forwarded to the dialog's OnClickReplayButton.
            content.OnClickReplayButton = () =>
            {
                OnClickReplayButton.Call();
            };
            return go;
        }
    }
}
