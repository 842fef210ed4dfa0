/*
 * Sets up the two-pick arena entry point by running the shared entry setup on Awake and then
 * handing the base class a dialog title plus three callbacks: one fills the loading labels, one
 * resumes play, and one reports whether the player has already joined. The base class decides when
 * each callback runs. This class only supplies the two-pick specific text, data and view change.
 */
using UnityEngine;

/// <summary>
/// 二択の入口　プレハブで個別に調整
/// </summary>
public class TwoPickEntry : ArenaEntryBase
{
    [SerializeField]
    protected UILabel[] labels;

    private void Awake()
    {
        EntryBaseInit(HeadLineObject);
    }

    protected override void EntryBaseInit(GameObject costRootObject)
    {
        // The base setup runs first, and the fields below are assigned after it.
        base.EntryBaseInit(costRootObject);
        var systemText = Wizard.Data.SystemText;
        _entryDialogTitleText = systemText.Get("Dia_Arena_001_Title");
        _initFunc = Init;
        _resumeFunc = Resume;
        _isJoinFunc = IsJoin;
    }

    protected override void EntryDialogCreate(GameObject inDialogObject)
    {
        inDialogObject.AddComponent<TwoPickEntryDialog>();
    }

    private void Resume()
    {
        // TwoPickUI reads these static fields, so they must be set before the view change. A
        // resume sets the pay type to None instead of carrying over a pay choice.
        TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
        TwoPickUI.payType = ArenaData.eARENA_PAY.None;
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
    }
    
    private bool IsJoin()
    {
        return Wizard.Data.ArenaData.TwoPickData.isJoin;
    }

    private void Init()
    {
        var key = new[]
        {
            "Arena_Load_0001",
            "Arena_Load_0002",
            "Arena_Load_0003"
        };

        // labels must hold at least three elements, one per key. With fewer, the loop throws
        // IndexOutOfRangeException.
        for (var i = 0; i < key.Length; ++i)
        {
            labels[i].text = Wizard.Data.Master.GetArenaText(key[i]);
        }
    }

}
