/*
 * Keeps, for a hand of a given size, each card's position, rotation and scale in three arrays. A
 * calculator fills these arrays, and that calculator depends on the arrange type. The constructor
 * reads the arrange type from a stored preference: the cost-info flag gives the flat row,
 * otherwise the fan. Subclasses build the calculator, give the base position and move the card
 * views. RecalculateTRS rebuilds the arrays from the current hand state, so SetHandState only
 * shows after the next recalculation.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle.View;

/// <summary>
/// 手札の並び。手札の枚数と状態(通常、注目)から各カードの位置・向き・大きさを計算し、
/// カードをその位置へ動かす。並べ方(扇形、横一列)は設定で切り替わる。
/// </summary>
public abstract class HandControl
{
	public enum ArrangeType
	{
		Fan,
		Flat,
		/// <summary>設定画面の「商品コード順」表示。扇形に並べる</summary>
		PRODUCT_CODE = Fan,
		/// <summary>設定画面の「使用コスト」表示。横一列に並べる</summary>
		USE_COST = Flat,
	}

	public enum HandState
	{
		Normal,
		Focus,
	}

	public enum HandVisible
	{
		Visible,
		Hidden,
	}

	protected readonly GameObject _gameObject;
	protected readonly BattleCamera _battleCamera;
	protected HandVisible _handVisible = HandVisible.Visible;
	protected Vector3[] _cardPos = new Vector3[0];
	protected Vector3[] _cardRot = new Vector3[0];
	protected Vector3[] _cardScale = new Vector3[0];

	private HandState _handState = HandState.Normal;
	private HandTRSCalculatorBase _calculator;

	/// <summary>手札のカードを子に持つオブジェクト</summary>
	public Transform Transform
	{
		get { return _gameObject.transform; }
	}

	/// <summary>手札の基準位置</summary>
	public abstract Vector3 BaseHandPos { get; }

	protected HandControl(GameObject gameObject, BattleCamera battleCamera)
	{
		_gameObject = gameObject;
		_battleCamera = battleCamera;
		ArrangeType type = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO) ? ArrangeType.USE_COST : ArrangeType.PRODUCT_CODE;
		_calculator = CreateHandCardTRSCalculator(type);
	}

	protected abstract HandTRSCalculatorBase CreateHandCardTRSCalculator(ArrangeType type);

	/// <summary>手札のカードを今の位置へ動かす</summary>
	public abstract void RearrangeHand(float time, List<BattleCardView> battleCardViewList);

	/// <summary>手札の表裏を切り替える</summary>
	public abstract void HideHand(float time, List<BattleCardView> battleCardViewList);

	public void ChangeArrangeType(ArrangeType type)
	{
		_calculator = CreateHandCardTRSCalculator(type);
		// Reuses the count last computed. Before any RecalculateTRS the arrays are empty, so this
		// call only swaps the calculator.
		RecalculateTRS(_cardPos.Length);
	}

	public HandState GetHandState()
	{
		return _handState;
	}

	public void SetHandState(HandState state)
	{
		_handState = state;
	}

	public bool IsVisibleHand()
	{
		return _handVisible == HandVisible.Visible;
	}

	/// <summary>count枚の時の各カードの位置・向き・大きさを計算し直す</summary>
	protected void RecalculateTRS(int count)
	{
		_cardPos = new Vector3[count];
		_cardRot = new Vector3[count];
		_cardScale = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			// CalcTRS writes each slot through ref, using the hand state as it is at the moment of
			// this call.
			_calculator.CalcTRS(_handState, count, i, ref _cardPos[i], ref _cardRot[i], ref _cardScale[i]);
		}
	}

	public Vector3 GetHandCardPos(int index)
	{
		// An index out of range, such as 3 with three cards or -1, yields BaseHandPos instead of
		// throwing.
		return index >= 0 && index < _cardPos.Length ? _cardPos[index] : BaseHandPos;
	}

	public Vector3 GetHandCardRot(int index)
	{
		return index >= 0 && index < _cardRot.Length ? _cardRot[index] : Vector3.zero;
	}

	/// <summary>カードを手札のオブジェクトの子にする</summary>
	public void AttachCardView(BattleCardView cardView)
	{
		cardView.Transform.parent = Transform;
	}

	/// <summary>手札のオブジェクトを基準位置に置く</summary>
	public void SetHandPosition()
	{
		Transform.localPosition = Vector3.zero;
	}
}
