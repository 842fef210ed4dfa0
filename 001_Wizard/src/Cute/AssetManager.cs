using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Utility;

namespace Cute
{
	/// <summary>
	/// The downloaded assets. The resource server's manifest lists each asset ("name,md5,bytes" a
	/// line; the name starts with its category, as in master_xxx.unity3d); an asset is kept as a
	/// file of that name under the persistent data path, and the hash it was saved with is kept in
	/// an index beside them. An asset whose saved hash differs from the manifest's is downloaded
	/// again. Loaded assets are held in memory until unloaded. Registers itself in Toolbox in Start.
	/// </summary>
	public class AssetManager : MonoBehaviour, IManager
	{
		private const string MANIFEST_NAME = "manifest";
		private const string HASH_INDEX_NAME = "asset_hash";
		private const string TUTORIAL_CATEGORY = "tutorial";
		private const string VOICE_FOLDER = "v/";
		private const string TEMPORARY_FOLDER = "tmp/";
		private const string MOVIE_EXTENSION = ".usm";
		private const float BYTES_PER_MB = 1024f * 1024f;
		// Time of a frame the scan of PreDownloadListCoroutine may take before it waits a frame.
		private const float SCAN_SECONDS_PER_FRAME = 0.01f;

		private string savePath = string.Empty;
		private string packagePath = string.Empty;

		private readonly Dictionary<string, AssetHandle> manifest = new Dictionary<string, AssetHandle>();
		private string manifestHash = string.Empty;
		private readonly Dictionary<string, string> savedHashes = new Dictionary<string, string>();
		private readonly Dictionary<string, byte[]> loadedAssets = new Dictionary<string, byte[]>();
		private readonly List<string> noUnloadGroupNames = new List<string>();
		private readonly List<string> categoryList = new List<string>();
		private float downloadSize;

		void Start()
		{
			Toolbox.AssetManager = this;
		}

		void OnDestroy()
		{
		}

		#region path

		public void createSavePath()
		{
			savePath = Application.persistentDataPath + "/";
			Directory.CreateDirectory(savePath);
			savedHashes.Clear();
			string index = savePath + HASH_INDEX_NAME;
			if (File.Exists(index))
			{
				foreach (string line in File.ReadAllLines(index))
				{
					string[] columns = line.Split(',');
					if (columns.Length == 2)
					{
						savedHashes[columns[0]] = columns[1];
					}
				}
			}
		}

		//同梱アセットのパス
		public void createPackagePath()
		{
			packagePath = Application.streamingAssetsPath + "/";
		}

		public void SetCategoryList(string[] categories)
		{
			categoryList.Clear();
			categoryList.AddRange(categories);
		}

		public void AddNoUnloadAssetGroupName(string groupName)
		{
			noUnloadGroupNames.Add(groupName);
		}

		#endregion

		#region manifest

		/// <summary>
		/// Reads the manifest from the resource server, then calls onFinish. Without an answer the
		/// manifest stays empty and nothing is to download. The tutorial uses the same manifest.
		/// </summary>
		public IEnumerator InitializeManifest(Action onFinish, bool isTutorial)
		{
			if (CustomPreference.ResourceURL == null)
			{
				CustomPreference.createResourcePath();
			}
			manifest.Clear();
			manifestHash = string.Empty;
			using (UnityWebRequest www = UnityWebRequest.Get(CustomPreference.ResourceURL + MANIFEST_NAME))
			{
				yield return www.SendWebRequest();
				if (www.error != null)
				{
					Logger.Log("manifest: " + www.error);
				}
				else
				{
					ReadManifest(www.downloadHandler.text);
				}
			}
			onFinish.Call();
		}

		private void ReadManifest(string text)
		{
			manifestHash = Cryptographer.MakeMd5(text);
			foreach (string line in text.Split('\n'))
			{
				string[] columns = line.Trim().Split(',');
				long bytes;
				if (columns.Length < 3 || !long.TryParse(columns[2], out bytes))
				{
					continue;
				}
				var handle = new AssetHandle(columns[0], columns[1], bytes / BYTES_PER_MB, savePath + columns[0]);
				handle.isReDownloadAsset = !IsCached(handle);
				manifest[handle.name] = handle;
			}
		}

		/// <summary>
		/// The asset of that name; with ignoresManifest also one cached or packaged before the
		/// manifest was read. null for an unknown asset.
		/// </summary>
		public AssetHandle GetAssetHandle(string name, bool ignoresManifest = false)
		{
			AssetHandle handle;
			if (manifest.TryGetValue(name, out handle))
			{
				return handle;
			}
			if (ignoresManifest && FindFile(name) != null)
			{
				return new AssetHandle(name, string.Empty, 0f, FindFile(name));
			}
			return null;
		}

