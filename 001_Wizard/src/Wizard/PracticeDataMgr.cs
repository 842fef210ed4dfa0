/*
 * Holds PracticeData entries built from a JSON array and returns those matching a class ID.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	public class PracticeDataMgr
	{
		private	List<PracticeData>	_dataList	= new List<PracticeData>();


		public PracticeDataMgr( JsonData data )
		{
			// A null payload leaves the list empty, so lookups return empty lists.
			if ( data == null ) return;

			for ( var i = 0; i < data.Count; i++ )
			{
				_dataList.Add( new PracticeData( data[i] ) );
			}
		}

		public List<PracticeData> GetClassDataList( int classId )
		{
			return _dataList.Where( data => data.ClassId == classId ).ToList();
		}
	}
}
