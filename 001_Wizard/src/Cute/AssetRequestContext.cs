/*
 * Bundles the options that travel with an asset request: a callback that takes an AssetHandle, an
 * optional LeanSemaphore and AssetErrorState, and a flag asking for synchronous loading.
 */
using System;
using Utility;

namespace Cute {
    public class AssetRequestContext {
        public Action<AssetHandle> callback { get; set; }
        public AssetErrorState errorState { get; set; }
        public LeanSemaphore semaphore { get; set; }
        public bool preferSynchronousLoad { get; set; }

        /// <summary>
        /// Every parameter is optional, so omitted ones stay null or false.
        /// </summary>
        public AssetRequestContext(Action<AssetHandle> callback = null, LeanSemaphore semaphore = null, AssetErrorState errorState = null, bool preferSynchronousLoad = false) {
            this.callback = callback;
            this.semaphore = semaphore;
            this.errorState = errorState;
            this.preferSynchronousLoad = preferSynchronousLoad;
        }
    }
}
