/*
 * Parses a BGM volume command and, after the delay run by Scenario.Exec, sets the volume through
 * Scenario.SetBgmVolume rather than calling the sound manager directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// BGMの音量を変更するコマンド
		/// <summary>
		public class BgmVolumeCommand : CommandInterface
		{
			public BgmVolumeCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				float? volume = null;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.BGM_VOLUME_KEY key = (ScenarioFormat.BGM_VOLUME_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.BGM_VOLUME_KEY.音量:					volume = float.Parse(value);				break;
						case ScenarioFormat.BGM_VOLUME_KEY.実行遅延時間:			execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.BGM_VOLUME_KEY.実行遅延遷移時キャンセル:	isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					scenario.SetBgmVolume(volume.Value);
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
