/// <summary>
/// マイページが見るチュートリアルの段階 (UserTutorial.TutorialStep と比べる値)
/// </summary>
public static class TutorialStep
{
	// バトルを終えて初めてマイページに来た段階 (プレゼント受け取り)
	public const int FirstMyPage = UserTutorial.TUTORIAL_STEP_RECEIVE_GIFT;

	// チュートリアル終了
	public const int StepFinish = UserTutorial.TUTORIAL_END;
}
