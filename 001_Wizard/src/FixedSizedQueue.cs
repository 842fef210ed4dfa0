using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

/// <summary>
/// スレッドセーフなFixedSizedQueue
/// 常に指定されたサイズを超えることがない
/// </summary>
/// <typeparam name="T"></typeparam>
public class FixedSizedQueue<T> : ConcurrentQueue<T>
{
    private const int MIN_LIMIT = 1;

    protected int _limit;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="limit">容量</param>
    public FixedSizedQueue(int limit)
    {
        Initialize(limit);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="limit">容量</param>
    /// <param name="collection">コレクション</param>
    public FixedSizedQueue(int limit, IEnumerable<T> collection) : base(collection)
    {
        Initialize(limit);
    }

    /// <summary>
    /// 初期セットアップ
    /// </summary>
    /// <param name="limit">容量</param>
    protected void Initialize(int limit)
    {
        // The limit must be at least 1. Zero or a negative value throws.
        if (limit < MIN_LIMIT)
        {
            throw new ArgumentOutOfRangeException("limit is not a positive value");
        }

        _limit = limit;
    }

    /// <summary>
    /// 値を追加する
    /// キャパオーバー時には最初に追加された値から削除される
    /// </summary>
    /// <param name="item">要素</param>
    public void Enqueue(T item)
    {
        // The item is added first, then the oldest items are dropped until Count is back at the
        // limit. For example, with limit 3 holding a, b, c, enqueuing d leaves b, c, d. This
        // method hides the base Enqueue, so calls made through a ConcurrentQueue reference skip
        // the trimming.
        base.Enqueue(item);
        T discard;

        // ReSharper disable once RedundantAssignment.Local
        // ReSharper disable once EmptyWhileStatement
        while (Count > _limit && TryDequeue(out discard)) {}
    }

    /// <summary>
    /// すべて削除する
    /// </summary>
    public void Clear()
    {
        T discard;

        // ReSharper disable once RedundantAssignment.Local
        // ReSharper disable once EmptyWhileStatement
        while (TryDequeue(out discard)) {} 
    }
}
