/*
 * Declares what a Twitter backend must offer: setup with consumer key and secret, log-in and
 * log-out, the current session, and email and compose requests that each take a session.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using Wizard.Battle;
using Wizard.Battle.View;

namespace TwitterKit.Internal
{
	internal interface ITwitter
	{
		void Init(string consumerKey, string consumerSecret);
		void LogIn();
		void LogOut();
		TwitterKit.Unity.TwitterSession Session();
		void RequestEmail(TwitterKit.Unity.TwitterSession session);
		void Compose(TwitterKit.Unity.TwitterSession session, string imageUri, string text, string[] hashtags);

	}
}
