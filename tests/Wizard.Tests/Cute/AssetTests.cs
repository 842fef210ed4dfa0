/*
 * Serves a one-entry asset manifest and its voice file from a local HTTP listener. The asset
 * manager's manifest load and the resources manager's download then run as coroutines on the
 * engine loop. The voice is flagged for download before it is fetched; the fetch writes its bytes
 * under the manifest's path and clears the flag, and a fresh manifest load flags it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cute;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Cute
{
	[Collection("Engine")]
	public class AssetTests
	{
		[Fact]
		public void AVoiceOfTheManifestDownloadsUnderItsOwnNameAndWithoutItsHashComesAgain()
		{
			const string voice = "v/t/test_voice.acb";
			byte[] data = Encoding.UTF8.GetBytes("voice data");
			// Each manifest line is the path, the lowercase MD5 hex of the data and its length;
			// here there is one line, for the voice.
			string manifestText = string.Format("{0},{1},{2}\n", voice, Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant(), data.Length);
			string server = Environment.GetEnvironmentVariable(CustomPreference.SERVER_SETTING);
			// Port 0 lets the system pick a free loopback port; the probe then stops so the
			// listener can take that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string address = "http://" + probe.LocalEndpoint;
			probe.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add(address + "/");
			listener.Start();
			Task.Run(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context = listener.GetContext();
					// Only the voice's path gets the voice bytes; any other request, the
					// manifest's included, gets the manifest text.
					byte[] answer = context.Request.Url.AbsolutePath.EndsWith("/" + voice) ? data : Encoding.UTF8.GetBytes(manifestText);
					context.Response.OutputStream.Write(answer, 0, answer.Length);
					context.Response.Close();
				}
			});
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, address);
			string file = Path.Combine(Application.persistentDataPath, voice);
			try
			{
				CustomPreference.createResourcePath();
				var obj = new GameObject("_Asset");
				AssetManager assets = obj.AddComponent<AssetManager>();
				ResourcesManager resources = obj.AddComponent<ResourcesManager>();
				EngineLoop.Step();
				assets.createSavePath();
				Run(assets, assets.InitializeManifest(null, false));
				Assert.True(assets.GetAssetHandle(voice).isReDownloadAsset);

				Run(resources, resources.DownloadAssetGroup(new List<string> { voice }));

				Assert.Equal(data, File.ReadAllBytes(file));
				Assert.False(assets.GetAssetHandle(voice).isReDownloadAsset);
				assets.createSavePath();
				Run(assets, assets.InitializeManifest(null, false));
				Assert.True(assets.GetAssetHandle(voice).isReDownloadAsset);
			}
			finally
			{
				listener.Close();
				File.Delete(file);
				Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, server);
				EngineLoop.Reset();
			}
		}

		/// <summary>
		/// Wraps the routine so a flag is set once it has run to its end, then steps the engine
		/// until the flag is set, failing at the limit.
		/// </summary>
		static void Run(MonoBehaviour owner, System.Collections.IEnumerator routine)
		{
			bool ended = false;
			owner.StartCoroutine(Then(routine, () => ended = true));
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return ended; }, 3000));
		}

		static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action onEnd)
		{
			yield return routine;
			onEnd();
		}
	}
}
