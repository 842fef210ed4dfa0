using System.Collections;
using System.Text;

namespace Cute
{
	/// <summary>
	/// Helpers of the framework.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// CSV text to rows (ArrayList) of fields (string). A field in double quotes may hold commas,
		/// line breaks and doubled quotes. Empty lines are skipped; with skipHeader the first row
		/// is too.
		/// </summary>
		public static ArrayList ConvertCSV(string csv, bool skipHeader = false)
		{
			var rows = new ArrayList();
			var row = new ArrayList();
			var field = new StringBuilder();
			bool quoted = false;
			bool rowHasText = false;
			for (int i = 0; i < csv.Length; i++)
			{
				char c = csv[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else if (c == '"')
					{
						quoted = false;
					}
					else
					{
						field.Append(c);
					}
					continue;
				}
				switch (c)
				{
					case '"':
						quoted = true;
						rowHasText = true;
						break;
					case ',':
						row.Add(field.ToString());
						field.Length = 0;
						rowHasText = true;
						break;
					case '\r':
						break;
					case '\n':
						EndRow(rows, ref row, field, rowHasText);
						rowHasText = false;
						break;
					default:
						field.Append(c);
						rowHasText = true;
						break;
				}
			}
			EndRow(rows, ref row, field, rowHasText);
			if (skipHeader && rows.Count > 0)
			{
				rows.RemoveAt(0);
			}
			return rows;
		}

		private static void EndRow(ArrayList rows, ref ArrayList row, StringBuilder field, bool rowHasText)
		{
			if (rowHasText)
			{
				row.Add(field.ToString());
				rows.Add(row);
				row = new ArrayList();
			}
			field.Length = 0;
		}
	}
}
