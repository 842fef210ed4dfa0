namespace Wizard
{
	/// <summary>
	/// リーダーのボイス1件 (エモーションマスター)
	/// Columns: emotion id (a skin id or a story's override id), emotion type, voice id.
	/// </summary>
	public class Emotion
	{
		public ClassCharaPrm.EmotionType type;
		public string voice_id;

		public Emotion(ClassCharaPrm.EmotionType type, string voiceId)
		{
			this.type = type;
			this.voice_id = voiceId;
		}
	}
}
