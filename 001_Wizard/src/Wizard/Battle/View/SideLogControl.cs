/*
 * Keeps one label line per card under this object, as a list of card and line pairs in the order
 * they were added. Each time a line is added or removed, line i is placed i × LINE_HEIGHT below
 * the top. Showing a log for a card that already has one deletes the old line first, so that
 * card's line moves to the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View
{
	/// <summary>
	/// 画面の横に出す、カードの能力の記録(カード名と能力の文)。カードごとに1行で、新しいものを下に足す。
	/// 設定で横の記録を出さない時は出さない。
	/// </summary>
	public class SideLogControl : MonoBehaviour
	{
		private const float LINE_HEIGHT = 80f;

		private readonly List<KeyValuePair<BattleCardBase, GameObject>> _logList = new List<KeyValuePair<BattleCardBase, GameObject>>();

		/// <summary>cardの記録を出す。出さなかった(設定で消している)時はfalse</summary>
		public bool ShowLog(BattleCardBase card, SkillBase skill, string skillDescription, bool isEvol, bool isKeep)
		{
			// When the setting is off nothing changes, and lines already shown stay.
			if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_SIDE_LOG))
			{
				return false;
			}
			RemoveLog(card);
			GameObject line = NGUITools.AddChild(gameObject);
			UILabel label = line.AddComponent<UILabel>();
			label.text = card.GetName() + "\n" + skillDescription;
			_logList.Add(new KeyValuePair<BattleCardBase, GameObject>(card, line));
			Reposition();
			return true;
		}

		/// <summary>cardの記録を隠す(外すのはRemoveLog)</summary>
		public void HideLog(BattleCardBase card)
		{
			foreach (KeyValuePair<BattleCardBase, GameObject> log in _logList)
			{
				if (log.Key == card)
				{
					// A hidden line keeps its place in the list, so Reposition still leaves its
					// slot empty.
					log.Value.SetActive(false);
				}
			}
		}

		public void RemoveLog(BattleCardBase card)
		{
			// The loop runs backwards so RemoveAt does not skip the entry that follows a removed
			// one.
			for (int i = _logList.Count - 1; i >= 0; i--)
			{
				if (_logList[i].Key == card)
				{
					Destroy(_logList[i].Value);
					_logList.RemoveAt(i);
				}
			}
			Reposition();
		}

		public void RemoveAllLog()
		{
			foreach (KeyValuePair<BattleCardBase, GameObject> log in _logList)
			{
				Destroy(log.Value);
			}
			_logList.Clear();
		}

		private void Reposition()
		{
			for (int i = 0; i < _logList.Count; i++)
			{
				_logList[i].Value.transform.localPosition = new Vector3(0f, -i * LINE_HEIGHT, 0f);
			}
		}
	}
}
