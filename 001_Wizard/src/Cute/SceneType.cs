namespace Cute
{
	/// <summary>
	/// The scenes that SceneManager.ChangeScene loads, by the scene's name.
	/// </summary>
	public enum SceneType
	{
		_Boot,
		_Blank,
		_Splash,
		Title,
		GameTitle,
		SoftwareReset,
	}
}
