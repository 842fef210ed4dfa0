using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// Makes the object of a card (or of a leader) from its template and sets its materials.
/// </summary>
public class CardCreatorBase
{
	static readonly Dictionary<int, Material> _classIconMaterials = new Dictionary<int, Material>();

	protected readonly GameObject _rootObject;

	public CardCreatorBase(GameObject rootObject)
	{
		_rootObject = rootObject;
	}

	/// <summary>
	/// A copy of the template object.
	/// </summary>
	public GameObject LoadRootObject()
	{
		return _rootObject == null ? null : (GameObject)Object.Instantiate(_rootObject);
	}

	/// <summary>
	/// The class icon material of a class, one shared by every card of that class.
	/// </summary>
	public static Material getSharedClassIconMaterial(CardBasePrm.ClanType clan)
	{
		return getSharedClassIconMaterial((int)clan);
	}

	public static Material getSharedClassIconMaterial(int clan)
	{
		Material material;
		if (!_classIconMaterials.TryGetValue(clan, out material) || material == null)
		{
			material = new Material(Shader.Find("Unlit/Texture"));
			material.name = "class_icon_" + clan;
			_classIconMaterials[clan] = material;
		}
		return material;
	}

	/// <summary>
	/// The leader's frame mesh: slot 0 the frame, slot 1 the class picture.
	/// </summary>
	public static void SetupClassMaterialToCenterCharacterMesh(MeshRenderer frameMeshRenderer, Material classMaterial, Material frameMaterial)
	{
		frameMeshRenderer.sharedMaterials = new[] { frameMaterial, classMaterial };
	}
}
