/*
 * Shows the story ending credits. onFirstStart fills nine labels from system text and starts the
 * scrolling end-roll tween. It wires both the tween's finish and the skip button to the same exit
 * path. Whichever fires first wins: it waits 5 s after the roll or no time after a skip. It then
 * changes the view to area select and destroys this view.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Wizard
{
  	//:::::::::::::::::::::::::::::::::::::::::::::::
    //Ending
    public class Ending : UIBase {
        
        [SerializeField]
        UILabel[] m_PrologueLabel;
        
        [SerializeField]
        TweenPosition EndRollTweenPos;
        
        [SerializeField]
        NguiObjs m_BtnSkip;
        
        /// <summary>
        /// Guards the exit so the tween finish and the skip button cannot both start a scene
        /// change.
        /// </summary>
        bool isFinished = false;
        
        public override void onFirstStart()
        {
            
            isFinished = false;
            
            SystemText systemtext = Data.SystemText; 
            
            // m_PrologueLabel must hold at least nine labels, indices 0 to 8.
            m_PrologueLabel[0].text  = systemtext.Get("Story_Ending_0001");
            m_PrologueLabel[1].text  = systemtext.Get("Story_Ending_0002");
            m_PrologueLabel[2].text  = systemtext.Get("Story_Ending_0003");
            m_PrologueLabel[3].text  = systemtext.Get("Story_Ending_0004");
            m_PrologueLabel[4].text  = systemtext.Get("Story_Ending_0005");
            m_PrologueLabel[5].text  = systemtext.Get("Story_Ending_0006");
            
            m_PrologueLabel[6].text  = systemtext.Get("Story_Ending_0007");
            m_PrologueLabel[7].text  = systemtext.Get("Story_Ending_0008");
            m_PrologueLabel[8].text  = systemtext.Get("Story_Ending_0009");
            
            m_BtnSkip.labels[0].text  = "Skip";

            EndRollTweenPos.PlayForward();
            // EventDelegate.Set replaces existing handlers rather than adding to them, so each
            // event ends up with exactly one handler.
            EventDelegate.Set(EndRollTweenPos.onFinished, this.OnFinishEnding);
            
            EventDelegate.Set(m_BtnSkip.buttons[0].onClick, this.OnSkipEnding);
            
            UIManager.GetInstance().OnReadyViewScene( true );
        }
        
        void OnFinishEnding()
        {
            if( isFinished ) return;
            isFinished = true;
            
            StartCoroutine( WaitToEnding( 5.0f ) );  
        }
        
        void OnSkipEnding()
        {
            if( isFinished ) return;
            isFinished = true;
            
            StartCoroutine( WaitToEnding( 0.0f ) );
        }
        
        IEnumerator WaitToEnding( float waittime = 5.0f )
        {
            
            yield return new WaitForSeconds(waittime);
            
            var param = new UIManager.ChangeViewSceneParam();
            param.IsDestroy_CurrentView = true;
            
            // IsDestroy_CurrentView is set so that the ending view is destroyed when area select
            // opens.
            UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.AreaSelect, param );
        }
    }
}
