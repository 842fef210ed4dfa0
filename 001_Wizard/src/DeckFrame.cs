using UnityEngine;

/// <summary>
/// デッキのフレーム.
/// </summary>
public class DeckFrame
{
    public int DeckId { get; set; }

    /// <summary>
    /// デッキフレームに表示するオブジェクト.
    /// </summary>
    public Transform Transform { get; set; }

    /// <summary>
    /// 目標の座標.
    /// </summary>
    public Vector3 TweenTargetPosition { get; set; }

    /// <summary>
    /// DeckId starts at zero, and Transform stays null until set.
    /// </summary>
    public DeckFrame()
    {
    }
}
