/*
 * Builds a horizontal drumroll under one root, with item i placed at i times ITEM_INTERVAL. The
 * selected item is centered by moving the root to minus its index times that interval. Clicks go
 * to Select, which tweens the root and reports the new index through the callback given at
 * creation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// ショップのシリーズ(パック)を選ぶドラムロール。画像を横に並べ、押された項目を選んで中央に寄せ、
	/// 選んだ番号を知らせる。
	/// </summary>
	public class ShopDrumrollScrollManager : MonoBehaviour
	{
		/// <summary>ドラムロールの項目</summary>
		public class DrumrollItem
		{
			public Texture Texture { get; private set; }
			public bool IsNew { get; private set; }
			public bool IsPrerelease { get; private set; }

			public DrumrollItem(Texture texture, bool isNew, bool isPrerelease)
			{
				Texture = texture;
				IsNew = isNew;
				IsPrerelease = isPrerelease;
			}
		}

		/// <summary>
		/// Spacing between items, and also the step the root moves per index. For example, index 2
		/// sits at 640, and the root moves to -640 to center it.
		/// </summary>
		private const float ITEM_INTERVAL = 320f;
		private const float MOVE_TIME = 0.3f;

		[SerializeField] private GameObject _itemRoot;

		/// <summary>並べた項目(作った順)</summary>
		public List<GameObject> ItemList { get; private set; }

		private Action<int> _onChange;
		private int _selectIndex;

		/// <summary>項目を作って並べ、index番を中央に置く。作り終わったらonCreatedを呼ぶ</summary>
		public IEnumerator CreateDrumrollScroll_Coroutine(List<DrumrollItem> items, int index, Action<int> onChange, Action onCreated)
		{
			if (_itemRoot == null)
			{
				_itemRoot = NGUITools.AddChild(gameObject);
			}
			// Items from an earlier call are destroyed before the new list replaces them.
			if (ItemList != null)
			{
				foreach (GameObject old in ItemList)
				{
					Destroy(old);
				}
			}
			ItemList = new List<GameObject>();
			_onChange = onChange;
			// One item is created per frame. Each click handler keeps its own copy of the index.
			for (int i = 0; i < items.Count; i++)
			{
				GameObject obj = NGUITools.AddChild(_itemRoot);
				obj.name = i.ToString();
				obj.transform.localPosition = new Vector3(i * ITEM_INTERVAL, 0f, 0f);
				obj.AddComponent<ShopDrumrollScrollItem>().Setup(items[i]);
				int itemIndex = i;
				UIEventListener.Get(obj).onClick = go => Select(itemIndex);
				ItemList.Add(obj);
				yield return null;
			}
			// The start index is clamped into range. For example, 10 with 4 items becomes 3, and
			// an empty list gives 0. onChange is not called for this initial index.
			_selectIndex = Mathf.Clamp(index, 0, Mathf.Max(0, items.Count - 1));
			_itemRoot.transform.localPosition = new Vector3(-_selectIndex * ITEM_INTERVAL, 0f, 0f);
			onCreated.Call();
		}

		/// <summary>index番を選んで中央に寄せ、変わったら知らせる</summary>
		private void Select(int index)
		{
			// Clicking the item that is already selected plays no sound, starts no tween and sends
			// no notice.
			if (index == _selectIndex)
			{
				return;
			}
			_selectIndex = index;
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SWITCH_MENU);
			// The root moves in local space over MOVE_TIME, with an ease-out, until the chosen
			// item sits at x = 0.
			iTween.MoveTo(_itemRoot, iTween.Hash("x", -index * ITEM_INTERVAL, "time", MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
			_onChange.Call(index);
		}
	}
}
