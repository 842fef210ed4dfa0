/*
 * Shows the splash screen: the logo fades in over 0.5 s, and 2.5 s after that fade starts it fades
 * out over 0.5 s. The splash view is then destroyed and the game switches to the title scene. A
 * tap on the background skips straight to the fade-out.
 */
using UnityEngine;
using System.Collections;

public class SplashUI : UIBase {
	[SerializeField]
	private UITexture DortedorLogo;
	[SerializeField]
	private UISprite BG;

	private Coroutine _fadeInOutCoroutine;
	public override void onFirstStart() {
		base.onFirstStart();
		// Zero-duration tweens set the start state at once: a transparent logo on a black
		// background.
		TweenAlpha.Begin(DortedorLogo.gameObject, 0, 0);
		TweenColor.Begin(BG.gameObject, 0, Color.black);
		_fadeInOutCoroutine = StartCoroutine(RunSplash());

		UIEventListener.Get(BG.gameObject).onClick += new UIEventListener.VoidDelegate(SkipEvent);
	}

	private void SkipEvent(GameObject g) {
		// The handler is removed first so a second tap cannot start another fade-out.
		UIEventListener.Get(BG.gameObject).onClick -= new UIEventListener.VoidDelegate(SkipEvent);
		StopCoroutine(_fadeInOutCoroutine);
		StartCoroutine(EndSplash());
	}

	private void StateGotoTitle()
	{
		Wizard.ToolboxGame.UIManager.DestroyView(UIManager.ViewScene.Splash);
		Wizard.ToolboxGame.UIManager.OffView(UIManager.ViewScene.Splash);
		Cute.Toolbox.SceneManager.ChangeScene(Cute.SceneType.Title, "");
	}

	private IEnumerator RunSplash() {
		TweenAlpha.Begin(DortedorLogo.gameObject, 0.5f, 1);
		yield return new WaitForSeconds(2.5f);
		StartCoroutine(EndSplash());
	}

	private IEnumerator EndSplash() {
		TweenAlpha.Begin(DortedorLogo.gameObject, 0.5f, 0);
		yield return new WaitForSeconds(0.5f);
		StateGotoTitle();
	}
}
