/*
 * Builds a vertical list of text labels under a root object, each ITEM_INTERVAL below the
 * previous. It brings a chosen item to where item 0 started by moving the root up by index times
 * the interval. Creating again first destroys the earlier labels, and a tap tweens the root to the
 * tapped item and reports its index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// 文字の項目を縦に並べて1つを選ぶドラムロール。押された項目を選んで中央に寄せ、選んだ番号を知らせる。
	/// </summary>
	public class UtilityDrumrollScroll : MonoBehaviour
	{
		private const float ITEM_INTERVAL = 60f;
		private const float MOVE_TIME = 0.2f;

		[SerializeField] private GameObject _itemRoot;

		private readonly List<GameObject> _itemList = new List<GameObject>();
		private Action<int> _onSelect;
		private int _selectIndex;

		/// <summary>項目を作って並べ、index番を中央に置く。作り終わったらonCreatedを呼ぶ</summary>
		public IEnumerator CreateDrumrollScroll_Coroutine(List<string> textList, int index, Action<int> onSelect, Action onCreated)
		{
			if (_itemRoot == null)
			{
				_itemRoot = NGUITools.AddChild(gameObject);
			}
			foreach (GameObject old in _itemList)
			{
				Destroy(old);
			}
			_itemList.Clear();
			_onSelect = onSelect;
			for (int i = 0; i < textList.Count; i++)
			{
				GameObject obj = NGUITools.AddChild(_itemRoot);
				obj.transform.localPosition = new Vector3(0f, -i * ITEM_INTERVAL, 0f);
				obj.AddComponent<UILabel>().text = textList[i];
				int itemIndex = i;
				UIEventListener.Get(obj).onClick = go => Select(itemIndex);
				_itemList.Add(obj);
			}
			yield return null;
			// Clamped so a bad index still picks a real item, e.g. index 9 with 4 items gives 3,
			// placing the root at y 180.
			_selectIndex = Mathf.Clamp(index, 0, Mathf.Max(0, textList.Count - 1));
			_itemRoot.transform.localPosition = new Vector3(0f, _selectIndex * ITEM_INTERVAL, 0f);
			onCreated.Call();
		}

		private void Select(int index)
		{
			_selectIndex = index;
			iTween.MoveTo(_itemRoot, iTween.Hash("y", index * ITEM_INTERVAL, "time", MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
			_onSelect.Call(index);
		}
	}
}
