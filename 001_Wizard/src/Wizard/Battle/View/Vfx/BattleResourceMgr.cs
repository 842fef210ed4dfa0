/*
 * Loads battle assets through the shared ResourcesManager. Each load is returned as a vfx that
 * waits for the asset, and the Get methods then fetch the loaded asset by the same path. Battle
 * effects are kept as one instance per key with a count of users, so LoadEffectBattle and
 * DecrementEffectBattleRefCount calls must be paired; the last decrement destroys the instance and
 * removes its asset. Shared prefabs are instantiated once per path, and callers are handed that
 * instance or a copy of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// バトルで使うもの(カードの絵、枠、共有のプレハブ、バトルのエフェクト)を読み込んで渡す。
	/// 読み込みは演出として返し、読み込み終わったものをGetで渡す。エフェクトはパスごとに参照の数を数え、
	/// 使われなくなったら消す。
	/// </summary>
	public class BattleResourceMgr : IBattleResourceMgr
	{
		/// <summary>
		/// Appended to the card id for the evolved art, so card 100 evolved gives the name
		/// "100_evo".
		/// </summary>
		private const string EVOLVE_SUFFIX = "_evo";

		private class EffectBattleEntry
		{
			public EffectBattle Effect;
			public string AssetPath;
			/// <summary>
			/// The number of LoadEffectBattle calls for this key that no decrement has matched yet.
			/// </summary>
			public int RefCount;
		}

		/// <summary>
		/// Keyed by objectPath rather than by the asset path; AssetPath holds the path that is
		/// loaded and later removed.
		/// </summary>
		private readonly Dictionary<string, EffectBattleEntry> _effectBattleDict = new Dictionary<string, EffectBattleEntry>();
		private readonly Dictionary<string, GameObject> _sharedObjectDict = new Dictionary<string, GameObject>();

		private static ResourcesManager Resources
		{
			get { return Toolbox.ResourcesManager; }
		}

		/// <summary>アセットを読み込む演出。読み込んだらaction</summary>
		public virtual VfxBase LoadAsset(string path, ResourcesManager.AssetLoadPathType pathType, Action action)
		{
			return new WaitLoadResourceVfx(Resources.GetAssetTypePath(path, pathType, false), action);
		}

		public virtual VfxBase LoadAsset(string fullPath, Action action)
		{
			return new WaitLoadResourceVfx(fullPath, action);
		}

		/// <summary>バトルのエフェクトを読み込んで1つ置く(読み込み済みなら参照を増やすだけ)</summary>
		public virtual VfxBase LoadEffectBattle(string objectFullPath, string objectPath, string sePath)
		{
			EffectBattleEntry entry;
			// The effect is already placed, so only its count rises and nothing is loaded.
			if (_effectBattleDict.TryGetValue(objectPath, out entry))
			{
				entry.RefCount++;
				return NullVfx.GetInstance();
			}
			string assetPath = Resources.GetAssetTypePath(objectFullPath, ResourcesManager.AssetLoadPathType.Effect2D, false);
			return SequentialVfxPlayer.Create(
				new WaitLoadResourceVfx(assetPath),
				InstantVfx.Create(() =>
				{
					EffectBattleEntry loaded;
					// Checked again when the load ends, because two loads of the same key can both
					// pass the first check before either finishes. The later one then only adds to
					// the count.
					if (_effectBattleDict.TryGetValue(objectPath, out loaded))
					{
						loaded.RefCount++;
						return;
					}
					var newEntry = new EffectBattleEntry();
					newEntry.Effect = CreateEffectBattle(objectFullPath, EffectMgr.EngineType.SOLID, sePath);
					newEntry.AssetPath = assetPath;
					newEntry.RefCount = 1;
					_effectBattleDict.Add(objectPath, newEntry);
				}));
		}

		/// <summary>エフェクトの参照を1つ減らす。無くなったら消して解放する</summary>
		public VfxBase DecrementEffectBattleRefCount(string path)
		{
			return InstantVfx.Create(() =>
			{
				EffectBattleEntry entry;
				// Unknown keys are ignored. Otherwise the count drops, and the effect is kept
				// while any user remains: a count of 2 goes to 1 and nothing is freed.
				if (!_effectBattleDict.TryGetValue(path, out entry) || --entry.RefCount > 0)
				{
					return;
				}
				DestroyEffectBattleInstance(entry.Effect);
				Resources.RemoveAsset(entry.AssetPath);
				_effectBattleDict.Remove(path);
			});
		}

		public void DestroyEffectBattleInstance(EffectBattle effect)
		{
			if (effect != null)
			{
				UnityEngine.Object.Destroy(effect.gameObject);
			}
		}

		/// <summary>エフェクトを読み込んで新しく置き、置いたものをloadEndCallbackに渡す</summary>
		public virtual VfxBase LoadAndCreateEffectBattleInstance(string objectPath, EffectMgr.EngineType engineType, string sePath, Action<EffectBattle> loadEndCallback)
		{
			string assetPath = Resources.GetAssetTypePath(objectPath, ResourcesManager.AssetLoadPathType.Effect2D, false);
			return SequentialVfxPlayer.Create(
				new WaitLoadResourceVfx(assetPath),
				InstantVfx.Create(() => loadEndCallback.Call(CreateEffectBattle(objectPath, engineType, sePath))));
		}

		private static EffectBattle CreateEffectBattle(string objectPath, EffectMgr.EngineType engineType, string sePath)
		{
			GameObject prefab = Resources.LoadObject(Resources.GetAssetTypePath(objectPath, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
			// If the prefab cannot be loaded, an empty object named after the path is used, so
			// callers still get an EffectBattle.
			GameObject obj = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(objectPath);
			// The object is created inactive and stays hidden until something activates it.
			obj.SetActive(false);
			EffectBattle effect = NGUITools.AddMissingComponent<EffectBattle>(obj);
			effect.engineType = engineType;
			// A sound source is added only when a cue name is given.
			if (!string.IsNullOrEmpty(sePath))
			{
				effect.ECriAtomSource = NGUITools.AddMissingComponent<CriAtomSource>(obj);
				effect.ECriAtomSource.cueName = sePath;
			}
			return effect;
		}

		private static string GetCardImagePath(int cardId, bool isEvolve, bool isUnit, bool isFetch)
		{
			ResourcesManager.AssetLoadPathType type = isUnit ? ResourcesManager.AssetLoadPathType.UnitCardMaterial : ResourcesManager.AssetLoadPathType.SpellCardMaterial;
			// Load and Unload build this path with isFetch false and Get builds it with true, as
			// the other loaders here do. Units and spells use different material path types.
			return Resources.GetAssetTypePath(cardId + (isEvolve ? EVOLVE_SUFFIX : string.Empty), type, isFetch);
		}

		public VfxBase LoadCardImageMaterial(int cardId, bool isEvolve, bool isUnit)
		{
			return new WaitLoadResourceVfx(GetCardImagePath(cardId, isEvolve, isUnit, false));
		}

		public Material GetCardImageMaterial(int cardId, bool isEvolve, bool isUnit)
		{
			return Resources.LoadObject<Material>(GetCardImagePath(cardId, isEvolve, isUnit, true));
		}

		public VfxBase UnloadCardImageMaterial(int cardId, bool isEvolve, bool isUnit)
		{
			return InstantVfx.Create(() => Resources.RemoveAsset(GetCardImagePath(cardId, isEvolve, isUnit, false)));
		}

		private static string GetRarityPath(bool isHand, bool isNormal, int rarity, bool isFetch)
		{
			// For a hand card, normal, rarity 3, the name is "frame_hand_normal_3".
			string name = string.Format("frame_{0}_{1}_{2}", isHand ? "hand" : "field", isNormal ? "normal" : "other", rarity);
			return Resources.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus, isFetch);
		}

		public VfxBase LoadRerityMaterial(bool isHand, bool isNormal, int rarity)
		{
			return new WaitLoadResourceVfx(GetRarityPath(isHand, isNormal, rarity, false));
		}

		public Material GetRerityMaterial(bool isHand, bool isNormal, int rarity)
		{
			return Resources.LoadObject<Material>(GetRarityPath(isHand, isNormal, rarity, true));
		}

		/// <summary>共有のプレハブを読み込み、1つ置いておく(GetSharedObjectで渡す)</summary>
		public VfxBase LoadShardObject(string path, bool isActive = true)
		{
			return InstantVfx.Create(() =>
			{
				// A path already loaded is kept as it is, and the isActive of this call is not
				// applied to it.
				if (_sharedObjectDict.ContainsKey(path))
				{
					return;
				}
				// Loads through Unity's Resources directly, not through ResourcesManager as the
				// other loaders do.
				GameObject prefab = UnityEngine.Resources.Load(path) as GameObject;
				GameObject obj = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(path);
				obj.SetActive(isActive);
				_sharedObjectDict.Add(path, obj);
			});
		}

		public GameObject GetSharedObject(string path)
		{
			GameObject obj;
			// Returns null for a path that was never loaded.
			_sharedObjectDict.TryGetValue(path, out obj);
			return obj;
		}

		/// <summary>共有のプレハブをもう1つ置く</summary>
		public GameObject InstantiateSharedObject(string path)
		{
			GameObject shared = GetSharedObject(path);
			return shared != null ? UnityEngine.Object.Instantiate(shared) : null;
		}
	}
}
