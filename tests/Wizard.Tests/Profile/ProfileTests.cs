using System;
using Cute;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Profile
{
	[Collection("Engine")]
	public class ProfileTests : IDisposable
	{
		const long StandardEmblem = 100000000;
		const int StandardDegree = 1;

		readonly LoopbackServer server = new LoopbackServer();
		readonly Master master = Wizard.Data.Master;
		readonly Load load = Wizard.Data.Load;

		public ProfileTests()
		{
			// The game managers as SetUp makes them; no UI container prefab ships, so CreateMgrIns
			// stops after the data manager is made. Its sound manager plays through the audio manager.
			Toolbox.AudioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
			GameMgr.CreateIns();
			try
			{
				GameMgr.GetIns().CreateMgrIns(new GameObject("_Game"));
			}
			catch (NullReferenceException e) when (e.TargetSite.Name == nameof(GameObjMgr.CreateUIContainer) && GameMgr.GetIns().GetPrefabMgr().Get("Prefab/Container/_SubUIContainer") == null)
			{
			}
			Wizard.Data.Master = new Master();
			Wizard.Data.Load = new Load();
		}

		public void Dispose()
		{
			Wizard.Data.Master = master;
			Wizard.Data.Load = load;
			server.Dispose();
		}

		// The load, answered with a player who owns the emblem and the degree given.
		void Load(long emblemId, int degreeId)
		{
			string answer = @"{
				""maintenance_card_list"":[],""unlimited_restricted_base_card_id_list"":[],""rotation_card_set_id_list"":[],""red_ether_overwrite_list"":[],
				""user_info"":{""name"":""Player"",""birth"":"""",""selected_emblem_id"":" + emblemId + @",""selected_degree_id"":" + degreeId + @",""country_code"":null,""is_official"":0,""is_official_mark_displayed"":0},
				""loot_box_regulation"":{},""user_crystal_count"":{""total_crystal"":0,""free_crystal"":0,""crystal"":0,""red_ether"":0,""rupy"":0},
				""user_item_list"":[],""spot_point"":0,""friend_battle_invite_count"":0,""user_tutorial"":{""tutorial_step"":100},
				""user_deck_rotation"":{""user_deck"":[]},""user_deck_unlimited"":{""user_deck"":[]},
				""default_setting"":{""default_emblem_id"":" + StandardEmblem + @",""default_degree_id"":" + StandardDegree + @"},
				""user_emblem_list"":[{""emblem_id"":" + emblemId + @"}],""user_degree_list"":[{""degree_id"":" + degreeId + @"}],
				""user_leader_skin_list"":[],""user_sleeve_list"":[],""user_card_list"":[],""user_class_list"":[],""user_rank_match_list"":[],
				""default_deck_list"":[],""user_rank_match_total_win"":0,""user_rank"":{""1"":{},""2"":{}},""rank_info"":[],""class_exp"":[],
				""loading_exclusion_card_list"":[],""battle_recovery_status"":0,""room_recovery_status"":0,""reprinted_base_card_ids"":[],
				""card_master_hash"":""""}";
			server.Answer(answer);
			server.Connect(new LoadTask());
		}

		[Fact]
		public void AnOwnedEmblemAndDegreeAreReadAtLoadWithoutRecursion()
		{
			// The title's order: the load, then the master.
			Load(StandardEmblem, StandardDegree);
			Wizard.Data.Master.Refresh(null);

			Assert.True(Wizard.Data.Master.EmblemMgr.Get(StandardEmblem).IsAcquired);
			Assert.True(Wizard.Data.Master.DegreeMgr.Get(StandardDegree).IsAcquired);

			// A later load, the master read: an id the master lacks falls back to the standard one.
			Load(5, 5);

			Assert.Equal(StandardEmblem, Wizard.Data.Master.EmblemMgr.Get(5)._id);
			Assert.Equal(StandardDegree, Wizard.Data.Master.DegreeMgr.Get(5)._id);
		}
	}
}
