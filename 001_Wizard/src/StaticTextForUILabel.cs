/*
 * Fills the attached UILabel once at Start with system text looked up by the serialized ID.
 */
using UnityEngine;

public class StaticTextForUILabel : MonoBehaviour {
  [SerializeField]
	string m_textID = string.Empty;


	void Start()
	{
		UILabel label = GetComponent<UILabel>();
		if (label)
		{
			label.text = Wizard.Data.SystemText.Get(m_textID);
		}
	}

  public void Set( string id, string memo ){
    m_textID = id ;
  }
}
