// Stand-in for NGUI's UIRoot: the top of the user interface, which scales it so that the screen is
// `activeHeight` units high, the fixed manualHeight.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    public int activeHeight { get { return manualHeight; } }

    void Start()
    {
        UpdateScale();
    }

    void Update()
    {
        UpdateScale();
    }

    /// <summary>
    /// Scales the root so that the screen is activeHeight units high.
    /// </summary>
    private void UpdateScale()
    {
        if (activeHeight <= 0) return;
        float size = 2f / activeHeight;
        if (transform.localScale != new Vector3(size, size, size)) transform.localScale = new Vector3(size, size, size);
    }
}
