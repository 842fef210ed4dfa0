namespace Wizard.Battle.Player.ClassCharacter
{
	/// <summary>
	/// One emotion line of a leader: the voice, the text, and the motion and face it plays with.
	/// </summary>
	public class Emotion
	{
		public string voice_id;
		public string text;
		public ClassCharaPrm.MotionType motion;
		public ClassCharaPrm.FaceType face;
	}
}
