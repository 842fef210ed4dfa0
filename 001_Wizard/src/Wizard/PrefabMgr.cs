/*
 * Load or LoadAync must run for a path before Get or CreateIns can return its prefab, since
 * neither of them loads on its own. UnLoad drops the entry, so the next Load reads Resources
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Resourcesから読み込んだプレハブをパスで保持する。
	/// 読み込めなかったパスはnullのまま保持し、CreateInsは空のオブジェクトで代える。
	/// </summary>
	public class PrefabMgr
	{
		private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

		public void Load(string path)
		{
			if (!_prefabs.ContainsKey(path))
			{
				// A failed load also stores null, so ContainsKey stays true and later Load calls
				// don't retry until UnLoad removes the path.
				_prefabs.Add(path, Resources.Load(path) as GameObject);
			}
		}

		/// <summary>コルーチンで読み込む。読み込み済みなら何もしない</summary>
		public IEnumerator LoadAync(string path)
		{
			Load(path);
			// The load itself happens at once; the coroutine only waits one frame after it.
			yield return null;
		}

		/// <summary>読み込み済みのプレハブ。無ければnull</summary>
		public GameObject Get(string path)
		{
			GameObject prefab;
			_prefabs.TryGetValue(path, out prefab);
			return prefab;
		}

		/// <summary>プレハブを複製する。プレハブが無ければ同じ名前の空のオブジェクトを作る</summary>
		public GameObject CreateIns(string path)
		{
			GameObject prefab = Get(path);
			if (prefab == null)
			{
				// The empty object is named after the last path segment, e.g. "UI/Dialog" gives
				// "Dialog". With no slash, LastIndexOf gives -1 and the whole path becomes the
				// name.
				return new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			}
			return Object.Instantiate(prefab);
		}

		/// <summary>元のオブジェクトを親の下に複製する。元が無ければ空のオブジェクトを置く</summary>
		public GameObject CloneObjectToParent(GameObject original, GameObject parent)
		{
			if (original == null)
			{
				var empty = new GameObject("Clone");
				empty.transform.SetParent(parent == null ? null : parent.transform, false);
				return empty;
			}
			return NGUITools.AddChild(parent, original);
		}

		public void UnLoad(string path)
		{
			_prefabs.Remove(path);
		}
	}
}
