/*
 * Loads the tutorial duplicate-file list as an asset group and builds the master's duplicate-file
 * info list from the loaded path. It then removes the asset and only then reports finished; it
 * never reports cancel.
 */
using Wizard.Title;

namespace Wizard.Title
{
    /// <summary>
    /// チュートリアルの重複リソースファイル情報リストの生成、ローカルファイル化
    /// </summary>
    public class TutorialDuplicateFileInfoListCreator : ITitleProc
    {
        public bool IsFinished { private set; get; }
        public bool IsCanceled { get { return false; } }

        private const string LOAD_FILE_NAME = "_tutorialDuplicateFileList";

        public void Start()
        {
            string loadPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(LOAD_FILE_NAME, Cute.ResourcesManager.AssetLoadPathType.TutorialDuplicateFileList);
            Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(loadPath,
                () =>
                {
                    // The extra true argument asks for the path form that
                    // CreateTutorialDuplicateFileInfoList reads, which can differ from loadPath
                    // used for loading and removal.
                    Data.Master.CreateTutorialDuplicateFileInfoList(Cute.Toolbox.ResourcesManager.GetAssetTypePath(LOAD_FILE_NAME, Cute.ResourcesManager.AssetLoadPathType.TutorialDuplicateFileList, true));
                    Cute.Toolbox.ResourcesManager.RemoveAsset(loadPath); // ほとんど使われないのにunloadされないので、ここで解放する
                    IsFinished = true;
                },
                true
            );
        }
    }
}
