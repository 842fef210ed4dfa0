/*
 * Gives this widget a private copy of its material when that material is named
 * SelectiveToneEffectMarker, so edits stay local; it returns early if the widget or material is
 * missing.
 */
using UnityEngine;

public class SelectiveToneMarker : MonoBehaviour
{
	//--------------------------------------------------
	#region PrivateProperty

	private UIWidget m_MarkingObject;

	#endregion

    [SerializeField]
    private int MarkingRef = 1;
	
	void Start()
	{
		m_MarkingObject = gameObject.GetComponent<UIWidget> ();
		if (null == m_MarkingObject)
			return;

		if (null == m_MarkingObject.material)
			return;

		var mat = m_MarkingObject.material;
		if (mat.name == "SelectiveToneEffectMarker") {
			var copyMat = new Material (mat);
			m_MarkingObject.material = copyMat;
		}
	}
}
