/*
 * Tests of two Kontrahent helpers over a fresh database. One is the licence check, which limits
 * how many customers demo mode allows and fails when there is no default session. The other is the
 * duplicate check, which matches name, street, postal code and city together.
 */
using System.Linq;
using DevExpress.Xpo;
using QuadeNix.Model;
using Xunit;

namespace QuadeNix.Tests
{
    public class KontrahentTests : Baza
    {
        private static void DodajKontrahentow(int Liczba)
        {
            using (UnitOfWork Sesja = new UnitOfWork())
            {
                for (int i = 0; i < Liczba; i++)
                {
                    new Kontrahent(Sesja) { Nazwa = "Kontrahent " + i };
                }
                Sesja.CommitChanges();
            }
        }

        [Fact]
        public void WeryfikacjaLicencji_WTrybieDemoDopuszczaDziewieciuKontrahentow()
        {
            // In demo mode nine saved customers pass the check and a tenth makes it fail.
            Narzedzia.TrybDemo = true;
            DodajKontrahentow(9);
            Assert.True(Kontrahent.WeryfikacjaLicencji());

            DodajKontrahentow(1);
            Assert.False(Kontrahent.WeryfikacjaLicencji());

            // With demo mode off, the same ten customers pass.
            Narzedzia.TrybDemo = false;
            Assert.True(Kontrahent.WeryfikacjaLicencji());

            // Without a default session the check returns false and does not throw.
            XpoDefault.Session = null;
            Assert.False(Kontrahent.WeryfikacjaLicencji());
        }

        [Fact]
        public void CzyIstnieje_PorownujeNazweUliceKodIMiasto()
        {
            using (UnitOfWork Sesja = new UnitOfWork())
            {
                new Kontrahent(Sesja) { Nazwa = "Piekarnia", Ulica = "Długa 5", KodPocztowy = "31-147", Miasto = "Kraków" };
                Sesja.CommitChanges();
            }

            // The collection uses its own new session, so it reads the committed row.
            using (XPCollection<Kontrahent> Dane = new XPCollection<Kontrahent>(new UnitOfWork()))
            {
                Assert.True(Kontrahent.CzyIstnieje(Dane, "Piekarnia", "Długa 5", "31-147", "Kraków"));
                // Each of the four assertions below changes one field, so a match needs all four
                // of them to be equal.
                Assert.False(Kontrahent.CzyIstnieje(Dane, "Cukiernia", "Długa 5", "31-147", "Kraków"));
                Assert.False(Kontrahent.CzyIstnieje(Dane, "Piekarnia", "Krótka 5", "31-147", "Kraków"));
                Assert.False(Kontrahent.CzyIstnieje(Dane, "Piekarnia", "Długa 5", "31-148", "Kraków"));
                Assert.False(Kontrahent.CzyIstnieje(Dane, "Piekarnia", "Długa 5", "31-147", "Kielce"));
            }
        }
    }
}
