using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// What the game tells the server about the machine it runs on. A PC has no phone carrier and
	/// no graphics device of the engine's here. Registers itself in Toolbox in Start.
	/// </summary>
	public class DeviceManager : MonoBehaviour, IManager
	{
		private const string DEVICE_ID_KEY = "CUTE_DEVICE_ID";
		private const string NO_GRAPHICS_DEVICE = "Null Device";

		private string versionName = string.Empty;

		void Start()
		{
			Toolbox.DeviceManager = this;
		}

		void OnDestroy()
		{
		}

		/// <summary>
		/// アプリのバージョン名をセットする
		/// </summary>
		public void SetVersionName()
		{
			versionName = Application.version;
		}

		public string GetAppVersionName()
		{
			return versionName;
		}

		public string GetOsVersion()
		{
			return RuntimeInformation.OSDescription;
		}

		public string GetDeviceName()
		{
			return Environment.MachineName;
		}

		public string GetModelName()
		{
			return string.Format("{0} {1}", RuntimeInformation.OSArchitecture, Environment.MachineName);
		}

		public RuntimePlatform GetDeviceType()
		{
			return Application.platform;
		}

		/// <summary>
		/// This machine has no graphics device of the engine's, so there is no version to add
		/// either.
		/// </summary>
		public string GetGraphicsDeviceName(bool withVersion = true)
		{
			return NO_GRAPHICS_DEVICE;
		}

		public string GetCarrier()
		{
			return string.Empty;
		}

		/// <summary>
		/// An id of this installation, made once and kept in PlayerPrefs.
		/// </summary>
		public string GetDeviceUniqueIdentifier()
		{
			string id = PlayerPrefs.GetString(DEVICE_ID_KEY, string.Empty);
			if (string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(DEVICE_ID_KEY, id);
				PlayerPrefs.Save();
			}
			return id;
		}

		/// <summary>
		/// The machine's first IPv4 address of an interface that is up, else the loopback one.
		/// </summary>
		public string GetIpAddress()
		{
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
				{
					continue;
				}
				foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
				{
					if (address.Address.AddressFamily == AddressFamily.InterNetwork)
					{
						return address.Address.ToString();
					}
				}
			}
			return IPAddress.Loopback.ToString();
		}

		/// <summary>
		/// Whether the game runs with the rights of root (or an administrator).
		/// </summary>
		public bool isRootUser()
		{
			return Environment.IsPrivilegedProcess;
		}

		/// <summary>
		/// The signature of the app: SHA-256 of the program's assembly, in Base64.
		/// </summary>
		public string getSignature()
		{
			string path = typeof(DeviceManager).Assembly.Location;
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return string.Empty;
			}
			using (FileStream stream = File.OpenRead(path))
			{
				return Convert.ToBase64String(SHA256.HashData(stream));
			}
		}
	}
}
