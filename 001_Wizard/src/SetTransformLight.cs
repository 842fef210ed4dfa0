/*
 * Moves this object back and forth in local space once the shared ShaderLevelMgr reports that the
 * scene has started. Update polls that flag while iCount is 0, then starts 2.3-second ping-pong
 * tweens and sets iCount to 1. When iTween calls OnComplete the first time, it starts 10-second
 * ping-pongs and sets iCount to 2, so later callbacks start nothing.
 */
using UnityEngine;

public class SetTransformLight : MonoBehaviour {

	public Vector3 vecPosFrom;
	public Vector3 vecPosTo;
	public int iCount = 0;
	
	private ShaderLevelMgr	sShaderLevelManager;

	// Use this for initialization
	void Start () {
		sShaderLevelManager = GameObject.Find("_ShaderLevelMgr").GetComponent<ShaderLevelMgr>();
		// Resets the shared flag to false, so Update waits until StartScene(true) is called.
		sShaderLevelManager.StartScene( false );
	}
	
	// Update is called once per frame
	void Update () {
		if( iCount == 0 )
		{
			if( sShaderLevelManager.bStartScene == true ) {
				iTween.MoveFrom ( gameObject, iTween.Hash (
				                                           "position",vecPosFrom,
				                                           "time", 2.3f, 
				                                           "easeType", "linear", 
				                                           "loopType", "pingPong",
				                                           "delay", 0.0,
				                                           "islocal", true, "oncomplete", "OnComplete", "oncompletetarget", gameObject));
				
				// MoveFrom and MoveTo target vecPosFrom and vecPosTo, the second delayed 0.1
				// seconds; both name OnComplete on this object as their callback.
				iTween.MoveTo ( gameObject, iTween.Hash ( 
				                                         "position",vecPosTo,
				                                         "time", 2.3f, 
				                                         "easeType", "linear", 
				                                         "loopType", "pingPong",
				                                         "delay", 0.1,
				                                         "islocal", true, "oncomplete", "OnComplete", "oncompletetarget", gameObject));
				
				iCount = 1;
			}
		}
	}

	void OnComplete() {
		if( iCount == 1 )
		{
			iTween.MoveFrom ( gameObject, iTween.Hash (
			                                           "position",vecPosTo,
				                                       "time", 10.0f, 
				                                       "easeType", "linear", 
				                                       "loopType", "pingPong",
				                                       "delay", 0.0,
				                                       "islocal", true));
			
			iTween.MoveTo ( gameObject, iTween.Hash ( 
			                                         "position",vecPosFrom,
				                                     "time", 10.0f, 
			                                         "easeType", "linear", 
				                                     "loopType", "pingPong",
				                                     "delay", 0.0,
				                                     "islocal", true));
		}

		iCount = 2;
	}
}
