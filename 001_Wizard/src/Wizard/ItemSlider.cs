/*
 * Implements a slider setting row that shows its value as a whole number from 0 to 10 and plays a
 * slide sound when that number changes. Awake registers the label-updating callback on the
 * slider's onChange, and SetValue clears a flag so the next change after it updates the label
 * without sound. SetLooks swaps the foreground and thumb sprite names between on and off looks.
 */
using MessagePack;
using UnityEngine;

namespace Wizard
{
    namespace Dialog
    {
        namespace Setting
        {
			public class ItemSlider : Item
			{
                [SerializeField]
                private SettingBase m_parant;
                [SerializeField]
                private UILabel m_titleLabel;
                [SerializeField]
                private UILabel m_valueLabel;
                [SerializeField]
                private UISlider m_slider;
                [SerializeField]
                private UISprite m_foregroundSprite;
                [SerializeField]
                private UISprite m_thumbSprite;
                [SerializeField]
                private GameObject m_separatorLineObj;

                private const string FOREGROUND_ON_SPRITE_NAME = "gauge_level";
                private const string FOREGROUND_OFF_SPRITE_NAME = "gauge_off";
                private const string THUMB_ON_SPRITE_NAME = "btn_gauge_on";
                private const string THUMB_OFF_SPRITE_NAME = "btn_gauge_off";

                /// <summary>
                /// False after SetValue and before the first change; the first callback that sees
                /// false only sets it to true and skips the sound.
                /// </summary>
                private bool m_isPlaySe;

                private void Awake()
                {
                    m_titleLabel.text = string.Empty;
                    m_valueLabel.text = string.Empty;
                    m_separatorLineObj.SetActive(false);

                    AddChangeCallback(() =>
                    {
                        string newValue;
                        // Scales the 0–1 slider value and rounds up: 0.43 gives 4.3, shown as 5; 0
                        // gives 0 and 1 gives 10.
                        int parcent = Mathf.CeilToInt(m_slider.value * 10f);
                        newValue = parcent.ToString();
                        // Compared before the label is overwritten, so the sound plays only when
                        // the shown number changes; moving from 0.41 to 0.45 shows 5 both times
                        // and stays silent.
                        bool isSeValue = (m_valueLabel.text != newValue);
                        m_valueLabel.text = newValue;

                        if (m_isPlaySe)
                        {
                            if (isSeValue)
                            {
                                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BAR_SLIDE);
                            }
                        }
                        else
                        {
                            m_isPlaySe = true;
                        }
                    });
                }

                public void SetValue(float value)
                {
                    m_slider.value = value;
                    // Cleared after the assignment, so any callback raised by that assignment
                    // still runs under the previous flag, and the next change afterwards is
                    // silent.
                    m_isPlaySe = false;
                }

                public float GetValue()
                {
                    return m_slider.value;
                }

                public void SetTitleLabel(string title)
                {
                    m_titleLabel.text = title;
                }

                public void SetLooks(bool isOn)
                {
                    m_foregroundSprite.spriteName = isOn ? FOREGROUND_ON_SPRITE_NAME : FOREGROUND_OFF_SPRITE_NAME;
                    m_thumbSprite.spriteName = isOn ? THUMB_ON_SPRITE_NAME : THUMB_OFF_SPRITE_NAME;
                }

                public override void AddChangeCallback(EventDelegate.Callback callback)
                {
                    EventDelegate.Add(m_slider.onChange, callback);
                }

                public void AddDragFinishedCallback(UIProgressBar.OnDragFinished callback)
                {
                    // Drag-finished callbacks fire once when a drag ends, unlike change callbacks,
                    // which fire on each value change.
                    m_slider.onDragFinished += callback;
                }

                public override void SetActive_SeparatorLine(bool isActive)
                {
                    m_separatorLineObj.SetActive(isActive);
                }

                public void SetScrollView(UIScrollView view)
                {
                    // Expects a UIDragScrollView on the slider or one of its children, since none
                    // is added here.
                    UIDragScrollView dragScrollView = m_slider.gameObject.GetComponentInChildren<UIDragScrollView>();
                    dragScrollView.enabled = true;
                    dragScrollView._dragEnabled = false;
                    dragScrollView.scrollView = view;
                }
            }
        }
    }
}
