/*
 * Parses a character command and, after the delay run by Scenario.Exec, applies each given setting
 * to the character found in scenario.CharaList by ID. Every setting is optional: nullable locals
 * and the isSet flags record which keys appeared, and only those settings are applied. Besides its
 * immediate changes, the delegate registers deferred actions on the scenario's message-end,
 * transition and voice-end callbacks and on its TimerMgr. Later scenario events then hide the
 * character or change its face and motion.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// キャラを操作するコマンド
		/// <summary>
		public class CharaCommand : CommandInterface
		{
			public CharaCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList){
				// コマンドのデータ
				string id = null;
				ScenarioFormat.SHOW? show = null;
				ScenarioFormat.CHARA_VALID_PERIOD? period = null;
				float? time = null;
				// pos
				bool isSetPos = false;
				float? posX = null, posY = null, posZ = null;
				// pos offset
				bool isSetPosOffset = false;
				float? scalePosOffsetY = null, posOffsetY = null, posOffsetX = null, posOffsetZ = null;
				ScenarioFormat.CHARA_LAYER? layer = null;
				ScenarioFormat.DIR? dir = null;
				float? scale = null;
				// キャラ(主に表情)
				string motion = null;
				string face = null;
				string motionOnEndVoice = null;
				string faceOnEndVoice = null;
				bool isCharaStill = false;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.CHARA_KEY key = (ScenarioFormat.CHARA_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];		
					switch(key){
						case ScenarioFormat.CHARA_KEY.ID:					id = value;							break;
						case ScenarioFormat.CHARA_KEY.表示:					show = (ScenarioFormat.SHOW)int.Parse(value);	break;
						case ScenarioFormat.CHARA_KEY.有効期間:				period = (ScenarioFormat.CHARA_VALID_PERIOD)int.Parse(value);	break;
						case ScenarioFormat.CHARA_KEY.有効期間_時間:			time = float.Parse(value);			break;
						case ScenarioFormat.CHARA_KEY.位置X:				posX = float.Parse(value);			isSetPos = true;	break;
						case ScenarioFormat.CHARA_KEY.位置Y:				posY = float.Parse(value);			isSetPos = true;	break;
						case ScenarioFormat.CHARA_KEY.位置Z:				posZ = float.Parse(value);			isSetPos = true;	break;
						case ScenarioFormat.CHARA_KEY.位置オフセットX:		posOffsetX = float.Parse(value);	isSetPosOffset = true;	break;
						case ScenarioFormat.CHARA_KEY.位置オフセットY:		posOffsetY = float.Parse(value);	isSetPosOffset = true;	break;
						case ScenarioFormat.CHARA_KEY.位置オフセットZ:		posOffsetZ = float.Parse(value);	isSetPosOffset = true;	break;
						case ScenarioFormat.CHARA_KEY.前後関係:				layer = (ScenarioFormat.CHARA_LAYER)int.Parse(value);	break;
						case ScenarioFormat.CHARA_KEY.向き:					dir = (ScenarioFormat.DIR)int.Parse(value);			break;
						case ScenarioFormat.CHARA_KEY.スケール:				
							// スケール調整系
							if(value == "CHARA_STILL_SCALE"){
								isCharaStill = true;
								scale = scenarioUI.GetCharaStillScale();
							}else{
								scale = float.Parse(value);
							}
							break;
						case ScenarioFormat.CHARA_KEY.表情:					face = value;										break;
						case ScenarioFormat.CHARA_KEY.動き:					motion = value;										break;
						case ScenarioFormat.CHARA_KEY.ボイス終了後の表情:    faceOnEndVoice = value;                            break;
                        case ScenarioFormat.CHARA_KEY.ボイス終了後の動き:    motionOnEndVoice = value;                          break;
						case ScenarioFormat.CHARA_KEY.実行遅延時間:							execDelayTime = float.Parse(value);				break;
						case ScenarioFormat.CHARA_KEY.実行遅延遷移時キャンセル:				isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					// キャンセルする際に必要なデータ
					var chara = scenario.CharaList[id]; 

					// キャラの表示状態
					if(show != null){
						chara.SetActive(show == ScenarioFormat.SHOW.ON);
					}
					// キャラの有効期限で非表示に遷移するようにする
					if(period != null){
						// A validity period takes precedence, so when both a period and a time are
						// given the time is ignored.
						switch(period){
							// Each execution adds another handler with +=, and nothing here
							// removes it.
							case ScenarioFormat.CHARA_VALID_PERIOD.メッセージが終わるまで:scenario.OnEndMessageCallback += delegate(){InactiveChara(chara);};break;
							case ScenarioFormat.CHARA_VALID_PERIOD.次に遷移するまで:		scenario.OnTransNextCallback += delegate(){InactiveChara(chara);} ;break;
						}
					}else if(time != null){
						// A time of 3 passes 3 to a new Timer that hides the character when it
						// ends. The count starts when this delegate runs, after any execution
						// delay.
						scenario.TimerMgr.Add(new Timer(time.Value, delegate(){InactiveChara(chara);} ));
					}
					if(isSetPos == true){
						chara.SetPos(posX, posY, posZ, false);
					}
					if(isSetPosOffset == true){
						// scale用posオフセットが存在した場合
						if(scalePosOffsetY != null){
							posOffsetY = (posOffsetY == null)? scalePosOffsetY.Value : (posOffsetY.Value + scalePosOffsetY.Value);
						}
						chara.SetPosOffset(posOffsetX, posOffsetY, posOffsetZ);
					}
					if(layer != null){
						chara.SetLayer(layer.Value);
					}
					if(dir != null){
						chara.SetDir(dir.Value);
					}
					if(scale != null){
						chara.SetScale(scale.Value);
					}
					if(motion != null){
						chara.SetMotion(motion);
					}
					if(face != null){
						chara.SetFace(face);
						// Checked after SetFace, so IsSpeakFace reflects the newly set face.
						if(chara.IsSpeakFace == true){
							// 会話時の顔だったら話していると想定して実行する
							scenario.SpeakingCharaList.Add(chara);
						}
					}
					if(motionOnEndVoice != null){
						// Voice-end changes are queued rather than applied now, while the face and
						// motion given directly above take effect at once.
						scenario.OnEndVoiceCallback += delegate(){chara.SetMotion(motionOnEndVoice);};
					}
					// 表情のみ会話中で扱われているのでこの変数で切り替えてみる
					if(faceOnEndVoice != null){
						scenario.OnEndVoiceCallback += delegate(){chara.SetFace(faceOnEndVoice);};
					}
					if(isCharaStill == true){
						// Runs last, after position, offset and scale have been applied.
						chara.SetPosOffsetForStill();
					}
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
			/// <summary>
			/// キャラを非表示にする
			/// <summary>
			private void InactiveChara(Wizard.ScenarioData.CharaData chara){
				chara.SetActive(false);
			}
		}
	}
}
