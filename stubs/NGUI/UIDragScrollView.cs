// Stand-in for NGUI's UIDragScrollView: hands the presses, drags and scroll-wheel turns that its
// object gets on to its scroll view (the one above it unless set), while dragging is enabled.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    /// <summary>
    /// While false, presses and drags on this object don't move the scroll view.
    /// </summary>
    public bool _dragEnabled = true;

    private bool Find()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return scrollView != null && enabled && gameObject.activeInHierarchy;
    }

    void OnPress(bool pressed)
    {
        if (!Find()) return;
        if (pressed && !_dragEnabled) return;
        scrollView.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (_dragEnabled && Find()) scrollView.Drag(delta);
    }

    void OnScroll(float delta)
    {
        if (Find()) scrollView.Scroll(delta);
    }
}
