/*
 * Shows one tribe type as a labelled toggle and reports changes of its state. Code sets the state
 * through SetSelected and Reset, which write both the toggle and a cached copy. The change handler
 * registered in Start plays a check or release sound, updates the cache and invokes OnValueChange,
 * but only when the toggle value differs from the cache.
 */
using System;
using UnityEngine;

namespace Wizard
{
    public class TypeFilterSingle : MonoBehaviour
    {
        [SerializeField]
        private UILabel _label;
        [SerializeField]
        private UIToggle _toggle;

        public bool IsSelected { get { return _toggle.value; } }
        public CardBasePrm.TribeType Type { get; private set; }

        public void SetSelected()
        {
            this.Value = true;
        }

        public void Reset()
        {
            this.Value = false;
        }

        private bool Value
        {
            set {
                _toggle.value = value;
                _cacheSelected = value;
            }
        }

        public string TribeText { get { return DataMgr.GetTribeNameByKey((int)this.Type); } }

        public Action OnValueChange { get; set; }

        void Start()
        {
            EventDelegate.Add(_toggle.onChange, () =>
            {
                // A notification whose value equals the cached state is ignored, so repeated
                // notifications for one state make no sound and no callback.
                if (_toggle.value == _cacheSelected)
                    return;

                GameMgr.GetIns().GetSoundMgr().PlaySe(_toggle.value ? Se.TYPE.SYS_SELECT_CHECKED : Se.TYPE.SYS_SELECT_RELEASE);
                _cacheSelected = _toggle.value;

                Action onValueChange = this.OnValueChange;
                if (onValueChange != null)
                    onValueChange();
            });
        }

        public void Initialize(CardBasePrm.TribeType tribe) {
            this.Type = tribe;
            _label.text = this.TribeText;
        }

        private bool _cacheSelected;
    }
}
