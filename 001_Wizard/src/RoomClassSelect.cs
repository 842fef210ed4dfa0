/*
 * Adapts the two-pick class selection screen to room matches. Base-class hooks are answered with
 * the room's parent object and asset list. A class choice goes to the server through the own
 * player controller, except when watching. In watch mode, character parameters come from the three
 * chara ids stored in Data.TwoPickInfo. GotoCardSelect reads the chosen class from that shared
 * data, fades out the other class objects and starts the decide step.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using static Wizard.Data;
using Wizard.RoomMatch;
using Wizard.Scripts.UI;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.UI;
using Component = UnityEngine.Component;

public class RoomClassSelect : TwoPickClassSelectBase
{
    public bool isWatch { get; set; }

    public UIBase UIBase { get; set; }

    protected override GameObject GetUIBaseGameObject()
    {
        return ParentObject;
    }

    protected override List<string> GetLoadAssetList()
    {
        return LoadAssetList;
    }

    protected override CandidateClass GetClassInfo()
    {
        // Room mode supplies no CandidateClass here; this class looks candidates up in
        // Data.RoomTwoPickInfo.candidateClassIds instead.
        return null;
    }

    protected override void SetBackButton()
    {
        // The top bar's back button leads to MyPage. The param set on UIManager opens menu index 2
        // without the card motion, and calls GoToRoomMatch once the view change has finished.
        UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
        changeViewSceneParam.MyPageMenuIndex = 2;
        changeViewSceneParam.IsCutCardMotion = true;
        changeViewSceneParam.OnFinishChangeView = () =>
        {
            MyPageMenu.Instance.GoToRoomMatch();
        };
        _topBar.SetBackButtonEvent(UIBase.gameObject, UIManager.ViewScene.MyPage, null);
        UIManager.GetInstance().SetBackButtonParameter(changeViewSceneParam);
    }

    /// <summary>
    /// サーバーへの送信を切り替える
    /// </summary>
    protected override void ConnectTask(GameObject sendObj, string msg, int classId)
    {
        // With no connection controller nothing is sent, so only the in-scene loading is closed
        // and sendObj never receives msg.
        if (RoomBase.ConnectController != null)
        {
            if (!isWatch)
            {
                // A player's choice is sent first, and sendObj gets msg only from the send's
                // completion callback.
                PlayerControllerForOwn c = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                c.Send2PickSelectClass(classId,
                                       () => {
                                           sendObj.SendMessage(msg);
                                       });
            }
            else
            {
                // Watchers send nothing, so msg is delivered at once.
                sendObj.SendMessage(msg);
            }
        }
        else
        {
            UIManager.GetInstance().closeInSceneLoading(true);
        }
    }

    /// <summary>
    /// カード選択へ
    /// </summary>
    public void GotoCardSelect()
    {
        // The index is the selected id's position in candidateClassIds, e.g. candidates {3,5,7}
        // with id 5 give index 1; if the id is absent, _selectClassIndex keeps its previous value.
        _selectClassId = Wizard.Data.TwoPickInfo.classInfo.selectedClassId;
        for (int i = 0; i < Wizard.Data.RoomTwoPickInfo.candidateClassIds.Length; i++)
        {
            if (_selectClassId == Wizard.Data.RoomTwoPickInfo.candidateClassIds[i])
            {
                _selectClassIndex = i;
                break;
            }
        }

        // Every class object whose id differs from the selection fades to alpha 0 over 0.5
        // seconds, and its panel depth is set to 10.
        for (int j = 0; j < classIds.Length; j++)
        {
            if (classIds[j] != _selectClassId)
            {
                TweenAlpha.Begin(_viewData.ClassObjs[j].gameObject, 0.5f, 0);
                _viewData.ClassObjs[j].gameObject.GetComponent<UIPanel>().depth = 10;
            }
        }
        ClassDecideStart();
    }

    public void TitleObjectEnable(bool inEnable)
    {
        _viewData.TitleObj.gameObject.SetActive(inEnable);
    }

    protected override ClassCharacterMasterData GetCharacterParameter(int inClassId)
    {
        if (!isWatch)
        {
            return base.GetCharacterParameter(inClassId);
        }
        else
        {
            // A watcher sees the watched player's characters, stored as three ids in the same
            // order as the candidate classes.
            int[] charaIdList = new int[] {
                    Wizard.Data.TwoPickInfo.classInfo.charaId1,
                    Wizard.Data.TwoPickInfo.classInfo.charaId2,
                    Wizard.Data.TwoPickInfo.classInfo.charaId3
                };

            // The position of inClassId among the candidates picks the chara id: candidates
            // {2,4,6} with 6 give index 2, so charaId3. An unmatched id leaves index 0, so
            // charaId1 is used.
            int listIndex = 0;
            for (int i = 0; i < Wizard.Data.RoomTwoPickInfo.candidateClassIds.Length; i++)
            {
                if (Wizard.Data.RoomTwoPickInfo.candidateClassIds[i] == inClassId)
                {
                    listIndex = i;
                    break;
                }
            }

            return GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaIdList[listIndex]);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The in-scene loading is closed after base cleanup, so none stays open once this screen
        // is destroyed.
        UIManager.GetInstance().closeInSceneLoading(true);
    }
}
