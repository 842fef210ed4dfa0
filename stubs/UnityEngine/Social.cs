// Stand-in for the game engine: the platform's social service (sign-in and achievements). It is a
// sign-in service that is not rebuilt: no user ever signs in, so each request answers that it failed
// or that there is nothing.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
    }

    sealed class LocalUser : ILocalUser
    {
        public string userName => "";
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
