namespace Utility
{
	/// <summary>
	/// One asset of the manifest as AssetManager knows it: its name, the hash and size that the
	/// manifest gives, and where its cached file lies.
	/// </summary>
	public class AssetHandle
	{
		public AssetHandle(string name, string hash, float manifestDataSize, string cachePath)
		{
			this.name = name;
			this.hash = hash;
			this.manifestDataSize = manifestDataSize;
			this.cachePath = cachePath;
		}

		public string name { get; private set; }
		public string hash { get; private set; }

		//マニフェスト上のサイズ(MB)
		public float manifestDataSize { get; private set; }

		//キャッシュファイルのパス
		public string cachePath { get; private set; }

		//キャッシュが無いか古いので、ダウンロードし直す必要がある
		public bool isReDownloadAsset { get; set; }

		//複数ハンドル管理の対象外(フォントなど常駐するもの)
		public bool isMultipleHandleIgnorAsset { get; set; }
	}
}
