// Replacement for the control suite's data layer: the collection of a class's objects that match a
// criteria, read from the database when first used.
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo
{
    public class XPCollection<T> : IEnumerable<T>, IDisposable where T : XPLiteObject
    {
        private readonly Session sesja;
        private CriteriaOperator kryteria;
        private List<T> lista;

        public XPCollection() : this(XpoDefault.Session)
        {
        }

        public XPCollection(Session session)
        {
            sesja = session;
        }

        public XPCollection(CriteriaOperator theCriteria) : this(XpoDefault.Session)
        {
            kryteria = theCriteria;
        }

        public CriteriaOperator Criteria
        {
            get { return kryteria; }
            set { kryteria = value; lista = null; }
        }

        private List<T> Lista
        {
            get { return lista ?? (lista = sesja.Wczytaj<T>(kryteria)); }
        }

        public int Count
        {
            get { return Lista.Count; }
        }

        /// <summary>
        /// An object already in the collection is not added again.
        /// </summary>
        public void Add(T newObject)
        {
            if (!Lista.Contains(newObject))
            {
                Lista.Add(newObject);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Lista.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            lista = null;
        }
    }
}
