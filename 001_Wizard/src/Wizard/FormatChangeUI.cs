/*
 * Shows the Rotation, Unlimited and PreRotation format buttons and keeps them in sync with the
 * selected format. Init records the starting format and callback, and wires each button. Each
 * click goes through OnClickChangeFormatBtn, which swaps the "_on"/"_off" suffix in every button's
 * normal sprite name and then reports the new format. The PreRotation button, and the centred
 * Unlimited sprites, are used only while a prerelease status is active.
 */
using UnityEngine;

namespace Wizard
{
    public class FormatChangeUI : MonoBehaviour
    {
        const string UNLIMITED_SPRITE_ENABLE_PRE_RELEASE_OFF = "btn_unlimited_center_off";
        const string UNLIMITED_SPRITE_ENABLE_PRE_RELEASE_ON = "btn_unlimited_center_on";

        [SerializeField]
        UIButton _btnRotation;
        [SerializeField]
        UIButton _btnUnlimited;
        [SerializeField]
        UIButton _btnPreRotation;

        Format _currentFormat;
        System.Action<Format> _onChangeFormat;

        public void Init(Format defaultFormat, System.Action<Format> onChangeFormat)
        {
            // During prerelease a third button is shown, so Unlimited switches to the centred
            // sprite pair. These names carry the "_off"/"_on" suffixes that RenameSpriteString
            // swaps.
            if (Prerelease.Status != Prerelease.eStatus.NONE)
            {
                _btnUnlimited.normalSprite = UNLIMITED_SPRITE_ENABLE_PRE_RELEASE_OFF;
                _btnUnlimited.pressedSprite = UNLIMITED_SPRITE_ENABLE_PRE_RELEASE_ON;
            }

            _currentFormat = defaultFormat;
            _onChangeFormat = onChangeFormat;
            _btnRotation.onClick.Add(new EventDelegate(() => OnClickChangeFormatBtn(Format.Rotation)));
            _btnUnlimited.onClick.Add(new EventDelegate(() => OnClickChangeFormatBtn(Format.Unlimited)));
            _btnPreRotation.onClick.Add(new EventDelegate(() => OnClickChangeFormatBtn(Format.PreRotation)));
            // The PreRotation button is hidden outside prerelease. Its sprite is still renamed on
            // every format change.
            _btnPreRotation.gameObject.SetActive(Prerelease.Status != Prerelease.eStatus.NONE);
            // Sets the starting sprites without playing a sound or calling the callback.
            UpdateFormatBtnSprite(defaultFormat);
        }

        void OnClickChangeFormatBtn(Format format)
        {
            // Clicking the format that is already selected does nothing: there is no sound, no
            // sprite change and no callback.
            if (_currentFormat == format)
            {
                return;
            }

            _currentFormat = format;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            // Sprites are updated before the callback runs. A null callback is allowed and only
            // skips the notification.
            UpdateFormatBtnSprite(format);
            if (_onChangeFormat == null)
            {
                return;
            }

            _onChangeFormat(format);
        }

        // onのテキストがあるものを、offにしてonを消す
        // offのテキストがあるものを、onにしてonを足す
        string RenameSpriteString(string str, bool isEnable)
        {
            // Every occurrence of the suffix is replaced, and a name that already has the target
            // suffix is left unchanged. For example, enabling "btn_unlimited_center_off" gives
            // "btn_unlimited_center_on".
            string replaceWord = !isEnable ? "_on" : "_off";
            string toWord = !isEnable ? "_off" : "_on";
            return str.Replace(replaceWord, toWord);
        }

        void UpdateFormatBtnSprite(Format inFormat)
        {
            // Only normalSprite is renamed; pressedSprite keeps whatever it was given. A format
            // outside these three cases changes no sprite.
            switch (inFormat)
            {
                case Format.Rotation:
                    _btnRotation.normalSprite = RenameSpriteString(_btnRotation.normalSprite, true);
                    _btnUnlimited.normalSprite = RenameSpriteString(_btnUnlimited.normalSprite, false);
                    _btnPreRotation.normalSprite = RenameSpriteString(_btnPreRotation.normalSprite, false);
                    break;
                case Format.Unlimited:
                    _btnRotation.normalSprite = RenameSpriteString(_btnRotation.normalSprite, false);
                    _btnUnlimited.normalSprite = RenameSpriteString(_btnUnlimited.normalSprite, true);
                    _btnPreRotation.normalSprite = RenameSpriteString(_btnPreRotation.normalSprite, false);
                    break;
                case Format.PreRotation:
                    _btnRotation.normalSprite = RenameSpriteString(_btnRotation.normalSprite, false);
                    _btnUnlimited.normalSprite = RenameSpriteString(_btnUnlimited.normalSprite, false);
                    _btnPreRotation.normalSprite = RenameSpriteString(_btnPreRotation.normalSprite, true);
                    break;
            }
        }
    }
}
