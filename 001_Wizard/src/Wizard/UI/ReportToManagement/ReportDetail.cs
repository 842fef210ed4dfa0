/*
 * Wraps the report text field. It keeps a live character counter, shown red when the text is empty
 * or longer than MAX_INPUT_LENGTH, and lets the dialog attach its own change and select callbacks
 * after the counter's.
 */
using UnityEngine;

namespace Wizard.UI.ReportToManagement
{
    public class ReportDetail : MonoBehaviour
    {
        public delegate void StringDelegate(string inputText);
        

        [SerializeField] UIInputWizard _input;

        [SerializeField] UILabel _nowInputLengthLabel;
        [SerializeField] UILabel _maxInputLengthLabel;

        public const int MAX_INPUT_LENGTH = 500;
        

        void Awake()
        {
            SetNowInputLengthText(0);

            // EventDelegate.Set replaces any existing handlers, so Awake has to run before
            // AddChangeCallback and AddSelectCallback add theirs.
            EventDelegate.Set(_input.onChange, () =>
            {
                SetNowInputLengthText(_input.value.Length);
            });

            EventDelegate.Set(_input.onSelect, () =>
            {
            });
        }
        
        public void AddChangeCallback(StringDelegate onChange)
        {
            EventDelegate.Add(_input.onChange, () => {
                onChange(_input.value);
            });
        }

        public void AddSelectCallback(System.Action onSelect)
        {
            EventDelegate.Add(_input.onSelect, () => {
                onSelect();
            });
        }

        void SetNowInputLengthText(int length)
        {
            _nowInputLengthLabel.text = length.ToString();

            // 0 or 501 and more characters show red; 1 to 500 use the normal colour.
            bool isOver = (length <= 0 || MAX_INPUT_LENGTH < length);
            _nowInputLengthLabel.color = (isOver ? LabelDefine.TEXT_COLOR_RED : LabelDefine.TEXT_COLOR_NORMAL);
        }
    }
}
