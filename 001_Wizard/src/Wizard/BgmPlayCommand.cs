/*
 * Parses a BGM play command and plays the track from BgmList through the sound manager once
 * Scenario.Exec's delay ends. A missing fade-in time is resolved only at play time, based on
 * whether playback starts at the top of the track.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// BGMを再生するコマンド
		/// <summary>
		public class BgmPlayCommand : CommandInterface
		{
			public BgmPlayCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				string id = null;
				float startPos = 0;
				// Nullable so that an absent fade-in key can be told apart from an explicit 0.
				float? fadeInTime = null;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.BGM_PLAY_KEY key = (ScenarioFormat.BGM_PLAY_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.BGM_PLAY_KEY.ID:						id = value;								break;
						case ScenarioFormat.BGM_PLAY_KEY.開始位置:					startPos = float.Parse(value);				break;
						case ScenarioFormat.BGM_PLAY_KEY.フェードイン時間:			fadeInTime = float.Parse(value);			break;
						case ScenarioFormat.BGM_PLAY_KEY.実行遅延時間:				execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.BGM_PLAY_KEY.実行遅延遷移時キャンセル:	isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					// フェードイン時間の省略
					if(fadeInTime == null){
						// For example, with no fade key and startPos 0 this uses
						// BgmPlayTop_FadeInTime, while startPos 12.5 uses
						// BgmPlayMiddle_FadeInTime.
						fadeInTime = (startPos == 0.0f)? scenario.BgmPlayTop_FadeInTime : scenario.BgmPlayMiddle_FadeInTime;
					}
					// 再生する
					GameMgr.GetIns().GetSoundMgr().PlayBGM(scenario.BgmList[id], fadeInTime.Value, ((long)(startPos * 1000)));			// 秒 -> ミリ秒
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
