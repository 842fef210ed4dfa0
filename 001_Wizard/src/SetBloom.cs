/*
 * Fades a lit scene in and pulses a bloom value each physics step. Start clones four shared
 * materials and puts the clones on matching renderers under Root, so FixedUpdate can change them
 * without touching the shared assets. OnEnable resets the ramp state, and Awake also calls it.
 */
using UnityEngine;

public class SetBloom : MonoBehaviour {
	public	GameObject	Root;
	public	Material	sharedMaterialBox, sharedMaterialSphere, sharedMaterialFloor, sharedMaterialPlaneLight;
	public	Animation	anim;
	public	Light	lightMain;

	private	Material	mtBox, mtSphere, mtFloor, mtPlaneLight;

	private	float	fBloomIntensity = 0;
	public	float	fBloomIntensityAdd = 0.02f;
	public	bool	bFirst = true;

	private	float	fIntensity = -0.25f;
	private float	fBloomIntensityAdd2 = 0.01f;

	void Start()
	{
		
		mtBox = new Material(sharedMaterialBox);
		mtSphere = new Material(sharedMaterialSphere);
		mtFloor = new Material(sharedMaterialFloor);
		mtPlaneLight = new Material(sharedMaterialPlaneLight);
		
		Renderer[] renderers = Root.GetComponentsInChildren<Renderer>(true);
		
		foreach ( Renderer renderer in renderers ) {
			if( renderer.sharedMaterial == sharedMaterialBox ) {
				renderer.sharedMaterial = mtBox;
			} else if( renderer.sharedMaterial == sharedMaterialSphere ) {
				renderer.sharedMaterial = mtSphere;
			} else if( renderer.sharedMaterial == sharedMaterialFloor ) {
				renderer.sharedMaterial = mtFloor;
			} else if( renderer.sharedMaterial == sharedMaterialPlaneLight   ) {
				renderer.sharedMaterial = mtPlaneLight;
			}
		}
	}

	void Awake()
	{
		OnEnable();
	}
	
	void FixedUpdate()
	{
		mtBox.SetColor( "_Color", Color.Lerp(Color.black, Color.white, fIntensity));
		mtBox.SetColor( "_ReflectColor", Color.Lerp(Color.black, Color.white, fIntensity));
		mtFloor.SetColor("_Color", Color.Lerp(Color.black, Color.white, fIntensity));
		lightMain.color = Color.Lerp(Color.black, Color.white, fIntensity);
		
		// Color.Lerp clamps its factor, so starting at -0.25 keeps the colours black for about 32
		// steps; after that they brighten by 0.008 per step until the factor reaches 1.
		if( fIntensity < 1 )
		{
			fIntensity += 0.008f;
		}
	

		fBloomIntensity += fBloomIntensityAdd;
		mtPlaneLight.SetFloat("_Shininess", fBloomIntensity);

		// Shininess climbs 0.02 per step to 1.5. On the first peak it then falls 0.05 per step,
		// and on later peaks 0.018. Once it drops below 0.3 after the first peak, it rises again
		// by 0.0075.
		if( fBloomIntensity >= 1.5f )
		{
			if( bFirst == true )
			{
				fBloomIntensityAdd = -(fBloomIntensityAdd2)*5;
			}
			else
			{
				fBloomIntensityAdd = -(fBloomIntensityAdd2)*1.8f;
			}
			bFirst = false;
		}
		if( fBloomIntensity <= 0.3f && bFirst == false )
		{
			fBloomIntensityAdd = (fBloomIntensityAdd2)*0.75f;
			
		}

	}

	void OnEnable()
	{
		fBloomIntensity = 0;
		fIntensity = -0.25f;
		bFirst = true;
		fBloomIntensityAdd = 0.02f;
		fBloomIntensityAdd2 = 0.01f;
	}

}