		//マニフェスト全体のハッシュ
		public bool CompareSavedWholeResourceHash()
		{
			return manifestHash != string.Empty && Toolbox.SavedataManager.GetString(SavedataManager.RESOURCE_HASH_KEY, string.Empty) == manifestHash;
		}

		public void SaveWholeResourceHash()
		{
			Toolbox.SavedataManager.SetString(SavedataManager.RESOURCE_HASH_KEY, manifestHash);
		}

		public void SaveWholeTutorialResourceHash()
		{
			Toolbox.SavedataManager.SetString(SavedataManager.TUTORIAL_RES_HASH_KEY, manifestHash);
		}

		public void ClearWholeResourceHashAll()
		{
			Toolbox.SavedataManager.DeleteKey(SavedataManager.RESOURCE_HASH_KEY);
			Toolbox.SavedataManager.DeleteKey(SavedataManager.TUTORIAL_RES_HASH_KEY);
		}

		/// <summary>
		/// Whether each named asset's file still has the content of the hash it was saved with.
		/// </summary>
		public bool CheckSavedDataAccuracy(List<string> names)
		{
			foreach (string name in names)
			{
				string hash;
				string path = savePath + name;
				if (savedHashes.TryGetValue(name, out hash) && File.Exists(path) && Cryptographer.MakeMd5(File.ReadAllBytes(path)) != hash)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Forgets the saved hashes of the named assets, so they are downloaded again.
		/// </summary>
		public void DeleteUnity3dAssetHash(List<string> names)
		{
			foreach (string name in names)
			{
				savedHashes.Remove(name);
			}
			SaveHashIndex();
		}

		#endregion

		#region download list

		/// <summary>
		/// The tutorial's assets that are to be downloaded.
		/// </summary>
		public List<string> GetTutorialDownloadList()
		{
			return MakeDownloadList(handle => CategoryOf(handle.name) == TUTORIAL_CATEGORY);
		}

		/// <summary>
		/// The assets of the game's categories that are to be downloaded.
		/// </summary>
		public List<string> GetPreDownloadList()
		{
			return MakeDownloadList(handle => categoryList.Contains(CategoryOf(handle.name)));
		}

		/// <summary>
		/// GetPreDownloadList spread over frames: it waits a frame once the frame that
		/// getFrameStartTime names has lasted SCAN_SECONDS_PER_FRAME.
		/// </summary>
		public IEnumerator PreDownloadListCoroutine(Func<float> getFrameStartTime, Action<List<string>> onFinish)
		{
			var list = new List<string>();
			downloadSize = 0f;
			foreach (AssetHandle handle in new List<AssetHandle>(manifest.Values))
			{
				if (categoryList.Contains(CategoryOf(handle.name)) && handle.isReDownloadAsset)
				{
					list.Add(handle.name);
					downloadSize += handle.manifestDataSize;
				}
				if (Time.realtimeSinceStartup - getFrameStartTime() > SCAN_SECONDS_PER_FRAME)
				{
					yield return null;
				}
			}
			onFinish.Call(list);
		}

		/// <summary>
		/// Size in MB of the last download list.
		/// </summary>
		public float GetDownloadSize()
		{
			return downloadSize;
		}

		/// <summary>
		/// A size in MB as text: 1.5GB, 12.3MB, 512KB.
		/// </summary>
		public static string GetSuffixByDigit(float sizeM)
		{
			if (sizeM >= 1024f)
			{
				return string.Format("{0:0.0}GB", sizeM / 1024f);
			}
			if (sizeM >= 1f)
			{
				return string.Format("{0:0.0}MB", sizeM);
			}
			return string.Format("{0:0}KB", sizeM * 1024f);
		}

		private List<string> MakeDownloadList(Predicate<AssetHandle> match)
		{
			var list = new List<string>();
			downloadSize = 0f;
			foreach (AssetHandle handle in manifest.Values)
			{
				if (match(handle) && handle.isReDownloadAsset)
				{
					list.Add(handle.name);
					downloadSize += handle.manifestDataSize;
				}
			}
			return list;
		}

		#endregion

		#region cache and load

		/// <summary>
		/// Downloads the asset when its file is missing or out of date, then calls onFinish. An
		/// asset the manifest does not list is left as it is. Without isSaveHash the hash is not
		/// kept in the index, so the next run downloads the asset again.
		/// </summary>
		public void CacheAsset(string name, Action onFinish)
		{
			StartCoroutine(CacheAssetCoroutine(name, onFinish));
		}

		public IEnumerator CacheAssetCoroutine(string name, Action onFinish, bool isSaveHash = true)
		{
			AssetHandle handle;
			if (manifest.TryGetValue(name, out handle) && handle.isReDownloadAsset)
			{
				using (UnityWebRequest www = UnityWebRequest.Get(CustomPreference.ResourceURL + name))
				{
					yield return www.SendWebRequest();
					byte[] data = www.error == null ? www.downloadHandler.data : null;
					if (data != null && Cryptographer.MakeMd5(data) == handle.hash)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(handle.cachePath));
						File.WriteAllBytes(handle.cachePath, data);
						if (isSaveHash)
						{
							savedHashes[name] = handle.hash;
							SaveHashIndex();
						}
						handle.isReDownloadAsset = false;
					}
					else
					{
						Logger.Log(string.Format("download {0}: {1}", name, www.error ?? "hash mismatch"));
					}
				}
			}
			onFinish.Call();
		}

