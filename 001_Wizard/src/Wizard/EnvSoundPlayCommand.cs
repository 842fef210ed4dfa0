/*
 * Parses an environment-sound play command and, after the delay run by Scenario.Exec, plays the
 * sound from scenario.EnvSoundList through the sound manager. The fade-in time is a plain default
 * from Scenario.EnvSoundPlay_FadeInTime taken while parsing, with no choice based on the start
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// 環境音を再生するコマンド
		/// <summary>
		public class EnvSoundPlayCommand : CommandInterface
		{
			public EnvSoundPlayCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				string id = null;
				float startPos = 0;
				float fadeInTime = scenario.EnvSoundPlay_FadeInTime;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.ENVSOUND_PLAY_KEY key = (ScenarioFormat.ENVSOUND_PLAY_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.ENVSOUND_PLAY_KEY.ID:						id = value;								break;
						case ScenarioFormat.ENVSOUND_PLAY_KEY.開始位置:					startPos = float.Parse(value);			break;
						case ScenarioFormat.ENVSOUND_PLAY_KEY.フェードイン時間:				fadeInTime = float.Parse(value);		break;
						case ScenarioFormat.ENVSOUND_PLAY_KEY.実行遅延時間:					execDelayTime = float.Parse(value);		break;
						case ScenarioFormat.ENVSOUND_PLAY_KEY.実行遅延遷移時キャンセル:		isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					// The id is looked up at play time, and startPos in seconds becomes whole
					// milliseconds, so 0.75 gives 750.
					GameMgr.GetIns().GetSoundMgr().PlayEnvSound(scenario.EnvSoundList[id], fadeInTime, ((long)(startPos * 1000)));			// 秒 -> ミリ秒
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
