// Stand-in for the push-notification and conversion-tracking plug-in: the component the game puts
// beside OmoteImpl. This machine has no such service, so conversions and sessions go nowhere and
// no push notification ever arrives.
using System;
using UnityEngine;

namespace Cute
{
	public class OmotePlugin : MonoBehaviour
	{
		public delegate void OmoteEventHandler<T>(object sender, T e) where T : EventArgs;

		public class PushNotificationEventArgs : EventArgs
		{
			public PushNotificationEventArgs(string message)
			{
				Message = message;
			}

			public string Message { get; private set; }
		}

		// The country the service would report the player's sessions under.
		public string country;

		// Raised for each push notification received; without the service there are none.
		public event OmoteEventHandler<PushNotificationEventArgs> OnReceivedPushNotification;

		// Reports the install of the player with this id; there is no service to report to.
		public void SendConversion(string udid)
		{
		}

		// Reports one session of play; there is no service to report to.
		public void SendSession()
		{
		}

		public void UpdateCountry(string countryCode)
		{
			country = countryCode;
		}
	}
}
