using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cute
{
	/// <summary>
	/// The game's way to its assets. An asset lies in a bundle named after its path
	/// (card/unitcardtextures/100011010 → card_unitcardtextures_100011010.unity3d), which
	/// AssetManager downloads and loads; LoadObject makes a texture of a loaded bundle that holds
	/// an image and a text of one that holds text, and else asks the engine's Resources. What is
	/// found nowhere is null. Registers itself in Toolbox in Start.
	/// </summary>
	public class ResourcesManager : MonoBehaviour, IManager
	{
		public enum AssetLoadPathType
		{
			Background,
			BattleTexture,
			CardFrameMaterialPlus,
			CardFrameMesh,
			CardFrameTextureCommon,
			CardMenu,
			ClassCharaBase,
			ClassCharaBaseLose,
			ClassCharaBaseWin,
			ClassCharaEncampment,
			ClassCharaFrameTexture,
			ClassCharaHeader,
			ClassCharaIconLevel,
			ClassCharaMaterial,
			ClassCharaMaterialMain,
			ClassCharaMesh,
			ClassCharaProfile,
			ClassCharaSkinThumbnail,
			ClassCharaSpine,
			ClassCharaStory,
			ClassCharaTexture,
			Country_M,
			Country_S,
			DeckListTexture,
			Degree_M,
			Degree_S,
			Effect2D,
			Effect2DMaterials,
			Effect3D,
			Emblem_M,
			Emblem_S,
			FirstTips,
			GrandPrixSpecialAtlas,
			HandCard,
			Item,
			Lottery,
			Master,
			MasterEtc,
			MutationSpellCardMaterial,
			OtherHeader,
			RankIcon_L,
			RankIcon_S,
			ShopBuildDeck,
			ShopBuildDeckThumbnail,
			ShopCardPack,
			ShopSleeve,
			SleeveTexture,
			SpecialCrystal,
			SpellCard,
			SpellCardBaseMutation,
			SpellCardMaterial,
			SpellCardTextures,
			Stamp,
			StoryBackground,
			StoryCharacter,
			StoryMovieSubtitles,
			StoryParam,
			StoryParamDiff,
			StoryText,
			StoryTutorial,
			Tutorial,
			TutorialDuplicateFileList,
			UiDownLoad,
			UiDownLoadInfo,
			UiDownloadAddition,
			UiStory,
			Uilang3DField,
			UilangOtherTexture,
			UnitCardMaterial,
			UnitCardTextures,
			UnitHeader,
		}

		//種類ごとのフォルダ(先頭がアセットのカテゴリ)
		private static readonly Dictionary<AssetLoadPathType, string> assetTypeFolder = new Dictionary<AssetLoadPathType, string>()
		{
			{ AssetLoadPathType.Background, "bg/background/" },
			{ AssetLoadPathType.BattleTexture, "bg/battletexture/" },
			{ AssetLoadPathType.CardFrameMaterialPlus, "card/cardframematerialplus/" },
			{ AssetLoadPathType.CardFrameMesh, "card/cardframemesh/" },
			{ AssetLoadPathType.CardFrameTextureCommon, "card/cardframetexturecommon/" },
			{ AssetLoadPathType.CardMenu, "card/cardmenu/" },
			{ AssetLoadPathType.ClassCharaBase, "card/classcharabase/" },
			{ AssetLoadPathType.ClassCharaBaseLose, "card/classcharabaselose/" },
			{ AssetLoadPathType.ClassCharaBaseWin, "card/classcharabasewin/" },
			{ AssetLoadPathType.ClassCharaEncampment, "card/classcharaencampment/" },
			{ AssetLoadPathType.ClassCharaFrameTexture, "card/classcharaframetexture/" },
			{ AssetLoadPathType.ClassCharaHeader, "card/classcharaheader/" },
			{ AssetLoadPathType.ClassCharaIconLevel, "card/classcharaiconlevel/" },
			{ AssetLoadPathType.ClassCharaMaterial, "card/classcharamaterial/" },
			{ AssetLoadPathType.ClassCharaMaterialMain, "card/classcharamaterialmain/" },
			{ AssetLoadPathType.ClassCharaMesh, "card/classcharamesh/" },
			{ AssetLoadPathType.ClassCharaProfile, "card/classcharaprofile/" },
			{ AssetLoadPathType.ClassCharaSkinThumbnail, "card/classcharaskinthumbnail/" },
			{ AssetLoadPathType.ClassCharaSpine, "card/classcharaspine/" },
			{ AssetLoadPathType.ClassCharaStory, "card/classcharastory/" },
			{ AssetLoadPathType.ClassCharaTexture, "card/classcharatexture/" },
			{ AssetLoadPathType.Country_M, "ui/country_m/" },
			{ AssetLoadPathType.Country_S, "ui/country_s/" },
			{ AssetLoadPathType.DeckListTexture, "card/decklisttexture/" },
			{ AssetLoadPathType.Degree_M, "ui/degree_m/" },
			{ AssetLoadPathType.Degree_S, "ui/degree_s/" },
			{ AssetLoadPathType.Effect2D, "effect/effect2d/" },
			{ AssetLoadPathType.Effect2DMaterials, "effect/effect2dmaterials/" },
			{ AssetLoadPathType.Effect3D, "effect/effect3d/" },
			{ AssetLoadPathType.Emblem_M, "ui/emblem_m/" },
			{ AssetLoadPathType.Emblem_S, "ui/emblem_s/" },
			{ AssetLoadPathType.FirstTips, "ui/firsttips/" },
			{ AssetLoadPathType.GrandPrixSpecialAtlas, "ui/grandprixspecialatlas/" },
			{ AssetLoadPathType.HandCard, "card/handcard/" },
			{ AssetLoadPathType.Item, "ui/item/" },
			{ AssetLoadPathType.Lottery, "ui/lottery/" },
			{ AssetLoadPathType.Master, "master/" },
			{ AssetLoadPathType.MasterEtc, "master/masteretc/" },
			{ AssetLoadPathType.MutationSpellCardMaterial, "card/mutationspellcardmaterial/" },
			{ AssetLoadPathType.OtherHeader, "card/otherheader/" },
			{ AssetLoadPathType.RankIcon_L, "ui/rankicon_l/" },
			{ AssetLoadPathType.RankIcon_S, "ui/rankicon_s/" },
			{ AssetLoadPathType.ShopBuildDeck, "ui/shopbuilddeck/" },
			{ AssetLoadPathType.ShopBuildDeckThumbnail, "ui/shopbuilddeckthumbnail/" },
			{ AssetLoadPathType.ShopCardPack, "packbox/shopcardpack/" },
			{ AssetLoadPathType.ShopSleeve, "ui/shopsleeve/" },
			{ AssetLoadPathType.SleeveTexture, "sleeve/sleevetexture/" },
			{ AssetLoadPathType.SpecialCrystal, "ui/specialcrystal/" },
			{ AssetLoadPathType.SpellCard, "card/spellcard/" },
			{ AssetLoadPathType.SpellCardBaseMutation, "card/spellcardbasemutation/" },
			{ AssetLoadPathType.SpellCardMaterial, "card/spellcardmaterial/" },
			{ AssetLoadPathType.SpellCardTextures, "card/spellcardtextures/" },
			{ AssetLoadPathType.Stamp, "ui/stamp/" },
			{ AssetLoadPathType.StoryBackground, "story/storybackground/" },
			{ AssetLoadPathType.StoryCharacter, "story/storycharacter/" },
			{ AssetLoadPathType.StoryMovieSubtitles, "story/storymoviesubtitles/" },
			{ AssetLoadPathType.StoryParam, "story/storyparam/" },
			{ AssetLoadPathType.StoryParamDiff, "story/storyparamdiff/" },
			{ AssetLoadPathType.StoryText, "story/storytext/" },
			{ AssetLoadPathType.StoryTutorial, "tutorial/storytutorial/" },
			{ AssetLoadPathType.Tutorial, "tutorial/" },
			{ AssetLoadPathType.TutorialDuplicateFileList, "tutorialduplicate/tutorialduplicatefilelist/" },
			{ AssetLoadPathType.UiDownLoad, "uidownload/" },
			{ AssetLoadPathType.UiDownLoadInfo, "uidownload/uidownloadinfo/" },
			{ AssetLoadPathType.UiDownloadAddition, "uidownload/uidownloadaddition/" },
			{ AssetLoadPathType.UiStory, "ui/uistory/" },
			{ AssetLoadPathType.Uilang3DField, "uilang/uilang3dfield/" },
			{ AssetLoadPathType.UilangOtherTexture, "uilang/uilangothertexture/" },
			{ AssetLoadPathType.UnitCardMaterial, "card/unitcardmaterial/" },
			{ AssetLoadPathType.UnitCardTextures, "card/unitcardtextures/" },
			{ AssetLoadPathType.UnitHeader, "card/unitheader/" },
		};

		private const string BUNDLE_EXTENSION = ".unity3d";
		//スリーブが無いときの標準スリーブ
		private const long DEFAULT_SLEEVE_ID = 3000011;
		private const string EVOLUTION_SUFFIX = "_evo";

		//カード一覧、バトルで読み込んだアセット(画面を出るときに外す)
		public List<string> CardListAssetPathList = new List<string>();
		public List<string> BattleListAssetPathList = new List<string>();

		private readonly Dictionary<string, Object> cachedObjects = new Dictionary<string, Object>();
		private int loadingMax;
		private int loadingCompleted;
		private int downloadMax;
		private int downloadCompleted;

		void Start()
		{
			Toolbox.ResourcesManager = this;
		}

		void OnDestroy()
		{
		}

		#region path

		/// <summary>
		/// The bundle of the asset name of that type, or with isFetch (or isNormalizePath, or
		/// isScriptableObject for a data object) the path of the object inside it, for LoadObject.
		/// With isOverAllSearch a name that the manifest lacks in its type's folder is looked for in
		/// the other folders too.
		/// </summary>
		public string GetAssetTypePath(string name, AssetLoadPathType type, bool isFetch = false, bool isOverAllSearch = true, bool isNormalizePath = false, bool isScriptableObject = false)
		{
			string path = assetTypeFolder[type] + name;
			if (isOverAllSearch && !IsInManifest(path))
			{
				foreach (string folder in assetTypeFolder.Values)
				{
					if (IsInManifest(folder + name))
					{
						path = folder + name;
						break;
					}
				}
			}
			if (isNormalizePath)
			{
				path = path.ToLowerInvariant();
			}
			return (isFetch || isNormalizePath || isScriptableObject) ? path : BundleName(path);
		}

		private static bool IsInManifest(string path)
		{
			return Toolbox.AssetManager != null && Toolbox.AssetManager.GetAssetHandle(BundleName(path)) != null;
		}

		private static string BundleName(string path)
		{
			if (path.EndsWith(BUNDLE_EXTENSION, StringComparison.Ordinal))
			{
				return path;
			}
			return path.Replace('/', '_').ToLowerInvariant() + BUNDLE_EXTENSION;
		}

		#endregion

		#region load

		/// <summary>
		/// The object at path: from its loaded bundle (unless isAssetBundle is false), else from
		/// the engine's Resources; null when there is none. With caching the object is kept for the
		/// next call.
		/// </summary>
		public Object LoadObject(string path, bool isAssetBundle = true, bool caching = false, bool isNormalizePath = true)
		{
			return LoadObject<Object>(path, isAssetBundle, caching, isNormalizePath);
		}

		public T LoadObject<T>(string path, bool isAssetBundle = true, bool caching = false, bool isNormalizePath = true) where T : Object
		{
			if (isNormalizePath)
			{
				path = path.ToLowerInvariant();
			}
			Object cached;
			if (cachedObjects.TryGetValue(path, out cached))
			{
				return cached as T;
			}
			Object found = null;
			if (isAssetBundle)
			{
				found = FromBundle(BundleName(path), typeof(T));
			}
			if (found == null)
			{
				found = Resources.Load<T>(path);
			}
			if (caching && found != null)
			{
				cachedObjects[path] = found;
			}
			return found as T;
		}

		/// <summary>
		/// An image (PNG or JPEG) of a loaded bundle as a texture, anything else as a text.
		/// </summary>
		private static Object FromBundle(string bundle, Type type)
		{
			byte[] data = Toolbox.AssetManager.GetLoadedAsset(bundle);
			if (data == null)
			{
				return null;
			}
			if (type.IsAssignableFrom(typeof(Texture2D)))
			{
				var texture = new Texture2D(2, 2);
				if (texture.LoadImage(data))
				{
					return texture;
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				return new TextAsset(System.Text.Encoding.UTF8.GetString(data));
			}
			return null;
		}

		public Material FindCardMaterial(int cardId, AssetLoadPathType type, bool isEvolution = false, bool isMutation = false)
		{
			if (isMutation)
			{
				type = AssetLoadPathType.MutationSpellCardMaterial;
			}
			string name = isEvolution ? cardId + EVOLUTION_SUFFIX : cardId.ToString();
			return LoadObject<Material>(GetAssetTypePath(name, type, true));
		}

		/// <summary>
		/// The sleeve itself when its asset is there, else the standard sleeve.
		/// </summary>
		public long GetExistingSleeveId(long sleeveId)
		{
			string bundle = GetAssetTypePath(sleeveId.ToString(), AssetLoadPathType.SleeveTexture);
			if (IsLoadedAssetBundle(bundle) || Toolbox.AssetManager.GetAssetHandle(bundle, true) != null)
			{
				return sleeveId;
			}
			return DEFAULT_SLEEVE_ID;
		}

		public bool IsLoadedAssetBundle(string path)
		{
			return Toolbox.AssetManager.IsLoaded(BundleName(path));
		}

		/// <summary>
		/// Downloads what is missing of the group, then loads it; onFinish follows. With isKeep
		/// the group stays loaded when the scene changes.
		/// </summary>
		public IEnumerator LoadAssetGroupAsync(List<string> pathList, Action onFinish = null, bool isKeep = false)
		{
			var names = new List<string>();
			foreach (string path in pathList)
			{
				names.Add(BundleName(path));
			}
			loadingMax += names.Count;
			foreach (string name in names)
			{
				yield return Toolbox.AssetManager.CacheAssetCoroutine(name, null);
				Toolbox.AssetManager.LoadAsset(name);
				if (isKeep)
				{
					Toolbox.AssetManager.AddNoUnloadAssetGroupName(name);
				}
				loadingCompleted++;
			}
			onFinish.Call();
		}

		public IEnumerator LoadAssetGroup(List<string> pathList, Action onFinish = null, bool isKeep = false)
		{
			return LoadAssetGroupAsync(pathList, onFinish, isKeep);
		}

		/// <summary>
		/// Loads the group from what is already downloaded, in this frame.
		/// </summary>
		public IEnumerator LoadAssetGroupSync(List<string> pathList, Action onFinish = null)
		{
			foreach (string path in pathList)
			{
				Toolbox.AssetManager.LoadAsset(BundleName(path));
			}
			onFinish.Call();
			yield break;
		}

		public IEnumerator LoadAssetAsync(string path, Action onCompletedLoadAcb = null)
		{
			return LoadAssetGroupAsync(new List<string> { path }, onCompletedLoadAcb);
		}

		public Coroutine StartCoroutine_LoadAssetGroupAsync(List<string> pathList, Action onFinish = null, bool isKeep = false)
		{
			return StartCoroutine(LoadAssetGroupAsync(pathList, onFinish, isKeep));
		}

		public Coroutine StartCoroutine_LoadAssetGroupAsync(string path, Action onFinish = null, bool isKeep = false)
		{
			return StartCoroutine_LoadAssetGroupAsync(new List<string> { path }, onFinish, isKeep);
		}

		/// <summary>
		/// With loadErase the group is unloaded again once onFinish has used it.
		/// </summary>
		public Coroutine StartCoroutine_LoadAssetGroupSync(List<string> pathList, Action onFinish = null, bool isKeep = false, bool loadErase = false)
		{
			return StartCoroutine(LoadAssetGroupSync(pathList, () =>
			{
				if (isKeep)
				{
					pathList.ForEach(path => Toolbox.AssetManager.AddNoUnloadAssetGroupName(BundleName(path)));
				}
				onFinish.Call();
				if (loadErase)
				{
					RemoveAssetGroup(pathList);
				}
			}));
		}

		public Coroutine StartCoroutine_LoadAssetGroupSync(string path, Action onFinish = null, bool isKeep = false)
		{
			return StartCoroutine_LoadAssetGroupSync(new List<string> { path }, onFinish, isKeep);
		}

		/// <summary>
		/// Downloads the group without loading it. A path that the manifest lists as it is is a
		/// file of its own (a voice's .acb), the others are bundles. The hash of a bundle is saved
		/// with isSaveAssetBundleManifest, that of such a file with isSaveSpecialAssetHash; an asset
		/// whose hash is not saved is downloaded again in the next run.
		/// </summary>
		public IEnumerator DownloadAssetGroup(List<string> pathList, Action onFinish = null, bool isSaveAssetBundleManifest = false, bool isSaveSpecialAssetHash = false)
		{
			downloadMax += pathList.Count;
			foreach (string path in pathList)
			{
				bool isSpecial = !path.EndsWith(BUNDLE_EXTENSION, StringComparison.Ordinal) && Toolbox.AssetManager.GetAssetHandle(path) != null;
				yield return Toolbox.AssetManager.CacheAssetCoroutine(isSpecial ? path : BundleName(path), null, isSpecial ? isSaveSpecialAssetHash : isSaveAssetBundleManifest);
				downloadCompleted++;
			}
			onFinish.Call();
		}

		/// <summary>
		/// An asset from an earlier run, read before the manifest (the font).
		/// </summary>
		public void RegistTemporaryAsset(string fileName)
		{
			Toolbox.AssetManager.LoadAsset(fileName);
		}

		public void RemoveAsset(string path)
		{
			Toolbox.AssetManager.UnloadAsset(BundleName(path));
		}

		public void RemoveAssetGroup(List<string> pathList)
		{
			foreach (string path in pathList)
			{
				RemoveAsset(path);
			}
		}

		#endregion

		#region progress

		public void ClearLoadCount()
		{
			loadingMax = 0;
			loadingCompleted = 0;
			downloadMax = 0;
			downloadCompleted = 0;
		}

		public int GetLoadingMax()
		{
			return loadingMax;
		}

		public int GetLoadingCompleted()
		{
			return loadingCompleted;
		}

		public int GetDownloadMaxSize()
		{
			return downloadMax;
		}

		public int GetDownloadCompletedSize()
		{
			return downloadCompleted;
		}

		#endregion
	}
}
