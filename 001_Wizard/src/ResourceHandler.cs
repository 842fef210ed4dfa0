/*
 * Deduplicates asynchronous asset loads by path. Callbacks for an already loaded path run at once,
 * callbacks for a path still loading queue behind it, and only the first request starts a load.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ResourceHandler : MonoBehaviour
{
	Dictionary<string, List<Action>> _onLoad;
	HashSet<string> _loaded;

	public ResourceHandler ()
	{
		_loaded = new HashSet<string>();
		_onLoad = new Dictionary<string, List<Action>>();
	}

	public void Add(string path, Action action)
	{
		if (_loaded.Contains (path)) {
			action.Invoke ();
			return;
		}
		if (_onLoad.ContainsKey (path)) {
			_onLoad [path].Add (action);
		} else {
			_onLoad [path] = new List<Action> ();
			_onLoad [path].Add (action);

			StartCoroutine (Cute.Toolbox.ResourcesManager.LoadAssetAsync (path, () => {
				// Runs every queued callback, then moves the path from pending to loaded so later
				// Add calls invoke immediately.
				for (int i = 0; i < _onLoad [path].Count; i++) {
					_onLoad [path] [i].Invoke ();
				}
				_onLoad.Remove (path);
				_loaded.Add (path);
			}));
		}
	}

	public void UnloadAll()
	{
        // Copies the set into a list before clearing it; only paths whose load completed are
        // released.
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup (new List<string> (_loaded));
		_loaded.Clear ();
	}

	public void OnDestroy()
	{
		UnloadAll();
	}
}
