/*
 * Animates one to three menu card panels. Each play parks them off to the left, slides them to
 * their default positions with iTween and fades them in. They then stay tilted and gently wobble,
 * and a clicked panel spins twice about Y. The state moves Start, Move, Color, End by incrementing
 * the enum from Update. SetCardPanelList must run first, since it records each panel's UIPanel and
 * starting position, which become the slide targets.
 */
using UnityEngine;

public class MyPageCardPanelAnimation : MonoBehaviour
{
	/// <summary>
	/// Wobble timers start between -0.3 and 0, so panels begin wobbling at slightly different
	/// moments.
	/// </summary>
	private const float RANDOM_TIMER_RANGE = 0.3f;
	private const float ORIGINAL_POS_X = -22100.0f;

	/// <summary>
	/// True during a click spin or in any state before End.
	/// </summary>
	public bool IsCardMoving { get{ return ClickRotateTime > 0 || _state != State.End; } }

	/// <summary>色変更の際の時間を指定する</summary>
	private const float COLOR_TIME = 0.6f;
	/// <summary>描画開始のタイマー</summary>
	private const float START_WAIT_TIMER = 0.05f;

	//カード位置定義
	private const float CARD_ORIGINAL_POS_X		= -1000;	//カードスライド開始位置

	//スライド中に使う定数
	private const float CARD_DELAY_FACTOR		= 0.03f;	//カードディレイ
	/// <summary>
	/// Near-zero slide time used when the motion is cut, so panels jump into place.
	/// </summary>
	private const float CARD_TIME_MOTION		= 0.0001f;	//スライド時間

	/// <summary>
	/// Normal slide time grows with index: panel 2 takes 0.2 + 2 * 0.03 = 0.26 s after a 2 * 0.03 =
	/// 0.06 s delay.
	/// </summary>
	private const float CARD_TIME_BASE			= 0.2f;
	private const float CARD_TIME_FACTOR		= 0.03f;
	private const float RANDOM_FACTOR			= 5f;
	/// <summary>
	/// Alpha rises by 4 per second, so a panel fades from 0 to 1 in 0.25 s.
	/// </summary>
	private const float ALPHA_FACTOR = 4.0f;

	private float ClickRotateTimeTotal = 0.0f;
	private float ClickRotateTime = 0.0f;
	private float ClickIndex = 0;

	bool		_isCutCardMotion;

	/// <summary>
	/// Order matters because states advance with _state++.
	/// </summary>
	public enum State
	{
		/// <summary>待機</summary>
		Start, 
		Move, 
		Color, 
		End
	}

	#region Field

	private State _state = State.Start;

	/// <summary>制御用のタイマー</summary>
	private float _timer = 0;

	/// <summary>ランダム演出用のタイマー</summary>
	private float[] _randomTimer;

	/// <summary>ランダム演出用の方向</summary>
	private int[] _randomDir;

	/// <summary>襟への参照</summary>
	private GameObject[] _cardPanel;

	/// <summary>襟色変更用に保持しておく UIPanel</summary>
	private UIPanel[] _panel;

	/// <summary>襟のデフォルトポジション</summary>
	private Vector3[] _defaultPosition;

	#endregion

	#region CardPanel

	/// <summary>襟の初期化処理</summary>
	/// <param name="list">襟の数分のコレクション</param>
	public void SetCardPanelList(GameObject[] list)
	{
		_cardPanel = new GameObject[list.Length];

		for (int i = 0; i < list.Length; i++)
		{
			_cardPanel[i] = list[i];
			MyPageCardPanel card = list[i].GetComponent<MyPageCardPanel>();
			if (card != null)
			{
				card.Index = i;
			}
		}

		// Panel caches are built only while _panel is null, so a new list reuses the old caches
		// unless PanelClear was called.
		InitRandom();
		InitializePanel();
	}

	/// <summary>更新用処理</summary>
	/// <param name="newPosition">スライド時に襟のデフォルト位置情報</param>
	public void UpdateCardPanelDefaultPosition(Vector3[] newPosition)
	{
		_defaultPosition = newPosition;
	}

	public void PanelClear()
	{
		_panel = null;
	}
	
