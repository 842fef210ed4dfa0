using System;
using static Cute.ResourcesManager;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Resource
{
	/// <summary>
	/// Loads and hands out what a battle shows: card art and frames, shared prefabs and battle
	/// effects. Each Load returns the effect that waits for the loading; the Get methods return what
	/// was loaded.
	/// </summary>
	public interface IBattleResourceMgr
	{
		VfxBase LoadAsset(string path, AssetLoadPathType pathType, Action action);
		VfxBase LoadAsset(string fullPath, Action action = null);
		VfxBase LoadEffectBattle(string objectFullPath, string objectPath, string sePath);
		VfxBase LoadAndCreateEffectBattleInstance(string objectPath, EffectMgr.EngineType engineType, string sePath, Action<EffectBattle> loadEndCallback);
		VfxBase DecrementEffectBattleRefCount(string path);
		void DestroyEffectBattleInstance(EffectBattle effect);
		VfxBase LoadCardImageMaterial(int cardId, bool isEvolve, bool isUnit);
		Material GetCardImageMaterial(int cardId, bool isEvolve, bool isUnit);
		VfxBase UnloadCardImageMaterial(int cardId, bool isEvolve, bool isUnit);
		VfxBase LoadRerityMaterial(bool isHand, bool isNormal, int rarity);
		Material GetRerityMaterial(bool isHand, bool isNormal, int rarity);
		VfxBase LoadShardObject(string path, bool isActive = true);
		GameObject GetSharedObject(string path);
		GameObject InstantiateSharedObject(string path);
	}
}
