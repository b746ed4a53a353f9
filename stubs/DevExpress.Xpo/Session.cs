// Replacement for the control suite's data layer: sessions. A session hands out one instance per row;
// a unit of work keeps its new and changed objects until CommitChanges.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo
{
    public class Session : IDisposable
    {
        internal readonly SimpleDataLayer Warstwa;
        internal bool Wczytywanie;
        private readonly Dictionary<(Type, object), XPLiteObject> obiekty = new Dictionary<(Type, object), XPLiteObject>();
        private protected readonly List<XPLiteObject> nowe = new List<XPLiteObject>();
        private protected readonly HashSet<XPLiteObject> zmienione = new HashSet<XPLiteObject>();

        /// <summary>
        /// A session on XpoDefault.DataLayer.
        /// </summary>
        public Session()
        {
            Warstwa = XpoDefault.DataLayer;
        }

        public static Session DefaultSession
        {
            get { return XpoDefault.Session; }
        }

        /// <summary>
        /// Creates the tables, and the columns, that the loaded persistent classes lack.
        /// </summary>
        public void UpdateSchema()
        {
            foreach (Assembly Zestaw in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] Typy;
                try
                {
                    Typy = Zestaw.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // Outside WPF the program's windows do not load; its persistent classes do.
                    Typy = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type Typ in Typy.Where(t => t.IsSubclassOf(typeof(XPLiteObject)) && !t.IsAbstract))
                {
                    Warstwa.ZapewnijTabele(OpisKlasy.Dla(Typ));
                }
            }
        }

        public T GetObjectByKey<T>(object id) where T : XPLiteObject
        {
            return (T)PobierzPoKluczu(typeof(T), id);
        }

        internal XPLiteObject PobierzPoKluczu(Type Typ, object Klucz)
        {
            OpisKlasy Opis = OpisKlasy.Dla(Typ);
            Klucz = Convert.ChangeType(Klucz, Opis.Klucz.PropertyType);
            if (obiekty.TryGetValue((Typ, Klucz), out XPLiteObject Obiekt))
            {
                return Obiekt;
            }
            return Wczytaj(Opis, "[" + Opis.Klucz.Name + "]=@p0", new List<object> { Klucz }).FirstOrDefault();
        }

        internal List<T> Wczytaj<T>(CriteriaOperator Kryteria) where T : XPLiteObject
        {
            OpisKlasy Opis = OpisKlasy.Dla(typeof(T));
            List<object> Wartosci = new List<object>();
            string Warunek = Kryteria == null ? null : Kryteria.NaSql(Opis, Wartosci);
            return Wczytaj(Opis, Warunek, Wartosci).Cast<T>().ToList();
        }

        /// <summary>
        /// Reads the rows that match; an object already in the session is refreshed from its row.
        /// </summary>
        private List<XPLiteObject> Wczytaj(OpisKlasy Opis, string Warunek, List<object> Wartosci)
        {
            List<XPLiteObject> Wynik = new List<XPLiteObject>();
            foreach (Dictionary<string, object> Wiersz in Wiersze(Opis, "SELECT * FROM [" + Opis.Tabela + "]" + (Warunek == null ? "" : " WHERE " + Warunek), Wartosci.ToArray()))
            {
                object Klucz = Convert.ChangeType(Wiersz[Opis.Klucz.Name], Opis.Klucz.PropertyType);
                if (!obiekty.TryGetValue((Opis.Typ, Klucz), out XPLiteObject Obiekt))
                {
                    bool Poprzednio = Wczytywanie;
                    Wczytywanie = true;
                    try
                    {
                        Obiekt = (XPLiteObject)Activator.CreateInstance(Opis.Typ, this);
                    }
                    finally
                    {
                        Wczytywanie = Poprzednio;
                    }
                    obiekty[(Opis.Typ, Klucz)] = Obiekt;
                }
                Wypelnij(Opis, Obiekt, Wiersz);
                Wynik.Add(Obiekt);
            }
            return Wynik;
        }

        private List<Dictionary<string, object>> Wiersze(OpisKlasy Opis, string Sql, object[] Wartosci)
        {
            Warstwa.ZapewnijTabele(Opis);
            List<Dictionary<string, object>> Wiersze = new List<Dictionary<string, object>>();
            using (DbConnection Polaczenie = Warstwa.Otworz())
            using (DbDataReader Czytnik = SimpleDataLayer.Polecenie(Polaczenie, null, Sql, Wartosci).ExecuteReader())
            {
                while (Czytnik.Read())
                {
                    Dictionary<string, object> Wiersz = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < Czytnik.FieldCount; i++)
                    {
                        Wiersz[Czytnik.GetName(i)] = Czytnik.IsDBNull(i) ? null : Czytnik.GetValue(i);
                    }
                    Wiersze.Add(Wiersz);
                }
            }
            return Wiersze;
        }

        private void Wypelnij(OpisKlasy Opis, XPLiteObject Obiekt, Dictionary<string, object> Wiersz)
        {
            bool Poprzednio = Wczytywanie;
            Wczytywanie = true;
            try
            {
                Opis.Klucz.SetValue(Obiekt, Convert.ChangeType(Wiersz[Opis.Klucz.Name], Opis.Klucz.PropertyType));
                foreach (PropertyInfo Wlasciwosc in Opis.Kolumny)
                {
                    object Wartosc = Wiersz[Wlasciwosc.Name];
                    if (Wartosc != null)
                    {
                        Wartosc = OpisKlasy.JestReferencja(Wlasciwosc) ? PobierzPoKluczu(Wlasciwosc.PropertyType, Wartosc)
                            : Convert.ChangeType(Wartosc, Wlasciwosc.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (Wlasciwosc.PropertyType.IsValueType)
                    {
                        Wartosc = Activator.CreateInstance(Wlasciwosc.PropertyType);
                    }
                    Wlasciwosc.SetValue(Obiekt, Wartosc);
                }
                if (Opis.Blokada)
                {
                    Obiekt.WersjaBlokady = Convert.ToInt32(Wiersz[OpisKlasy.PoleBlokady] ?? 0);
                }
            }
            finally
            {
                Wczytywanie = Poprzednio;
            }
            zmienione.Remove(Obiekt);
        }

        internal void DodajNowy(XPLiteObject Obiekt)
        {
            nowe.Add(Obiekt);
        }

        internal void ZaznaczZmiane(XPLiteObject Obiekt)
        {
            if (!Wczytywanie)
            {
                zmienione.Add(Obiekt);
            }
        }

        internal void Odswiez(XPLiteObject Obiekt)
        {
            OpisKlasy Opis = OpisKlasy.Dla(Obiekt.GetType());
            Dictionary<string, object> Wiersz = Wiersze(Opis, "SELECT * FROM [" + Opis.Tabela + "] WHERE [" + Opis.Klucz.Name + "]=@p0", new[] { Opis.Klucz.GetValue(Obiekt) }).FirstOrDefault();
            if (Wiersz != null)
            {
                Wypelnij(Opis, Obiekt, Wiersz);
            }
        }

        internal void Usun(XPLiteObject Obiekt)
        {
            OpisKlasy Opis = OpisKlasy.Dla(Obiekt.GetType());
            object Klucz = Opis.Klucz.GetValue(Obiekt);
            // The row is deleted at once on its own connection, also in a UnitOfWork, where the
            // real library waits for CommitChanges. So the row is gone even if the unit of work is
            // never committed.
            using (DbConnection Polaczenie = Warstwa.Otworz())
            {
                string Sql = "DELETE FROM [" + Opis.Tabela + "] WHERE [" + Opis.Klucz.Name + "]=@p0";
                object[] Wartosci = { Klucz };
                if (Opis.Blokada)
                {
                    Sql += " AND [" + OpisKlasy.PoleBlokady + "]=@p1";
                    Wartosci = new[] { Klucz, Obiekt.WersjaBlokady };
                }
                if (SimpleDataLayer.Polecenie(Polaczenie, null, Sql, Wartosci).ExecuteNonQuery() == 0 && Opis.Blokada)
                {
                    // A stale row gives DBConcurrencyException here, not the library's
                    // LockingException.
                    throw new DBConcurrencyException("Rekord " + Opis.Tabela + " " + Klucz + " został zmieniony lub usunięty w innej sesji.");
                }
            }
            obiekty.Remove((Opis.Typ, Klucz));
            zmienione.Remove(Obiekt);
        }

        /// <summary>
        /// Inserts a new object, after the new objects that it references.
        /// </summary>
        private protected void Wstaw(XPLiteObject Obiekt, DbConnection Polaczenie, DbTransaction Transakcja)
        {
            if (!nowe.Remove(Obiekt))
            {
                return;
            }
            OpisKlasy Opis = OpisKlasy.Dla(Obiekt.GetType());
            foreach (PropertyInfo Wlasciwosc in Opis.Kolumny.Where(OpisKlasy.JestReferencja))
            {
                if (Wlasciwosc.GetValue(Obiekt) is XPLiteObject Referencja)
                {
                    Wstaw(Referencja, Polaczenie, Transakcja);
                }
            }
            List<string> Kolumny = Opis.Kolumny.Select(p => p.Name).ToList();
            List<object> Wartosci = Opis.Kolumny.Select(p => OpisKlasy.Wartosc(Obiekt, p)).ToList();
            if (Opis.Blokada)
            {
                Kolumny.Add(OpisKlasy.PoleBlokady);
                Wartosci.Add(0);
            }
            string Sql = "INSERT INTO [" + Opis.Tabela + "] (" + string.Join(", ", Kolumny.Select(k => "[" + k + "]")) + ") VALUES ("
                + string.Join(", ", Kolumny.Select((k, i) => "@p" + i)) + "); SELECT " + (Warstwa.MSSQL ? "CAST(SCOPE_IDENTITY() AS int)" : "last_insert_rowid()");
            object Klucz = Convert.ChangeType(SimpleDataLayer.Polecenie(Polaczenie, Transakcja, Sql, Wartosci.ToArray()).ExecuteScalar(), Opis.Klucz.PropertyType);
            Opis.Klucz.SetValue(Obiekt, Klucz);
            Obiekt.WersjaBlokady = 0;
            obiekty[(Opis.Typ, Klucz)] = Obiekt;
        }

        /// <summary>
        /// Writes a changed object; with OptimisticLocking(true) only while its row is as it was read.
        /// </summary>
        private protected void Aktualizuj(XPLiteObject Obiekt, DbConnection Polaczenie, DbTransaction Transakcja)
        {
            OpisKlasy Opis = OpisKlasy.Dla(Obiekt.GetType());
            List<object> Wartosci = Opis.Kolumny.Select(p => OpisKlasy.Wartosc(Obiekt, p)).ToList();
            string Sql = "UPDATE [" + Opis.Tabela + "] SET " + string.Join(", ", Opis.Kolumny.Select((p, i) => "[" + p.Name + "]=@p" + i));
            Wartosci.Add(Opis.Klucz.GetValue(Obiekt));
            string Warunek = " WHERE [" + Opis.Klucz.Name + "]=@p" + (Wartosci.Count - 1);
            if (Opis.Blokada)
            {
                Wartosci.Add(Obiekt.WersjaBlokady);
                Sql += ", [" + OpisKlasy.PoleBlokady + "]=@p" + (Wartosci.Count - 1) + " + 1";
                Warunek += " AND [" + OpisKlasy.PoleBlokady + "]=@p" + (Wartosci.Count - 1);
            }
            if (SimpleDataLayer.Polecenie(Polaczenie, Transakcja, Sql + Warunek, Wartosci.ToArray()).ExecuteNonQuery() == 0)
            {
                // An update that matches no row raises DBConcurrencyException here, where the real
                // library raises its LockingException for a row changed under optimistic locking.
                throw new DBConcurrencyException("Rekord " + Opis.Tabela + " " + Opis.Klucz.GetValue(Obiekt) + " został zmieniony lub usunięty w innej sesji.");
            }
            Obiekt.WersjaBlokady++;
        }

        /// <summary>
        /// Drops the session's objects and its uncommitted changes.
        /// </summary>
        public void Dispose()
        {
            obiekty.Clear();
            nowe.Clear();
            zmienione.Clear();
        }
    }

    public class UnitOfWork : Session
    {
        /// <summary>
        /// Inserts the new objects and updates the changed ones in one transaction.
        /// </summary>
        public void CommitChanges()
        {
            List<XPLiteObject> Nowe = nowe.ToList();
            foreach (Type Typ in Nowe.Concat(zmienione).Select(o => o.GetType()).Distinct())
            {
                Warstwa.ZapewnijTabele(OpisKlasy.Dla(Typ));
            }
            using (DbConnection Polaczenie = Warstwa.Otworz())
            using (DbTransaction Transakcja = Polaczenie.BeginTransaction())
            {
                foreach (XPLiteObject Obiekt in Nowe)
                {
                    Wstaw(Obiekt, Polaczenie, Transakcja);
                }
                foreach (XPLiteObject Obiekt in zmienione.Except(Nowe))
                {
                    Aktualizuj(Obiekt, Polaczenie, Transakcja);
                }
                Transakcja.Commit();
            }
            zmienione.Clear();
        }
    }
}
