/*
 * Wraps the guild description input: setting the value writes both the input and a separate label,
 * while reading returns only the input's text.
 */
namespace Wizard
{
    using UnityEngine;

    public class GuildInputDescriptionDialog : MonoBehaviour
    {
        [SerializeField]
        private UIInput _inputText = null;
        [SerializeField]
        private UILabel _labelText = null;

        public string InputValue
        {
            get
            {
                return _inputText.value;
            }
            set
            {
                _inputText.value = value;
                _labelText.text = value;
            }
        }
    }
}
