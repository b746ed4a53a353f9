// Replacement for the control suite's data layer (DevExpress.Xpo): the default data layer and
// session, and the data layer that stores persistent objects in SQLite or MS SQL.
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.DB;
using Microsoft.Data.Sqlite;

namespace DevExpress.Xpo
{
    /// <summary>
    /// In this stub the autoCreateOption argument is ignored, unlike XPO, where it decides whether
    /// the data layer may create the database and the schema.
    /// </summary>
    public static class XpoDefault
    {
        public static Session Session { get; set; }

        public static SimpleDataLayer DataLayer { get; set; }

        /// <summary>
        /// "XpoProvider=SQLite;Data Source=FILE;Password=..." opens (and creates) an SQLite file encrypted
        /// with the password; "XpoProvider=MSSqlServer;..." a database on MS SQL, created when missing.
        /// </summary>
        public static SimpleDataLayer GetDataLayer(string connectionString, AutoCreateOption autoCreateOption)
        {
            return new SimpleDataLayer(connectionString);
        }
    }

    public class SimpleDataLayer
    {
        internal readonly bool MSSQL;
        private readonly string polaczenie;
        private readonly HashSet<Type> sprawdzone = new HashSet<Type>();

        internal SimpleDataLayer(string connectionString)
        {
            DbConnectionStringBuilder Parametry = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Parametry.TryGetValue("XpoProvider", out object Dostawca);
            MSSQL = string.Equals(Dostawca as string, "MSSqlServer", StringComparison.OrdinalIgnoreCase);
            // Only the SQLite and MSSqlServer values of XpoProvider are accepted here, and any
            // other value throws NotSupportedException, while XPO's GetDataLayer supports many
            // more providers.
            if (!MSSQL && !string.Equals(Dostawca as string, "SQLite", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Nieobsługiwany dostawca bazy danych: " + Dostawca);
            }
            Parametry.Remove("XpoProvider");
            polaczenie = Parametry.ConnectionString;

            if (MSSQL)
            {
                UtworzBazeMSSQL();
            }
        }

        private void UtworzBazeMSSQL()
        {
            SqlConnectionStringBuilder Parametry = new SqlConnectionStringBuilder(polaczenie);
            string Baza = Parametry.InitialCatalog;
            if (string.IsNullOrEmpty(Baza))
            {
                return;
            }
            Parametry.InitialCatalog = "master";
            using (SqlConnection Polaczenie = new SqlConnection(Parametry.ConnectionString))
            {
                Polaczenie.Open();
                SqlCommand Polecenie = new SqlCommand("DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@baza); IF DB_ID(@baza) IS NULL EXEC(@sql)", Polaczenie);
                Polecenie.Parameters.AddWithValue("@baza", Baza);
                Polecenie.ExecuteNonQuery();
            }
        }

        internal DbConnection Otworz()
        {
            DbConnection Polaczenie = MSSQL ? (DbConnection)new SqlConnection(polaczenie) : new SqliteConnection(polaczenie);
            Polaczenie.Open();
            return Polaczenie;
        }

        /// <summary>
        /// Creates the class's table, or the columns that it lacks, once for each class.
        /// </summary>
        internal void ZapewnijTabele(OpisKlasy Opis)
        {
            if (!sprawdzone.Add(Opis.Typ))
            {
                return;
            }
            using (DbConnection Polaczenie = Otworz())
            {
                List<string> Kolumny = new List<string>();
                try
                {
                    using (DbDataReader Czytnik = Polecenie(Polaczenie, null, "SELECT * FROM [" + Opis.Tabela + "] WHERE 1=0").ExecuteReader())
                    {
                        for (int i = 0; i < Czytnik.FieldCount; i++)
                        {
                            Kolumny.Add(Czytnik.GetName(i));
                        }
                    }
                }
                catch (DbException)
                {
                    Polecenie(Polaczenie, null, Opis.CreateTable(MSSQL)).ExecuteNonQuery();
                    return;
                }
                foreach (KeyValuePair<string, string> Kolumna in Opis.DefinicjeKolumn())
                {
                    if (!Kolumny.Contains(Kolumna.Key, StringComparer.OrdinalIgnoreCase))
                    {
                        Polecenie(Polaczenie, null, "ALTER TABLE [" + Opis.Tabela + "] ADD [" + Kolumna.Key + "] " + Kolumna.Value).ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// A command whose values are the parameters @p0, @p1, ... in order.
        /// </summary>
        internal static DbCommand Polecenie(DbConnection Polaczenie, DbTransaction Transakcja, string Sql, params object[] Wartosci)
        {
            DbCommand Polecenie = Polaczenie.CreateCommand();
            Polecenie.CommandText = Sql;
            Polecenie.Transaction = Transakcja;
            for (int i = 0; i < Wartosci.Length; i++)
            {
                DbParameter Parametr = Polecenie.CreateParameter();
                Parametr.ParameterName = "@p" + i;
                Parametr.Value = Wartosci[i] ?? DBNull.Value;
                Polecenie.Parameters.Add(Parametr);
            }
            return Polecenie;
        }
    }
}

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption
    {
        DatabaseAndSchema
    }

    public static class MSSqlConnectionProvider
    {
        public static string GetConnectionString(string server, string database)
        {
            return new DbConnectionStringBuilder { { "XpoProvider", "MSSqlServer" }, { "Data Source", server }, { "Integrated Security", "SSPI" }, { "Initial Catalog", database } }.ConnectionString;
        }

        public static string GetConnectionString(string server, string userId, string password, string database)
        {
            return new DbConnectionStringBuilder { { "XpoProvider", "MSSqlServer" }, { "Data Source", server }, { "User ID", userId }, { "Password", password }, { "Initial Catalog", database } }.ConnectionString;
        }
    }
}
