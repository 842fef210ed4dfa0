// Stand-in for the game engine: the platform's social service (sign-in and achievements). It is a
// sign-in service that is not rebuilt: no user ever signs in, so each request answers that it failed
// or that there is nothing.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string id { get; }
    }

    public interface IAchievement
    {
    }

    public interface IAchievementDescription
    {
    }

    sealed class LocalUser : ILocalUser
    {
        public string id => "";
        public bool authenticated => false;

        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);

        public static void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback?.Invoke(new IAchievementDescription[0]);

        public static void ShowAchievementsUI() { }
    }
}
