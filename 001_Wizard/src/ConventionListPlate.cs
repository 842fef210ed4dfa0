/*
 * Drives one list entry for a convention. Initialize stores the ConventionInfo and sets the name
 * label, the deadline label and the button sprite from the convention's status. Start wires the
 * button click to OnClickConvention, which plays a decide sound and passes the stored info to
 * OnSelect. Initialize has to run before a click, or OnSelect receives null.
 */
using UnityEngine;
using Cute;


public class ConventionListPlate : MonoBehaviour
{
    const string DECK_ENTRY_SPRITE = "btn_decklogin";
    const string GAME_START_SPRITE = "btn_competition";

    [SerializeField]
    UIButton _button;

    [SerializeField]
    UILabel _conventionName;

    [SerializeField]
    UILabel _deckSetTimeLimit;


    ConventionInfo _conventionInfo;

    public System.Action<ConventionInfo> OnSelect { get; set; } = null;


    void Start()
    {
        this._button.onClick.Add(new EventDelegate( () =>
        {
            this.OnClickConvention();
        } ));
    }


    public void Initialize( ConventionInfo convention )
    {
        _conventionInfo = convention;
        _conventionName.text = convention.Name;

        // A convention already at GameStart hides the deadline label and uses the start sprite.
        // Every other status shows the deadline text and uses the deck entry sprite.
        if ( convention.Status == ConventionInfo.ConventionStatus.GameStart )
        {
            _deckSetTimeLimit.gameObject.SetActive( false );
            _button.normalSprite = GAME_START_SPRITE;
        }
        else
        {
            _deckSetTimeLimit.gameObject.SetActive( true );
            _deckSetTimeLimit.text = Wizard.Data.SystemText.Get( "Arena_0126", new string[]{ convention.DeckEntryLimitText } );
            _button.normalSprite = DECK_ENTRY_SPRITE;
        }
    }


    public void FadeOutHide()
    {
        FadeUtility.FadeOutObjectAndNonActive( _button.gameObject );
        _button.enabled = false;
    }


    /// <summary>
    /// 大会ボタンが押された時の処理
    /// </summary>
    void OnClickConvention()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
        OnSelect.Call( _conventionInfo );
    }
}
