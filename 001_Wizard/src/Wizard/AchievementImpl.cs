using System;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The platform's achievements screen: the user signs in to the platform first when not
	/// signed in yet; the callback tells whether the screen could be shown.
	/// </summary>
	public class AchievementImpl
	{
		public static readonly AchievementImpl instance = new AchievementImpl();

		public void ShowAchievements(Action<bool> onFinish)
		{
			if (Social.localUser.authenticated)
			{
				AchievementManager.ShowAchievementsUI();
				onFinish.Call(true);
				return;
			}
			Social.localUser.Authenticate(success =>
			{
				if (success)
				{
					AchievementManager.ShowAchievementsUI();
				}
				onFinish.Call(success);
			});
		}
	}
}
