/*
 * Gives the shared two pick class select base its colosseum data. It supplies the parent object,
 * the asset list, the candidate classes, and a back button that leads to MyPage. Picking a class
 * sends a class set task, and the task's result callback sends a message chosen by the caller to
 * an object chosen by the caller.
 */
using System.Collections.Generic;
using static Cute.Toolbox;
using Wizard;
using static Wizard.Data;
using Wizard.Scripts.Network.Data.TableData;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

public class ColosseumTwoPickClassSelect : TwoPickClassSelectBase
{

    /// <summary>タスク動作用のゲームオブジェクトを初期化</summary>
    protected override GameObject GetUIBaseGameObject()
    {
        return ParentObject;
    }

    /// <summary>ロードするアセットを初期化</summary>
    protected override List<string> GetLoadAssetList()
    {
        return LoadAssetList;
    }

    /// <summary>クラスピックの画面で使用するCandidateClassの作成</summary>
    protected override CandidateClass GetClassInfo()
    {
        return Data.ArenaData.ColosseumData.TwoPickData.CandidateClass;
    }

    /// <summary>画面を戻るボタンの処理を初期化</summary>
    protected override void SetBackButton()
    {
        // The back button is wired only when a top bar exists, and nothing is set otherwise.
        if (_topBar != null)
        {
            _topBar.SetBackButtonEvent(GetUIBaseGameObject(), UIManager.ViewScene.MyPage);
        }
    }

    /// <summary>クラスを選択した時のネットワーク通信</summary>
    protected override void ConnectTask(GameObject sendObj, string msg, int classId)
    {
        var task = new ColosseumTwoPickClassSetTask();
        task.SetParameter(classId);
        base.StartCoroutine(
            NetworkManager.Connect(
                task,
                result => {
                    // msg names the method that SendMessage calls on sendObj once the connection
                    // reports back.
                    sendObj.SendMessage(msg);

                },
            null,
            null)
        );
    }
}
