/*
 * Builds and fills the per-class win count list. Create clones eight rows from a hidden template,
 * keyed by class ids 1 to 8. Init then reads each class's win total and scales every bar against
 * the largest total. Rows are greyed out all at once or all except one class.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.UI.Profile {
	public class ClassWinNumList : MonoBehaviour {
		[SerializeField] GameObject _partsWinNumItem;
		[SerializeField] UILabel _label_title;

		[SerializeField] GameObject _obj_itemListRoot;

		Dictionary<int, ClassWinNumItem> _itemDict = new Dictionary<int, ClassWinNumItem>();

		void Awake () {
			// The template row is hidden so only its clones appear in the list.
			this._partsWinNumItem.SetActive(false);
		}

		/// <summary>
		/// 初回を行うメソッド
		/// </summary>
		public void Create() {
			this._label_title.text = Data.SystemText.Get("Profile_0013");
			GameObject root = this._obj_itemListRoot;
			// Ids 1 to 8 also select the sprite names, padded to two digits (class 3 gets
			// "profile_time_use_03").
			for(int i = 1; i < 9; i++) {
				ClassWinNumItem item = NGUITools.AddChild(root, this._partsWinNumItem).GetComponent<ClassWinNumItem>();
				item.gameObject.SetActive(true);
				this._itemDict.Add(i, item);
				item.name = "Class_" + i.ToString() + "(Clone)";
				item.SetSprite("profile_time_use_" + i.ToString("00"));
			}
		}

		public void Init() {
			var dict = GameMgr.GetIns().GetDataMgr().GetClassPrmDictionary();
			// Starting at 1 keeps the divisor positive. When every class has 0 wins, each bar is 0
			// instead of a division by zero.
			int maxWin = 1;
			foreach (int classId in this._itemDict.Keys) {
				// Each of ids 1 to 8 must exist in the class dictionary, or the lookup throws.
				maxWin = Mathf.Max(maxWin, dict[classId].GetClassCharaWin());
			}
			foreach (int classId in this._itemDict.Keys) {
				ClassWinNumItem item = this._itemDict[classId];
				int win = dict[classId].GetClassCharaWin();
				item.SetWinNumLabel(win);
				// Bars are relative to the leader, so 30 wins against a maximum of 60 gives 0.5.
				item.SetWinNumBar((float)win / (float)maxWin);
			}
		}

		/// <summary>
		/// 操作不可アイテムを有効化する
		/// </summary>
		public void ActivateAll() {
			foreach(ClassWinNumItem num in this._itemDict.Values) {
				UIManager.SetObjectToGrey(num.gameObject, false);
			}
		}

		/// <summary>
		/// 対象以外のIDを持つ項目を操作不可にする
		/// </summary>
		public void ActiveOnlyClass(int targetId) {
			foreach(int key in this._itemDict.Keys) {
				UIManager.SetObjectToGrey(this._itemDict[key].gameObject, key != targetId);
			}
		}
	}
}
