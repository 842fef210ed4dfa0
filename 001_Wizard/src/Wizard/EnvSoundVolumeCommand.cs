/*
 * Parses an environment-sound volume command and, after the delay run by Scenario.Exec, applies it
 * through Scenario.SetEnvSoundVolume; no sound id is read.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// 環境音の音量を変更するコマンド
		/// <summary>
		public class EnvSoundVolumeCommand : CommandInterface
		{
			public EnvSoundVolumeCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				float? volume = null;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.ENVSOUND_VOLUME_KEY key = (ScenarioFormat.ENVSOUND_VOLUME_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.ENVSOUND_VOLUME_KEY.音量:					volume = float.Parse(value);				break;
						case ScenarioFormat.ENVSOUND_VOLUME_KEY.実行遅延時間:			execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.ENVSOUND_VOLUME_KEY.実行遅延遷移時キャンセル:	isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					scenario.SetEnvSoundVolume(volume.Value);
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
