using System;
using Cute;

/// <summary>
/// 通信状態を管理、更新するクラス
/// </summary>
public class NetworkStatus : IDisposable
{
    /// <summary>
    /// 通信状態
    /// </summary>
    public enum Status
    {
        /// <summary>無効</summary>
        None,
        
        /// <summary>切断</summary>
        Disconnect,
        
        /// <summary>通信中</summary>
        Alive,
    }

    // 接続時のコールバックイベント
    public Action OnConnect;
    // 切断時のコールバックイベント
    public Action OnDisconnect;
    // 対戦切断時のコールバックイベント
    public Action OnReceiveDisconnect;
    // 通信中のコールバックイベント
    public Action OnAlive;

    /// <summary>
    /// 通信状態.
    /// </summary>
    public Status Current { get; private set; }

    /// <summary>
    /// 通信中かどうか.
    /// </summary>
    /// <value><c>true</c> if this instance is alive; otherwise, <c>false</c>.</value>
    public bool IsAlive
    {
        get { return Current == Status.Alive; }
    }

    /// <summary>
    /// Initializes a new instance of the NetworkStatus.
    /// </summary>
    public NetworkStatus()
    {
        // The status starts at None, which counts as neither alive nor disconnected.
        Current = Status.None;
    }

    /// <summary>
    /// Initializes a new instance of the NetworkStatus.
    /// </summary>
    /// <param name="current">Current.</param>
    public NetworkStatus(Status current)
    {
        Current = current;
    }

    /// <summary>
    /// 通信状態を更新する
    /// </summary>
    /// <param name="next">Next.</param>
    /// <returns>属性が更新されたかどうか</returns>
    private bool StatusChange(Status next)
    {
        // A repeat of the current state returns false, so callbacks fire only on a real change.
        if (Current == next)
        {
            return false;
        }

        Current = next;

        return true;
    }

    /// <summary>
    /// オンラインにする.
    /// </summary>
    public void ToAlive()
    {
        // OnConnect fires only when entering Alive, not on every keep-alive.
        if (StatusChange(Status.Alive))
        {
            OnConnect.Call();
        }
    }

    /// <summary>
    /// オフラインにする.
    /// </summary>
    public void ToDisconnect()
    {
        // 属性が正常に更新された時はDisconnect通知
        if (StatusChange(Status.Disconnect))
        {
            // Moving from None or Alive raises OnDisconnect.
            OnDisconnect.Call();
        }
       // 属性が更新されない場合はReceiveDisconnect通知
        else
        {
            // A repeated disconnect while already disconnected raises OnReceiveDisconnect instead.
            OnReceiveDisconnect.Call();
        }
    }

    /// <summary>
    /// 通信中ステータスに更新
    /// </summary>
    public void ToKeepAlive()
    {
        // OnAlive fires on every keep-alive. When coming from another state it fires after
        // OnConnect.
        ToAlive();
        OnAlive.Call();
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void Dispose()
    {
        // Only OnConnect and OnDisconnect are cleared here. OnReceiveDisconnect and OnAlive keep
        // their handlers.
        OnConnect = null;
        OnDisconnect = null;
    }
}