	/// <summary>襟の色変更の初期化</summary>
	private void InitializePanel()
	{
		if (_panel == null)
		{
			_panel = new UIPanel[_cardPanel.Length];
			_defaultPosition = new Vector3[_cardPanel.Length];

			for (int i = 0; i < _cardPanel.Length; i++)
			{
				GameObject obj = _cardPanel[i];
				_panel[i] = obj.GetComponent<UIPanel>();
				_defaultPosition[i] = obj.transform.localPosition;
			}
		}
	}

	#endregion

	#region Animation Methods

	/// <summary>アニメーション開始</summary>
	/// <param name="isCutCardMotion">襟スライド時に移動にかかる時間の指定</param>
	public void StartCardPanelAnimation( bool isCutCardMotion )
	{
		// Restarting resets state and timer and stops old tweens; the Start state then holds
		// panels at -1000.
		this._state = State.Start;
		this._timer = 0;
		this._isCutCardMotion = isCutCardMotion;

		for (int i = 0; i < this._cardPanel.Length; i++)
		{
			GameObject obj = this._cardPanel[i];
			Vector3 tempPos = obj.transform.transform.localPosition;
			tempPos.x = ORIGINAL_POS_X;
			obj.transform.transform.localPosition = tempPos;

			iTween.Stop(obj);
		}
	}

	/// <summary>移動のアニメーションをスキップして終了状態へ遷移する</summary>
	public void SkipMoveAnimation()
	{
		this._state = State.End;
		this.ColorChange(true);
	}

	#endregion

	#region Update

	void Update()
	{
		if (_panel == null)
		{
			return;
		}
		this.UpdateCard();
	}

