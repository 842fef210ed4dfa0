/*
 * Drives a shop panel's appeal badge: it shows or hides the badge root, either at once or after a
 * delay through a coroutine, and fills it from appeal info with either a new mark or a
 * remaining-time label. A remaining time takes precedence over the new mark.
 */
using System.Collections;
using UnityEngine;

namespace Wizard {

	public class ShopPanelAppealItem : MonoBehaviour {

		[SerializeField]			GameObject		_rootAppealObj;
		[SerializeField]			GameObject		_objNewMark;
		[SerializeField]			UILabel			_labelRemainTime;
		[SerializeField] [Tooltip("残り{0}日")] 
									string			_remainDayTextId		= "MyPage_0062";
		[SerializeField] [Tooltip("残り{0}時間")]
									string			_remainHourTextId		= "MyPage_0063";
		[SerializeField] [Tooltip("残り{0}分")]
									string			_remainMinuteTextId		= "MyPage_0064";

		public void SetActiveAppealObj( bool isActive ) {
			_rootAppealObj.SetActive( isActive );
		}

		public void DelaySetActiveAppealObj( bool isActive, float delayTime ) {
			StartCoroutine( DelaySetActiveCoroutin( isActive, delayTime ) );
		}

		private IEnumerator DelaySetActiveCoroutin( bool isActive, float delayTime ) {
			yield return new WaitForSeconds( delayTime );
			SetActiveAppealObj( isActive );
		}

		public void SetAppeal( ShopNotification.ShopAppealInfo appealInfo ) {
			// A non-null remaining time hides the new mark even when IsNew is set; otherwise the
			// time label is hidden.
			if( appealInfo.RemainTime != null ) {
				SetRemainTimeLabel( appealInfo.RemainTime.Second );
				SetActiveNewMark( false );
			} else {
				SetActiveNewMark( appealInfo.IsNew );
				SetActiveRemainTime( false );
			}
		}

		public void SetActiveNewMark( bool isActive ) {
			_objNewMark?.SetActive( isActive );
		}

		public void SetActiveRemainTime( bool isActive ) {
			_labelRemainTime?.gameObject.SetActive( isActive );
		}

		private void SetRemainTimeLabel( int limitTime ) {
			if( _labelRemainTime == null ) {
				return;
			}

			// Zero or negative seconds hide the label instead of showing an expired count.
			if( limitTime <= 0 ) {
				_labelRemainTime.gameObject.SetActive( false );
				return;
			} else {
				_labelRemainTime.gameObject.SetActive( true );
			}

			SystemText text = Data.SystemText;
			if( limitTime < 3600 ) {
				// Minutes round up, so 59 seconds shows 1 and 3599 shows 60; hours and days round
				// down, so 7199 shows 1 hour and 90000 shows 1 day.
				int minute = limitTime / 60 + 1;
				_labelRemainTime.text = text.Get( _remainMinuteTextId, minute.ToString() );
			} else if( limitTime < 3600 * 24 ) {
				int hour = limitTime / 3600;
				_labelRemainTime.text = text.Get( _remainHourTextId, hour.ToString() );
			} else {
				int day = limitTime / ( 3600 * 24 );
				_labelRemainTime.text = text.Get( _remainDayTextId, day.ToString() );
			}
		}
	}
}
