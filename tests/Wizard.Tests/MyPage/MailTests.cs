/*
 * Reads one mail through the program's task manager, with a LoopbackServer answering one request,
 * and checks that the reward reached the player's items and the read mail data. Receiver stands
 * for the gift box screen: StartReadMail gets its object and the method name, and the test waits
 * until OnReadMail has set isRead.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.MyPage
{
	[Collection("Engine")]
	public class MailTests
	{
		// The gift box screen's part: told when the receive has ended.
		sealed class Receiver : MonoBehaviour
		{
			public bool isRead;

			void OnReadMail()
			{
				isRead = true;
			}
		}

		[Fact]
		public void AReceivedPresentIsAddedToWhatThePlayerHolds()
		{
			const long itemId = 900;
			using (var server = new LoopbackServer())
			{
				LoopbackServer.AddTaskManager();
				var receiver = new GameObject("Mail").AddComponent<Receiver>();
				EngineLoop.Step();
				// The count starts at 0, so the 3 checked below comes from the reward_number of 3
				// alone.
				PlayerStaticData.UpdateItemNum(itemId, 0);
				string reward = "{\"reward_type\":4,\"reward_detail_id\":900,\"reward_number\":3}";
				// Answer is started before the read so that it takes the read's request. Its task
				// gives the path and decoded body checked below.
				var request = server.Answer("{\"mail_result_list\":[{\"mail_id\":5}],\"total_recieve_count_list\":[" + reward
					+ "],\"is_unreceived_present\":true,\"reward_list\":[" + reward + "]}");

				TaskManager.GetInstance().StartReadMail(receiver.gameObject, "OnReadMail", new List<long> { 5 }, false);

				LoopbackServer.RunUntil(() => receiver.isRead);
				Assert.EndsWith(ApiType.ApiList[ApiType.Type.MailRead], request.Result.Key);
				Assert.Equal(5, request.Result.Value["present_id_list"][0].ToInt());
				Assert.Equal(3, PlayerStaticData.GetItemNum(itemId));
				Assert.Equal(5, Wizard.Data.ReadMail.data.mail_result_list[0].mail_id);
				Assert.Equal(3, Wizard.Data.ReadMail.data.total_recieve_count_list[0].Num);
				Assert.True(Wizard.Data.ReadMail.data.is_unreceived_present);
			}
		}
	}
}
