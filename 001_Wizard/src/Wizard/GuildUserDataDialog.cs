/*
 * Shows one guild member's profile: SetUserData loads the emblem, rank, degree and country
 * textures through the GuildUserInfo getters and sets the name label, while the description label
 * is set on its own.
 */
using UnityEngine;
using Wizard.RoomMatch;
using static Cute.Toolbox;

namespace Wizard
{
	public class GuildUserDataDialog : MonoBehaviour
	{
		#region MemberVariable

		[SerializeField] private UITexture _textureEmblem = null;
		[SerializeField] private UITexture _textureCountry = null;
		[SerializeField] private UITexture _textureRank = null;
		[SerializeField] private UITexture _textureDegree = null;
		[SerializeField] private UILabel _labelName = null;
		[SerializeField] private UILabel _labelDiscription = null;

		#endregion

		#region PublicMethod

		public void SetUserData(GuildUserInfo userInfo)
		{
			_textureEmblem.mainTexture = userInfo.GetUserEmblemTexture();
			_textureRank.mainTexture = userInfo.GetUserRankTexture();
			_textureDegree.mainTexture = userInfo.GetUserDegreeTexture();
			// The country texture comes back null when the user has no country code, which clears
			// any texture shown before.
			_textureCountry.mainTexture = userInfo.GetUserCountryTexture();
			
			
			_labelName.text = userInfo.Name;
		}

		public void SetDiscriptionLabel(string text)
		{
			_labelDiscription.text = text;
		}
		
		#endregion
	}
}
