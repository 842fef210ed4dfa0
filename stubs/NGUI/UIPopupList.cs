// Stand-in for NGUI's UIPopupList: a drop-down list of strings. It keeps its items and the chosen
// one; choosing another runs its onChange list. No list is shown.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
    /// <summary>
    /// The list whose onChange list is running.
    /// </summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (current != null) return;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }

    public void Clear()
    {
        items.Clear();
    }
}
