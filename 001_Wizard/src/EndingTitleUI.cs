/*
 * Plays the ending title sequence. PlayEnding shows the panel, resets the sprites and label to
 * their start state, and starts a coroutine. The coroutine fires effects through the effect
 * manager and animates the title with NGUI tweens and iTween on a fixed timeline. After 9.3
 * seconds of waits in total, it hides the panel again and invokes m_onAllEnd.
 */
using UnityEngine;
using System.Collections;

public class EndingTitleUI : MonoBehaviour
{
    [SerializeField]
    private UIPanel MainPanel = null;
    [SerializeField]
    private UISprite TitleBack = null;
    [SerializeField]
    private UISprite TitleFront = null;
    [SerializeField]
    private UILabel  TobeLabel = null;
    [SerializeField]
    private TypewriterEffect TobeTypewriter = null;

    /// <summary>
    /// Invoked once at the very end of RunEnding, after the panel has been hidden; it may be left
    /// null.
    /// </summary>
    public System.Action m_onAllEnd = null;

    void Start()
    {
        // PlayEnding needs to run after this, because Start sets the panel alpha back to zero.
        MainPanel.alpha = 0.0f;
    }

    public void PlayEnding()
    {
        MainPanel.alpha = 1.0f;
        TitleBack.alpha = 0.0f;
        TitleFront.alpha = 1.0f;
        // The front title starts with zero fill and is revealed later through UpdateTitleAmount.
        TitleFront.fillAmount = 0.0f;
        TobeLabel.alpha = 0.0f;

        StartCoroutine( RunEnding() );
    }

    IEnumerator RunEnding()
    {
        //背景の切り替え
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ENDING_IN_1, Vector3.zero, null);

        //暗転解除
        yield return new WaitForSeconds(3.0f);

        //エフェクト１
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ENDING_LOGO_1, Vector3.zero, null);

        yield return new WaitForSeconds(0.5f);
        TweenAlpha.Begin(TitleBack.gameObject, 0.5f, 1.0f);
        // The back title starts at double size and shrinks to normal over 0.5 s while it fades in.
        TitleBack.transform.localScale = Vector3.one * 2.0f;
        iTween.ScaleTo(TitleBack.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));

        yield return new WaitForSeconds(0.5f);
        // iTween calls UpdateTitleAmount by name every frame with values from 0 to 1 over 0.7 s,
        // so that method must keep its name and its single float parameter.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.7f, "onupdate", "UpdateTitleAmount", "easetype", iTween.EaseType.easeInQuad));

        yield return new WaitForSeconds(1.0f);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ENDING_TEXT_1, TobeTypewriter.transform.position, null);
        
        TobeLabel.alpha = 1.0f;
        TobeTypewriter.ResetToBeginning();

        yield return new WaitForSeconds(2.0f);
        TweenAlpha.Begin(TitleFront.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(TobeTypewriter.gameObject, 0.5f, 0.0f);

        yield return new WaitForSeconds(0.3f);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ENDING_LOGO_2, Vector3.zero, null);
        TitleBack.alpha = 0.0f;

        yield return new WaitForSeconds(2.0f);

        MainPanel.alpha = 0.0f;
        if( this.m_onAllEnd != null ) this.m_onAllEnd();
    }

    void UpdateTitleAmount(float value)
    {
        TitleFront.fillAmount = value;
    }
}
