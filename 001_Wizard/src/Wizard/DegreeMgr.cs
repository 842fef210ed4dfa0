/*
 * Keeps the loaded title list and finds titles by ID with a linear search. Get falls back to the
 * default title ID when an ID is missing or its title is disabled in the current language. The
 * per-title helpers all go through Get, so they act on whichever title Get returns, including that
 * fallback.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class DegreeMgr
    {
        List<Degree> _list = new List<Degree>();

        public DegreeMgr()
        {
        }

        public void Add(Degree degree)
        {
            _list.Add(degree);
        }

        public List<Degree> GetList()
        {
            // Returns the live list, so a caller's changes affect later lookups.
            return _list;
        }

        /// <summary>
        /// 称号マスタにデータが存在しているかチェックする
        /// </summary>
        /// <param name="id">称号ID</param>
        /// <returns>true データ存在している</returns>
        public bool IsContainsInMaster( int id )
        {
            var f = _list.Find((Degree x) => {
                return x._id == id;
            });

            // True for any listed ID, even one disabled in the current language, unlike Get.
            return ( f == null ) == false;
        }

        public Degree Get(int id)
        {
            var f = _list.Find((Degree x) => {
                return x._id == id;
            });

            if (f == null && id != Data.Load.data._defaultDegreeId)
            {
                // A missing ID, or a degree disabled in the current language, resolves to the
                // default degree. If the default too is absent or disabled, null is returned.
                f = Get(Data.Load.data._defaultDegreeId);
            }

            if ( f != null )
            {
                if ( !f.IsEnableInCurrentLanguage )
                {
                    // The id check stops the recursion when the default title is itself the one
                    // disabled.
                    f = ( id == Data.Load.data._defaultDegreeId ) ? null : Get( Data.Load.data._defaultDegreeId );
                }
            }
            return f;
        }

        public string GetResourcePath(int id)
        {
            // Get can return null when the default title is also unavailable; this method and the
            // helpers below then throw NullReferenceException.
            return Get(id)._path;
        }

        public void Acquired(int id)
        {
            Get(id).Acquired();
        }

        public void UnsetNew(int id)
        {
            Get(id).UnsetNew();
        }

        public void SetNew(int id)
        {
            Get(id).SetNew();
        }
    }
}
