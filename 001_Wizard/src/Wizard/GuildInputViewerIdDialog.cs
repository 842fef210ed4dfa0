/*
 * Wraps a viewer ID entry field. InitInput empties the field and replaces its change handlers with
 * the given action, IsIdLength checks for exactly nine characters, and InputValue parses the text
 * as an int.
 */
namespace Wizard
{
    using System;

    using UnityEngine;

    public class GuildInputViewerIdDialog : MonoBehaviour
    {
        [SerializeField]
        private UIInput _inputId = null;

        /// <summary>
        /// Nine digits always fit in an int, since 2147483647 has ten.
        /// </summary>
        private const int VIEWER_ID_LENGTH = 9;

        public int InputValue
        {
            get
            {
                // int.Parse throws a FormatException on empty or non-digit text; IsIdLength checks
                // only the length.
                return int.Parse(_inputId.value);
            }
        }

        public bool IsIdLength
        {
            get
            {
                return _inputId.value.Length == VIEWER_ID_LENGTH;
            }
        }

        public void InitInput(Action onChangeInputLength)
        {
            _inputId.value = string.Empty;

            // Clearing first leaves exactly one handler, so repeated InitInput calls do not invoke
            // the action several times.
            _inputId.onChange.Clear();
            _inputId.onChange.Add(new EventDelegate(()=> 
            {
                onChangeInputLength.Invoke();
            }));
        }
    }
}
