/*
 * Turns a group of toggles into a report type starting at 1: toggle i reports i + 1, so the first
 * toggle sends 1.
 */
using UnityEngine;

namespace Wizard.UI.ReportToManagement
{
    public class ReportType : MonoBehaviour
    {
        public delegate void IntDelegate(int selectType);

        
        [SerializeField] UIToggle[] _choices;


        public void AddSelectCallback(IntDelegate onSelect)
        {
            for (int i = 0; i < _choices.Length; ++i)
            {
                // type and choice are copied on each pass so that every closure keeps its own
                // toggle and value.
                int type = i + 1;
                UIToggle choice = _choices[i];

                EventDelegate.Add(choice.onChange, () =>
                {
                    if (choice.value) { // OnChangeはToggleと何かで二回呼ばれる　その分調整
                        onSelect(type);
                    }
                });
            }
        }
    }
}
