/*
 * Keeps a queue of coroutines registered for sequential running; the shown code only enqueues
 * them, in the order they are registered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コルーチンを管理する
/// 順番にやるやつ
/// </summary>
public class BattleCoroutineManager
{
    Queue<IEnumerator> _sequentialEnumeratorQueue;

    public BattleCoroutineManager()
    {
        _sequentialEnumeratorQueue = new Queue<IEnumerator>();
    }

    public void SequentialRegister( IEnumerator enumerator )
    {
        _sequentialEnumeratorQueue.Enqueue(enumerator);
    }
}
