using System;
using System.Collections.Generic;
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

namespace Wizard.Tests
{
	/// <summary>
	/// A game server on loopback that the client's setting points at, with the network manager on
	/// the engine loop. Each request is kept (path and decoded body). It is answered with the data
	/// that the answer given at the start makes for its path (result code 1), or, without one, with
	/// what the test hands to Answer or AnswerWhole for the next request.
	/// </summary>
	sealed class LoopbackServer : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();
		readonly string _server = Environment.GetEnvironmentVariable(CustomPreference.SERVER_SETTING);
		public readonly List<KeyValuePair<string, JsonData>> Requests = new List<KeyValuePair<string, JsonData>>();
		public readonly NetworkManager Network;

		public LoopbackServer(Func<string, string> answer = null)
		{
			EngineLoop.Reset();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string address = "http://" + probe.LocalEndpoint;
			probe.Stop();
			_listener.Prefixes.Add(address + "/");
			_listener.Start();
			Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, address);
			Network = new GameObject("_Network").AddComponent<NetworkManager>();
			EngineLoop.Step();
			if (answer != null)
			{
				Task.Run(() =>
				{
					HttpListenerContext context;
					while ((context = Next()) != null)
					{
						Reply(context, Whole(answer(context.Request.Url.AbsolutePath), 1));
					}
				});
			}
		}

		HttpListenerContext Next()
		{
			try { return _listener.GetContext(); } catch (HttpListenerException) { return null; } catch (ObjectDisposedException) { return null; }
		}

		static string Whole(string data, int resultCode)
		{
			return "{\"data_headers\":{\"result_code\":" + resultCode + ",\"servertime\":0},\"data\":" + (data ?? "{}") + "}";
		}

		// Keeps the request and answers it with the whole answer (none if it is null).
		KeyValuePair<string, JsonData> Reply(HttpListenerContext context, string json)
		{
			var request = new KeyValuePair<string, JsonData>(context.Request.Url.AbsolutePath, NetworkCodec.Decode(new StreamReader(context.Request.InputStream).ReadToEnd()));
			lock (Requests) { Requests.Add(request); }
			if (json != null)
			{
				byte[] bytes = Encoding.UTF8.GetBytes(NetworkCodec.Encode(JsonMapper.ToObject(json)));
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			return request;
		}

		/// <summary>Answers the next request with this data and result code; gives its path and body.</summary>
		public Task<KeyValuePair<string, JsonData>> Answer(string data, int resultCode = 1)
		{
			return Task.Run(() => Reply(_listener.GetContext(), Whole(data, resultCode)));
		}

		/// <summary>Answers the next request with this whole answer, headers and data (none if it is null); gives the request.</summary>
		public Task<HttpListenerRequest> AnswerWhole(string json)
		{
			return Task.Run(() =>
			{
				HttpListenerContext context = _listener.GetContext();
				Reply(context, json);
				return context.Request;
			});
		}

		/// <summary>Sends the task as the program does and runs the engine until it has succeeded.</summary>
		public void Connect(NetworkTask task)
		{
			bool isSuccess = false;
			Network.StartCoroutine(Network.Connect(task, code => isSuccess = true));
			RunUntil(() => isSuccess);
		}

		/// <summary>The program's task manager, made as its _Game scene holds it.</summary>
		public static void AddTaskManager()
		{
			new GameObject("_Game").AddComponent(Array.Find(WizardBoot.Program.Scenes["_Game"][0].components, type => type == typeof(TaskManager)));
		}

		public static void RunUntil(Func<bool> condition)
		{
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return condition(); }, 3000));
		}

		public void Dispose()
		{
			_listener.Close();
			Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, _server);
			EngineLoop.Reset();
		}
	}
}
