/*
 * Title-sequence step that plays the start sound only when resources were not already downloaded,
 * then fades the screen closed, and on completion opens in-scene loading and reports finished.
 */
using Wizard;
using UnityEngine;

namespace Wizard.Title {
	public class FadeCreater : ITitleProc {
		private ResourceDownloader _resourceDownloader;

		public FadeCreater(ResourceDownloader resourceDownloader) {
			_resourceDownloader = resourceDownloader;
		}
		
		public bool IsFinished { get; private set; }

		public bool IsCanceled { get { return false; } }

		public void Start() {

			if (!_resourceDownloader.IsDownloaded)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TITLE_START);
			}

				UIManager.GetInstance().CreatFadeClose(() => {
					UIManager.GetInstance().createInSceneLoading(false, false, true,-1);
					IsFinished = true;
			});
		}
	}
}
