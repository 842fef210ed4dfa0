/*
 * Holds inspector references to a mission scroll view and list item objects.
 */
using UnityEngine;
using Feed = Wizard.SNS.Feed;

public class MissionBase : MonoBehaviour
{
    [SerializeField] public UIScrollView MissionScrollView;
    [SerializeField] public NguiObjs ListItemObjs;
}
