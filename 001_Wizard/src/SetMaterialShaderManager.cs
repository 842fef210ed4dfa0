/*
 * Drives a lightmap blend value and watches the global shader level. FixedUpdate walks
 * fChangeLightmap between 0 and 1, and Update pushes each changed value and a lerped colour to
 * every renderer under goLightmapTop. When the level on the object named _ShaderLevelMgr differs
 * from the cached one, Update re-runs Start and the background colour component's Start.
 */
using UnityEngine;

public class SetMaterialShaderManager : MonoBehaviour {
	
	[ System.Serializable ]
	public struct SSetMaterial {
		public	bool		bEnable;
		public	string		strFindObject;
		public	Material[]	matSetLowMaterials;
		public	Material[]	matSetMiddleMaterials;
		public	Material[]	matSetHighMaterials;
	}
	
	private	ShaderLevelMgr.EShaderLevel		sEShaderLevel = ShaderLevelMgr.EShaderLevel.None;
	
	public	SetShaderGlobalColorBG			sSetShaderGlobalColorBG;
	
	private	ShaderLevelMgr			sShaderLevelManager;
	
	[ Range(0.0f, 1.0f) ] 
	public	float					fChangeLightmap;
	private	float					fChangeLightmapB;
	private	int						iChangeLightmap;
	public	float					fChangeLightmapAdd = 0.01f;

	public	bool					bUseLightmap = false;
	public	GameObject				goLightmapTop;
	public	Color					colChangeLightmapColorSource = Color.white;
	public	Color					colChangeLightmapColorDest = Color.white;
	
	public	bool				bUpdateSetMaterials = false;
	
	public	SSetMaterial[]	sSSetMaterials;
	
	public	void	Start()
	{
		sShaderLevelManager = GameObject.Find("_ShaderLevelMgr").GetComponent<ShaderLevelMgr>();
	}
	
	public	void	FixedUpdate()
	{
		if( bUseLightmap == true ) 
		{
			iChangeLightmap++;
			// Once the counter passes 240, the value moves 0.01 per step until it reaches 0 or 1.
			// There the counter resets, so the value holds for 240 steps at each end.
			if( iChangeLightmap > 240 )
			{
				if( fChangeLightmap <= 0 ) {
					fChangeLightmapAdd = 0.01f;
				}
				if( fChangeLightmap >= 1 ) {
					fChangeLightmapAdd = -0.01f;
				}
	
				fChangeLightmap += fChangeLightmapAdd;
				
				
				if( fChangeLightmap <= 0 || fChangeLightmap >=1 ) {
					iChangeLightmap = 0;
				}
			}
		}
		
	}
	
	public	void	Update()
	{
		
		if( bUseLightmap == true )
		{
			// Values are pushed only when they change, because renderer.material gives each
			// renderer its own material instance to update.
			if( fChangeLightmapB != fChangeLightmap )
			{
				fChangeLightmapB = fChangeLightmap;
				Renderer[]	r =	goLightmapTop.GetComponentsInChildren<Renderer>();
				
				foreach ( Renderer renderer in r ) {
					renderer.material.SetFloat("_ChangeLightMap", fChangeLightmap);
					renderer.material.SetColor("_ChangeLightMapColor", Color.Lerp(colChangeLightmapColorSource, colChangeLightmapColorDest, fChangeLightmap));
				}
				
			}
		}
		
		if( sShaderLevelManager != null ) {
			if( sEShaderLevel != sShaderLevelManager.ShaderLevel ) {
				bUpdateSetMaterials = true;
			}
		}
		if( bUpdateSetMaterials == true )
		{
			bUpdateSetMaterials = false;
			
			sEShaderLevel = sShaderLevelManager.ShaderLevel;
			
			Start();
			sSetShaderGlobalColorBG.Start ();
		}
	}
	
}
