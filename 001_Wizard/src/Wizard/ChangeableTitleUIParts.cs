/*
 * Title-screen component whose Init fills the tap-to-start label from system text key System_0048,
 * doing nothing when no label is assigned.
 */
using UnityEngine;

namespace Wizard {
	public class ChangeableTitleUIParts : MonoBehaviour {

		// Label
		[SerializeField]
		private UILabel _labelTapToStart = null;


		//-------------------------------------------------------------------

		public void Init() {

			SetLabelTapToStart();
		}



		//-------------------------------------------------------------------

		private void SetLabelTapToStart() {

			if( _labelTapToStart==null ) {
				return;
			}

			_labelTapToStart.text = Data.SystemText.Get("System_0048");
		}

	}
}
