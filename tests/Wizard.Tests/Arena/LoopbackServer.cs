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

namespace Wizard.Tests.Arena
{
	/// <summary>
	/// A game server on loopback that the client is pointed at, with the network manager on the
	/// engine loop. Each request is kept (path and decoded body) and answered with result code 1
	/// and the data that answer gives for its path.
	/// </summary>
	sealed class LoopbackServer : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();
		readonly string _server = Environment.GetEnvironmentVariable(CustomPreference.SERVER_SETTING);
		readonly Func<string, string> _answer;
		public readonly List<KeyValuePair<string, JsonData>> Requests = new List<KeyValuePair<string, JsonData>>();

		public LoopbackServer(Func<string, string> answer)
		{
			_answer = answer;
			EngineLoop.Reset();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string address = "http://" + probe.LocalEndpoint;
			probe.Stop();
			_listener.Prefixes.Add(address + "/");
			_listener.Start();
			Environment.SetEnvironmentVariable(CustomPreference.SERVER_SETTING, address);
			new GameObject("_Network").AddComponent<NetworkManager>();
			EngineLoop.Step();
			Task.Run(Serve);
		}

		void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
				string path = context.Request.Url.AbsolutePath;
				JsonData body = NetworkCodec.Decode(new StreamReader(context.Request.InputStream).ReadToEnd());
				lock (Requests) { Requests.Add(new KeyValuePair<string, JsonData>(path, body)); }
				string json = "{\"data_headers\":{\"result_code\":1},\"data\":" + (_answer(path) ?? "{}") + "}";
				byte[] bytes = Encoding.UTF8.GetBytes(NetworkCodec.Encode(JsonMapper.ToObject(json)));
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		/// <summary>Sends the task as the program does and runs the engine until it has succeeded.</summary>
		public void Connect(NetworkTask task)
		{
			bool isSuccess = false;
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, code => isSuccess = true));
			RunUntil(() => isSuccess);
		}

		public void RunUntil(Func<bool> condition)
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
