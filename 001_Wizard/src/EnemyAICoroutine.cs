/*
 * Lazily creates one shared helper object and a scene object carrying a MonoBehaviour, then
 * forwards coroutine start and stop calls to that behaviour, so code that is not itself a
 * component can run coroutines. The forwarding methods rely on the host that GetInstance sets up,
 * so they should be reached through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵AI用コルーチン実行処理
/// </summary>
public class EnemyAICoroutine
{
	static private EnemyAICoroutine _instance;
	static private MonoBehaviour _coroutineObject;
	static public EnemyAICoroutine GetInstance()
	{
		if (_instance == null)
		{
			_instance = new EnemyAICoroutine();
		}
		// The host is checked again on every call, so a destroyed host object (which Unity
		// compares as null) is rebuilt while the same helper instance is kept.
		if (_coroutineObject == null)
		{
			// Without its prefab a bare host with the prefab's component is made.
			Object prefab = Resources.Load("Prefab/Game/_BattleCoroutine");
			GameObject gameObject = prefab != null ? Object.Instantiate(prefab) as GameObject : new GameObject("_BattleCoroutine", typeof(BattleCoroutineObject));
			if (gameObject != null)
			{
				_coroutineObject = gameObject.GetComponent<MonoBehaviour>();
			}
		}

		return _instance;
	}

	public Coroutine StartCoroutine(IEnumerator enumerator)
	{
		return _coroutineObject.StartCoroutine(enumerator);
	}

	public void StopAllCoroutines()
    {
		_coroutineObject.StopAllCoroutines();
	}

	public void StopCoroutine(IEnumerator enumerator)
	{
		if (enumerator != null)
		{
			_coroutineObject.StopCoroutine(enumerator);
		}
	}

	public void StopCoroutine(Coroutine enumerator)
	{
		if (enumerator != null)
		{
			_coroutineObject.StopCoroutine(enumerator);
		}
	}

}
