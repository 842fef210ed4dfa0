/*
 * Drives one settings row with a title, an optional state text and a check toggle, whose sprite
 * and state text follow the toggle's value. Awake clears the labels, hides the state text and
 * separator, and hooks a change callback that redraws the row and plays the on or off sound.
 * m_isPlaySe is shared between SetValue and that callback, so SetValue can mute the one change it
 * causes. The sprite-name and state-text setters redraw at once, so the row matches the current
 * value. The enable setters switch whether the row takes touches, and the looks setters only tint
 * it.
 */
using UnityEngine;

namespace Wizard
{
	namespace Dialog
	{
		namespace Setting
		{
			/// <summary>
			/// ON/OFFを切り替える行. The state text beside the toggle shows the ON or OFF text of the
			/// current value; a change plays the toggle sound, except one made by SetValue.
			/// </summary>
			public class ItemToggle : Item
			{
				[SerializeField]
				private UILabel m_titleLabel;
				[SerializeField]
				private UILabel m_stateLabel;
				[SerializeField]
				private UIToggle m_toggle;
				[SerializeField]
				private UISprite m_toggleSprite;
				[SerializeField]
				private UIButton m_button;
				[SerializeField]
				private BoxCollider m_collider;
				[SerializeField]
				private GameObject m_separatorLineObj;

				private static readonly Color LOOKS_NORMAL_COLOR = Color.white;
				private static readonly Color LOOKS_DISABLE_COLOR = Color.gray;

				/// <summary>
				/// Defaults until SetSpriteONName or SetSpriteOFFName replace them; UpdateLooks
				/// picks one by the toggle's value.
				/// </summary>
				private string m_spriteOnName = "btn_check_on";
				private string m_spriteOffName = "btn_check_off";
				/// <summary>
				/// Empty until SetStateText, so the state label shows nothing before then.
				/// </summary>
				private string m_stateOnText = string.Empty;
				private string m_stateOffText = string.Empty;
				private bool m_isPlaySe = true;

				private void Awake()
				{
					m_titleLabel.text = string.Empty;
					m_stateLabel.text = string.Empty;
					// Stays hidden until SetActive_StateText(true), even after SetStateText fills
					// it.
					m_stateLabel.gameObject.SetActive(false);
					m_separatorLineObj.SetActive(false);

					AddChangeCallback(() =>
					{
						UpdateLooks();
						if (m_isPlaySe)
						{
							GameMgr.GetIns().GetSoundMgr().PlaySe(m_toggle.value ? Se.TYPE.SYS_TOGGLE_ON : Se.TYPE.SYS_TOGGLE_OFF);
						}
						// Reset after every change, so a silent SetValue mutes only the change it
						// caused.
						m_isPlaySe = true;
					});
				}

				private void UpdateLooks()
				{
					m_toggleSprite.spriteName = m_toggle.value ? m_spriteOnName : m_spriteOffName;
					m_stateLabel.text = m_toggle.value ? m_stateOnText : m_stateOffText;
				}

				/// <param name="isSilent">鳴らさずに切り替える</param>
				public void SetValue(bool value, bool isSilent = false)
				{
					// Cleared before the value is written so that, with isSilent true, a change
					// callback raised by this write skips the sound.
					m_isPlaySe = !isSilent;
					m_toggle.value = value;
					// Set back here as well, because a write that leaves the value unchanged
					// raises no callback to reset the flag.
					m_isPlaySe = true;
					// Redrawn directly so the looks are right even when no change callback ran.
					UpdateLooks();
				}

				public bool GetValue()
				{
					return m_toggle.value;
				}

				public void SetTitleLabel(string title)
				{
					m_titleLabel.text = title;
				}

				public void SetTitleTextLocalPos(Vector3 localPos)
				{
					m_titleLabel.transform.localPosition = localPos;
				}

				public void SetStateText(string onText, string offText)
				{
					m_stateOnText = onText;
					m_stateOffText = offText;
					UpdateLooks();
				}

				public void SetStateTextLocalPos(Vector3 localPos)
				{
					m_stateLabel.transform.localPosition = localPos;
				}

				public void SetActive_StateText(bool isActive)
				{
					m_stateLabel.gameObject.SetActive(isActive);
				}

				public void SetToggleLocalPos(Vector3 localPos)
				{
					m_toggle.transform.localPosition = localPos;
				}

				public void SetSpriteONName(string spriteName)
				{
					m_spriteOnName = spriteName;
					UpdateLooks();
				}

				public void SetSpriteOFFName(string spriteName)
				{
					m_spriteOffName = spriteName;
					UpdateLooks();
				}

				/// <summary>
				/// 押せるか (押せないときはボタンの当たりを消す)
				/// </summary>
				public void SetButtonEnable(bool isEnable)
				{
					m_button.isEnabled = isEnable;
					m_collider.enabled = isEnable;
				}

				/// <summary>
				/// 切り替えられるか (見た目はそのまま)
				/// </summary>
				public void SetToggleEnable(bool isEnable)
				{
					// Unlike SetButtonEnable, this leaves the UIButton enabled, so the row keeps
					// its normal look while ignoring touches.
					m_collider.enabled = isEnable;
				}

				/// <summary>
				/// 文字を通常の色か、使えない色にする
				/// </summary>
				public void SetLabelLooks(bool isNormal)
				{
					m_titleLabel.color = isNormal ? LOOKS_NORMAL_COLOR : LOOKS_DISABLE_COLOR;
					m_stateLabel.color = isNormal ? LOOKS_NORMAL_COLOR : LOOKS_DISABLE_COLOR;
				}

				public void SetToggleLooks(bool isNormal)
				{
					m_toggleSprite.color = isNormal ? LOOKS_NORMAL_COLOR : LOOKS_DISABLE_COLOR;
				}

				public void SetScrollView(UIScrollView view)
				{
					// Points the drag component on the toggle at the given view, so a drag that
					// starts on the toggle scrolls the list.
					UIDragScrollView dragScrollView = m_toggle.gameObject.GetComponentInChildren<UIDragScrollView>();
					dragScrollView.enabled = true;
					dragScrollView.scrollView = view;
				}

				public override void AddChangeCallback(EventDelegate.Callback callback)
				{
					// EventDelegate.Add adds to the toggle's onChange list, so the callback runs
					// together with the one Awake registers.
					EventDelegate.Add(m_toggle.onChange, callback);
				}

				public override void SetActive_SeparatorLine(bool isActive)
				{
					m_separatorLineObj.SetActive(isActive);
				}
			}
		}
	}
}
