/*
 * Holds the shared shader quality level, Middle by default, and a scene-start flag that StartScene
 * sets.
 */
using UnityEngine;

public class ShaderLevelMgr : MonoBehaviour {
	
	[ System.Serializable ]
	public enum EShaderLevel {
		None = -1,
		Low,
		Middle,
		High
	}
	
	public	EShaderLevel	ShaderLevel = EShaderLevel.Middle;
	public	bool			bStartScene;
	
	public	void	StartScene( bool bFlag )
	{
		bStartScene = bFlag;
	}
}
