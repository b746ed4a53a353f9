/*
 * Round-trip tests for the data layer: objects are saved through a UnitOfWork and committed, then
 * read back with XPCollection or GetObjectByKey, sometimes after reconnecting. The tests check
 * that a reference to a new group survives, that criteria select only the matching rows, and that
 * optimistic locking refuses to overwrite a row that another session changed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using QuadeNix.Model;
using Xunit;

namespace QuadeNix.Tests
{
    public class DaneTests : Baza
    {
        [Fact]
        public void KontrahentZNowaGrupa_JestOdczytanyPoPonownymPolaczeniu()
        {
            using (UnitOfWork Sesja = new UnitOfWork())
            {
                // As in the CSV import, the customer is made before its new group.
                Kontrahent Nowy = new Kontrahent(Sesja) { Nazwa = "Piekarnia", DataDodania = new DateTime(2026, 12, 1), Obszar = 15, Zakodowano = true };
                // The group is made after the customer that refers to it, so the commit has to
                // save both rows and keep the reference between them.
                Nowy.Grupa = new Grupa(Sesja) { Nazwa = "Hurt", Kolor_A = 255, Kolor_R = 10 };
                Sesja.CommitChanges();
            }

            // Reconnecting gives a new default session, so the values below are read from the file
            // and not from the objects still held in memory.
            Polacz();
            Kontrahent K = new XPCollection<Kontrahent>().Single();
            Assert.Equal("Piekarnia", K.Nazwa);
            Assert.Equal(new DateTime(2026, 12, 1), K.DataDodania);
            Assert.Equal(15, K.Obszar);
            Assert.True(K.Zakodowano);
            Assert.Equal("Hurt", K.Grupa.Nazwa);
            Assert.Equal(10, K.Grupa.Kolor_R);
            // Getting the group by its key returns the same instance that the customer's reference
            // holds, so the session gives one object per row.
            Assert.Same(K.Grupa, XpoDefault.Session.GetObjectByKey<Grupa>(K.Grupa.Id));

            // The password encrypts the file, so it does not start with SQLite's plain header.
            Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(Plik), 0, 15));
        }

        [Fact]
        public void Kryteria_WybierajaKontrahentowWybranychGrup()
        {
            int[] Grupy;
            using (UnitOfWork Sesja = new UnitOfWork())
            {
                Grupa[] Nowe = Enumerable.Range(0, 3).Select(i => new Grupa(Sesja) { Nazwa = "Grupa " + i }).ToArray();
                foreach (Grupa G in Nowe)
                {
                    new Kontrahent(Sesja) { Nazwa = "Kontrahent " + G.Nazwa, Grupa = G };
                }
                // This customer has no group, so neither criteria below may select it.
                new Kontrahent(Sesja) { Nazwa = "Bez grupy" };
                Sesja.CommitChanges();
                // The keys are read only after CommitChanges, once the rows have been saved.
                Grupy = Nowe.Select(g => g.Id).ToArray();
            }

            XPCollection<Kontrahent> Lista = new XPCollection<Kontrahent>();
            // With group keys of, for example, 1 and 3, the text becomes "[Grupa.Id]=1 or
            // [Grupa.Id]=3", which selects the customers of the first and third groups.
            Lista.Criteria = CriteriaOperator.Parse("[Grupa.Id]=" + Grupy[0] + " or [Grupa.Id]=" + Grupy[2]);
            Assert.Equal(new[] { "Kontrahent Grupa 0", "Kontrahent Grupa 2" }, Lista.Select(k => k.Nazwa).OrderBy(n => n));

            // "Grupa=?" compares the reference with the parameter, which here is the middle
            // group's key.
            using (XPCollection<Kontrahent> Kontrahenci = new XPCollection<Kontrahent>(CriteriaOperator.Parse("Grupa=?", Grupy[1])))
            {
                Assert.Equal("Kontrahent Grupa 1", Kontrahenci.Single().Nazwa);
            }
        }

        [Fact]
        public void KontrahentZmienionyWInnejSesji_NieJestNadpisany()
        {
            using (UnitOfWork Sesja = new UnitOfWork())
            {
                new Kontrahent(Sesja) { Nazwa = "Piekarnia", Latitude = "50" };
                Sesja.CommitChanges();
            }
            // This object is read in the default session and then kept, so its version goes stale
            // after the changes below.
            Kontrahent NaMapie = new XPCollection<Kontrahent>().Single();

            using (UnitOfWork Sesja = new UnitOfWork())
            {
                Sesja.GetObjectByKey<Kontrahent>(NaMapie.Id).Latitude = "51";
                Sesja.CommitChanges();
            }
            using (UnitOfWork Sesja = new UnitOfWork())
            {
                // Kopia reads the row at its current version, and Druga then commits "52" and
                // moves the version on, so Kopia's commit of "53" must fail.
                Kontrahent Kopia = Sesja.GetObjectByKey<Kontrahent>(NaMapie.Id);
                using (UnitOfWork Druga = new UnitOfWork())
                {
                    Druga.GetObjectByKey<Kontrahent>(NaMapie.Id).Latitude = "52";
                    Druga.CommitChanges();
                }
                Kopia.Latitude = "53";
                Assert.ThrowsAny<Exception>(() => Sesja.CommitChanges());
            }

            // NaMapie still holds the version from before "51" was written, so even deleting it is
            // refused.
            Assert.ThrowsAny<Exception>(() => NaMapie.Delete());
            // Reload brings back the last committed values and version, which lets the Delete
            // after it succeed.
            NaMapie.Reload();
            Assert.Equal("52", NaMapie.Latitude);
            NaMapie.Delete();
            // A new UnitOfWork reads from the database, so the empty result shows that the row is
            // gone.
            Assert.Empty(new XPCollection<Kontrahent>(new UnitOfWork()));
        }
    }
}
