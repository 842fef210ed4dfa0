using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cute;
using LitJson;
using UnityEngine;
using Wizard.Title;
using Xunit;

namespace Wizard.Tests.Title
{
	/// <summary>
	/// A server on loopback that the client's setting points at, and the network manager that
	/// sends to it. The title's and the gift box's tests share it.
	/// </summary>
	sealed class Loopback : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly string server = Environment.GetEnvironmentVariable(CustomPreference.SERVER_SETTING);

		public Loopback()
		{
			EngineLoop.Reset();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string address = "http://" + probe.LocalEndpoint;
			probe.Stop();
			listener.Prefixes.Add(address + "/");
			listener.Start();
			Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, address);
			new GameObject("_Network").AddComponent<NetworkManager>();
			EngineLoop.Step();
		}

		// Answers the next request with success and this data; gives the request's path and body.
		public Task<(string path, JsonData body)> Answer(string data)
		{
			return Task.Run(() =>
			{
				HttpListenerContext context = listener.GetContext();
				JsonData body = NetworkCodec.Decode(new StreamReader(context.Request.InputStream).ReadToEnd());
				byte[] answer = Encoding.UTF8.GetBytes(NetworkCodec.Encode(JsonMapper.ToObject("{\"data_headers\":{\"result_code\":1},\"data\":" + data + "}")));
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
				return (context.Request.Url.AbsolutePath, body);
			});
		}

		public static bool RunUntil(Func<bool> done) => EngineLoop.RunUntil(() => { Thread.Sleep(2); return done(); }, 3000);

		public void Dispose()
		{
			listener.Close();
			Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, server);
			EngineLoop.Reset();
		}
	}

	[Collection("Engine")]
	public class TitleTests
	{
		[Fact]
		public void TheSpecialTitleAnswerReachesTheTitle()
		{
			FieldInfo isSpecialTitle = typeof(TitleUI).GetField("_isSpecialTitle", BindingFlags.NonPublic | BindingFlags.Static);
			FieldInfo isSpecialBgm = typeof(TitleUI).GetField("_isSpecialTitleBgm", BindingFlags.NonPublic | BindingFlags.Static);
			using (var server = new Loopback())
			{
				Task<(string path, JsonData body)> request = server.Answer("{\"is_display_special_title\":true,\"is_special_bgm\":false}");
				var task = new CheckSpecialTitleTask();
				task.SkipAllNetworkChecks();
				bool done = false;
				Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, c => done = true, null, null, true, false, false));

				Assert.True(Loopback.RunUntil(() => done));
				Assert.EndsWith(ApiType.ApiList[ApiType.Type.CheckSpecialTitle], request.Result.path);
				Assert.True((bool)isSpecialTitle.GetValue(null));
				Assert.False((bool)isSpecialBgm.GetValue(null));
				isSpecialTitle.SetValue(null, false);
			}
		}

		[Fact]
		public void AgreeingToTheTermsOfServiceFinishesTheTitleStep()
		{
			using (var server = new Loopback())
			{
				Toolbox.ResourcesManager = new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
				var uiManager = new GameObject("UIManager").AddComponent<UIManager>();
				new GameObject("VideoHostingManager").AddComponent<VideoHostingManager>();
				EngineLoop.Step();
				PlayerStaticData._tosAgreementState = PlayerStaticData.AgreementState.Reset;
				var step = new TOSAgreement(uiManager);

				step.Start();
				DialogBase dialog = UnityEngine.Object.FindObjectOfType<DialogBase>();
				EngineLoop.Run(2);
				Task<(string path, JsonData body)> request = server.Answer("{}");
				UICamera.Notify(dialog.button1.gameObject, "OnClick", null);

				Assert.True(Loopback.RunUntil(() => step.IsFinished));
				Assert.EndsWith(ApiType.ApiList[ApiType.Type.AcceptAgreement], request.Result.path);
				Assert.Equal((int)AcceptAgreementTask.Type.TOS, request.Result.body["agreement_type"].ToInt());
				Assert.False(step.IsCanceled);
			}
		}
	}
}
