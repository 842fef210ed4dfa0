/*
 * Builds a horizontal row of match markers by cloning a template object and spacing the clones
 * evenly across a line sprite, then lets callers show each match's result and highlight the
 * current match. Create first clears any earlier clones through Destroy, then fills m_matchArray,
 * hides the templates and sets m_isCreated. SetMatch and SetCurrent do nothing until that flag is
 * set. SetCurrent moves the selector to the chosen match and resets that match and every later one
 * to empty through SetMatch. Start calls Create when m_isCreateOnStart is set.
 */
using System;
using UnityEngine;

public class BattleChartUI : MonoBehaviour
{
    private const string SPRITE_NAME_ORB_WIN = "orb_win";
    private const string SPRITE_NAME_ORB_LOSE = "orb_lose";
    private const string SPRITE_NAME_ORB_EMPTY = "orb_empty";

    private const string SPRITE_NAME_RESULT_WIN = "result_win";
    private const string SPRITE_NAME_RESULT_LOSE = "result_lose";


    [SerializeField]
    private MatchStruct m_matchOriginal;

    [SerializeField]
    private SelecterStruct m_selecterOriginal;

    [SerializeField]
    private UISprite m_line;

    /// <summary>
    /// Holds the clones built by Create, one per match in display order, and is null after Destroy.
    /// </summary>
    private MatchStruct[] m_matchArray;
    private bool m_isCreated = false;

    [SerializeField]
    private bool m_isCreateOnStart = true;

    [SerializeField]
    private int m_matchCount = 3;
    public int MatchCount
    {
        get
        {
            return m_matchCount;
        }
        set
        {
            m_matchCount = value;
        }
    }

    public void Create()
    {
        Destroy();
        m_matchArray = new MatchStruct[MatchCount];
        Vector3 position = m_line.transform.localPosition;

        // Integer spacing puts the first clone at the line's own local position and each later one
        // a step to the right. For example, a width of 600 with three matches gives 300, placing
        // clones at x, x+300 and x+600. A remainder is dropped, so a width of 601 also gives 300.
        int offset = m_line.width / (MatchCount - 1);

        // The template is active while it is cloned so the clones start active, and it is hidden
        // again after the loop so only the clones show.
        m_matchOriginal.Parent.SetActive(true);
        for (int i = 0; i < m_matchArray.Length; ++i)
        {
            MatchStruct ms = m_matchArray[i] = new MatchStruct();

            ms.Parent = GameObject.Instantiate(m_matchOriginal.Parent) as GameObject;
            // Each clone sits under the template's parent and copies its local rotation and scale,
            // so only the x of its position differs.
            ms.Parent.transform.parent = m_matchOriginal.Parent.transform.parent;

            ms.Parent.transform.localPosition = position;
            ms.Parent.transform.localRotation = m_matchOriginal.Parent.transform.localRotation;
            ms.Parent.transform.localScale = m_matchOriginal.Parent.transform.localScale;

            // Child parts are found by the template children's names, so the cloned hierarchy must
            // keep the same names.
            ms.MatchCount = FindChildFromName<UILabel>(ms.Parent, m_matchOriginal.MatchCount.name);
            ms.Orb = FindChildFromName<UISprite>(ms.Parent, m_matchOriginal.Orb.name);
            ms.WinLabel = FindChildFromName<UILabel>(ms.Parent, m_matchOriginal.WinLabel.name);
            ms.LoseLabel = FindChildFromName<UILabel>(ms.Parent, m_matchOriginal.LoseLabel.name);

            // Shows the 1-based match number through a system text entry.
            ms.MatchCount.text = Wizard.Data.SystemText.Get("Battle_0209", new string[] { (i + 1).ToString( ) } );

            position.x += offset;
        }
        m_matchOriginal.Parent.SetActive(false);

        // The selector stays hidden until SetCurrent places it.
        m_selecterOriginal.Parent.SetActive(false);

        m_isCreated = true;
    }

