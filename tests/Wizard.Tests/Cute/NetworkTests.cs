using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cute;
using LitJson;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Cute
{
	[Collection("Engine")]
	public class NetworkTests : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly string server = Environment.GetEnvironmentVariable(CustomPreference.SERVER_SETTING);
		readonly NetworkManager manager;

		public NetworkTests()
		{
			EngineLoop.Reset();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string address = "http://" + probe.LocalEndpoint;
			probe.Stop();
			listener.Prefixes.Add(address + "/");
			listener.Start();
			Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, address);
			manager = new GameObject("_Network").AddComponent<NetworkManager>();
			EngineLoop.Step();
		}

		public void Dispose()
		{
			listener.Close();
			Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, server);
			EngineLoop.Reset();
		}

		// Takes one request and answers it with json (none if json is null); gives the request.
		Task<HttpListenerRequest> Answer(string json, Action<JsonData> readBody = null)
		{
			return Task.Run(() =>
			{
				HttpListenerContext context = listener.GetContext();
				readBody?.Invoke(NetworkCodec.Decode(new StreamReader(context.Request.InputStream).ReadToEnd()));
				if (json != null)
				{
					byte[] answer = Encoding.UTF8.GetBytes(NetworkCodec.Encode(JsonMapper.ToObject(json)));
					context.Response.OutputStream.Write(answer, 0, answer.Length);
					context.Response.Close();
				}
				return context.Request;
			});
		}

		void Connect(NetworkTask task, Action<NetworkTask.ResultCode> onSuccess, Action<NetworkTask.ResultCode> onFailure, Action<int> onOtherResultCode)
		{
			bool ended = false;
			manager.StartCoroutine(manager.Connect(task, c => { onSuccess(c); ended = true; }, c => { onFailure(c); ended = true; }, c => { onOtherResultCode(c); ended = true; }));
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return ended; }, 3000));
			Assert.False(manager.isConnect);
		}

		[Fact]
		public void SignUpReachesTheServerAndItsAnswerIsParsed()
		{
			Certification.Udid = "device-1";
			JsonData body = null;
			Task<HttpListenerRequest> request = Answer("{\"data_headers\":{\"result_code\":1,\"viewer_id\":42,\"short_udid\":7,\"udid\":\"device-1\"},\"data\":[]}", b => body = b);
			var task = new SignUpTask();
			NetworkTask.ResultCode? code = null;

			Connect(task, c => code = c, c => Assert.Fail("failed: " + c), c => Assert.Fail("code " + c));

			Assert.Equal(NetworkTask.ResultCode.Success, code);
			Assert.EndsWith("/tool/signup", request.Result.Url.AbsolutePath);
			Assert.Equal("device-1", request.Result.Headers["UDID"]);
			Assert.True(body.Keys.Contains("viewer_id"));
			Assert.Equal(1, task.resultCode);
			Assert.Equal(42, Certification.ViewerId);
			Assert.Equal(7, Certification.ShortUdid);
		}

		[Fact]
		public void AnErrorResultCodeReachesItsCallback()
		{
			int code = 0;

			Task<HttpListenerRequest> request = Answer("{\"data_headers\":{\"result_code\":201},\"data\":[]}");
			Connect(new LoadTask(), c => Assert.Fail("succeeded"), c => Assert.Fail("failed: " + c), c => code = c);

			Assert.Equal(201, code);
			Assert.EndsWith("/load/index", request.Result.Url.AbsolutePath);
		}

		[Fact]
		public void ATimeOutReachesTheFailureCallback()
		{
			manager._timeOut = 1;
			NetworkTask.ResultCode? code = null;

			Answer(null);
			Connect(new LoadTask(), c => Assert.Fail("succeeded"), c => code = c, c => Assert.Fail("code " + c));

			Assert.Equal(NetworkTask.ResultCode.TimeOut, code);
		}
	}
}
