using System;
using System.Reflection;
using Cute;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Sound
{
	[Collection("Engine")]
	public class SoundTests
	{
		[Fact]
		public void AnSePlaysOnceItsSheetIsLoaded()
		{
			EngineLoop.Reset();
			try
			{
				SoundMgr sound = StartSound(out CriAtomSource se);

				sound.PlaySe(Se.TYPE.DRAW);
				Assert.Equal(CriAtomSource.Status.Stop, se.status);

				bool isLoaded = false;
				sound.LoadSe("se_battle", () => isLoaded = true);
				Assert.True(EngineLoop.RunUntil(() => isLoaded, 10));
				sound.PlaySe(Se.TYPE.DRAW);

				Assert.Equal(CriAtomSource.Status.Prep, se.status);
				Assert.Equal("se_battle", se.cueSheet);
				Assert.Equal("draw", se.cueName);
			}
			finally
			{
				CriAtom.RemoveCueSheet("se_battle");
				GameMgr.Destroy();
				EngineLoop.Reset();
			}
		}

		[Fact]
		public void ALoopingSeGoesOnPlayingFrameAfterFrame()
		{
			EngineLoop.Reset();
			try
			{
				SoundMgr sound = StartSound(out CriAtomSource se);
				bool isLoaded = false;
				sound.LoadSe("se_battle", () => isLoaded = true);
				Assert.True(EngineLoop.RunUntil(() => isLoaded, 10));

				// The drag slide of a card in battle repeats until it is stopped.
				sound.PlayLoopSe(Se.TYPE.SYS_DRAG_SLIDE);
				for (int i = 0; i < 3; i++)
				{
					EngineLoop.Step();
				}

				Assert.Equal(CriAtomSource.Status.Playing, se.status);
			}
			finally
			{
				CriAtom.RemoveCueSheet("se_battle");
				GameMgr.Destroy();
				EngineLoop.Reset();
			}
		}

		[Fact]
		public void ADestroyComboVoiceIsFoundForItsEnemyCard()
		{
			// A card's destroy voices: its plain line, and the line for being destroyed by card 101011010.
			var destroyVoices = new VoiceDictionary("vo_100011010_4,vo_100011010_4_101011010");

			Assert.Equal("vo_100011010_4_101011010", destroyVoices.GetEnemyConvVoice(101011010).Voice);
		}

		// The audio manager with its pools, as the scene holds it (one source in each), and the game's
		// sound manager; se is the source of the SE pool.
		static SoundMgr StartSound(out CriAtomSource se)
		{
			new GameObject("AssetManager").AddComponent<AssetManager>();
			var audioObject = new GameObject("AudioManager");
			audioObject.SetActive(false);
			var audio = audioObject.AddComponent<AudioManager>();
			se = null;
			foreach (string pool in new[] { "_bgmParent", "_seParent", "_voiceParent" })
			{
				var parent = new GameObject(pool);
				parent.transform.SetParent(audioObject.transform);
				var source = new GameObject("Source").AddComponent<CriAtomSource>();
				source.transform.SetParent(parent.transform);
				typeof(AudioManager).GetField(pool, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(audio, parent);
				se = pool == "_seParent" ? source : se;
			}
			audioObject.SetActive(true);
			EngineLoop.Step();
			GameMgr.CreateIns();
			// The game managers stop at the UI containers, whose prefabs don't ship; the sound
			// manager is made before them.
			Assert.ThrowsAny<Exception>(() => GameMgr.GetIns().CreateMgrIns(new GameObject("_Game")));
			return GameMgr.GetIns().GetSoundMgr();
		}
	}
}
