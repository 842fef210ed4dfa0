using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Makes the 2D effects put on the UI.
	/// </summary>
	public static class EffectUtility
	{
		/// <summary>
		/// The effect named in the parameter, under its parent, tinted with its colour and shown
		/// or hidden as asked. The assets its particles load are added to the parameter's unload
		/// list. Without the effect's prefab an empty object stands in, so the caller can still
		/// show and hide it. An invalid parameter gives null.
		/// </summary>
		public static GameObject CreateEffect2D(Effect2dCreateParam param)
		{
			if (param == null || !param.IsValid)
			{
				return null;
			}
			var resourcesManager = Toolbox.ResourcesManager;
			var prefab = resourcesManager == null ? null
				: resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(param.EffectName, ResourcesManager.AssetLoadPathType.Effect2D, true), true) as GameObject;
			var effect = prefab != null ? Object.Instantiate(prefab) : new GameObject(param.EffectName);
			effect.transform.SetParent(param.Parent.transform, false);
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.one;
			effect.layer = param.Parent.layer;
			if (prefab != null)
			{
				param.UnloadAssetList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effect));
			}
			if (param.ColorCode.HasValue)
			{
				MotionUtils.ChangeParticleSystemColor(effect, ColorCode.Get(param.ColorCode.Value));
			}
			param.MaterialSetEndCallback.Call();
			effect.SetActive(param.InitActive);
			return effect;
		}
	}
}
