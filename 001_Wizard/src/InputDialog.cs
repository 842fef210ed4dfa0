using UnityEngine;

/// <summary>
/// The input area of a dialog made by UIManager.CreateInputDialogClose: the text field, a label
/// above and below it, and a toggle shown only when asked for.
/// </summary>
public class InputDialog : MonoBehaviour
{
	[SerializeField]
	private UIInput _input;

	[SerializeField]
	private UILabel _topLabel;

	[SerializeField]
	private UILabel _bottomLabel;

	[SerializeField]
	private UIToggle _toggle;

	private string _inputText = string.Empty;
	private bool _isToggleChecked;

	/// <summary>
	/// The text in the field.
	/// </summary>
	public string InputAreaLabel
	{
		get { return _input != null ? _input.value : _inputText; }
		set
		{
			_inputText = value ?? string.Empty;
			if (_input != null)
			{
				_input.value = _inputText;
			}
		}
	}

	public string TopLabelText
	{
		set
		{
			if (_topLabel != null)
			{
				_topLabel.text = value;
			}
		}
	}

	public string BottomLabelText
	{
		set
		{
			if (_bottomLabel != null)
			{
				_bottomLabel.text = value;
			}
		}
	}

	public bool EnableToggleDisplay
	{
		set
		{
			if (_toggle != null)
			{
				_toggle.gameObject.SetActive(value);
			}
		}
	}

	public bool ToggleChecked
	{
		get { return _toggle != null ? _toggle.value : _isToggleChecked; }
		set
		{
			_isToggleChecked = value;
			if (_toggle != null)
			{
				_toggle.value = value;
			}
		}
	}
}
