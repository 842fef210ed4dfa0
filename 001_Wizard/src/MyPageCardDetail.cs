/*
 * Shows a card on My Page that the player can tilt by dragging and tap to open or close a detail
 * window for the current card id. A drag sets the card's local rotation from how far the pointer
 * has moved in viewport space. Release starts an iTween back to zero, and Update finishes it by
 * snapping once the angles are small. Opening the detail hides the menu banner, and closing it
 * shows the banner again.
 */
using UnityEngine;
using Wizard;

public class MyPageCardDetail : MonoBehaviour
{
	private const float POSITION_Y = -88.0f;

	/// <summary>
	/// Degrees per unit of viewport drag; the resulting X and Y angles are clamped to the ranges
	/// below.
	/// </summary>
	private const float CARD_ROTATION = 100.0f;
	private const float CARD_ROTATION_MIN_X = -65.0f;
	private const float CARD_ROTATION_MAX_X = 35.0f;
	private const float CARD_ROTATION_MIN_Y = -50.0f;
	private const float CARD_ROTATION_MAX_Y = 50.0f;

	[SerializeField]
	private GameObject prefabCardDetailWindow;

	[SerializeField]
	private GameObject m_CardObj;

	[SerializeField]
	private UIEventListener m_TouchEventListener;

	[SerializeField]
	private UIEventListener		_touchColliderBG;

	public SimpleCardDetail CardDetailWindow { get; private set; }

	private bool m_IsDrag;

	private Vector3 m_CardViewPortPoint = Vector3.zero;

	public bool IsCardObjRotateTween { get; private set; }

	public MyPageMenu MyPageMenuClass;

	/// <summary>
	/// カード情報の詳細
	/// </summary>
	int _cardId = 0;

	// Use this for initialization
	void Start ()
	{
		// The window is created once here and starts without its craft panel and close collider;
		// the click handlers assume it exists.
		CardDetailWindow = NGUITools.AddChild( gameObject, prefabCardDetailWindow ).GetComponent<SimpleCardDetail>();
		CardDetailWindow.SetLocalOffset( Vector3.up * POSITION_Y );
		CardDetailWindow.ActiveCraftPanel(false);
		CardDetailWindow.ActiveCloseCollider(false);

		SetTouchEvent();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(IsCardObjRotateTween)
		{
			if(m_CardObj.transform.localEulerAngles.magnitude < 3.0f)
			{
				ResetAngleCardObj();
				IsCardObjRotateTween = false;
			}
		}
	}

	/// <summary>
	/// Stores the id for the next open and refreshes the window in place only if it is already
	/// showing.
	/// </summary>
	public void UpdateCardData( int cardId )
	{
		_cardId = cardId;

		if (CardDetailWindow != null && CardDetailWindow.IsVisible) {
			CardDetailWindow.ChangeDetail( _cardId, CardMaster.UseType.Default);
		}
	}

	public void ResetAngleCardObj()
	{
		iTween.Stop(m_CardObj);
		m_CardObj.transform.localEulerAngles = Vector3.zero;
	}

	private void SetTouchEvent()
	{
		_touchColliderBG.onClick += OnClickBG;
		m_TouchEventListener.onClick += OnClick;
		m_TouchEventListener.onDrag += OnDrag;
		m_TouchEventListener.onDragStart += OnDragStart;
		m_TouchEventListener.onDragEnd += OnDragEnd;
	}

	private void OnClickBG(GameObject gameObj)
	{
		if(CardDetailWindow.IsVisible)
		{
			CardDetailWindow.HideDetail();
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_CARD_INFO_CANCEL );
			MyPageMenuClass.ShowBanner();
		}
	}

	private void OnClick(GameObject gameObj)
	{
		if( CardDetailWindow.IsVisible )
		{
			CardDetailWindow.HideDetail();
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_CARD_INFO_CANCEL );
			MyPageMenuClass.ShowBanner();
		}
		else
		{
			CardDetailWindow.ChangeDetail(_cardId, CardMaster.UseType.Default);
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_CARD_INFO_SMALL );
			MyPageMenuClass.HideBanner();
		}
	}

	private void OnDrag( GameObject g, Vector2 delta )
	{
		if(!m_IsDrag)
		{
			return;
		}

		// Rotation follows the pointer's offset from the card's viewport point taken at drag
		// start. Dragging 0.2 of the screen right gives dragPoint.x = -0.2 and a Y angle of -20.
		// Dragging 0.5 up gives X = 50, clamped to 35.
		Vector3 dragPoint = m_CardViewPortPoint - UICamera.currentCamera.ScreenToViewportPoint( UICamera.lastEventPosition );
		Vector3 rotation = new Vector3( -dragPoint.y, dragPoint.x, 0.0f ) * CARD_ROTATION;
		rotation = new Vector3(
			Mathf.Clamp( rotation.x, CARD_ROTATION_MIN_X, CARD_ROTATION_MAX_X ),
			Mathf.Clamp( rotation.y, CARD_ROTATION_MIN_Y, CARD_ROTATION_MAX_Y ),
			0.0f
		);
		m_CardObj.transform.localEulerAngles = rotation;
	}

	private void OnDragStart( GameObject gameObj )
	{
		// A running return tween is paused so it does not fight the drag.
		iTween tween = m_CardObj.GetComponent<iTween>();
		if(null != tween)
		{
			tween.enabled = false;
		}

		m_CardViewPortPoint = UICamera.currentCamera.WorldToViewportPoint(m_CardObj.transform.position);
		m_IsDrag = true;
	}

	private void OnDragEnd( GameObject gameObj )
	{
		iTween tween = m_CardObj.GetComponent<iTween>();
		if(null != tween)
		{
			tween.enabled = true;
		}

		// The flag lets Update snap the card to exactly zero once the 0.5-second tween has brought
		// it within about 3 degrees.
		IsCardObjRotateTween = true;
		iTween.RotateTo( m_CardObj, iTween.Hash(
			"rotation",	Vector3.zero,
			"islocal",	true,
			"time",		0.5f
		));

		m_IsDrag = false;
	}

	/// <summary>
	/// On resume, any tween on the card is stopped and the card is straightened.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			ResetAngleCardObj();
		}
	}
}
