using UnityEngine;

public class SetRenderQueue : MonoBehaviour {

	[ System.Serializable ]
	private enum	eRenderQueue {
		Background = 1000,     // This render queue is rendered before any others. You'd rarely ever use this.
		Geometry = 2000,       // This is used for regular opaque geometry.
		AlphaTest = 2450,      // Alpha tested geometry uses this queue.
		Transparent = 3000,    // This render queue is rendered after Geometry and AlphaTest, in back-to-front order.
		Overlay = 4000         // This render queue is meant for overlay effects. Anything rendered last should go here (e.g. lens flares).
	}

	void Start()
	{
		// Applies the serialized values once at start.
		SetRenderQ((int)eRenderQ, iRenderQPlus, bAttachAllChild);
	}

	[ SerializeField ] private	int				iRenderQPlus = 0;
	[ SerializeField ] private	bool			bAttachAllChild = false;
	[ SerializeField ] private	eRenderQueue	eRenderQ = eRenderQueue.Geometry;

	/// <summary>
	/// Stores the arguments back into the serialized fields. The queue is base plus offset, for
	/// example Transparent 3000 + 5 = 3005. A number outside the enum is kept as given.
	/// </summary>
	public	void	SetRenderQ( int iSetRenderQ, int iSetRenderQPlus, bool bSetAttachAllChild )
	{
		eRenderQ = (eRenderQueue)iSetRenderQ;
		iRenderQPlus = iSetRenderQPlus;
		int iRenderQ = (int)eRenderQ + iRenderQPlus;
		bAttachAllChild = bSetAttachAllChild;
		
		Renderer renderers = gameObject.GetComponent<Renderer>();
		
		if( renderers != null ) 
		{
			// material creates a per-renderer copy, so the shared material's queue is unchanged.
			renderers.material.renderQueue = iRenderQ;
		}
		
		if ( bAttachAllChild == true ) {
			// Active renderers only. The list includes this object's own renderer.
			Renderer[] r = gameObject.GetComponentsInChildren<Renderer>();
			
			foreach ( Renderer renderer in r ) {
				renderer.material.renderQueue = iRenderQ;
			}
		}
	}

}
