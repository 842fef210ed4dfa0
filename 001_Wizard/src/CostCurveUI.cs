using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The cost curve of a deck: one bar per cost from 0 to the last bar, which also counts every
/// dearer card. Each bar's height is its number of cards against the fullest bar, and its label
/// shows the number.
/// </summary>
public class CostCurveUI : MonoBehaviour
{
	[SerializeField]
	private UISprite[] _bars;

	[SerializeField]
	private UILabel[] _countLabels;

	[SerializeField]
	private int _barMaxHeight = 100;

	[SerializeField]
	private float _growDuration = 0.2f;

	private CardMaster.UseType _useType = CardMaster.UseType.Default;

	private readonly List<int> _counts = new List<int>();

	/// <summary>
	/// The card master the costs are read from.
	/// </summary>
	public void Initialize(CardMaster.UseType useType)
	{
		_useType = useType;
		Refresh();
	}

	/// <summary>
	/// Draws the curve of the cards given; with none, an empty curve to add cards to.
	/// </summary>
	public void Refresh(int[] cardIds = null)
	{
		_counts.Clear();
		for (int i = 0; i < BarCount; i++)
		{
			_counts.Add(0);
		}
		if (cardIds != null)
		{
			foreach (var cardId in cardIds)
			{
				Count(cardId);
			}
		}
		UpdateBars(false);
	}

	/// <summary>
	/// One card more; with isAnimation the bars grow to their new height.
	/// </summary>
	public void Add(int cardId, bool isAnimation)
	{
		if (_counts.Count != BarCount)
		{
			Refresh();
		}
		Count(cardId);
		UpdateBars(isAnimation);
	}

	private int BarCount => _bars == null ? 0 : _bars.Length;

	private void Count(int cardId)
	{
		if (BarCount == 0)
		{
			return;
		}
		int cost = CardMaster.GetInstance(_useType).GetCardParameterFromId(cardId).Cost;
		_counts[Mathf.Clamp(cost, 0, BarCount - 1)]++;
	}

	private void UpdateBars(bool isAnimation)
	{
		int max = 1;
		foreach (var count in _counts)
		{
			max = Mathf.Max(max, count);
		}
		for (int i = 0; i < BarCount; i++)
		{
			int count = i < _counts.Count ? _counts[i] : 0;
			if (_bars[i] != null)
			{
				int height = Mathf.Max(1, _barMaxHeight * count / max);
				if (isAnimation && height != _bars[i].height)
				{
					// The bar grows out of its foot to the new height.
					var tween = UITweener.Begin<TweenScale>(_bars[i].gameObject, _growDuration);
					tween.from = new Vector3(1f, (float)_bars[i].height / height, 1f);
					tween.to = Vector3.one;
				}
				_bars[i].height = height;
			}
			if (_countLabels != null && i < _countLabels.Length && _countLabels[i] != null)
			{
				_countLabels[i].text = count.ToString();
			}
		}
	}
}
