// Stand-in for NGUI's UIInput: a text field. It keeps its text (cut to characterLimit), shows it on
// its label, and runs its onChange list when the text changes and its onSubmit list when it is
// submitted; it is selected while it has the focus (UICamera.selectedObject). No keyboard is shown.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum KeyboardType
    {
        Default,
        ASCIICapable,
        NumbersAndPunctuation,
        URL,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress,
    }

    /// <summary>
    /// The field whose event list is running.
    /// </summary>
    public static UIInput current;

    public UILabel label;
    public KeyboardType keyboardType = KeyboardType.Default;
    public int characterLimit = 0;
    public bool selectAllTextOnFocus = true;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            Execute(onChange);
        }
    }

    /// <summary>
    /// Whether the field has the focus; setting it gives or takes the focus.
    /// </summary>
    public bool isSelected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (value) UICamera.selectedObject = gameObject;
            else if (isSelected) UICamera.selectedObject = null;
        }
    }

    protected virtual void Start()
    {
        UpdateLabel();
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected) OnSelectEvent();
        else OnDeselectEvent();
    }

    /// <summary>
    /// The field got the focus.
    /// </summary>
    protected virtual void OnSelectEvent()
    {
        UpdateLabel();
    }

    /// <summary>
    /// The field lost the focus.
    /// </summary>
    protected virtual void OnDeselectEvent()
    {
        UpdateLabel();
    }

    public void RemoveFocus()
    {
        isSelected = false;
    }

    /// <summary>
    /// Submits the text: runs the onSubmit list.
    /// </summary>
    public void Submit()
    {
        Execute(onSubmit);
    }

    /// <summary>
    /// Shows the text on the label.
    /// </summary>
    public void UpdateLabel(bool resizePanel = true)
    {
        if (label == null) return;
        label.text = mValue;
    }

    private void Execute(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }
}
