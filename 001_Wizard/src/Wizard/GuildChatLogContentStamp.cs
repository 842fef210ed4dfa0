/*
 * Shows a chat stamp image: SetData loads the texture for the message's stamp id from the stamp
 * asset path, and GetSize always reports a fixed 150 by 120 box, whatever the message holds.
 */
using UnityEngine;

namespace Wizard
{
	public class GuildChatLogContentStamp : GuildChatLogContentBase
	{
		private static readonly Vector2 SIZE_CONTENT = new Vector2(150, 120);


		/*--------------------------------------------------------------
		 * Inspector attributes
		--------------------------------------------------------------*/
		[SerializeField]
		private UITexture _textureStamp;


		/*--------------------------------------------------------------
		 * Override
		--------------------------------------------------------------*/
		public override void SetData(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			SetStampDisplay(messageInfo.StampId);
		}

		public override Vector2 GetSize(Scripts.Network.Data.TaskData.Guild.ChatMessageInfo messageInfo)
		{
			return SIZE_CONTENT;
		}


		/*--------------------------------------------------------------
		 * Private method
		--------------------------------------------------------------*/
		private void SetStampDisplay(int stampId)
		{
			// The texture is loaded synchronously by path. If the loaded object is not a Texture,
			// the cast leaves the stamp blank.
			var stampPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(stampId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Stamp);
			_textureStamp.gameObject.SetActive(true);
			_textureStamp.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(stampPath) as Texture;
		}
	}
}
