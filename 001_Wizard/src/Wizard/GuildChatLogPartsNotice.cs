/*
 * Shows one of two notice labels and measures how large a given text would be in the chosen label.
 * This lets callers size a chat entry without changing what is currently displayed.
 */
using UnityEngine;

namespace Wizard
{
	public class GuildChatLogPartsNotice : MonoBehaviour
	{
		private const int PADDING_NOTICE_MESSAGE_AND_FRAME = 42;

		/*--------------------------------------------------------------
		 * Inspector attributes
		--------------------------------------------------------------*/
		[SerializeField]
		private UILabel _labelEndNotice;
		[SerializeField]
		private UILabel _labelShareNotice;


		/*--------------------------------------------------------------
		 * Public method
		--------------------------------------------------------------*/
		public void SetText(string text, bool isEnd)
		{
			_labelEndNotice.gameObject.SetActive(isEnd);
			_labelShareNotice.gameObject.SetActive(!isEnd);
			if (isEnd) {
				_labelEndNotice.text = text;
			} else {
				_labelShareNotice.text = text;
			}
		}

		public Vector2 GetSize(string text, bool isEnd)
		{
			var x = PADDING_NOTICE_MESSAGE_AND_FRAME;
			var y = 0;
			var label = isEnd ? _labelEndNotice : _labelShareNotice;
			// The label's current text is swapped for the measured text and then restored. The
			// width gains 42 of padding, so a 300-wide label gives 342, while the height is the
			// label height alone.
			var oldText = label.text;
			label.InitializeFont();
			label.text = text;
			label.ProcessText();
			x += label.width;
			y = label.height;
			label.text = oldText;

			return new Vector2(x, y);
		}
	}
}
