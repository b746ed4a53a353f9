using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Allemex.KluczLicencyjny;
using Microsoft.Win32;

using System.IO;
using DevExpress.Xpf.Core;
using System.Diagnostics;

namespace QuadeNix
{
    /// <summary>
    /// Logika interakcji dla klasy Informacje_Okno.xaml
    /// </summary>
    public partial class Informacje_Okno : Window
    {
        public Informacje_Okno()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Zamknięcie okna informacji o programie
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Przycisk_Zamknij_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Dodanie nowej licencji (po zakupie programu)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Przycisk_WskazLicencje_Click_1(object sender, RoutedEventArgs e)
        {
            string Katalog = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); //Zwraca lokalizację istniejącego katalogu profilu użytkownika

            //Umożliwia wybór pliku licencji z dysku

            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Filter = "Pliku kluczy (*.dkf)|*.dkf";

            if (Dialog.ShowDialog() != true) return;
           
            //Wyciągnięcie nazwy pliku z wybranej ścieżki do bazy
            int SeparatorNazwyPliku = Dialog.FileName.LastIndexOf("\\");
            // Everything after the last backslash is kept, so C:\a\klucz.dkf gives klucz.dkf.
            string NazwaPliku_Klucza = Dialog.FileName.Remove(0, SeparatorNazwyPliku + 1);
            // The key is copied into the user profile folder, and an existing file with the same
            // name is overwritten.
            string Sciezka_Docelowa = Katalog + "\\" + NazwaPliku_Klucza; //Ścieżka docelowa, czyli plik klucza jest kopiowany do katalogu profilu użytkownika

            //Skopiowanie pliku
            File.Copy(Dialog.FileName, Sciezka_Docelowa, true);

            // The saved setting points to the copied file rather than the source, so the key still
            // loads if the source is moved or removed.
            Properties.Settings.Default.Licencja_AktywnyKlucz = Sciezka_Docelowa;
            Properties.Settings.Default.Save();

            //Restart programu
            DXMessageBox.Show("Do aktywacji klucza konieczne jest ponowne uruchomienie programu!", "Mapa kontrahentów");

            // The key is only read at startup, so a new process is launched from the application's
            // executable before this one shuts down.
            Process.Start(System.Windows.Application.ResourceAssembly.Location);
            System.Windows.Application.Current.Shutdown();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            //Przypisanie pod okno klucza licencji z okna głównego
            MainWindow Okno = System.Windows.Application.Current.MainWindow as MainWindow;

            // The licence fields stay blank when the main window is not a MainWindow or holds no
            // key.
            if (Okno == null)
                return;

            if (Okno.Klucz != null)
            {
                Licencja_DataWygasniecia.Content = Okno.Klucz.DataWygasniecia;
                Licencja_Numer.Content = Okno.Klucz.NumerSeryjny;
                Licencja_Wlasciciel.Text = Okno.Klucz.NazwaFirmy;
            }
        }
    }
}