    public void SetMatch(int matchNum, eRESULT result)
    {
        if (m_isCreated == false)
        {
            return;
        }

        // matchNum is a zero-based index into m_matchArray.
        MatchStruct ms = m_matchArray[matchNum];
        // At most one of the two labels is active, and EMPTY hides both.
        ms.WinLabel.gameObject.SetActive(eRESULT.WIN == result);
        ms.LoseLabel.gameObject.SetActive(eRESULT.LOSE == result);

        switch (result)
        {
            case eRESULT.EMPTY:
                {
                    ms.Orb.spriteName = SPRITE_NAME_ORB_EMPTY;
                    break;
                }
            case eRESULT.WIN:
                {
                    ms.Orb.spriteName = SPRITE_NAME_ORB_WIN;
                    break;
                }
            case eRESULT.LOSE:
                {
                    ms.Orb.spriteName = SPRITE_NAME_ORB_LOSE;
                    break;
                }
        }
    }

    public void SetCurrent(int matchNum)
    {
        if (m_isCreated == false)
        {
            return;
        }

        m_selecterOriginal.Parent.SetActive(false);

        for (int i = 0; i < m_matchArray.Length; ++i)
        {
            MatchStruct ms = m_matchArray[i];
            bool isDisplay = (i == matchNum);

            if (isDisplay)
            {
                m_selecterOriginal.Parent.SetActive(true);
                // Only x is taken from the match, in world space, so the selector keeps its own y
                // and z.
                Vector3 pos = m_selecterOriginal.Parent.transform.position;
                pos.x = ms.Parent.transform.position.x;
                m_selecterOriginal.Parent.transform.position = pos;
            }

            // The current match and all after it are reset to EMPTY, and earlier results are kept.
            // For example, with three matches and matchNum 1, match 0 keeps its orb, match 1
            // becomes empty, and match 2 becomes empty with its orb scaled down.
            if (i >= matchNum)
            {
                SetMatch(i, eRESULT.EMPTY);
                if (i > matchNum)
                {
                    // Orbs after the current match are scaled to 0.32 on every axis, and nothing
                    // in this class sets that scale back.
                    ms.Orb.transform.localScale = Vector3.one * 0.32f;
                }
            }
        }
    }


    public void Destroy()
    {
        // Destroy can be called before Create has run, and clones already destroyed elsewhere are
        // skipped.
        if (m_matchArray != null)
        {
            for (int i = 0; i < m_matchArray.Length; ++i)
            {
                if (m_matchArray[i].Parent != null)
                {
                    GameObject.Destroy(m_matchArray[i].Parent);
                }
            }
            m_matchArray = null;
        }

        m_isCreated = false;
    }


    private T FindChildFromName<T>(GameObject parent, string name)
    {
        // Transform.Find returns null for a missing child, so a name that is not found makes this
        // call throw.
        return parent.transform.Find(name).GetComponent<T>();
    }

    // Use this for initialization
    private void Start()
    {
        // With this off, a caller can set MatchCount before calling Create itself.
        if (m_isCreateOnStart)
        {
            Create();
        }
    }

    public enum eRESULT
    {
        /// <summary>
        /// EMPTY is the value SetCurrent uses to reset matches.
        /// </summary>
        EMPTY,
        WIN,
        LOSE,
    }


    /// <summary>
    /// Serializable so the template's parts can be assigned in the inspector, and Create fills the
    /// same fields for each clone.
    /// </summary>
    [Serializable]
    private class MatchStruct
    {
        [SerializeField]
        public GameObject Parent;

        [SerializeField]
        public UILabel MatchCount;

        [SerializeField]
        public UISprite Orb;

        [SerializeField]
        public UILabel WinLabel;

        [SerializeField]
        public UILabel LoseLabel;
    }

    [Serializable]
    private class SelecterStruct
    {
        [SerializeField]
        public GameObject Parent;
    }
}