		/// <summary>
		/// For what is needed before the manifest is read (the font): the asset's file from an
		/// earlier run, if there is one, becomes its handle.
		/// </summary>
		public void CachePersistantAssetBeforeManifestLoad(string name, Action onFinish)
		{
			string path = FindFile(name);
			if (path != null && !manifest.ContainsKey(name))
			{
				manifest[name] = new AssetHandle(name, savedHashes.ContainsKey(name) ? savedHashes[name] : string.Empty, 0f, path);
			}
			onFinish.Call();
		}

		/// <summary>
		/// Reads a cached or packaged asset into memory; false when it has no file.
		/// </summary>
		public bool LoadAsset(string name)
		{
			if (loadedAssets.ContainsKey(name))
			{
				return true;
			}
			string path = FindFile(name);
			if (path == null)
			{
				return false;
			}
			loadedAssets[name] = File.ReadAllBytes(path);
			return true;
		}

		public bool IsLoaded(string name)
		{
			return loadedAssets.ContainsKey(name);
		}

		/// <summary>
		/// The content of a loaded asset, or null.
		/// </summary>
		public byte[] GetLoadedAsset(string name)
		{
			byte[] data;
			return loadedAssets.TryGetValue(name, out data) ? data : null;
		}

		public void UnloadAsset(string name)
		{
			loadedAssets.Remove(name);
		}

		/// <summary>
		/// Unloads every asset but those of the groups that stay loaded.
		/// </summary>
		public void UnloadAssetAll()
		{
			foreach (string name in new List<string>(loadedAssets.Keys))
			{
				if (!noUnloadGroupNames.Exists(group => name.StartsWith(group, StringComparison.Ordinal)))
				{
					loadedAssets.Remove(name);
				}
			}
		}

		#endregion

		#region clear

		//メモリ上のアセットを全て捨てる
		public void ClearAssetCacheAssetBundle()
		{
			loadedAssets.Clear();
		}

		/// <summary>
		/// Deletes every downloaded asset and the saved hashes.
		/// </summary>
		public void ClearAllAssetFile()
		{
			foreach (string name in savedHashes.Keys)
			{
				DeleteFile(savePath + name);
			}
			savedHashes.Clear();
			SaveHashIndex();
			foreach (AssetHandle handle in manifest.Values)
			{
				handle.isReDownloadAsset = true;
			}
		}

		public void ClearTemporaryFileAll()
		{
			DeleteFolder(savePath + TEMPORARY_FOLDER);
		}

		public void ClearSoundFileVoice()
		{
			DeleteFolder(savePath + VOICE_FOLDER);
		}

		public void ClearMovieAll()
		{
			if (!Directory.Exists(savePath))
			{
				return;
			}
			foreach (string path in Directory.GetFiles(savePath, "*" + MOVIE_EXTENSION, SearchOption.AllDirectories))
			{
				DeleteFile(path);
			}
		}

		#endregion

		private bool IsCached(AssetHandle handle)
		{
			string hash;
			return savedHashes.TryGetValue(handle.name, out hash) && hash == handle.hash && File.Exists(handle.cachePath);
		}

		private string FindFile(string name)
		{
			if (File.Exists(savePath + name))
			{
				return savePath + name;
			}
			if (File.Exists(packagePath + name))
			{
				return packagePath + name;
			}
			return null;
		}

		private void SaveHashIndex()
		{
			if (savePath == string.Empty)
			{
				return;
			}
			var lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in savedHashes)
			{
				lines.Add(pair.Key + "," + pair.Value);
			}
			File.WriteAllLines(savePath + HASH_INDEX_NAME, lines);
		}

		private void DeleteFolder(string path)
		{
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
		}

		private void DeleteFile(string path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		//アセット名の先頭がカテゴリ(master_xxx.unity3d → master)
		private static string CategoryOf(string name)
		{
			int end = name.IndexOf('_');
			return end < 0 ? name : name.Substring(0, end);
		}
	}
}
