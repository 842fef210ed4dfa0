/*
 * Places this object so it tracks the texture offset of a named material slot, and can map a
 * position back to an offset. SetMaterial stores the material and slot, picks the frame or
 * non-frame scale pair, then calls UpdatePosition. UpdatePosition needs SetMaterial first, since
 * the material starts null.
 */
using UnityEngine;

public class CardShaderMaterialOffsetSetter : MonoBehaviour
{
	private Material _previewMaterial;
	public string _fieldName;
	public Vector2 _offset = Vector2.zero;

	private float _frameScale = 1f;
	private float _scaleY = 1.2f;
	
	void Start ()
	{
	}
	
	void Update()
	{
	}
	
	public void SetMaterial(Material mat, string fieldName, Vector2 offset, bool isFrame)
	{
		_previewMaterial = mat;
		_fieldName = fieldName;
		_frameScale = isFrame ? 0.812903f : 1f;
		_scaleY = isFrame ? 1f : 1.2f;

		UpdatePosition();
	}

	public void UpdatePosition()
	{
		Vector2 vOffset = _previewMaterial.GetTextureOffset("_"+_fieldName+"Tex");
		Vector2 vScale = _previewMaterial.GetTextureScale("_"+_fieldName+"Tex");
		
		// Position is minus offset divided by tiling, times the frame scale; e.g. offset 0.5 with
		// scale 2 gives -0.25 for a non-frame slot.
		float x = (-vOffset.x/vScale.x) * _frameScale;
		float y = (-vOffset.y/vScale.y) * _scaleY * _frameScale;
		
		this.transform.localPosition = new Vector3(x, y, -0.1f);
	}
	
	private void SetPosition()
	{
		Vector2 vScale = _previewMaterial.GetTextureScale("_"+_fieldName+"Tex");
		
		_offset.x = (-this.transform.localPosition.x) * vScale.x / _frameScale;
		_offset.y = (-this.transform.localPosition.y * vScale.y) /_scaleY / _frameScale;
		_previewMaterial.SetTextureOffset("_"+_fieldName+"Tex", _offset);
	}
}
