namespace Cute
{
	/// <summary>
	/// The game's side of the network: the loading display and the error dialogs that
	/// NetworkManager opens. Wizard.NetworkUI implements it.
	/// </summary>
	public interface INetworkUI
	{
		void StartLoading(bool notEditor);
		void StopLoading();
		string GetText(string code);
		void GoToMypage();
		bool IsKeepLastRequest();
		bool isCloseDialogGroupError(int resultCode);
		void OpenRetryAndToTitleErrorPopUp(string title, string message, string errorCode);
		void OpenGoToTitleErrorPopUp(string title, string message, string errorCode = "");
		void OpenRetryFailErrorPopup();
		void OpenCloseOnlyErrorPopUp(int resultCode);
		void OpenStrictServerErrorPopUp(int resultCode);
		void OpenEachFunctionMaintenancePopUp(int resultCode);
		void OpenSocialServiceNoResponseErrorPopup();
	}
}
