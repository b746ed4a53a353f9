/*
 * Lists contacts (Kontrahent) in a grid and provides toolbar actions to add, edit, delete, group
 * and geocode them, plus imports from a CSV file or from two external SQL Server databases. The
 * grid is bound to a collection in the default XPO session, and Window_Loaded_1 is called again
 * after most actions to rebind and show fresh data. Every bulk change runs in its own UnitOfWork.
 * Objects are fetched into that UnitOfWork by Id and committed once at the end, so a failure
 * before the commit leaves the database untouched.
 */
using QuadeNix.Model;
using DevExpress.Xpo;
using Microsoft.Win32;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace QuadeNix
{
    /// <summary>
    /// Logika interakcji dla klasy Kontrahent_Lista.xaml
    /// </summary>
    public partial class Kontrahent_Lista : Window
    {
        public Kontrahent_Lista()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles as the grid reload routine. Other handlers call it with null arguments, which is
        /// harmless because neither argument is read.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Sprawdzamy połączenie z bazą danych
            if (XpoDefault.Session == null)
            {
                // With no default session there is nothing to query, so the grid is emptied
                // instead of bound.
                Lista.ItemsSource = null;
                return;
            }

            // An XPCollection built without a session argument uses XpoDefault.Session. A new
            // instance each time makes the grid reread the table rather than show cached results.
            Lista.ItemsSource = new XPCollection<Kontrahent>();
            Lista.RefreshData();
        }

        private void Przycisk_Odswiez_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Window_Loaded_1(null, null);
        }

        /// <summary>
        /// Adds a new contact through Kontrahent_Okno and reloads the grid only when the dialog
        /// returns true.
        /// </summary>
        private void Przycisk_Dodaj_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // A failed licence check stops here before any window opens.
            if (!Kontrahent.WeryfikacjaLicencji())
            {
                return;
            }

            var formularz = new Kontrahent_Okno();
            if (formularz.ShowDialog() == true)
            {
                Window_Loaded_1(null, null);
            }
        }

        /// <summary>
        /// Edits the focused contact in a separate UnitOfWork, so cancelling the dialog leaves the
        /// grid's copy untouched.
        /// </summary>
        private void Przycisk_Modyfikuj_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var wybranyObiekt = Lista.GetFocusedRow() as Kontrahent;
            if (wybranyObiekt == null)
            {
                return;
            }

            var formularz = new Kontrahent_Okno();
            // The dialog receives its own session, and the object passed in must come from that
            // same session.
            formularz.Sesja = new UnitOfWork();
            // Re-fetches the focused contact by Id into the new session rather than passing the
            // grid's instance.
            formularz.Kontrahent = formularz.Sesja.GetObjectByKey<Kontrahent>(wybranyObiekt.Id);
            if (formularz.ShowDialog() == true)
            {
                // The grid's copy lives in the default session and does not see the dialog's
                // committed changes until reloaded. Reload therefore comes before RefreshRow, so
                // the row repaints with the new values.
                wybranyObiekt.Reload();
                Lista.RefreshRow(WidokListy.FocusedRowHandle);
            }
        }

        /// <summary>
        /// Deletes the focused contact after a Yes/No confirmation. No row or any answer other than
        /// Yes returns without change.
        /// </summary>
        private void Przycisk_Usun_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var wybranyObiekt = Lista.GetFocusedRow() as Kontrahent;
            if (wybranyObiekt == null)
            {
                return;
            }

            if (DevExpress.Xpf.Core.DXMessageBox.Show("Czy na pewno chcesz usunąć wybranego kontrahenta?", "Grupy", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // The delete goes through the object held by the grid's session, and no separate
            // commit is issued here.
            wybranyObiekt.Delete();
            Window_Loaded_1(null, null);
        }

        /// <summary>
        /// Imports contacts from a semicolon-separated file. Fields are name, postal code, city,
        /// street, phone and e-mail, with an optional seventh field holding the group name. Every
        /// line, including the first, is treated as data.
        /// </summary>
        private void MenuImportuj_CSV_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Sprawdzamy połączenie z bazą danych
            if (XpoDefault.Session == null)
            {
                return;
            }

            // Weryfikacja licencji
            if (!Kontrahent.WeryfikacjaLicencji())
            {
                return;
            }

            // Only after both the session check and the licence check pass is the user asked for a
            // file, and cancelling the dialog ends the import.
            var pozycjaPliku = new OpenFileDialog { Filter = "Pliki CSV(*.csv)|*csv" };
            if (pozycjaPliku.ShowDialog() != true)
                return;

            // Import - kontrahenci
            string[] rekord = null;
            // Any exception, including a file that cannot be read or an IndexOutOfRangeException
            // from a line with fewer than six fields, lands in the catch below and discards the
            // whole uncommitted import.
            try
            {
                // Wczytujemy wszystkie linie z pliku CSV jako kolekcja
                var wiersze = File.ReadAllLines(pozycjaPliku.FileName);

                // All changes go through this UnitOfWork and are committed once after the loop.
                using (var sesja = new UnitOfWork())
                {
                    // Loads every existing group so group names from the file can be matched
                    // without extra queries.
                    var grupyKontrahent = new XPCollection<Grupa>(sesja);
                    using (var kontrahenci = new XPCollection<Kontrahent>(sesja))
                    {
                        for (int i = 0; i < wiersze.Length; i++)
                        {
                            // Demo limit: once the collection holds 10 contacts, the import stops.
                            if (Narzedzia.TrybDemo && kontrahenci.Count >= 10)
                            {
                                DevExpress.Xpf.Core.DXMessageBox.Show("Program działa w wersji DEMO.\nBaza danych może zawierać maksymalnie 10 kontrahentów!", Title);
                                // Whatever was added before the limit is still saved. The return
                                // skips the grid reload at the end of the method.
                                sesja.CommitChanges();
                                return;
                            }

                            // Rozdzielamy wiersz na rekord
                            rekord = wiersze[i].Split(';');

                            // Sprawdzenie czy kontrahent już istnieje
                            var obiekt = kontrahenci.FirstOrDefault(p => string.Equals(p.Nazwa, rekord[0])
                                && string.Equals(p.Ulica, rekord[3]) && string.Equals(p.KodPocztowy, rekord[1]) && string.Equals(p.Miasto, rekord[2]));

                            // The match above is exact and case-sensitive on name, street, postal
                            // code and city. A match is updated in place, and only unmatched lines
                            // create new contacts.
                            if (obiekt == null)
                            {
                                obiekt = new Kontrahent(sesja);
                                // New contacts get "0" coordinates, which the geocoding handler
                                // treats as not yet geocoded.
                                obiekt.Longitude = "0";
                                obiekt.Latitude = "0";
                            }

                            // Ustawiamy właściwości
                            obiekt.DataDodania = DateTime.Today;
                            // Fields are overwritten even on an existing match, and DataDodania is
                            // reset to today.
                            obiekt.Nazwa = rekord[0];
                            obiekt.KodPocztowy = rekord[1];
                            obiekt.Miasto = rekord[2];
                            obiekt.Ulica = rekord[3];
                            obiekt.Telefon = rekord[4];
                            obiekt.AdresEmail = rekord[5];
                            obiekt.Kraj = "Polska";

                            // Sprawdzamy czy zaimportowano grupę
                            if (rekord.Length > 6)
                            {
                                // Sprawdzenie czy grupa już istnieje
                                var grupa = grupyKontrahent.FirstOrDefault(p => string.Equals(p.Nazwa, rekord[6]));

                                // Group matching is exact on the name.
                                if (grupa != null)
                                {
                                    obiekt.Grupa = grupa;
                                }
                                else
                                {
                                    // Tworzymy nową grupę
                                    grupa = new Grupa(sesja) { Nazwa = rekord[6] };
                                    obiekt.Grupa = grupa;
                                    // Adding the new group to the lookup collection lets later
                                    // lines with the same group name reuse it instead of creating
                                    // a duplicate.
                                    grupyKontrahent.Add(grupa);
                                }
                            }
                            // Dodadje do kolekcji kontrahentów
                            kontrahenci.Add(obiekt);
                        }
                    }

                    // Zapisujemy zmiany w bazie całości
                    sesja.CommitChanges();
                }
            }
            catch (Exception e1)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(e1.Message, Title);
                return;
            }

            // Reached only after a successful commit, because the catch block returns first.
            Window_Loaded_1(null, null);
        }

        /// <summary>
        /// Imports contacts from the CDN.kontrahenci table of a SQL Server database chosen in
        /// Ustawienia_WyborSQL. Rows that already exist are skipped, not updated.
        /// </summary>
        private void MenuImportuj_COMARCH_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Sprawdzamy połączenie z bazą danych
            if (XpoDefault.Session == null)
            {
                return;
            }

            // Weryfikacja licencji
            if (!Kontrahent.WeryfikacjaLicencji())
            {
                return;
            }

            // Okno z konfiguracją połączenia z bazą SQL Comarch
            var okno_wyboru = new Ustawienia_WyborSQL();
            // Cancelling the connection dialog ends the import with no changes.
            if (okno_wyboru.ShowDialog() != true)
            {
                return;
            }

            // Import kontrahentów
            try
            {
                // Łączymy się z bazą SQL
                using (SqlConnection polaczenie = new SqlConnection(""))
                {
                    // Zapisujemy ConnectionString
                    var polaczenieString = new SqlConnectionStringBuilder
                    {
                        DataSource = okno_wyboru.AdresSerwera.Text,
                        InitialCatalog = okno_wyboru.BazaDanych.Text,
                        MultipleActiveResultSets = true
                    };

                    // Sprawdzamy czy SQL wymaga autentyfikacji SQL Server
                    if (string.IsNullOrEmpty(okno_wyboru.NazwaUzytkownika.Text))
                    {
                        // An empty user name selects Windows authentication. Otherwise the entered
                        // login and password are used.
                        polaczenieString.IntegratedSecurity = true;
                    }
                    else
                    {
                        polaczenieString.UserID = okno_wyboru.NazwaUzytkownika.Text;
                        polaczenieString.Password = okno_wyboru.Haslo.Text;
                    }

                    // The connection string is only assigned here, so it must be set before Open.
                    polaczenie.ConnectionString = polaczenieString.ConnectionString;
                    polaczenie.Open();

                    // Pobieramy dane
                    using (SqlDataAdapter dataAdapter = new SqlDataAdapter("SELECT * from CDN.kontrahenci", polaczenie))
                    {
                        // Otwieramy połączenie z bazą programu
                        using (var sesja = new UnitOfWork())
                        {
                            // Existing contacts are loaded once so each source row can be checked
                            // against them.
                            using (var kontrahenci = new XPCollection<Kontrahent>(sesja))
                            {
                                using (DataSet danes = new DataSet())
                                {
                                    danes.Tables.Add("dane");
                                    // BeginLoadData and EndLoadData suspend notifications and
                                    // constraint checks while Fill loads the whole table into
                                    // memory.
                                    danes.Tables["dane"].BeginLoadData();
                                    dataAdapter.Fill(danes.Tables["dane"]);
                                    danes.Tables["dane"].EndLoadData();

                                    foreach (DataRow wiersz in danes.Tables["dane"].Rows)
                                    {
                                        // Same demo limit as the CSV import: partial results are
                                        // committed and the grid reload is skipped.
                                        if (Narzedzia.TrybDemo && kontrahenci.Count >= 10)
                                        {
                                            DevExpress.Xpf.Core.DXMessageBox.Show("Program działa w wersji DEMO.\nBaza danych może zawierać maksymalnie 10 kontrahentów!", Title);
                                            sesja.CommitChanges();
                                            return;
                                        }

                                        // Sprawdzenie czy kontrahent już istnieje
                                        if (Kontrahent.CzyIstnieje(kontrahenci, string.Format("{0}\r\n{1}\r\n{2}", wiersz["Knt_Nazwa1"], wiersz["Knt_Nazwa2"], wiersz["Knt_Nazwa3"]),
                                                wiersz["Knt_Ulica"].ToString(), wiersz["Knt_KodPocztowy"].ToString(), wiersz["Knt_Miasto"].ToString()))
                                        {
                                            // Duplicate check goes through Kontrahent.CzyIstnieje,
                                            // with the name built in exactly the same format as
                                            // the one assigned below.
                                            continue;
                                        }

                                        var obiekt = new Kontrahent(sesja);
                                        obiekt.DataDodania = DateTime.Today;
                                        // Three name columns are joined with CRLF. For example,
                                        // "ABC", "Sp. z o.o." and "" become "ABC\r\nSp. z
                                        // o.o.\r\n".
                                        obiekt.Nazwa = string.Format("{0}\r\n{1}\r\n{2}", wiersz["Knt_Nazwa1"], wiersz["Knt_Nazwa2"], wiersz["Knt_Nazwa3"]);
                                        obiekt.Telefon = wiersz["Knt_Telefon1"].ToString();
                                        obiekt.Ulica = wiersz["Knt_Ulica"].ToString();
                                        obiekt.KodPocztowy = wiersz["Knt_KodPocztowy"].ToString();
                                        obiekt.Miasto = wiersz["Knt_Miasto"].ToString();
                                        obiekt.AdresEmail = "";
                                        obiekt.Grupa = null;
                                        obiekt.Kraj = "Polska";

                                        // Dodajemy do kolekcji kontrahentów
                                        kontrahenci.Add(obiekt);
                                    }
                                }
                            }
                            // Zapsiujemy zmiany na bazie danych
                            sesja.CommitChanges();
                        }
                    }

                    // Zamykamy polączenie z bazą SQL
                    polaczenie.Close();
                }

            }
            catch (Exception e1)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(e1.Message, "Import z Insert GT");
            }
            // Runs after either success or an error message, because the catch block does not
            // return.
            Window_Loaded_1(null, null);
        }

        /// <summary>
        /// Imports contacts from a second SQL Server database. Each contractor is joined with its
        /// address records, and rows that already exist are skipped.
        /// </summary>
        private void MenuImportuj_INSERT_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Sprawdzamy połączenie z bazą danych
            if (XpoDefault.Session == null)
            {
                return;
            }

            // Weryfikacja licencji
            if (!Kontrahent.WeryfikacjaLicencji())
            {
                return;
            }

            // Okno z konfiguracją połączenia z bazą SQL Insert GT
            var okno_wyboru = new Ustawienia_WyborSQL();
            if (okno_wyboru.ShowDialog() != true)
            {
                return;
            }

            // Importujemy kontrahentów
            try
            {
                // Łączymy się z bazą SQL
                using (SqlConnection polaczenie = new SqlConnection(""))
                {
                    // Zapisujemy ConnectionString
                    var polaczenieString = new SqlConnectionStringBuilder
                    {
                        DataSource = okno_wyboru.AdresSerwera.Text,
                        InitialCatalog = okno_wyboru.BazaDanych.Text,
                        MultipleActiveResultSets = true
                    };

                    // Sprawdzamy czy SQL wymaga autentyfikacji SQL Server
                    if (string.IsNullOrEmpty(okno_wyboru.NazwaUzytkownika.Text))
                    {
                        polaczenieString.IntegratedSecurity = true;
                    }
                    else
                    {
                        polaczenieString.UserID = okno_wyboru.NazwaUzytkownika.Text;
                        polaczenieString.Password = okno_wyboru.Haslo.Text;
                    }

                    polaczenie.ConnectionString = polaczenieString.ConnectionString;
                    polaczenie.Open();

                    // Pobieramy dane
                    using (SqlDataAdapter dataAdapter = new SqlDataAdapter("", polaczenie))
                    {
                        // Przygotowujemy zapytanie z kontrahentami
                        dataAdapter.SelectCommand.CommandText += " SELECT kh__Kontrahent.*, ";
                        // The query text is built by appending to an initially empty command text.
                        dataAdapter.SelectCommand.CommandText += " adr__Ewid.* ";
                        dataAdapter.SelectCommand.CommandText += " FROM kh__Kontrahent INNER JOIN ";
                        dataAdapter.SelectCommand.CommandText += " adr__Ewid ON kh__Kontrahent.kh_Id = adr__Ewid.adr_IdObiektu ";
                        // Only address records with adr_TypAdresu equal to 1 are joined, so a
                        // contractor with no such record is left out of the inner join.
                        dataAdapter.SelectCommand.CommandText += " WHERE (adr__Ewid.adr_TypAdresu = 1)";

                        // Otwieramy połączenie z bazą programu
                        using (var sesja = new UnitOfWork())
                        {
                            using (var kontrahenci = new XPCollection<Kontrahent>(sesja))
                            {
                                using (DataSet danes = new DataSet())
                                {
                                    danes.Tables.Add("dane");
                                    danes.Tables["dane"].BeginLoadData();
                                    dataAdapter.Fill(danes.Tables["dane"]);
                                    danes.Tables["dane"].EndLoadData();

                                    // Each row holds contractor and address columns side by side,
                                    // and only the adr_ columns are read below.
                                    foreach (DataRow wiersz in danes.Tables["dane"].Rows)
                                    {
                                        if (Narzedzia.TrybDemo && kontrahenci.Count >= 10)
                                        {
                                            DevExpress.Xpf.Core.DXMessageBox.Show("Program działa w wersji DEMO.\nBaza danych może zawierać maksymalnie 10 kontrahentów!", Title);
                                            sesja.CommitChanges();
                                            return;
                                        }

                                        // Sprawdzenie czy kontrahent już istnieje
                                        if (Kontrahent.CzyIstnieje(kontrahenci, wiersz["adr_NazwaPelna"].ToString(), wiersz["adr_ulica"].ToString(),
                                            wiersz["adr_kod"].ToString(), wiersz["adr_miejscowosc"].ToString()))
                                        {
                                            // Existing contacts are matched on full name, street,
                                            // postal code and city through Kontrahent.CzyIstnieje.
                                            continue;
                                        }

                                        var obiekt = new Kontrahent(sesja);
                                        obiekt.DataDodania = DateTime.Today;
                                        obiekt.Nazwa = wiersz["adr_NazwaPelna"].ToString();
                                        obiekt.Telefon = wiersz["adr_telefon"].ToString();
                                        obiekt.Ulica = wiersz["adr_ulica"].ToString();
                                        obiekt.KodPocztowy = wiersz["adr_kod"].ToString();
                                        obiekt.Miasto = wiersz["adr_miejscowosc"].ToString();
                                        obiekt.Telefon = wiersz["adr_telefon"].ToString();
                                        obiekt.AdresEmail = "";
                                        obiekt.Kraj = "Polska";
                                        obiekt.Grupa = null;

                                        // Dodajemy do kolekcji kontrahentów
                                        kontrahenci.Add(obiekt);
                                    }
                                }
                            }
                            // Zapsiujemy zmiany na bazie danych
                            sesja.CommitChanges();
                        }
                    }

                    // Zamykamy polączenie z bazą SQL
                    polaczenie.Close();
                }
            }
            catch (Exception e1)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(e1.Message, "Import z Insert GT");
            }

            // Reloads the grid after both success and failure, as in the previous import.
            Window_Loaded_1(null, null);
        }

        /// <summary>
        /// Assigns one chosen group to every selected contact in a single commit.
        /// </summary>
        private void Przycisk_PrzypiszGrupe_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Tworzymy listę wybranych wierszy
            var wybraneZaznaczenia = Lista.GetSelectedRowHandles();
            // With no rows selected, a message is shown and the group dialog never opens.
            if (wybraneZaznaczenia.GetLength(0) == 0)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Nie wybrano kontrahentów", Title);
                return;
            }

            var wybierzGrupe = new WyborGrupy();
            if (wybierzGrupe.ShowDialog() != true)
            {
                return;
            }

            // Pobieramy wybraną grupę
            using (var sesja = new UnitOfWork())
            {
                // The group is fetched into the same UnitOfWork as the contacts, because XPO
                // references must point to objects from the same session.
                var wybranaGrupa = sesja.GetObjectByKey<Grupa>(wybierzGrupe.WybranaGrupa.Id);

                foreach (int wiersz in wybraneZaznaczenia)
                {
                    // Pobranie rekordu kontrahenta z bazy programu
                    var obiekt = sesja.GetObjectByKey<Kontrahent>((Lista.GetRow(wiersz) as Kontrahent).Id);

                    // A contact deleted since the grid was loaded comes back null and is skipped.
                    if (obiekt != null)
                    {
                        obiekt.Grupa = wybranaGrupa;
                    }
                }

                // Zapisujemy zmiany
                sesja.CommitChanges();
            }

            // The grid's session still holds the old values, so it is rebound to show the new
            // groups.
            Window_Loaded_1(null, null);
        }

        /// <summary>
        /// Looks up coordinates for selected contacts that lack them and sets Zakodowano according
        /// to the result.
        /// </summary>
        private void Przycisk_Geokoduj_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Sprawdzenie zanaczonych wierszy
            var wybraneZaznaczenia = Lista.GetSelectedRowHandles();
            if (wybraneZaznaczenia.GetLength(0) == 0)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Nie wybrano kontrahentów", Title);
                return;
            }

            // Counts processed rows for the progress text in the window title.
            int licznik = 0;
            // Otwieramy połączenie z bazą danych i geokodujemy
            using (var sesja = new UnitOfWork())
            {
                foreach (int wiersz in wybraneZaznaczenia)
                {
                    licznik = licznik + 1;
                    Title = string.Format("Kontrahenci. Geokodowanie: {0} z {1}", licznik, wybraneZaznaczenia.GetLength(0));
                    // Lets the window repaint the title between lookups, since the loop runs on
                    // the UI thread.
                    Narzedzia.DoEvents();

                    // Pobranie rekordu kontrahenta z bazy programu
                    var obiekt = sesja.GetObjectByKey<Kontrahent>((Lista.GetRow(wiersz) as Kontrahent).Id);

                    if (obiekt != null)
                    {
                        // Jeżeli kontrahent nie posiada jeszcze współrzędnych
                        if (string.IsNullOrEmpty(obiekt.Latitude) || string.Equals(obiekt.Latitude, "0"))
                        {
                            // Szukamy współrzędnych kontrahenta
                            var lokalizacja = Narzedzia.PobierzLokalizacje(string.Format("{0} {1} {2}", obiekt.Kraj, obiekt.Miasto, obiekt.Ulica));
                            // A Latitude of 0 is taken as "not found". Example: "Polska Kraków
                            // Długa 5" fails, and after a one-second pause the lookup retries with
                            // just "Polska Kraków".
                            if (lokalizacja.Latitude == 0)
                            {
                                // 1 sek. przerwa geokodowania
                                Thread.Sleep(1000);
                                lokalizacja = Narzedzia.PobierzLokalizacje(string.Format("{0} {1}", obiekt.Kraj, obiekt.Miasto));
                            }

                            // A failed retry stores "0" again, so the contact is picked up on the
                            // next run.
                            obiekt.Longitude = lokalizacja.Longitude.ToString();
                            obiekt.Latitude = lokalizacja.Latitude.ToString();

                            // Sprawdzamy czy Latitude != 0
                            if (lokalizacja.Latitude != 0)
                            {
                                // Zakodowano is true whenever a non-zero latitude was found, even
                                // if only the city-level fallback succeeded.
                                obiekt.Zakodowano = true;
                            }
                            else
                            {
                                obiekt.Zakodowano = false;
                            }
                        }
                        else
                        {
                            // Contacts that already have coordinates are only marked as geocoded
                            // and are not looked up again.
                            obiekt.Zakodowano = true;
                        }
                    }
                }
                // Zapisujemy zmiany w bazie
                sesja.CommitChanges();
            }

            // The grid is rebound after the single commit, and only then is the title restored
            // from the progress text.
            Window_Loaded_1(null, null);
            Title = "Kontrahenci";
        }
    }
}
