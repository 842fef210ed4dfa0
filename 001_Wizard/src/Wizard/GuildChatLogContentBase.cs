/*
 * Base for chat log entry views: Init stores the owning GuildChatLogUI for subclasses and then
 * calls the OnInit hook; subclasses fill content in SetData and report layout size in GetSize.
 */
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	/// <summary>
	/// チャットログ内容表示の基底
	/// </summary>
	public abstract class GuildChatLogContentBase : MonoBehaviour
	{
		protected GuildChatLogUI _logUI;

		public void Init( GuildChatLogUI logUI )
		{
			_logUI = logUI;
			OnInit();
		}

		public abstract void SetData( ChatMessageInfo messageInfo );

		public abstract Vector2 GetSize( ChatMessageInfo messageInfo );

		protected virtual void OnInit()
		{
		}
	}
}
