using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using Xunit;

namespace Wizard.Tests.Guild
{
	/// <summary>
	/// The guild page on the game's managers, answered by the game server stand-in. Its prefab does not
	/// ship: its parts are blank.
	/// </summary>
	[Collection("Engine")]
	public class GuildTests : Deck.GameScreens
	{
		public GuildTests() : base(path => WizardServer.Answers.For(path, new JsonData(), "udid")["data"].ToJson())
		{
		}

		[Fact]
		public void APlayerInNoGuildIsShownTheGuildSearch()
		{
			BlankParts(UIManager.GetInstance(), 2, "prefabFooter", "lodingInSceneCenter", "LoadingLayer");
			var page = new GameObject("Guild");
			page.SetActive(false);
			var guild = page.AddComponent<Wizard.Guild>();
			BlankParts(guild, 1);
			var manager = Field<GuildManager>(guild, "_guildManager");
			BlankParts(manager, 3, "_categoryMenu", "_mainMenu", "_prefabGuildSearch");
			// A prefab is not in the scene.
			Field<GuildSearch>(manager, "_prefabGuildSearch").gameObject.SetActive(false);
			page.SetActive(true);

			// The guild info, then the category of its status, opened once its own request (the guild search) is answered.
			LoopbackServer.RunUntil(() => Field<GuildManager.eCATEGORY>(manager, "_currentCategory") != GuildManager.eCATEGORY.NONE);
			Assert.Equal(GuildInfo.eGUILD_STATUS.NOT_JOINING, manager.GuildInfo.GuildStatus);
			Assert.Equal(GuildManager.eCATEGORY.GUILD_SEARCH, Field<GuildManager.eCATEGORY>(manager, "_currentCategory"));
			Assert.Equal(new[] { GuildManager.eCATEGORY.GUILD_SEARCH, GuildManager.eCATEGORY.INVITE_RECEIVED, GuildManager.eCATEGORY.APPLY_OUT, GuildManager.eCATEGORY.GUILD_ID_SEARCH },
				Field<List<GuildManager.eCATEGORY>>(Field<GuildCategoryMenu>(manager, "_categoryMenu"), "_categoryList"));
		}

		[Fact]
		public void AnInviteSentFromTheInviteDialogIsAnsweredAfterTheDialogCloses()
		{
			BlankParts(UIManager.GetInstance(), 2, "lodingInSceneCenter", "LoadingLayer");
			var invite = new GameObject("GuildInviteUserDialog").AddComponent<GuildInviteUserDialog>();
			BlankParts(invite, 1);
			BlankParts(Field<GameObject>(invite, "_guildUserDataDialog").AddComponent<GuildUserDataDialog>(), 1);
			bool isInvited = false;
			DialogBase dialog = invite.Create(new GuildUserInfo(2, "Player", 1, "", 1, 1), code => isInvited = true);
			EngineLoop.Run(60); // the dialog opens and the user's images load

			// The dialog closes, and the invite dialog's object with it, while the invite is sent.
			UICamera.Notify(dialog.button1.gameObject, "OnClick", null);

			LoopbackServer.RunUntil(() => isInvited);
		}

		[Fact]
		public void AChatClosedWhileAPollIsAnsweringIsNotLeftUnderTheLoading()
		{
			BlankParts(UIManager.GetInstance(), 2, "lodingInSceneCenter", "LoadingLayer");
			var chat = new GameObject("GuildChat").AddComponent<GuildChat>();
			BlankParts(chat, 1);
			var poll = new GuildChatInfoTask();
			poll.SetParameterLatestLog(3);
			chat.StartConnectCommon(poll, code => { }, true);

			// The chat closes while the poll is out: it shows the loading until the poll is answered.
			chat.ReadyCloseCategory();
			LoopbackServer.RunUntil(() => !Field<bool>(chat, "_isConnectPolling"));
			EngineLoop.Run(60);

			Assert.False(UIManager.GetInstance().IsEnableLodingInSceneCenterObj());
		}
	}
}
