using Cute;

namespace Wizard
{
    /// <summary>
    /// Tells the server about a change in the stored region codes before running a callback;
    /// TitleUI creates a new instance each time it starts setup.
    /// </summary>
    public class UserRegionUpdater
    {
        /// <summary>
        /// Set by UpDateRegion and not cleared afterwards.
        /// </summary>
        private bool _isUpdateRegion;

        private RegionCodeUpdateTask _regionUpdateTask;

        private UpdateRegionType _updateType = UpdateRegionType.INSTALL;

        #region Public

        public UserRegionUpdater()
        {
            _regionUpdateTask = new RegionCodeUpdateTask();
        }

        /// <summary>
        /// Three cases: the install code is empty and the current one is set, sending INSTALL (1);
        /// both are set and differ, sending CURRENT (0); otherwise, including when the current code
        /// is empty, callback runs at once. For example install "A" and current "B" sends CURRENT,
        /// while "A" and "A" skips the request.
        /// </summary>
        public void UpDateRegion(System.Action callback)
        {
            string installRegionCode = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.INSTALL_REGION_CODE);
            string currentRegionStr = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CURRENT_REGION_CODE);

            if (string.IsNullOrEmpty(installRegionCode) && !string.IsNullOrEmpty(currentRegionStr))
            {
                _isUpdateRegion = true;
                _updateType = UpdateRegionType.INSTALL;
            }
            else if (!string.IsNullOrEmpty(currentRegionStr) && installRegionCode != currentRegionStr)
            {
                _isUpdateRegion = true;
                _updateType = UpdateRegionType.CURRENT;
            }
            if (_isUpdateRegion == false)
            {
                callback();
                return;
            }

            _regionUpdateTask.SetParameter((int)_updateType);
            UIManager.GetInstance().StartCoroutine(
                Cute.Toolbox.NetworkManager.Connect(
                    _regionUpdateTask,
                    (resultCode) =>
                    {
                        // Copying the current code into the install code makes a later call with
                        // an unchanged region skip the request. On failure, the BaseTask handlers
                        // take over, and neither this write nor callback happens.
                        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.INSTALL_REGION_CODE, currentRegionStr);
                        callback();
                    },
                    BaseTask.OnRequestFailed,
                    BaseTask.OnFailedErrorCode,
                    true,
                    false,
                    true)
            );
        }

        #endregion Public

        /// <summary>
        /// The numeric values are what SetParameter sends to the server.
        /// </summary>
        private enum UpdateRegionType
        {
            CURRENT = 0,
            INSTALL = 1,
        }
    }
}
