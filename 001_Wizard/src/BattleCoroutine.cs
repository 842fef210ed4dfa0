using System.Collections;
using UnityEngine;

/// <summary>
/// 戦闘用コルーチンクラス
/// </summary>
public class BattleCoroutine
{
    //インスタンス
    private static BattleCoroutine m_instance = null;

    //コルーチンオブジェクト
    private static MonoBehaviour _coroutineObject = null;

    /// <summary>
    /// インスタンスのゲッター
    /// </summary>
    /// <returns></returns>
    public static BattleCoroutine GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new BattleCoroutine();
        }

        //コルーチンオブジェクトが設定されていない場合は
        //アタッチしてから引き渡す
        if (_coroutineObject == null)
        {
            // If the host is missing or destroyed, each call loads and creates a new prefab
            // instance.
            // Without its prefab a bare host with the prefab's component is made.
            Object prefab = Resources.Load("Prefab/Game/_BattleCoroutine");
            GameObject obj = prefab != null ? Object.Instantiate(prefab) as GameObject : new GameObject("_BattleCoroutine", typeof(BattleCoroutineObject));
            if (null != obj)
            {
                // This takes the first MonoBehaviour on the prefab root as the host.
                _coroutineObject = obj.GetComponent<MonoBehaviour>();
            }
        }

        return m_instance;
    }

    /// <summary>
    /// コルーチンの開始
    /// </summary>
    /// <param name="enumerator"></param>
    /// <returns></returns>
    public Coroutine StartCoroutine(IEnumerator enumerator)
    {
        // Coroutines live on the host object and stop when it is destroyed or disabled.
        return _coroutineObject.StartCoroutine(enumerator);   
    }

    /// <summary>
    /// 全処理ストップ
    /// </summary>
    public void StopAllCoroutines()
    {
        _coroutineObject.StopAllCoroutines();
    }

    /// <summary>
    /// コルーチンの停止
    /// </summary>
    /// <param name="enumerator"></param>
    /// <returns></returns>
    public void StopCoroutine(IEnumerator enumerator)
    {
        // Null is ignored instead of passed to Unity.
        if (enumerator != null)
        {
            _coroutineObject.StopCoroutine(enumerator);
        }
    }

    /// <summary>
    /// コルーチンの停止
    /// </summary>
    /// <param name="enumerator"></param>
    /// <returns></returns>
    public void StopCoroutine(Coroutine enumerator)
    {
        if (enumerator != null)
        {
            _coroutineObject.StopCoroutine(enumerator);
        }
    }

}
