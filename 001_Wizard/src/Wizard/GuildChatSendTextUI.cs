/*
 * Provides the guild chat text input panel. Init uses the PC input field and hides the mobile one.
 * It wires the toggle button to open or close the panel, strips newlines on submit and on
 * deselect, and sends the current text when the send button is pressed. CloseInputUI closes an
 * open panel, optionally clearing the text, and reports the close.
 */
using Cute;
using UnityEngine;
using UnityEngine.UI;

namespace Wizard
{
	public class GuildChatSendTextUI : MonoBehaviour
	{
		[SerializeField] private UIButton _buttonStartInput;
		[SerializeField] private GuildChatOpenCloseAnimation _uiOpenCloseAnimation;
		[SerializeField] private UIButton _buttonSendMessage;
		
		[SerializeField] private UIInputWizard _uiInputPC;
		[SerializeField] private UIInputWizard _uiInputMobile;

		private UIInputWizard _uiInput;
		
		private System.Action<GuildChatOpenCloseAnimation> _onCloseInputUI;


		// 開いているかどうか
		public bool IsOpen
		{
			get { return _uiOpenCloseAnimation.IsOpen; }
		}



		
		
		/// <summary>
		/// inputUIを初期化
		///
		/// onSendTextMessage ... メッセージ送信時
		/// onOpenInputUI ... UIが開いたとき
		/// onCloseStampListUI ... UIが閉じたとき
		/// 
		/// </summary>
		/// <param name="onSendTextMessage"></param>
		/// <param name="onOpenInputUI"></param>
		/// <param name="onCloseStampListUI"></param>
		public void Init(System.Action<string> onSendTextMessage, System.Action<GuildChatOpenCloseAnimation> onOpenInputUI, System.Action<GuildChatOpenCloseAnimation> onCloseStampListUI)
		{
			// 入力フォームを設定
			_uiInput = _uiInputPC;
			_uiInputMobile.gameObject.SetActive(false);

			_uiOpenCloseAnimation.Init(false);
			
			_onCloseInputUI = onCloseStampListUI;
			
			_buttonStartInput.onClick.Clear();
			_buttonStartInput.onClick.Add(new EventDelegate(() =>
			{
				// The state is toggled first, so the IsOpen check below sees the new state.
				_uiOpenCloseAnimation.ToggleStateAndStartAnimation();

				if (_uiOpenCloseAnimation.IsOpen)
				{
					// Selects the input field when the panel opens.
					UICamera.selectedObject = _uiInput.gameObject;
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
					onOpenInputUI.Call(_uiOpenCloseAnimation);
				}
				else
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
					_onCloseInputUI.Call(_uiOpenCloseAnimation);
				}
			}));
			
			
			// Newlines are removed on submit and again on deselect; for example, "hi\nall" becomes
			// "hiall".
			_uiInput.onSubmit.Clear();
			_uiInput.onSubmit.Add(new EventDelegate(() =>
			{
				// 改行が入っていたら除去
				_uiInput.value = _uiInput.value.Replace("\n", string.Empty);
			}));
			_uiInput.onDeselect.Clear();
			_uiInput.onDeselect.Add(new EventDelegate(() =>
			{
				// 改行が入っていたら除去
				_uiInput.value = _uiInput.value.Replace("\n", string.Empty);
			}));
		
			
			_buttonSendMessage.onClick.Clear();
			_buttonSendMessage.onClick.Add(new EventDelegate(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				
				// An empty field sends nothing, but the button sound still plays. The text is not
				// cleared after sending; CloseInputUI(true) clears it.
				if (_uiInput.value == string.Empty)
				{
					return;
				}
				
				onSendTextMessage.Call(_uiInput.value);
			}));
		}

		public void CloseInputUI(bool isClearText, System.Action onAnimationEndCallBack = null)
		{
			// When the panel is already closed this returns early, so even isClearText leaves the
			// text in place.
			if (!IsOpen)
			{
				return;
			}
			
			if (isClearText)
			{
				_uiInput.value = string.Empty;
			}
			
			// The close callback fires right after the animation starts, whereas
			// onAnimationEndCallBack is handed to the animation itself.
			_uiOpenCloseAnimation.StartCloseAnimation(onAnimationEndCallBack);
			
			// アニメーションを加えるときは、UI側が閉じたことを知らせるアニメーション終了後にする
			_onCloseInputUI.Call(_uiOpenCloseAnimation);
		}
	}
}
