/*
 * Test classes derive from this base to get their own encrypted SQLite file, named with a new
 * GUID, with a data layer and default session installed over it. Polacz can be called again to
 * reopen the same file with a new session, much as a restart would. Dispose clears the static
 * defaults and deletes the file.
 */
using System;
using System.IO;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadeNix.Tests
{
    /// <summary>
    /// A new SQLite file in a temporary folder, connected as MainWindow.Polacz connects it.
    /// </summary>
    public abstract class Baza : IDisposable
    {
        protected readonly string Plik = Path.Combine(Path.GetTempPath(), "QuadeNix_" + Guid.NewGuid().ToString("N") + ".tdd");

        protected Baza()
        {
            Polacz();
        }

        protected void Polacz()
        {
            XpoDefault.DataLayer = null;
            XpoDefault.Session = null;
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(string.Format("XpoProvider=SQLite;Data Source={0};Password={1}", Plik, "haslo-testowe"), AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            XpoDefault.Session.UpdateSchema();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            // Tests may switch demo mode off, and the flag is static, so it is reset here.
            Narzedzia.TrybDemo = true;
            File.Delete(Plik);
        }
    }
}
