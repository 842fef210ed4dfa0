/*
 * Builds a row of Tab instances cloned from a hidden template under a UIGrid and keeps exactly one
 * of them selected. The Y positions of two hidden marker transforms, read in Awake, become every
 * tab's off and on heights. Tabs are added with AddTab, then Reset lays them out and selects the
 * first; after that, clicks or SelectTabByIndex move the selection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.UI.Common
{
	/// <summary>
	/// タブリスト
	/// </summary>
	public class TabList : MonoBehaviour
	{
		#region serializeFields
		[SerializeField]
		private UIGrid _grid;

		[SerializeField]
		private Tab _partsTab;
		#endregion

		#region serializeFields
		[SerializeField]
		private Transform _transform_tabOff;

		[SerializeField]
		private Transform _transform_tabOn;
		#endregion


		#region fields
		/// <summary>
		/// タブのリスト
		/// </summary>
		private List<Tab> _tabList = new List<Tab>();

		private float _posY_tabOff;
		private float _posY_tabOn;

		private bool _isEnableSe = true;
		#endregion


		#region methods
		private void Awake()
		{
			_partsTab.gameObject.SetActive(false);
			_transform_tabOff.gameObject.SetActive(false);
			_transform_tabOn.gameObject.SetActive(false);

			_posY_tabOff = _transform_tabOff.localPosition.y;
			_posY_tabOn = _transform_tabOn.localPosition.y;
		}

		#region public
		/// <summary>
		/// タブを追加
		/// </summary>
		/// <param name="onClick">コールバック</param>
		/// <param name="spriteBaseName">スプライト名の元になる名前</param>
		/// <returns>追加したタブ</returns>
		public Tab AddTab(UIEventListener.VoidDelegate onClick, string spriteBaseName)
		{
			Tab tab = NGUITools.AddChild(_grid.gameObject, _partsTab.gameObject).GetComponent<Tab>();
			_tabList.Add(tab);
			tab.gameObject.SetActive(true);

			// The caller's callback runs first, then the list plays the toggle sound and selects
			// this tab with animation.
			onClick += (g) =>
			{
				if (_isEnableSe)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
				}

				SelectTab(tab, false);
			};

			tab.Init(onClick, spriteBaseName, _posY_tabOff, _posY_tabOn);

			return tab;
		}

		/// <summary>
		/// 再整列して、最初のタブを選択した状態にする.
		/// </summary>
		public void Reset()
		{
			_grid.Reposition();
			_grid.enabled = false;

			// Reset needs at least one added tab, since it selects index 0.
			SelectTab(_tabList[0], true);
		}

		/// <summary>
		/// 指定したインデックスのタブを選択状態にする
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <param name="isForceSet">強制的に選択状態にするか（アニメーションさせないようにする）</param>
		public void SelectTabByIndex(int index, bool isForceSet)
		{
			if (index < 0 || index >= _tabList.Count)
			{
				return;
			}

			SelectTab(_tabList[index], isForceSet);

			// The tab's click handler is then run with the sound muted; the handler's own
			// SelectTab finds every tab already in the requested state, so a forced placement is
			// not replaced by an animation.
			_isEnableSe = false;
			UIEventListener.Get(_tabList[index].gameObject).onClick(_tabList[index].gameObject);	// クリック時の処理をする
			_isEnableSe = true;
		}

		/// <summary>
		/// 引数のタブだけを選択状態にする
		/// </summary>
		/// <param name="target">選択状態にするタブ</param>
		/// <param name="isForceSet">強制的に設定するか</param>
		private void SelectTab(Tab target, bool isForceSet)
		{
			for (int i = 0; i < _tabList.Count; ++i)
			{
				Tab tab = _tabList[i];
				tab.SetSelected((tab == target), isForceSet);
			}
		}

		public void SetTabToGrayByIndex(int index, bool disable)
		{
			UIManager.SetObjectToGrey(_tabList[index].gameObject, disable);
		}
		#endregion
		#endregion
	}
}
