/*
 * Shows one icon object per icon type over a card, in a centred row under a child root that is
 * made when first needed. Adding or removing a single type lays the row out again, while
 * Initialize and DeleteUnneededSkillIcons destroy all icons at once. Show and hide requests are
 * kept in _isShow, so a request made before the root exists still holds after the next layout.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 場のカードの上に出す能力のアイコン(必殺、ドレインなど)。能力が付くと足し、外れると消し、
	/// 表示と非表示を切り替える。
	/// </summary>
	public class BattleCardIconAnimations : MonoBehaviour
	{
		private const float ICON_INTERVAL = 20f;

		/// <summary>
		/// Keyed by icon type, so a type has at most one icon, and a second add of the same type is
		/// ignored.
		/// </summary>
		private readonly Dictionary<string, GameObject> _iconDict = new Dictionary<string, GameObject>();
		private GameObject _iconRoot;
		private bool _isShow = true;

		/// <summary>アイコンを全て外した状態にする</summary>
		public VfxBase Initialize(BattleCardBase card, SkillCollectionBase skills)
		{
			return InstantVfx.Create(() =>
			{
				foreach (GameObject icon in _iconDict.Values)
				{
					Destroy(icon);
				}
				_iconDict.Clear();
				EnsureRoot();
			});
		}

		private void EnsureRoot()
		{
			if (_iconRoot == null)
			{
				_iconRoot = new GameObject("SkillIcon");
				_iconRoot.transform.parent = transform;
				_iconRoot.transform.localPosition = Vector3.zero;
			}
		}

		/// <summary>iconTypeのアイコン(絵はiconFileName)を足す。既にあれば何もしない</summary>
		public void AddSkillIcon(string iconType, string iconFileName)
		{
			if (_iconDict.ContainsKey(iconType))
			{
				return;
			}
			EnsureRoot();
			GameObject icon = new GameObject(iconType);
			icon.transform.parent = _iconRoot.transform;
			string path = Toolbox.ResourcesManager.GetAssetTypePath(iconFileName, ResourcesManager.AssetLoadPathType.Effect2D, true);
			Texture texture = Toolbox.ResourcesManager.LoadObject<Texture>(path);
			if (texture != null)
			{
				icon.AddComponent<UITexture>().mainTexture = texture;
			}
			_iconDict.Add(iconType, icon);
			Reposition();
		}

		/// <summary>場でだけ要るアイコンを全て消す(手札に戻った時など)</summary>
		public void DeleteUnneededSkillIcons()
		{
			foreach (GameObject icon in _iconDict.Values)
			{
				Destroy(icon);
			}
			_iconDict.Clear();
		}

		public void DeleteSkillIcon(string iconType)
		{
			GameObject icon;
			if (_iconDict.TryGetValue(iconType, out icon))
			{
				Destroy(icon);
				_iconDict.Remove(iconType);
				Reposition();
			}
		}

		public VfxBase ShowIcon()
		{
			return InstantVfx.Create(() => SetShow(true));
		}

		public VfxBase HideIcon()
		{
			return InstantVfx.Create(() => SetShow(false));
		}

		private void SetShow(bool isShow)
		{
			_isShow = isShow;
			// Before the first add or Initialize there is no root yet, so only the flag is kept,
			// and Reposition applies it later.
			if (_iconRoot != null)
			{
				_iconRoot.SetActive(isShow);
			}
		}

		private void Reposition()
		{
			int index = 0;
			foreach (GameObject icon in _iconDict.Values)
			{
				// Centres the row on the root. With three icons the offsets are (0-1)*20=-20, 0
				// and 20; a single icon sits at 0.
				icon.transform.localPosition = new Vector3((index - (_iconDict.Count - 1) * 0.5f) * ICON_INTERVAL, 0f, 0f);
				index++;
			}
			_iconRoot.SetActive(_isShow);
		}
	}
}
