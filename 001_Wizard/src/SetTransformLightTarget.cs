/*
 * Ping-pongs this object in local space in two phases, starting at once in Start. The first tweens
 * last fTimeStart. On the first OnComplete callback, tweens lasting fTimeNext start with the end
 * points swapped. bFirst turns false after that callback, so later callbacks add no tweens.
 */
using UnityEngine;

public class SetTransformLightTarget : MonoBehaviour {
	
	public Vector3 vecPosFrom;
	public Vector3 vecPosTo;
	public bool bFirst = true;
	public float fTimeStart = 3.0f;
	public float fTimeNext = 12.0f;
	
	// Use this for initialization
	void Start () {
			// With the default of 3 seconds for both opening tweens, the second starts 0.1 seconds
			// later; both name OnComplete on this object as their callback.
			iTween.MoveFrom ( gameObject, iTween.Hash (
			                                           "position",vecPosFrom,
			                                           "time", fTimeStart, 
			                                           "easeType", "linear", 
			                                           "loopType", "pingPong",
			                                           "delay", 0.0,
			                                           "islocal", true, "oncomplete", "OnComplete", "oncompletetarget", gameObject));
			
			iTween.MoveTo ( gameObject, iTween.Hash ( 
			                                         "position",vecPosTo,
			                                         "time", fTimeStart, 
			                                         "easeType", "linear", 
			                                         "loopType", "pingPong",
			                                         "delay", 0.1,
			                                         "islocal", true, "oncomplete", "OnComplete", "oncompletetarget", gameObject));
	}
	
	void OnComplete() {
		if( bFirst == true )
		{
				// The follow-up tweens swap the points, MoveFrom targeting vecPosTo and MoveTo
				// vecPosFrom, and carry no callback, so no further phase starts from them.
				iTween.MoveFrom ( gameObject, iTween.Hash (
				                                           "position",vecPosTo,
				                                           "time", fTimeNext, 
				                                           "easeType", "linear", 
				                                           "loopType", "pingPong",
				                                           "delay", 0.0,
				                                           "islocal", true));
				
				iTween.MoveTo ( gameObject, iTween.Hash ( 
				                                         "position",vecPosFrom,
				                                         "time", fTimeNext, 
				                                         "easeType", "linear", 
				                                         "loopType", "pingPong",
				                                         "delay", 0.0,
				                                         "islocal", true));
		}
		
		bFirst = false;
	}
}
