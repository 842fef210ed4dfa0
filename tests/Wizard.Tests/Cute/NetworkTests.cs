/*
 * Drives the game's network manager against a loopback HTTP server and checks how each outcome of
 * a request reaches one of the three callbacks of Connect. Each test queues one canned answer on
 * the server, or none for the time-out. It starts the request as a coroutine through the Connect
 * helper and pumps engine frames until a callback fires. All requests go through the server's
 * NetworkManager, whose isConnect flag must be false once a request has ended.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Cute;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Cute
{
	[Collection("Engine")]
	public class NetworkTests : IDisposable
	{
		readonly LoopbackServer server = new LoopbackServer();
		/// <summary>
		/// The manager is the one the loopback server owns, so each test's requests go to that
		/// test's server.
		/// </summary>
		NetworkManager manager { get { return server.Network; } }

		public void Dispose()
		{
			server.Dispose();
		}

		void Connect(NetworkTask task, Action<NetworkTask.ResultCode> onSuccess, Action<NetworkTask.ResultCode> onFailure, Action<int> onOtherResultCode)
		{
			// Whichever callback runs sets this flag after the test's own action, which tells the
			// frame loop below that the request has ended.
			bool ended = false;
			manager.StartCoroutine(manager.Connect(task, c => { onSuccess(c); ended = true; }, c => { onFailure(c); ended = true; }, c => { onOtherResultCode(c); ended = true; }));
			// Sleeping 2 ms per frame gives the server thread time to answer; if no callback fires
			// within the 3000 limit given to RunUntil, the assert fails.
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return ended; }, 3000));
			Assert.False(manager.isConnect);
		}

		[Fact]
		public void SignUpReachesTheServerAndItsAnswerIsParsed()
		{
			// The UDID set here must come back both in the request's UDID header and in the
			// answer, so the parsed ids can be checked against it.
			Certification.Udid = "device-1";
			Task<HttpListenerRequest> request = server.AnswerWhole("{\"data_headers\":{\"result_code\":1,\"viewer_id\":42,\"short_udid\":7,\"udid\":\"device-1\"},\"data\":[]}");
			var task = new SignUpTask();
			NetworkTask.ResultCode? code = null;

			Connect(task, c => code = c, c => Assert.Fail("failed: " + c), c => Assert.Fail("code " + c));

			Assert.Equal(NetworkTask.ResultCode.Success, code);
			Assert.EndsWith("/tool/signup", request.Result.Url.AbsolutePath);
			Assert.Equal("device-1", request.Result.Headers["UDID"]);
			Assert.True(server.Requests[0].Value.Keys.Contains("viewer_id"));
			Assert.Equal(1, task.resultCode);
			Assert.Equal(42, Certification.ViewerId);
			Assert.Equal(7, Certification.ShortUdid);
		}

		[Fact]
		public void AnErrorResultCodeReachesItsCallback()
		{
			int code = 0;

			Task<HttpListenerRequest> request = server.AnswerWhole("{\"data_headers\":{\"result_code\":201},\"data\":[]}");
			// Result code 201 is neither success nor a failure kind, so it reaches the third
			// callback as a plain int.
			Connect(new LoadTask(), c => Assert.Fail("succeeded"), c => Assert.Fail("failed: " + c), c => code = c);

			Assert.Equal(201, code);
			Assert.EndsWith("/load/index", request.Result.Url.AbsolutePath);
		}

		[Fact]
		public void ATimeOutReachesTheFailureCallback()
		{
			// With a time-out of 1 and no answer queued, the request must end through the failure
			// callback with ResultCode.TimeOut.
			manager._timeOut = 1;
			NetworkTask.ResultCode? code = null;

			server.AnswerWhole(null);
			Connect(new LoadTask(), c => Assert.Fail("succeeded"), c => code = c, c => Assert.Fail("code " + c));

			Assert.Equal(NetworkTask.ResultCode.TimeOut, code);
		}
	}
}
