// Replacement for the control suite's data layer: the persistent object and the attributes that map it.
using System;

namespace DevExpress.Xpo
{
    public abstract class XPLiteObject
    {
        internal readonly Session Sesja;

        /// <summary>
        /// The version of the row read with the object, with OptimisticLocking(true).
        /// </summary>
        internal int WersjaBlokady;

        /// <summary>
        /// An object made by the program is new in its session and is inserted when the session's
        /// changes are committed; one the session reads from the database is not.
        /// </summary>
        protected XPLiteObject(Session session)
        {
            Sesja = session;
            if (!session.Wczytywanie)
            {
                session.DodajNowy(this);
                AfterConstruction();
            }
        }

        public virtual void AfterConstruction()
        {
        }

        protected void SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (Equals(propertyValueHolder, newValue))
            {
                return;
            }
            propertyValueHolder = newValue;
            Sesja.ZaznaczZmiane(this);
        }

        /// <summary>
        /// Deletes the object's row at once.
        /// </summary>
        public void Delete()
        {
            Sesja.Usun(this);
        }

        /// <summary>
        /// Reads the object's row again, dropping its unsaved changes.
        /// </summary>
        public void Reload()
        {
            Sesja.Odswiez(this);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
        public KeyAttribute(bool autoGenerate)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SizeAttribute : Attribute
    {
        public SizeAttribute(int size)
        {
            Size = size;
        }

        public int Size { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class OptimisticLockingAttribute : Attribute
    {
        public OptimisticLockingAttribute(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
