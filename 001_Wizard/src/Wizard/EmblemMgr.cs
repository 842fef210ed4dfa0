/*
 * Keeps a list of Emblem entries and looks them up by id, falling back to the loaded default
 * emblem id when an id is absent or disabled in the current language; the path and flag methods
 * all go through that lookup.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	[Serializable]
	public class EmblemMgr
	{
		private List<Emblem> _list = new List<Emblem>();

		#region -_- コンストラクタ -_-

		public EmblemMgr()
		{
		}

		#endregion
		/// <summary>
		/// エンブレム操作のメソッド.
		/// </summary>
		#region -_- public -_-

		/// <Summary>
		/// 追加.
		/// </Summary>
		public void Add(Emblem emblem)
		{
			this._list.Add(emblem);
		}

		/// <Summary>
		/// 一覧を取得する.
		/// </Summary>
		public List<Emblem> GetList()
		{
			return this._list;
		}

		/// <Summary>
		/// 指定IDが存在するか.
		/// </Summary>
		public bool IsContainsInMaster(long id)
		{
			// Matches _id against the list directly, without the default fallback or language
			// check that Get applies.
			var emblem = this._list.Find(x => x._id == id);
			return emblem != null;
		}

		/// <Summary>
		/// 指定Emblemの表示情報取得.
		/// </Summary>
		public Emblem Get(long id)
		{
			var emblem = this._list.Find( x => x._id == id );

			// The id check keeps the recursive call from repeating forever when the default emblem
			// itself is absent.
			if (emblem == null && id != Data.Load.data._defaultEmblemId)
			{
				emblem = this.Get(Data.Load.data._defaultEmblemId);
			}

			if (emblem != null && !emblem.IsEnableInCurrentLanguage)
			{
				// If the disabled emblem is the default itself, there is nothing further to fall
				// back to, so null is returned.
				emblem = (id == Data.Load.data._defaultEmblemId) ? null : this.Get(Data.Load.data._defaultEmblemId);
			}

			return emblem;
		}

		/// <Summary>
		/// パスの取得.
		/// </Summary>
		public string GetResourcePath( long id )
		{
			return this.Get( id )._path;
		}

		/// <Summary>
		/// 入手フラグON.
		/// </Summary>
		public void Acquired( long id )
		{
			this.Get( id ).Acquired();
		}

		/// <Summary>
		/// 新規フラグOFF.
		/// </Summary>
		public void UnsetNew( long id )
		{
			this.Get( id ).UnsetNew();
		}

		/// <Summary>
		/// 新規フラグON.
		/// </Summary>
		public void SetNew( long id )
		{
			this.Get( id ).SetNew();
		}

		#endregion
	}
}
