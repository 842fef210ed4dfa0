/*
 * Drives the main my-page home UI by turning a contents root on and off and passing card queries
 * and reloads to the center-card component. Show activates the root, refreshes the field of view
 * of every AspectCameraPerspective in the scene, then moves the center card in. On destruction the
 * character menu saves the center card index.
 */
using UnityEngine;

/// <summary>
/// マイページメインメニューのUI
/// </summary>
public class MyPageHomeStatic : MonoBehaviour
{
	[SerializeField]
	private MyPageCenterCard _centerCardMove;
	[SerializeField]
	private MyPageCharaMenu _charaMenu;
	[SerializeField]
	private MyPageCardDetail _cardDetail;
	[SerializeField]
	private GameObject _contentsRoot;
	[SerializeField]
	private MyPageMenu _myPageMenu;

	public bool CardLoadFinish
	{
		get
		{
			return _centerCardMove.CardLoadFinish;
		}
	}

	public void OnDestroy()
	{
		if (_charaMenu != null) {
			_charaMenu.SaveCenterCardIndex();
		}
	}

	public void Show()
	{
		_contentsRoot.SetActive(true);

		// The field of view is updated before the card moves in, so the move runs with the current
		// camera settings.
		var objects = GameObject.FindObjectsOfType<AspectCameraPerspective>();
		foreach( AspectCameraPerspective apc in objects ){
			apc.UpdateFov();
		}

		_centerCardMove.MoveInCameraCard();
	}

	public void Hide()
	{
		_contentsRoot.SetActive(false);
	}

	public int GetDetailCardCount()
	{
		return _centerCardMove.GetDetailCardCount();
	}

	public void Initialize()
	{
		_cardDetail.MyPageMenuClass = _myPageMenu;
	}

	public void SetTutorialMode()
	{
		UIManager.SetObjectToGrey(_charaMenu.EvolutionButton.gameObject, true);
	}

	public void FinishFirstTips()
	{
		// The active state is read before ungreying and set again afterwards, so the button keeps
		// the visibility it had before the call.
		var active = _charaMenu.EvolutionButton.gameObject.activeSelf;
		UIManager.SetObjectToGrey(_charaMenu.EvolutionButton.gameObject, false);
		_charaMenu.EvolutionButton.gameObject.SetActive(active);
	}

	public void ReloadCardCircle()
	{
		_centerCardMove.ReloadCardCircle();
	}
}
