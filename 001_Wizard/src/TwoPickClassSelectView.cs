/*
 * Holds the NGUI references set in the inspector that the class selection screen reads: title,
 * class panels, choice area, description and buttons.
 */
using UnityEngine;

public class TwoPickClassSelectView : MonoBehaviour
{
    [SerializeField]
    public NguiObjs TitleObj;

    [SerializeField]
    public NguiObjs[] ClassObjs;

    [SerializeField]
    public GameObject ChoiceBaseObject;

    /// <summary>
    /// クラス説明文ラベル
    /// </summary>
    [SerializeField]
    public UILabel ChoiceClassInfoLabel;

    [SerializeField]
    public UIButton DecideButton;

    [SerializeField]
    public UIButton ImageButton;
}
