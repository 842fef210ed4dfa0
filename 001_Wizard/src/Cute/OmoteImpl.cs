/*
 * Connects the OmotePlugin component on the same object to the game: it stays alive across scene
 * loads, reacts to invitation push notifications, reports conversion and session events, and sets
 * the plugin's country. Awake sets the country to "JP" and subscribes a shared static handler.
 * Start runs its setup once, and only when the framework is loaded and a device id exists does it
 * replace the country from saved language data and send a conversion and a session. Each resume
 * from pause sends another session.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
    public class OmoteImpl : MonoBehaviour
    {
        /// <summary>
        /// A push counts as an invitation only when its message begins with one of these labels.
        /// </summary>
        private static string[] aszInvitationPushLabels = new string[]
        {
            "【招待】",
            "You have a match",
            "You have a private match invitation",
            "[초대]",
            "【邀請】",
            "Reçu 1 invitation",
            "Hai un invito per un match",
            "Ausstehende Einladung",
            "invitado a una Batalla"
        };

        private bool isInitialized;

        /// <summary>
        /// Built once and kept static, so every instance subscribes the same delegate instead of a
        /// new one.
        /// </summary>
        private static OmotePlugin.OmoteEventHandler<OmotePlugin.PushNotificationEventArgs> pushNotificationHandler;

        /// <summary>
        /// Built on the first SetCountryUsingSaveData call and reused after that.
        /// </summary>
        private static Dictionary<string, int> countryCodeMap;

        private void Awake()
        {
            isInitialized = false;
            Object.DontDestroyOnLoad(this);
            OmotePlugin component = GetComponent<OmotePlugin>();
            if (!(component == null))
            {
                // Starting value, used until Start can read the saved setting.
                component.country = "JP";
                OmotePlugin omotePlugin = component;
                if (pushNotificationHandler == null)
                {
                    pushNotificationHandler = delegate(object sender, OmotePlugin.PushNotificationEventArgs e)
                    {
                        bool flag = false;
                        int num = 0;
                        while (num < aszInvitationPushLabels.Length)
                        {
                            // IndexOf returns 0 only for a match at the very start, so a message
                            // such as "Hi, You have a match" is not treated as an invitation.
                            if (e.Message.IndexOf(aszInvitationPushLabels[num]) != 0)
                            {
                                num++;
                                continue;
                            }
                            flag = true;
                            break;
                        }
                        if (flag)
                        {
                            NativePluginWrapper.ShowToast(e.Message);
                            // The toast is shown whether or not the menu exists in the current
                            // scene.
                            if (MyPageMenu.Instance != null)
                            {
                                MyPageMenu.Instance.ReceivedInvite(true);
                            }
                        }
                    };
                }
                omotePlugin.OnReceivedPushNotification += pushNotificationHandler;
            }
        }

        private void Start()
        {
            OmotePlugin component = GetComponent<OmotePlugin>();
            if (!isInitialized && !(component == null))
            {
                // If this check fails, the flag below is still set, so the saved country and the
                // conversion are not tried again on a later Start.
                if (Toolbox.isFrameWorkLoaded() && !(Certification.Udid == string.Empty))
                {
                    SetCountryUsingSaveData(component);
                    component.SendConversion(Certification.Udid);
                    component.SendSession();
                }
                isInitialized = true;
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // False means the app is resuming, which is reported as a new session.
            if (!pauseStatus)
            {
                OmotePlugin component = GetComponent<OmotePlugin>();
                if (component != null)
                {
                    component.SendSession();
                }
            }
        }

        public void SetCountryUsingSaveData(OmotePlugin omoteScript)
        {
            string @string = PlayerPrefs.GetString(SavedataManager.OMOTENASHI_COUNTRY_KEY);
            string country = "US";
            // Any value not found in the map keeps the "US" default.
            if (@string != null)
            {
                Dictionary<string, int> dictionary;
                if (countryCodeMap == null)
                {
                    dictionary = new Dictionary<string, int>(9);
                    dictionary.Add("Jpn", 0);
                    dictionary.Add("Kor", 1);
                    dictionary.Add("Cht", 2);
                    dictionary.Add("Ger", 3);
                    dictionary.Add("Fre", 4);
                    dictionary.Add("Ita", 5);
                    dictionary.Add("Spa", 6);
                    // Chs and Eng share value 7, which has no case in the switch below, so both
                    // leave the country as "US".
                    dictionary.Add("Chs", 7);
                    dictionary.Add("Eng", 7);
                    countryCodeMap = dictionary;
                }
                int value;
                if (countryCodeMap.TryGetValue(@string, out value))
                {
                    switch (value)
                    {
                        case 0:
                            country = "JP";
                            break;
                        case 1:
                            country = "KR";
                            break;
                        case 2:
                            country = "TW";
                            break;
                        case 3:
                            country = "DE";
                            break;
                        case 4:
                            country = "FR";
                            break;
                        case 5:
                            country = "IT";
                            break;
                        case 6:
                            country = "ES";
                            break;
                    }
                }
            }
            omoteScript.country = country;
            // The field is set first and then passed to UpdateCountry, so both hold the same code.
            omoteScript.UpdateCountry(omoteScript.country);
        }
    }
}
