/*
 * Drives a full-screen fade sprite from Update as a four-state machine. setFadeClose raises the
 * alpha to black, setFadeOpen lowers it to clear, and each fires its stored callback once when it
 * arrives. The sprite's BoxCollider is enabled while the screen is covered or fading, so it
 * swallows taps. Both setters also turn on the UIManager touch block, which only the end of a
 * fade-in or Close turns off.
 */
using UnityEngine;

public class FadeManager : MonoBehaviour
{

    [SerializeField]
    private UISprite feadSprite;
    private BoxCollider feadBox;

    public enum FadeScene {
        NONE,           //フェードなし
        FEAD_IN,        //画面をあける
        FEAD_OUT,       //画面をとじる
        BLACK
    }

    private FadeScene FadeNowScene;

    private System.Action OnFinishFadeoutCallback = null;
    private System.Action OnFinishFadeinCallback = null;
    /// <summary>
    /// Alpha change per second, so a full fade from 0 to 1 or back takes 0.5 s at any frame rate.
    /// </summary>
    private const float FADE_SPEED = 2.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        switch(FadeNowScene)
        {
            case FadeScene.NONE:    //何もしない
                feadSprite.alpha = 0.0f;
                feadBoxOnOff(false);
                break;
            case FadeScene.FEAD_OUT:
                
                feadSprite.alpha += FADE_SPEED * Time.deltaTime;
                feadBoxOnOff(true);

                if( feadSprite.alpha >= 1.0f )
                {
                    feadSprite.alpha = 1.0f;
                    // Moving to BLACK before calling the callback means the callback fires only
                    // once; BLACK then holds the alpha at 1 on every later frame.
                    FadeNowScene = FadeScene.BLACK;
                    if( this.OnFinishFadeoutCallback != null ) this.OnFinishFadeoutCallback();
                }
                break;
            case FadeScene.FEAD_IN:
                
                feadSprite.alpha -= FADE_SPEED * Time.deltaTime;
                feadBoxOnOff(true);
                
                if( feadSprite.alpha <= 0.0f )
                {
                    feadSprite.alpha = 0.0f;
                    feadBoxOnOff(false);
                    // The touch block set by setFadeOpen or setFadeClose is released here and not
                    // at the end of a fade-out, so input stays blocked while the screen is black.
                    UIManager.GetInstance().offNotTouch();
                                        
                    FadeNowScene = FadeScene.NONE;
                    if( this.OnFinishFadeinCallback != null ) this.OnFinishFadeinCallback();
                }
                break;
            case FadeScene.BLACK:
                feadSprite.alpha = 1.0f;
                feadBoxOnOff(true);
                break;
        }
    }
    
    public void setFadeOpen(System.Action onFinishCallback = null)
    {
        UIManager.GetInstance().OpenNotTouch();

        FadeNowScene = FadeScene.FEAD_IN;
        feadSprite.alpha = 1.0f;
        feadBoxOnOff(true);
        // A later call replaces any fade-in callback that has not fired yet.
        this.OnFinishFadeinCallback = onFinishCallback;
    }

    public void setFadeClose(System.Action onFinishCallback = null)
    {
        UIManager.GetInstance().OpenNotTouch();

        FadeNowScene = FadeScene.FEAD_OUT;
        feadSprite.alpha = 0.0f;
        // The collider is not enabled here; the FEAD_OUT case enables it on the next Update.
        this.OnFinishFadeoutCallback = onFinishCallback;
    }

    public void Close()
    {
        FadeNowScene = FadeScene.NONE;
        feadSprite.alpha = 0.0f;
        feadBoxOnOff(false);
        UIManager.GetInstance().offNotTouch();
    }
    
    public void setBlack()
    {
        FadeNowScene = FadeScene.BLACK;
        feadSprite.alpha = 1.0f;
        feadBoxOnOff(true);
    }
    
    private void feadBoxOnOff(bool flag)
    {
        if(feadBox == null)
        {
            // The collider is looked up from the fade sprite on first use and then cached.
            feadBox = feadSprite.GetComponent<BoxCollider>(); 
        }
        feadBox.enabled = flag;
    }
    
    //状態の確認
    public FadeScene getFadeScene()
    {
        return FadeNowScene;
    }
    
}
