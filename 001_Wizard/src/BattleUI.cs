/*
 * Prepares the battle view. On first start it removes the previous views, the footer menu and
 * assets that are not needed. On each open it runs a coroutine that waits for the global load
 * flag, creates the battle manager and hands it the battle control. On the first open only, it
 * preloads a fixed list of prefabs. It then sets up enemy AI and starts the loader's wait, raising
 * OnEndSetup from the loader's callback. Once the loader reports that loading has ended, it
 * initialises the battle control.
 */
using System.Collections;
using UnityEngine;
using Cute;
using System;
using Wizard;

public class BattleUI : UIBase
{

    [SerializeField]
    private SBattleLoad m_SBattleLoad;

    [SerializeField]
    private BattleControl m_BattleControl;

    /// <summary>
    /// The game manager is fetched lazily in WaitForSetUp and kept for later opens.
    /// </summary>
    private GameMgr m_GameMgrIns;

    /// <summary>
    /// Cleared before the first preload, so reopening the view skips InitBattleBase.
    /// </summary>
    private bool isFirstLoad = true;

    /// <summary>
    /// Raised from the handler that WaitForSetUp attaches to the loader's end-of-wait callback.
    /// </summary>
    public event Action OnEndSetup = null;
    
    public override void onFirstStart()
    {
        base.onFirstStart();

        /*
            Battle最適化対応　シーン切り替えを行わないのでここに処理を集約

            同様にHomeBattleEndも参照のこと
        */
        UIManager UIMgr = UIManager.GetInstance();
        // 切り替え前のviewをDestory
        UIMgr.DestroyView(UIManager.ViewScene.MyPage);              // MyPageUI
        UIMgr.DestroyView(UIManager.ViewScene.CommonBackGround);    // CommonBackGroundUI

        // 下部メニューを破棄
        UIMgr.DisposeFooterMenu();

        // 読み込まないアセットを解放
        UIMgr.AssetBundleLeaveRemove(UIManager.ViewScene.Battle);
    }


    protected override void onOpen()
    {
        base.onOpen();
        StartCoroutine(WaitForSetUp());
    }


    IEnumerator WaitForSetUp()
    {
        // Checks once per frame, so nothing below runs until global loading is done.
        while (!Global.IS_LOAD_ALLDONE)
        {
            yield return null;
        }

        if( null == m_GameMgrIns ) {
            m_GameMgrIns = GameMgr.GetIns();
        }
        // The battle manager is created here, before SetupEnemyAI reaches it through
        // BattleMgrBase.GetIns().
        m_GameMgrIns.CreateBattleMgr();
        GameMgr.GetIns().SetBattleCtrl(m_BattleControl);

        if( isFirstLoad ) {
            isFirstLoad = false;
            // Preloading is awaited, so enemy AI setup starts only after every prefab has loaded.
            yield return StartCoroutine(InitBattleBase());
        }

        BattleMgrBase.GetIns().SetupEnemyAI();

        // The handler is attached before WaitCallBack is called, so it is in place whenever that
        // call raises the callback.
        m_SBattleLoad.OnEndWaitCallBack += () =>
        {
            OnEndSetup.Call();
        };

        m_SBattleLoad.WaitCallBack();

        // Once the scene has handed its parts to the manager, the battle control loads the opponent and starts the opening.
        while (!m_SBattleLoad.isLoadEnd)
        {
            yield return null;
        }
        m_BattleControl.Init();
    }


    /// <summary>
    /// Loads each prefab in turn, and each load starts only after the previous one finishes.
    /// </summary>
    IEnumerator InitBattleBase()
    {
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/CardDeco/SkillIcon"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/CardDeco/Name"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/CardDeco/SkillDisc"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/CardDeco/DeathIcon"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/Arrow"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/ArrowEvo"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/ArrowHead"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/AlertDialogue"));

        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/BattleStart"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/BattleResultNew"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/StatusPanelP"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/StatusPanelE"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/DetailPanel"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/TurnPanel"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/Container/BattleSubUI"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/Menu/BattleMenuBG"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/MulliganInfo"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/DrawCardSelectInfo"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/SideLogP"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/SideLogE"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/SideLogESelectSkill"));
    }

}
