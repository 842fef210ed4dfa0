/*
 * Inspector-set references the card select base drives: class art, deck and select buttons, the
 * per-side card containers, title, deck info, cost curve and pick tween targets.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2PICKカードセレクトのビュー
/// </summary>
public class TwoPickCardSelectView : MonoBehaviour
{
	public GameObject		BaseObj;
	public NguiObjs      	ClassObj;
	public NguiObjs			DeckBtnObj;
	public NguiObjs[]		SelectBtnObjs;
	public GameObject[]		CardContainer;
	public UIPanel			TitlePanel;
    public NguiObjs         DeckInfoObjs;
    public CostCurveUI      CostCurveClass;
    public GameObject[]     CardTweenTarget;
}
