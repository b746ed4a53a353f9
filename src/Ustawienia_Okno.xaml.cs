/*
 * Settings dialog for the database connection that also checks a stored license key. On load it
 * copies the saved settings into the controls. If the stored key file exists and passes every
 * check, it switches demo mode off; the constructor has already switched it on, so each opening
 * resets it. The two check handlers keep the connection types exclusive and enable only the fields
 * of the chosen type. Saving writes the chosen type's fields, blanks the other type's, persists
 * the settings and closes with DialogResult true.
 */
using QuadeNix.Properties;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuadeNix
{
    /// <summary>
    /// Interaction logic for Ustawienia_Okno.xaml
    /// </summary>
    public partial class Ustawienia_Okno : Window
    {
        public Ustawienia_Okno()
        {
            InitializeComponent();

            // Demo mode is switched on every time this window is built, and only Window_Loaded_1
            // can switch it off again.
            QuadeNix.Narzedzia.TrybDemo = true;
        }

        private DateTime DataPublikacji { get; set; }
        private void Przycisk_Zapisz_Click_1(object sender, RoutedEventArgs e)
        {
            // Zapisuję dane połączenia

            // Czy jest ustawienie na MSSQL czy SQLITE
            if (Convert.ToBoolean(TypPolaczenia_MSSQL.EditValue))
            {
                // MSSQL takes priority if both boxes are checked. If neither is checked, no field
                // changes, but the Save below still runs.
                Properties.Settings.Default.TypPolaczenia_MSSQL = true;
                Properties.Settings.Default.MSSQL_AdresSerwera = MSSQL_AdresSerwera.Text;
                Properties.Settings.Default.MSSQL_NazwaUzytkownika = MSSQL_NazwaUzytkownika.Text;
                Properties.Settings.Default.MSSQL_Haslo = MSSQL_Haslo.Text;
                Properties.Settings.Default.MSSQL_BazaDanych = MSSQL_BazaDanych.Text;

                // Blanking the other type's fields leaves only one connection stored.
                Properties.Settings.Default.TypPolaczenia_SQLITE = false;
                Properties.Settings.Default.SQLITE_PlikBazy = "";
            }
            else
                if (Convert.ToBoolean(TypPolaczenia_SQLITE.EditValue))
                {
                    Properties.Settings.Default.TypPolaczenia_SQLITE = true;
                    Properties.Settings.Default.SQLITE_PlikBazy = SQLITE_PlikBazy.Text;

                    Properties.Settings.Default.TypPolaczenia_MSSQL = false;
                    Properties.Settings.Default.MSSQL_AdresSerwera = "";
                    Properties.Settings.Default.MSSQL_NazwaUzytkownika = "";
                    Properties.Settings.Default.MSSQL_Haslo = "";
                    Properties.Settings.Default.MSSQL_BazaDanych = "";
                }

            // Persists the user-scoped settings so the next start reads these values.
            Properties.Settings.Default.Save();

            this.DialogResult = true;
            e.Handled = true;
            this.Close();
        }

        /// <summary>
        /// Only a checked state acts here; unchecking changes nothing, and the other box's handler
        /// re-enables its own fields.
        /// </summary>
        private void TypPolaczenia_SQLITE_Checked_1(object sender, RoutedEventArgs e)
        {
            // Zaznaczam SQLITE w przypadku zaznaczenia kontrolki
            if (Convert.ToBoolean(TypPolaczenia_SQLITE.EditValue))
            {
                // Setting the other box to false keeps the two connection types mutually
                // exclusive.
                TypPolaczenia_MSSQL.EditValue = false;

                MSSQL_AdresSerwera.IsEnabled = false;
                MSSQL_NazwaUzytkownika.IsEnabled = false;
                MSSQL_Haslo.IsEnabled = false;
                MSSQL_BazaDanych.IsEnabled = false;

                SQLITE_PlikBazy.IsEnabled = true;
                Przycisk_Przegladaj.IsEnabled = true;

                TypPolaczenia_MSSQL.EditValue = false;
            }
        }

        private void TypPolaczenia_MSSQL_Checked_1(object sender, RoutedEventArgs e)
        {
            if (Convert.ToBoolean(TypPolaczenia_MSSQL.EditValue))
            {
                // Mirror of the SQLite handler: clears the SQLite choice and swaps which fields
                // are enabled.
                TypPolaczenia_SQLITE.EditValue = false;

                MSSQL_AdresSerwera.IsEnabled = true;
                MSSQL_NazwaUzytkownika.IsEnabled = true;
                MSSQL_Haslo.IsEnabled = true;
                MSSQL_BazaDanych.IsEnabled = true;

                SQLITE_PlikBazy.IsEnabled = false;
                Przycisk_Przegladaj.IsEnabled = false;
            }
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Ustawienia połączenia danych

            TypPolaczenia_MSSQL.EditValue = Properties.Settings.Default.TypPolaczenia_MSSQL;
            TypPolaczenia_SQLITE.EditValue = Properties.Settings.Default.TypPolaczenia_SQLITE;

            MSSQL_AdresSerwera.Text = Properties.Settings.Default.MSSQL_AdresSerwera;
            MSSQL_NazwaUzytkownika.Text = Properties.Settings.Default.MSSQL_NazwaUzytkownika;
            MSSQL_Haslo.Text = Properties.Settings.Default.MSSQL_Haslo;
            MSSQL_BazaDanych.Text = Properties.Settings.Default.MSSQL_BazaDanych;

            SQLITE_PlikBazy.Text = Properties.Settings.Default.SQLITE_PlikBazy;

            // Wczytuję poprzednią licencję jeśli istnieje
            if (!string.IsNullOrEmpty(Properties.Settings.Default.Licencja_AktywnyKlucz))
            {
                // A key object is built only when the stored path points to an existing file;
                // otherwise klucz keeps its earlier value, which is null on a first load.
                if (System.IO.File.Exists(Properties.Settings.Default.Licencja_AktywnyKlucz))
                    klucz = new Allemex.KluczLicencyjny.KluczLicencyjny("LICENSE_NAME_PLACEHOLDER", "LICENSE_SECRET_PLACEHOLDER", Properties.Settings.Default.Licencja_AktywnyKlucz);

                // Full mode needs all four conditions. The key must exist and OdczytajKlucz must
                // return true. DataWygasniecia, converted to a date, must be later than
                // DataPublikacji. Aplikacja must equal the expected name under an ordinal,
                // case-sensitive comparison. Evaluation stops at the first false, so a null klucz
                // is never read.
                if (klucz != null && klucz.OdczytajKlucz() && (Convert.ToDateTime(klucz.DataWygasniecia) > DataPublikacji) && string.Equals(klucz.Aplikacja, "Mapa kontrahentów"))
                    Narzedzia.TrybDemo = false;
            }
        }

        /// <summary>
        /// Set only in Window_Loaded_1; it stays null until a key file has been found.
        /// </summary>
        private Allemex.KluczLicencyjny.KluczLicencyjny klucz;

        private void Przycisk_Przegladaj_Click_1(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
            openFileDialog1.Filter = "Baza danych allemex (*.ddb)|*.ddb";
            // Cancelling keeps the current path. A chosen file only fills the text box and is
            // stored when Przycisk_Zapisz_Click_1 saves the settings.
            if (openFileDialog1.ShowDialog() != true)
                return;

            SQLITE_PlikBazy.Text = openFileDialog1.FileName;
        }
    }
}
