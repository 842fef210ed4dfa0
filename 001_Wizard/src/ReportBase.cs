/*
 * Holds inspector references to a report title label and option object groups.
 */
using UnityEngine;

public class ReportBase : MonoBehaviour
{
    [SerializeField] public UILabel ReportTitleLabel;
    [SerializeField] public NguiObjs[] ReportOptionObjs;

}
