/*
 * Shows one line of read-only text as a setting row, with a separator line that callers can
 * toggle; Awake blanks the text and hides the separator, so values set before Awake runs are
 * overwritten.
 */
using MessagePack;
using UnityEngine;

namespace Wizard
{
    namespace Dialog
    {
        namespace Setting
        {
			public class ItemLabel : Item
			{
                [SerializeField]
                private SettingBase _parant;
                [SerializeField]
                private UILabel _label;
                [SerializeField]
                private GameObject _separatorLineObj;

                private void Awake()
                {
                    _label.text = string.Empty;
                    _separatorLineObj.SetActive(false);
                }

                public void SetValue(string text)
                {
                    _label.text = text;
                }
                public string GetValue()
                {
                    return _label.text;
                }

                /// <summary>
                /// Callbacks passed here are dropped, since nothing in this class raises a change
                /// event.
                /// </summary>
                public override void AddChangeCallback(EventDelegate.Callback callback) { }
                public override void SetActive_SeparatorLine(bool isActive)
                {
                    _separatorLineObj.SetActive(isActive);
                }
            }
        }
    }
}
