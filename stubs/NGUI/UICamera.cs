// Stand-in for NGUI's UICamera: the component on a camera that turns touches into the messages
// widgets answer (OnClick, OnPress, OnSelect, OnDrag ...). There is no pointer here: Notify sends
// such a message to an object, and the state of the last event is kept for the widgets to read.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    private static readonly List<GameObject> mPressed = new List<GameObject>();
    private static GameObject mSelected;

    /// <summary>
    /// The camera of the event being handled (the first UICamera's camera until one is handled).
    /// </summary>
    public static Camera currentCamera;

    /// <summary>
    /// Screen position of the last touch or click.
    /// </summary>
    public static Vector2 lastEventPosition = Vector2.zero;

    /// <summary>
    /// The hit of the last raycast into the user interface.
    /// </summary>
    public static RaycastHit lastHit;

    /// <summary>
    /// The object that has the focus (an input field being typed into); changing it tells the old
    /// one OnSelect(false) and the new one OnSelect(true).
    /// </summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    void Awake()
    {
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    /// <summary>
    /// Whether the object is being pressed (between OnPress(true) and OnPress(false)).
    /// </summary>
    public static bool IsPressed(GameObject go)
    {
        mPressed.RemoveAll(g => g == null);
        return go != null && mPressed.Contains(go);
    }

    /// <summary>
    /// Sends an event message to the object, as a touch on it would; OnPress also marks it pressed
    /// or released.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (funcName == "OnPress" && obj is bool)
        {
            if ((bool)obj)
            {
                if (!mPressed.Contains(go)) mPressed.Add(go);
            }
            else
            {
                mPressed.Remove(go);
            }
        }
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
