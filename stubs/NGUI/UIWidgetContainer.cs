// Stand-in for NGUI's UIWidgetContainer: the base of the controls that hold widgets (toggles,
// sliders, scroll bars).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
