/*
 * Keeps an NGUI popup list in step with the localization system: it lists every known language,
 * selects the current one, and switches the language when the user picks another.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using static Cute.Toolbox;

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
    private UIPopupList mList;

    private static EventDelegate.Callback ins;

    void Awake()
    {
        mList = GetComponent<UIPopupList>();
        Refresh();
    }

    void Start()
    {
        // This handler is registered in Start, after Awake's Refresh has set the initial value, so
        // that first assignment does not pass through it.
        EventDelegate.Add(mList.onChange, delegate ()
        {
            Localization.language = UIPopupList.current.value;
        }
        );
    }

    public void Refresh()
    {
        if (mList != null && Localization.knownLanguages != null)
        {
            mList.Clear();

            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
                mList.items.Add(Localization.knownLanguages[i]);

            mList.value = Localization.language;
        }
    }
}
