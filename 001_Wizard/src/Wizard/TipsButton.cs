/*
 * Opens the first-time tips for the set type when the button is clicked, with a toggle sound. The
 * default Max means unset, so clicks do nothing until a type is set in the inspector or through
 * TipsType.
 */
using UnityEngine;

namespace Wizard
{
    public class TipsButton : MonoBehaviour
    {
        [SerializeField] private UIButton _button;

        [SerializeField] private FirstTips.TipsType _tipsType = FirstTips.TipsType.Max;
        public FirstTips.TipsType TipsType { set { _tipsType = value; } }

        private void Awake()
        {
            UIEventListener.Get(_button.gameObject).onClick = OnClickButton;
        }

        private void OnClickButton(GameObject clickedObject)
        {
            if (FirstTips.TipsType.Max == _tipsType) return;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            UIManager.GetInstance().StartFirstTips(_tipsType);
        }
    }
}
