/*
 * Holds one player's data for a friend row or dialog, and fills in the name and four icon
 * textures. SetPlayerData stores the player and the shared list of loaded file names, then starts
 * SetPlayerImage. That coroutine clears the icons, then polls once per frame until the emblem,
 * degree and rank files, plus the country file when a country is set, appear in the list; only
 * then does it load each texture. It stops early if the row is given a different viewer id in the
 * meantime, so a reused row does not show the previous player's icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ResourcesManager = Cute.ResourcesManager;

namespace Wizard.UIFriend
{
	using static Cute.Toolbox;
	public class FriendDataBase : UIBase
	{
		/// <summary>
		/// Label and text-id pairs that subclasses fill in, for example in FriendData.Start.
		/// </summary>
		[SerializeField] protected Friend.LabelInfo[] StaticTextLabel;
		[SerializeField] protected UITexture          EmblemTex;
		[SerializeField] protected UITexture          DegreeTex;
		[SerializeField] protected UITexture          RankTex;
		[SerializeField] protected UITexture          CountryTex;
		[SerializeField] protected UILabel            FriendName;
		protected                  Friend.PlayerData        PlayerData;
		/// <summary>
		/// Only read here. SetPlayerImage keeps waiting until its paths appear in this list, so
		/// other code has to add them.
		/// </summary>
		protected                  List<string>             LoadFileList;

		public virtual void SetPlayerData(
			Friend.PlayerData in_PlayerData,
			List<string> in_LoadList)
		{
			PlayerData = in_PlayerData;
			LoadFileList = in_LoadList;
			// StartCoroutine runs the coroutine at once up to its first yield, and that first pass
			// reads the PlayerData already assigned above.
			StartCoroutine(SetPlayerImage(in_PlayerData));
			FriendName.text = PlayerData.Name;
		}

		protected IEnumerator SetPlayerImage(Friend.PlayerData in_PlayerData)
		{
			// Icons are cleared first, so a reused row shows blanks rather than old icons while it
			// waits.
			EmblemTex.mainTexture = null;
			DegreeTex.mainTexture = null;
			RankTex.mainTexture = null;
			CountryTex.mainTexture = null;
			string countryFileName = null;

			// The last argument gives two path forms: the false form is matched against
			// LoadFileList, and the true form, built after the wait, is passed to LoadObject.
			string emblemFileName = ResourcesManager.GetAssetTypePath(
				in_PlayerData.EmblemId.ToString(),
				Cute.ResourcesManager.AssetLoadPathType.Emblem_S, false);
			string degreeFileName = ResourcesManager.GetAssetTypePath(
				in_PlayerData.DegreeId.ToString(),
				Cute.ResourcesManager.AssetLoadPathType.Degree_S, false);
			// Rank is formatted with two digits; for example, rank 5 becomes "05".
			string rankFileName = ResourcesManager.GetAssetTypePath(
				in_PlayerData.Rank.ToString("00"),
				Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, false);

			if (!string.IsNullOrEmpty(in_PlayerData.Country))
			{
				countryFileName = ResourcesManager.GetAssetTypePath(
					in_PlayerData.Country,
					Cute.ResourcesManager.AssetLoadPathType.Country_S, false);
			}

			while (true)
			{
				// Compares the field, not the argument: once SetPlayerData has stored a different
				// player, this older coroutine exits without touching the textures.
				if (PlayerData.ViewerId != in_PlayerData.ViewerId) yield break;

				if (LoadFileList.Contains(emblemFileName) &&
				    LoadFileList.Contains(degreeFileName) &&
				    LoadFileList.Contains(rankFileName))
				{
					// With no country, the three icons are enough; with one, its file must be
					// loaded too.
					if (string.IsNullOrEmpty(in_PlayerData.Country))
						break;

					if (LoadFileList.Contains(countryFileName))
						break;
				}

				yield return null;
			}

			emblemFileName = ResourcesManager.GetAssetTypePath(
				in_PlayerData.EmblemId.ToString(),
				Cute.ResourcesManager.AssetLoadPathType.Emblem_S, true);
			degreeFileName = ResourcesManager.GetAssetTypePath(
				in_PlayerData.DegreeId.ToString(),
				Cute.ResourcesManager.AssetLoadPathType.Degree_S, true);
			rankFileName = ResourcesManager.GetAssetTypePath(
				in_PlayerData.Rank.ToString("00"),
				Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true);
			if (!string.IsNullOrEmpty(in_PlayerData.Country))
			{
				countryFileName = ResourcesManager.GetAssetTypePath(
					in_PlayerData.Country,
					Cute.ResourcesManager.AssetLoadPathType.Country_S, true);
			}

			EmblemTex.mainTexture =
				ResourcesManager.LoadObject<Texture>(emblemFileName, true, false);
			DegreeTex.mainTexture =
				ResourcesManager.LoadObject<Texture>(degreeFileName, true, false);
			RankTex.mainTexture =
				ResourcesManager.LoadObject<Texture>(rankFileName, true, false);

			// countryFileName stays null when Country is empty, so the country texture stays
			// cleared.
			if (!string.IsNullOrEmpty(countryFileName))
			{
				CountryTex.mainTexture =
					ResourcesManager.LoadObject<Texture>(countryFileName, true, false);
			}
		}
	}
}
