// Stand-in for NGUI's UIRoot: the top of the user interface, which scales it so that the screen is
// `activeHeight` units high (manualHeight when the height is fixed).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>
    /// How many units high the screen is: the screen's own height, kept within the minimum and
    /// maximum, when flexible; manualHeight otherwise.
    /// </summary>
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.Flexible) return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
            return manualHeight;
        }
    }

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
    public void UpdateScale()
    {
        float height = activeHeight;
        if (height <= 0f) return;
        float size = 2f / height;
        Vector3 ls = transform.localScale;
        if (Mathf.Abs(ls.x - size) > float.Epsilon || Mathf.Abs(ls.y - size) > float.Epsilon || Mathf.Abs(ls.z - size) > float.Epsilon)
        {
            transform.localScale = new Vector3(size, size, size);
        }
    }
}
