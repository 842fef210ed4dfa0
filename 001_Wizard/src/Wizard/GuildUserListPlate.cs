/*
 * Holds a guild member's profile values and shows them on a list row. GuildUserInfo is filled from
 * raw values or from a Player, and it builds the asset paths and textures for emblem, rank, degree
 * and country. GuildUserListPlate sets the name at once. A coroutine then blanks the textures,
 * waits until each asset path appears in a caller-filled loaded list, and assigns the textures. It
 * gives up if another user was set on the plate in the meantime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.RoomMatch;
using static Cute.Toolbox;

namespace Wizard
{
	public class GuildUserInfo
	{
		public int ViewerId { get; private set; }
		public string Name { get; private set; }
		public long EmblemId { get; private set; }
		public string CountryCode { get; private set; }
		public int Rank { get; private set; }
		public int DegreeId { get; private set; }
			
		public GuildUserInfo(int viewerId, string name, long emblemId, string country, int rank, int degreeId)
		{
			this.ViewerId = viewerId;
			this.Name = name;
			this.EmblemId = emblemId;
			this.CountryCode = country;
			this.Rank = rank;
			this.DegreeId = degreeId;
		}
		
		public GuildUserInfo(Player player)
		{
			this.ViewerId = player.ViewerId;
			this.Name = player.Name;
			this.EmblemId = player.Emblem;
			this.CountryCode = player.Country;
			this.Rank = player.Rank;
			this.DegreeId = player.Degree ;
		}

		/// <summary>
		/// Builds the same keys as the Get…Texture methods, which differ only in the final flag, so
		/// a plate can wait for each asset; with no country code the list has three entries instead
		/// of four.
		/// </summary>
		public List<string> GetUserAssetPathList()
		{
			var pathList = new List<string>();

			//Emblem
			var path = ResourcesManager.GetAssetTypePath(EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S, false);
			pathList.Add(path);

			// Rank is padded to two digits: 5 gives "05", 12 stays "12", and 123 stays "123".
			path = ResourcesManager.GetAssetTypePath(Rank.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, false);
			pathList.Add(path);

			path = ResourcesManager.GetAssetTypePath(this.DegreeId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Degree_S, false);
			pathList.Add(path);

			if (!string.IsNullOrEmpty(this.CountryCode))
			{
				path = ResourcesManager.GetAssetTypePath(this.CountryCode, Cute.ResourcesManager.AssetLoadPathType.Country_S, false);
				pathList.Add(path);
			}

			return pathList;
		}

		public Texture GetUserEmblemTexture()
		{
			var path = ResourcesManager.GetAssetTypePath(EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S, true);
			return ResourcesManager.LoadObject<Texture>(path, true);
		}

		public Texture GetUserRankTexture()
		{
			var path = ResourcesManager.GetAssetTypePath(Rank.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true);
			return ResourcesManager.LoadObject<Texture>(path, true);
		}

		public Texture GetUserDegreeTexture()
		{
			var path = ResourcesManager.GetAssetTypePath(DegreeId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Degree_S, true);
			return ResourcesManager.LoadObject<Texture>(path, true);
		}

		public Texture GetUserCountryTexture()
		{
			// No country code means no country asset, which matches its absence from
			// GetUserAssetPathList.
			if (string.IsNullOrEmpty(this.CountryCode))
				return null;

			var path = ResourcesManager.GetAssetTypePath(this.CountryCode, Cute.ResourcesManager.AssetLoadPathType.Country_S, true);
			return ResourcesManager.LoadObject<Texture>(path, true);
		}
	}

	public class GuildUserListPlate : MonoBehaviour
	{
		#region MemberVariable

		[SerializeField] private UITexture _textureEmblem = null;
		[SerializeField] private UITexture _textureCountry = null;
		[SerializeField] private UITexture _textureRank = null;
		[SerializeField] private UILabel _labelMemberName = null;
		[SerializeField] private UILabel _labelTime = null;
		[SerializeField] private UITexture _textureDegree = null;
		[SerializeField] private UIButton _btnLeft = null;
		[SerializeField] private UILabel _labelLeftButton = null;
		[SerializeField] private UIButton _btnRight = null;
		[SerializeField] private UILabel _labelRightButton = null;

		public enum PlateLayout
		{
			ONE_BUTTON,
			TWO_BUTTON,
		}
		
		private GuildUserInfo _userInfo = null;
		#endregion
		
		#region PublicMethod

		/// <summary>
		/// ONE_BUTTON hides the left button and keeps the right one; an unknown value returns
		/// without changing either button.
		/// </summary>
		public void SetLayout(PlateLayout layout)
		{
			switch (layout)
			{
				case PlateLayout.ONE_BUTTON:
					this._btnLeft.gameObject.SetActive(false);
					this._btnRight.gameObject.SetActive(true);
					break;
				case PlateLayout.TWO_BUTTON:
					this._btnLeft.gameObject.SetActive(true);
					this._btnRight.gameObject.SetActive(true);
					break;
				default:
					return;
			}
		}
		
		public void SetUserInfo(GuildUserInfo userInfo, List<string> loadedList)
		{
			// Stored before the coroutine starts, because the coroutine compares its user's
			// ViewerId against this field to notice a newer SetUserInfo call.
			_userInfo = userInfo;
			/* テクスチャ ロード完了時にセットする */
			StartCoroutine(SetUserTexture(userInfo, loadedList));
			
			_labelMemberName.text = userInfo.Name;
		}

		public void SetTimeLabel(string timeText)
		{
			_labelTime.text = timeText;
		}

		/// <summary>
		/// Clear comes first so that a reused plate replaces its earlier handler instead of adding
		/// another; isDisable is passed to SetObjectToGrey.
		/// </summary>
		public void SetLeftButton(string labelText, Action onClick, bool isDisable = false)
		{
			_btnLeft.onClick.Clear();
			_labelLeftButton.text = labelText;
			_btnLeft.onClick.Add(new EventDelegate(()=>{ Cute.EventExtension.Call(onClick);}));
			UIManager.SetObjectToGrey(_btnLeft.gameObject, isDisable);
		}
		
		public void SetRightButton(string labelText, Action onClick, bool isDisable = false)
		{
			_btnRight.onClick.Clear();
			_labelRightButton.text = labelText;
			_btnRight.onClick.Add(new EventDelegate(()=>{ Cute.EventExtension.Call(onClick);}));
			UIManager.SetObjectToGrey(_btnRight.gameObject, isDisable);
		}

		#endregion

		#region PrivateMethod

		/// <summary>
		/// Textures are cleared first so that a reused plate does not show the previous user's
		/// images while it waits.
		/// </summary>
		private System.Collections.IEnumerator SetUserTexture(GuildUserInfo userData, List<string> loadedList)
		{
			_textureEmblem.mainTexture = null;
			_textureRank.mainTexture = null;
			_textureDegree.mainTexture = null;
			_textureCountry.mainTexture = null;

			var pathList = userData.GetUserAssetPathList();
			// Polls once per frame until each path is in loadedList. Paths that are already listed
			// pass without a yield, so when every asset is already loaded the textures are set
			// during the SetUserInfo call itself.
			for (int i = 0; i < pathList.Count; i++)
			{
				//ロード完了待ち
				while (!loadedList.Contains(pathList[i]))
				{
					// The check runs after each wait. If SetUserInfo was called with a different
					// ViewerId in the meantime, this run stops and does not overwrite the newer
					// user's textures. A second call for the same ViewerId lets both runs
					// continue.
					yield return null;
					
					//IEnumeratorの処理中にセットしたプレイヤーが変わっていたら処理破棄
					if (userData.ViewerId != _userInfo.ViewerId)
						yield break;
				}
			}
			
			_textureEmblem.mainTexture = userData.GetUserEmblemTexture();
			_textureRank.mainTexture = userData.GetUserRankTexture();
			_textureDegree.mainTexture = userData.GetUserDegreeTexture();
			_textureCountry.mainTexture = userData.GetUserCountryTexture();
		}
		#endregion
		
	}
	
}
