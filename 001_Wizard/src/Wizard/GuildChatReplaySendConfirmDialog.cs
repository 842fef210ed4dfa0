/*
 * Fills the confirmation dialog's replay view with the replay chosen for sending.
 */
using UnityEngine;

namespace Wizard
{
	public class GuildChatReplaySendConfirmDialog : MonoBehaviour
	{
		[SerializeField]	private ReplayContentView	_replayInfoView;	//表示領域

		
		public void SetData(string ownName, long ownEmblemId, ReplayInfoItem replayInfoItem)
		{
			_replayInfoView.SetData(replayInfoItem);
		}
	}
}
