using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using DevExpress.Xpf.Bars;
using DevExpress.Xpo;
using DevExpress.Xpf.Core;
using QuadeNix.Model;

namespace QuadeNix
{
    /// <summary>
    /// Logika interakcji dla klasy Grupa_Okno.xaml
    /// </summary>
    public partial class Grupa_Okno : Window
    {
        /// <summary>
        /// Właściwość przypisywanej grupy w oknie
        /// </summary>
        public Grupa Grupa { get; set; }

        /// <summary>
        /// Sesja użyta do wyciągania wybranej grupy z bazy danych, modyfikacja obiektu
        /// </summary>
        public UnitOfWork Sesja { get; set; }

        public Grupa_Okno()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Zdarzenie kliknięcia przycisku (Zapisz), po którym sprawdzamy poprawność wprowadzonych danych i zapisujemy je do bazy danych
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Przycisk_Zapisz_Click(object sender, RoutedEventArgs e)
        {
            // Only an empty or null name is rejected; a name made of spaces passes this check.
            if (string.IsNullOrEmpty(Nazwa.Text))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Nazwa kontrahenta nie może być pusta!", "Kontrahent");
                e.Handled = false;
                return;
            }

            //Jeżeli to nowa grupa kontrahentów to, tworzymy nową sesje danych
            if (Grupa == null)
            {
                // This covers a caller that set no Grupa; the new object must belong to the
                // session that is committed below.
                Sesja = new UnitOfWork();
                Grupa = new Grupa(Sesja);
            }

            Grupa.Nazwa = Nazwa.Text;
            Grupa.Opis = Opis.Text;
            // The colour is stored as four separate ARGB bytes, which the Loaded handler combines
            // again with Color.FromArgb.
            Grupa.Kolor_A = Kolor.Color.A;
            Grupa.Kolor_R = Kolor.Color.R;
            Grupa.Kolor_G = Kolor.Color.G;
            Grupa.Kolor_B = Kolor.Color.B;

            // Committing saves only the changes held in this window's UnitOfWork; setting
            // DialogResult then closes the dialog and tells the caller to refresh.
            Sesja.CommitChanges();
            e.Handled = true;
            this.DialogResult = true;
            this.Close();
        }


        /// <summary>
        /// Zdarzenie (Loaded) okna, ładowanie z właściwości Grupa danych do formatki
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // When no group is set the fields keep their defaults, and a new group is created on
            // save.
            if (Grupa == null)
                return;

            Nazwa.Text = Grupa.Nazwa;
            // A group whose colour was never set has all four bytes at 0, which gives a fully
            // transparent colour.
            Kolor.Color = System.Windows.Media.Color.FromArgb(Grupa.Kolor_A, Grupa.Kolor_R,Grupa.Kolor_G,Grupa.Kolor_B);
            Opis.Text = Grupa.Opis;
        }


        /// <summary>
        /// Zdarzenie kliknięcia (Zamknij okno formatki)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
