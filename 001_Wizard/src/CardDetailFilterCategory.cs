/*
 * Groups keyword toggles under one label, parenting each added toggle into its grid and listing it
 * so Reset can clear the whole group.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDetailFilterCategory : MonoBehaviour
{
	[SerializeField]
	private UILabel		_categoryName;
	[SerializeField]
	private UIGrid		_grid;

	public List<CardDetailFilterKeyWord>	AllKeyWord	{ get; private set; }


	private void Awake()
	{
		AllKeyWord	= new List<CardDetailFilterKeyWord>();
	}

	public void	Initialize( string name )
	{
		_categoryName.text	= name;
	}

	public void Reset()
	{
		foreach( var kw in AllKeyWord )
		{
			kw.Reset();
		}
	}

	public void	AddChild( CardDetailFilterKeyWord keyword )
	{
		// Scale is reset to one after reparenting, then the grid repositions so the toggle joins
		// its layout.
		keyword.transform.parent		= _grid.transform;
		keyword.transform.localScale	= Vector3.one;
		_grid.Reposition();

		AllKeyWord.Add( keyword );
	}
}
