/*
 * In Awake, before any Start runs, sets this object's local position, Euler rotation in degrees
 * and scale from inspector values.
 */
using UnityEngine;

public class SetTransformInit : MonoBehaviour {

	public Vector3 vecPos = new Vector3( 0.0f, 0.0f, 0.0f );
	public Vector3 vecRot = new Vector3( 0.0f, 0.0f, 0.0f );
	public Vector3 vecScl = new Vector3( 1.0f, 1.0f, 1.0f );
		
	void Awake () {
		gameObject.transform.localPosition = vecPos;
		gameObject.transform.localRotation = Quaternion.Euler(vecRot);
		gameObject.transform.localScale = vecScl;
	}
}
