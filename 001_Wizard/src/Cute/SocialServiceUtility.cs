/*
 * Wraps platform sign-in through Unity's Social API and Facebook login in one persistent component
 * created by CreateInstance. IsRunning marks a sign-in in flight: each sign-in returns at once
 * while it is set, shows the network loading UI, and clears the flag in its completion callback.
 * Platform sign-in also starts a frame-driven timer. If 30 seconds pass first, checkTimeOut closes
 * the loading UI, shows a no-response popup and clears IsRunning, and the late authentication
 * result is then ignored.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Cute
{
	public class SocialServiceUtility : MonoBehaviour
	{
		private bool isLogin_ = false;
		private bool isCountTime = false;
		private float timer = 0;
		/// <summary>
		/// Gets a value indicating whether this instance is running.
		/// </summary>
		/// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
		public bool IsRunning { get; protected set; }
		public bool IsLoggedIn
		{
			get
			{
				return isLogin_;
			}
			protected set
			{
				isLogin_ = value;
			}
		}
		public string SocialServiceUserId { get; private set; }

		/******************
		  	FaceBook
		 ******************/
		public string FaceBookAccountId { get; private set; }

		public bool FaceBookIsLoggedIn { get { return FB.IsLoggedIn; } }

		public static SocialServiceUtility Instance {
			get;
			private set;
		}

		/// <summary>
		/// Creates the singleton lazily on a new GameObject kept across scene loads; later calls
		/// return the same component.
		/// </summary>
		public static SocialServiceUtility CreateInstance()
		{
			if (null == Instance) {
				GameObject go = new GameObject( typeof( SocialServiceUtility ).Name );
				Instance = go.AddComponent<SocialServiceUtility>();
				DontDestroyOnLoad(Instance);
			}
			return Instance;
		}

		void Update()
		{
			if (isCountTime) {
				checkTimeOut ();
			}
		}

		void Awake()
		{
			
		}
			
		void AndroidInit()
		{

		}

		private void FbInit()
		{
			if (!FB.IsInitialized) {
			FB.Init(() =>
				{
					if (FB.IsInitialized) {
					}
				});
			}

		}	

		/// <summary>
		/// FaceBookとの連携を行う
		/// </summary>
		public void FbSignIn(Action<bool> onetimeCallback)
		{			
			if ( IsRunning ) {
				return;
			}
			// Already linked with a known account id, so the caller gets the current login state
			// without a new login.
			if ( FaceBookIsLoggedIn && (FaceBookAccountId != null) ) {
				if ( onetimeCallback != null ) {
					onetimeCallback( FaceBookIsLoggedIn );
				}
				return;
			}
			IsRunning = true;
			INetworkUI networkUI = Toolbox.NetworkManager.NetworkUI;
			networkUI.StartLoading( false );

			//FaceBookとの連携
			List<string> readPermissions = new List<string> () { "public_profile" };
			// A null result, an error message or a cancel reports false. Only a non-empty
			// RawResult records the access token's user id. A result with none of these invokes no
			// callback.
			FB.LogInWithReadPermissions(readPermissions,
				(result) =>
				{
					IsRunning = false;
					networkUI.StopLoading();

					if ( result == null ) {
						onetimeCallback( false );
					} else if ( !string.IsNullOrEmpty( result.Error ) ) {
						onetimeCallback( false );
					} else if ( result.Cancelled ) {
						onetimeCallback( false );
					} else if ( !string.IsNullOrEmpty( result.RawResult ) ) {
						var accessToken = AccessToken.CurrentAccessToken;
						FaceBookAccountId = accessToken.UserId;
						onetimeCallback( FaceBookIsLoggedIn );
					}
				});
		}

		public void SignIn(Action<bool> onetimeCallback)
		{			
			if ( IsRunning ) { return; }
			// Skipping authentication needs both a successful login and a stored user id. SignOut
			// clears only IsLoggedIn, so the next SignIn authenticates again.
			if ( IsLoggedIn && (SocialServiceUserId != null) ) {
				if ( onetimeCallback != null ) {
					onetimeCallback( IsLoggedIn );
				}
				return;
			}

			IsRunning = true;
			INetworkUI networkUI = Toolbox.NetworkManager.NetworkUI;
			networkUI.StartLoading( false );

			StartTimeCount ();
			Social.localUser.Authenticate((success) => {
				// If checkTimeOut has already given up and cleared IsRunning, this late result is
				// dropped, and IsLoggedIn and the user id stay unchanged.
				if ( !IsRunning ) {
					return;
				}
				IsRunning = false;
				networkUI.StopLoading();
				StopTimeCount();
				IsLoggedIn = success;
				SocialServiceUserId = Social.localUser.id;
				if ( onetimeCallback != null ) {
					onetimeCallback( success );
				}
			});
		}

		/// <summary>
		/// FaceBookとの連携を解除する
		/// </summary>
		public void FbSignOut()
		{
			if ( ! FaceBookIsLoggedIn ) {
				return;
			}
			FB.LogOut();
			FaceBookAccountId = null;
		}

		/// <param name="onetimeCallback"></param>
		public void SignOut(Action onetimeCallback = null)
		{
			if ( ! IsLoggedIn ) { return; }

			if ( IsRunning ) { return; }
			IsRunning = true;
			IsRunning = false;
			IsLoggedIn = false;

			if ( onetimeCallback != null ) {
				onetimeCallback();
			}
		}

		public static string GetSocialServiceName()
		{
			return string.Empty;
		}
		
		public static int GetSocialServiceType()
		{
			return 0;
		}

		/// <summary>
		/// タイム程度開始
		/// </summary>
		public void StartTimeCount()
		{
			isCountTime = true;
		}

		/// <summary>
		/// タイム測定停止
		/// </summary>
		public void StopTimeCount()
		{
			isCountTime = false;
			timer = 0;
		}

		private void checkTimeOut()
		{
			// Time.deltaTime is in seconds, so at 60 frames per second the 30-second limit is
			// reached after about 1800 Update calls.
			timer += Time.deltaTime;

			if (timer >= 30) {
				timer = 0;

				INetworkUI networkUI = Toolbox.NetworkManager.NetworkUI;
				networkUI.StopLoading ();
				StopTimeCount ();

				networkUI.OpenSocialServiceNoResponseErrorPopup ();
				IsRunning = false;
			}
		}
	}
}
