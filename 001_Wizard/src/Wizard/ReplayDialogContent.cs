/*
 * Manages one replay row. Setup creates its ReplayContentView on first use and fills the text at
 * once. It then checks each frame until the emblem and country paths appear in the caller's
 * loadedTextures list, and only then assigns textures. The replay button invokes
 * OnClickReplayButton and requests replay details for the stored battle id. On return, playback
 * starts with scene parameters whose finish callback reopens the replay dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class ReplayDialogContent : MonoBehaviour
	{
		[SerializeField] private GameObject _rootReplayContentView = null;
		[SerializeField] private ReplayContentView _prefabReplayContentView = null;
		private ReplayContentView _replayContentView = null;

		public System.Action OnClickReplayButton;

		/// <summary>
		/// Latest battle id given to Setup; an older Setup coroutine compares against it and stops
		/// if the row now shows another item.
		/// </summary>
		private long _battle_id;
		private ReplayInfoItem _replayInfo;

		public void ReplayButtonClicked()
		{
			Cute.EventExtension.Call(OnClickReplayButton);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);

			ReplayDetailTask network = new ReplayDetailTask();
			network.SetParameter(PlayerStaticData.UserViewerID, _battle_id);
			
			// The callback reads _replayInfo as it stands when the response arrives.
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(network, (result) =>
			{
				UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
				param.MyPageMenuIndex = 6;
				param.IsCutCardMotion = true;
				param.OnFinishChangeView = ()=>
				{
					UIManager.GetInstance().CreateReplayDialog();
				};
				param.IsUpdateFooterMenuTexture = true;
				Replay.ReplayController.StartPlayReplay(_replayInfo, UIManager.ViewScene.MyPage, param);
			}));
		}

		public IEnumerator Setup(ReplayInfoItem item, List<string> loadedTextures)
		{
			if (this._replayContentView == null)
			{
				this._replayContentView = NGUITools.AddChild(this._rootReplayContentView, this._prefabReplayContentView.gameObject).GetComponent<ReplayContentView>();
			}

			this._replayInfo = item;
			this._battle_id = item.battle_id;
			this._replayContentView.SetOpponentPlayerInfo(item);
			this._replayContentView.SetBattleInfo(item);
			this._replayContentView.ClearTexture();

			while (true)
			{
				// If Setup was called again with another item, this loop exits without assigning
				// textures.
				if (item.battle_id != this._battle_id)
				{
					yield break;
				}
			
				string emblemPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_emblem_id, Cute.ResourcesManager.AssetLoadPathType.Emblem_S);
				string countryPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_country_code, Cute.ResourcesManager.AssetLoadPathType.Country_S);

				if (!loadedTextures.Contains(emblemPath))	{ yield return null; continue; }
				// When countryPath is null or empty, only the emblem is waited for.
				if (!string.IsNullOrEmpty(countryPath) && !loadedTextures.Contains(countryPath)) { yield return null; continue; }
				
				break;
			}
			
			this._replayContentView.SetTexture(item);
		}
	}
}
