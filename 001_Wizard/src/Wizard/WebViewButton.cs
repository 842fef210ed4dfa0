using UnityEngine;

namespace Wizard
{
    public class WebViewButton : MonoBehaviour
    {
        [SerializeField] private UIButton _button;

        [SerializeField] private UIManager.WebViewType _webViewType;
        public UIManager.WebViewType WebViewType { set { _webViewType = value; } }

        private void Awake()
        {
            // "=" replaces any earlier click handler on this button.
            UIEventListener.Get(_button.gameObject).onClick = OnClickButton;
        }

        private void OnClickButton(GameObject clickedObject)
        {
            // NONE is treated as unset, so a click does nothing until a type is assigned.
            if(UIManager.WebViewType.NONE == _webViewType) return;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            UIManager.GetInstance().OpenWebView(_webViewType);
        }
    }
}
