/*
 * Reassigns shaders on a list of materials at start. Mode 0 looks up each material's current
 * shader again by name. Mode 1 does that only when the main texture is sleeve_1, gives sleeve_2 to
 * sleeve_6 a fixed unlit card shader, and skips the rest.
 */
using UnityEngine;

public class SetResetShader : MonoBehaviour {
	
	public	Material[]	matResetMaterials;
	public	int			iMode;
	
	public	void	Start () {
		OnUpdate( true );
	}
	
	public	void	OnUpdate	( bool bReset )
	{
		if( bReset == true )
		{
			bReset = false;
			switch( iMode )
			{
				case 0 :
				foreach( Material mat in matResetMaterials ) {
					try {
						// Strips the type suffix from the shader's string form to get the name
						// Shader.Find takes; any exception is swallowed so one bad material does
						// not stop the loop.
						string strShader = mat.shader.ToString().Replace(" (UnityEngine.Shader)","");
						mat.shader = Shader.Find(strShader);
					}
					catch {}
				}
			break;
			case 1:
				foreach( Material mat in matResetMaterials ) {
					if( mat != null ) {
						Texture2D	textureMat = mat.GetTexture("_MainTex") as Texture2D ;
						
						//필터링 전만 전용 쉐이더로 설정하기 때문에 그 외에는 적용하지 않도록 필터링 함.
						switch( textureMat.name.ToString().Replace(" (UnityEngine.Shader)","") )
						{
						case "sleeve_1" :
							string strShader = mat.shader.ToString().Replace(" (UnityEngine.Shader)","");
							mat.shader = Shader.Find(strShader);
							break;
						case "sleeve_2" :
						case "sleeve_3" :
						case "sleeve_4" :
						case "sleeve_5" :
						case "sleeve_6" :
							mat.shader = Shader.Find("Custom/Card/Unlit Diffuse");
							break;
						}
					}
				}
				break;
			}
		}
	}
	
}
