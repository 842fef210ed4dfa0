using System.Collections.Generic;
using UnityEngine;

namespace Cute {
    /// <summary>
    /// 基本のオブジェクト
    /// </summary>
    public class AssetObject {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="path">オブジェクトのパス</param>
        /// <param name="obj">オブジェクト</param>
        public AssetObject(string path, Object obj) {
            // The path is stored as given; empty or null values are not rejected.
            this.basePath = path;
            this.baseObject = obj;
        }

        /// <summary>
        /// オブジェクトのパス
        /// </summary>
        public string basePath { get; private set; }
        /// <summary>
        /// オブジェクト
        /// </summary>
        public Object baseObject { get; private set; }
    }

    /// <summary>
    /// アセットバンドル解析用オブジェクト群
    /// </summary>
    public class AssetBundleObject {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AssetBundleObject() {
            // Starts with no bundle; callers assign the loaded AssetBundle afterwards, so code
            // reading it must handle null until then.
            this.assetBundle = null;
            // Starts as an empty list rather than null, so callers can add or enumerate entries
            // without a null check.
            this.objectArray = new List<AssetObject>();
        }

        /// <summary>
        /// アセットバンドルのプロパティ
        /// </summary>
        public AssetBundle assetBundle { get; set; }
        /// <summary>
        /// オブジェクトの配列
        /// </summary>
        public List<AssetObject> objectArray { get; set; }
    }
}
