/*
 * Fills two serialized labels, the name directly and the buff text with wrapping, and exposes the
 * buff label.
 */
using UnityEngine;

public class DetailPanelBuffInfo : MonoBehaviour {
    [SerializeField]
    private UILabel m_charName;

    [SerializeField]
    private UILabel m_buff;

    public void SetLabel(string charName, string buff)
    {
        m_charName.text = charName;
        m_buff.SetWrapText(buff);
    }

    public UILabel GetLabel()
    {
        return m_buff;
    }
}
