/*
 * Builds an emblem category from a row: column 0 is parsed as Id, and column 1 is a text id
 * resolved through master data into Name.
 */
using System;

namespace Wizard
{
[System.Serializable]
public class EmblemCategory
{
	public EmblemCategory( string[] columns )
	{
		int column_index = 0;

		this.Id = int.Parse( columns[column_index++] );

		this.Name = ConvertToCategoryText( columns[column_index++] );
	}

	public int Id { get; private set; }

	public string Name { get; private set; }

	private string ConvertToCategoryText( string textId )
	{
		return Data.Master.GetEmblemCategoryText( textId );
	}
}
}
