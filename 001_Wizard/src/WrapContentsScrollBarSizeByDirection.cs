/*
 * Stretches a top-left-pivoted widget on this object along the scroll view's axis to span every
 * wrap-content index, offset by half an item.
 */
using UnityEngine;

public class WrapContentsScrollBarSizeByDirection : MonoBehaviour
{
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIWrapContent _wrapContent;

    private UIWidget _uiWidget;
    // Use this for initialization
    void Start()
    {
        ContentUpdate();
    }

    public void ContentUpdate()
    {
        // The widget is found or added once, then reused on later updates.
        if (_uiWidget == null)
        {
            SetUpUIWidget();
        }

        _uiWidget.pivot = UIWidget.Pivot.TopLeft;

        // For example, indices -4 to 0 with itemSize 50 give a size of 250 and an offset of 25.
        int contentSize = _wrapContent.itemSize * (Mathf.Abs(_wrapContent.minIndex - _wrapContent.maxIndex) + 1);
        float distance = _wrapContent.itemSize / 2f;

        // Vertical scrolling sets the height and moves the widget up; horizontal sets the width
        // and moves it left. Any other movement changes neither, although the pivot has already
        // been set.
        switch (_scrollView.movement)
        {
            case UIScrollView.Movement.Vertical:
                _uiWidget.height = contentSize;
                transform.localPosition = new Vector3(0f, distance, 0);
                break;
            case UIScrollView.Movement.Horizontal:
                _uiWidget.width = contentSize;
                transform.localPosition = new Vector3(-distance, 0f, 0);
                break;
            default:
                break;
        }
    }

    private void SetUpUIWidget()
    {
        _uiWidget = this.gameObject.GetComponent<UIWidget>();

        if (_uiWidget == null)
        {
            _uiWidget = this.gameObject.AddComponent<UIWidget>();
        }
    }
}
