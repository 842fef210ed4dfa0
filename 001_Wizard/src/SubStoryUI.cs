/*
 * UIBase screen that reports its view scene ready when opened, and after asset-bundle loading
 * starts a coroutine polling Wizard.Global.IS_LOAD_ALLDONE each frame.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

public class SubStoryUI : UIBase
{
    [SerializeField]
    private UIButton returnButton;

    [SerializeField]
    private UIButton MenuButton;

    public override void onFirstStart()
    {
        base.onFirstStart();
    }

    protected override void onOpen()
    {
        UIManager manager = UIManager.GetInstance();
        // Readiness is reported before base.onOpen runs, with no callbacks passed.
        manager.OnReadyViewScene(true,null,null);
        base.onOpen();
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override void assetBundleEnd()
    {
        StartCoroutine(WaitForSetup());
        base.assetBundleEnd ();
    }

    private IEnumerator WaitForSetup()
    {
        while (!Wizard.Global.IS_LOAD_ALLDONE)
        {
            yield return null;
        }
    }
}
