using UnityEngine.SocialPlatforms;

namespace Cute
{
	/// <summary>
	/// Receives the results of AchievementManager's requests.
	/// </summary>
	public interface IAchievementCallback
	{
		void OnReleaseAchievement(bool success);
		void OnProceedAchievement(bool success);
		void OnLoadAchievements(IAchievement[] achievements);
		void OnLoadAchievementDescriptions(IAchievementDescription[] descriptions);
	}
}
