/*
 * Shows a one-button dialog asking whether to approve the opponent's evolution, and closes it when
 * the player's turn ends. The ConfirmationButton object is moved under the dialog's first button
 * while the dialog is open and returned to its earlier parent on close. Card touches are blocked
 * for the same span by a vfx registered on show and ended on close.
 */
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI {
	public class EvolutionConfirmation
	{
	    public bool IsPossibleToClose { get; set; }
	    public GameObject ConfirmationButton { get; private set; }

	    private DialogBase _dialog;
	    
	    /// <summary>
	    /// IsPossibleToClose starts true, so the dialog's fade button is enabled unless the caller
	    /// changes it before Show; the button object starts inactive under parent.
	    /// </summary>
	    public EvolutionConfirmation(Transform parent)
	    {
	        IsPossibleToClose = true;
	        ConfirmationButton = new GameObject();
	        ConfirmationButton.SetActive(false);
	        ConfirmationButton.transform.parent = parent;
	        ConfirmationButton.transform.localScale = Vector3.one;
	    }
	    
	    /// <summary>
	    /// 進化承認ダイアログを出すかどうかのボタンは別に用意して渡す必要がある。
	    /// </summary>
	
	    public DialogBase Show(BattlePlayer battlePlayer) {
	        // 各ターン開始時にダイアログを閉じるイベントに追加
	        // ここで追加しているのは念のため。本来ならEvolutionConfirmationのアタッチのタイミングで行うべし。
	        battlePlayer.OnTurnEnd -= HideOnTurnEnd;
	        // Removing first keeps the handler from being attached twice when Show runs more than
	        // once.
	        battlePlayer.OnTurnEnd += HideOnTurnEnd;
	        
	        var canNotTouchVfx = new CanNotTouchCardVfx();
			// The blocking vfx is ended in OnClose, so touches stay blocked until the dialog
			// closes.
			BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchVfx);
			
	        var data = Data.SystemText;
	        _dialog = UIManager.GetInstance().CreateDialogClose(false);
	        _dialog.SetButtonLayout(DialogBase.ButtonLayout.YellowBtn);
	        _dialog.SetTitleLabel(data.Get("Common_0021")); // 進化承認確認
	        _dialog.SetText(data.Get("Battle_0119"), false); // 「これより相手の進化を承認しますか？」
	        _dialog.SetButtonText(data.Get("Dia_Battle_002_Button"), null, null); // はい
	        _dialog.SetFadeButtonEnabled(IsPossibleToClose);
	        
	        // A dialog that cannot be closed is moved with its back view to the Loading layer and
	        // raised to panel depth 1000.
	        if (!IsPossibleToClose)
		    {
		        var loadingLayer = LayerMask.NameToLayer("Loading");
		        _dialog.gameObject.SetLayer(loadingLayer, true);

		        _dialog.SetPanelDepth(1000);
		        _dialog.SetBackViewLayer(loadingLayer);
		    }
		    
			
			// Captured before reparenting so OnClose can put the button back where it was.
			var oldParent = ConfirmationButton.transform.parent;
			_dialog.OnClose = () => {
				canNotTouchVfx.End();
				ConfirmationButton.transform.parent = oldParent;
				_dialog = null;
			};
			
			ConfirmationButton.transform.parent		  = _dialog.button1.transform;
			ConfirmationButton.transform.localPosition = Vector3.zero;
			ConfirmationButton.transform.localScale    = Vector3.one;
			
			return _dialog;
		}
		
		/// <summary>
		/// Adapts Hide to the OnTurnEnd signature; the skill processor argument is ignored.
		/// </summary>
		private VfxBase HideOnTurnEnd(SkillProcessor _) {
			return Hide();
		}
		
		/// <summary>
		/// Closes and forgets the open dialog if there is one, and returns NullVfx in either case.
		/// </summary>
		private VfxBase Hide() {
			if (_dialog != null) {
				_dialog.Close();
				_dialog = null;
			}
			
			return NullVfx.GetInstance();
		}
	}
}