	/// <summary>アニメーション用の更新処理</summary>
	private void UpdateCard()
	{
		// The tilt table is picked by panel count, so only one to three panels are handled.
		float[][] listAngles = new float[][]{ null, ANGLES_1, ANGLES_2, ANGLES_3 };
		float[] angles = listAngles[this._cardPanel.Length];

		if( this._panel == null ){ return; }

		switch (this._state)
		{
			// Panels are held off-screen, tilted and transparent until START_WAIT_TIMER passes.
			case State.Start:
				ClickRotateTime = 0;
				this._timer += Time.deltaTime;
				for (int i = 0; i < this._cardPanel.Length; i++)
				{
					GameObject obj = this._cardPanel[i];
					Vector3 tempPos = obj.transform.transform.localPosition;
					tempPos.x = CARD_ORIGINAL_POS_X;
					tempPos.y = this._defaultPosition[i].y;
					obj.transform.transform.localPosition = tempPos;
					obj.transform.transform.localEulerAngles = new Vector3( 0, 0, angles[i]);
				}
				for (int i = 0; i < this._cardPanel.Length; i++)
				{
					this._panel[i].alpha= 0.0f;
				}

				if (_timer >= START_WAIT_TIMER)
				{
					this._state++;
				}
				break;
			// Tweens are issued once, then the state moves on. _timer is not reset here, so the
			// Color phase ends when the total since Start reaches 0.6 s.
			case State.Move:
				for (int i = 0; i < _cardPanel.Length; i++)
				{
					float newPos = this._defaultPosition[i].x;
					GameObject obj = this._cardPanel[i];
					iTween.MoveTo( obj, iTween.Hash
						(
							"x",		newPos
						,	"time",		_isCutCardMotion	? CARD_TIME_MOTION	: CARD_TIME_BASE + i * CARD_TIME_FACTOR
						,	"delay",	i * CARD_DELAY_FACTOR
						,	"islocal",	true
						,	"easetype",	iTween.EaseType.easeOutExpo
						)
					);
				}

				if( !_isCutCardMotion)
					GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_SWITCH_MENU_CARD );

				this._state++;
				break;
			// Fades panels in each frame; at the limit, opacity is forced, the timer cleared and
			// the wobble re-randomised.
			case State.Color:
				this._timer += Time.deltaTime;
				ColorChange();
				if (this._timer >= COLOR_TIME)
				{
					ColorChange(true);
					this._state++;
					this._timer = 0;

					InitRandom();
				}
				break;
			case State.End:

				for (int i = 0; i < this._cardPanel.Length; i++)
				{
					float rotX = 0.0f;
					// Only the clicked panel spins, and only while spin time remains.
					if ( i == ClickIndex && 0.0f < ClickRotateTime)
					{
						ClickRotateTime	-= Time.deltaTime;
						if ( 0.0f > ClickRotateTime) {
							ClickRotateTime	= 0.0f;
							this._state = State.End;
						}
						// Quartic ease-out over two full turns: progress t gives 1 - (t - 1)^4, so
						// t = 0.5 gives 0.9375 and 675 degrees.
						float time = (ClickRotateTimeTotal - ClickRotateTime) / ClickRotateTimeTotal;
						time -= 1.0f;
						time = -(time*time*time*time - 1.0f);
						rotX = 360.0f * 2 * time;
					}

					// Wobble starts once its timer passes zero. Y swings up to 5 degrees and Z up
					// to 1 degree around the panel's base tilt, in the panel's random direction.
					this._randomTimer[i] += Time.deltaTime;
					if (this._randomTimer[i] >= 0)
					{
						GameObject obj = this._cardPanel[i];
						obj.transform.localEulerAngles = new Vector3(0.0f, rotX + (this._randomDir[i] * RANDOM_FACTOR * Mathf.Sin(this._randomTimer[i]/2.0f)), angles[i] + (this._randomDir[i] * Mathf.Sin(this._randomTimer[i])) );
					}
				}
				break;
		}
	}

	/// <summary>
	/// Applies the base tilt only, without wobble.
	/// </summary>
	public void SetCardPanelAngle()
	{
		float[][] listAngles = new float[][]{ null, ANGLES_1, ANGLES_2, ANGLES_3 };
		float[] angles = listAngles[this._cardPanel.Length];

		for (int i = 0; i < this._cardPanel.Length; i++)
		{
			this._cardPanel[i].transform.transform.localEulerAngles = new Vector3( 0, 0, angles[i]);
		}

	}

	/// <summary>色の変更</summary>
	/// <param name="isForceOpacity">強制的に終了させるかどうか</param>
	private void ColorChange(bool isForceOpacity = false)
	{
		if (this._panel == null) return;

		for (int i = 0; i < this._cardPanel.Length; i++)
		{
			// Forced calls, and panels already opaque, go straight to full alpha.
			if (this._panel[i].alpha < 1.0f && !isForceOpacity)
			{
				float alpha = this._panel[i].alpha;
				alpha += Time.deltaTime * ALPHA_FACTOR;
				if (alpha >= 1.0f) alpha = 1.0f;
				this._panel[i].alpha = alpha;
			}
			else
			{
				this._panel[i].alpha = 1.0f;
			}
		}
	}

	// CradPanelをクリック
	public void OnClicked( int i, bool isPlaySe = true)
	{
		// Starts a one-second spin on panel i, which the End state plays out.
		ClickRotateTimeTotal	= 1.0f;
		ClickRotateTime			= ClickRotateTimeTotal;
		ClickIndex				= i;
		if( isPlaySe) GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_MENU_CARD );
	}

	/// <summary>しゅうりょう</summary>
	public void StopMove()
	{
		// Ends any slide at once: tweens stop, panels become opaque and the wobble restarts.
		this._state = State.End;
		
		for (int i = 0; i < this._cardPanel.Length; i++)
		{
			GameObject obj = this._cardPanel[i];
			iTween.Stop(obj);
			
			if (this._panel != null)
			{
				this._panel[i].alpha = 1.0f;
			}
		}
		
		InitRandom();
		
		ColorChange(true);
	}
	
	#endregion

	#region Animation

	/// <summary>アニメーションを初期化する</summary>
	private void InitRandom()
	{
		// Each panel gets a random wobble direction of -1 or 1 and a start delay.
		this._randomDir = new int[this._cardPanel.Length];
		this._randomTimer = new float[this._cardPanel.Length];
		for (int i = 0; i<this._cardPanel.Length; i++)
		{
			this._randomDir[i] = UnityEngine.Random.value > 0.5 ? -1 : 1;
			this._randomTimer[i] = UnityEngine.Random.Range( -RANDOM_TIMER_RANGE, 0);
		}
	}

	#endregion
	/// <summary>
	/// Base Z tilts in degrees, chosen by panel count.
	/// </summary>
	private static readonly float[]    ANGLES_3    = new float[]{ 5.0f, 0.0f, -5.0f };
	private static readonly float[]    ANGLES_2    = new float[]{ 5.0f, -5.0f };
	private static readonly float[]    ANGLES_1    = new float[]{ 0.0f };
}
