/*
 * Dialog that creates or edits one contractor through an XPO UnitOfWork. On load it creates a
 * UnitOfWork if none was given and fills the group list from it. If a Kontrahent was given, it
 * also copies that object's fields into the controls. Saving copies the controls back, creating
 * the object in Sesja if there is none, looks up coordinates when latitude is empty or "0",
 * attaches the chosen group and commits. Both properties are read on load, so a caller has to set
 * them before showing the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpo;

namespace QuadeNix
{
    /// <summary>
    /// Interaction logic for Kontrahent_Okno.xaml
    /// </summary>
    public partial class Kontrahent_Okno : Window
    {
        public Model.Kontrahent Kontrahent { get; set; }
        public UnitOfWork Sesja { get; set; }

        /// <summary>
        /// These defaults are overwritten in Window_Loaded_1 when an existing Kontrahent is
        /// supplied.
        /// </summary>
        public Kontrahent_Okno()
        {
            InitializeComponent();

            // Default value
            DataDodania.EditValue = DateTime.Today;
            Kraj.Text = "Polska";
        }

        private void Przycisk_Zapisz_Click(object sender, RoutedEventArgs e)
        {
            // An empty name stops the save and leaves the window open with nothing committed.
            if (string.IsNullOrEmpty(Nazwa.Text))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Nazwa kontrahenta nie może być pusta!", "Kontrahent");
                e.Handled = false;
                return;
            }

            // A new object is created in Sesja only when none was supplied.
            if (Kontrahent == null)
                Kontrahent = new Model.Kontrahent(Sesja);

            // Convert.ToDateTime turns a null EditValue into DateTime.MinValue.
            Kontrahent.DataDodania = Convert.ToDateTime(DataDodania.EditValue);
            Kontrahent.Nazwa = Nazwa.Text;
            Kontrahent.Kraj = Kraj.Text;
            Kontrahent.Ulica = Ulica.Text;
            Kontrahent.KodPocztowy = KodPocztowy.Text;
            Kontrahent.Miasto = Miasto.Text;
            Kontrahent.Telefon = Telefon.Text;
            Kontrahent.AdresEmail = AdresEmail.Text;
            Kontrahent.Latitude = Latitude.Text;
            Kontrahent.Longitude = Longitude.Text;
            Kontrahent.Obszar = (int)Obszar.Value;
            Kontrahent.Komentarz = Komentarz.Text;

            // Wyszukiwanie geolokalizacji
            if (string.IsNullOrEmpty(Kontrahent.Latitude) || string.Equals(Kontrahent.Latitude, "0"))
            {
                // The first query is street, city, country, so Ulica "Polna 5", Miasto "Kraków",
                // Kraj "Polska" gives "Polna 5 Kraków Polska". A latitude of 0 counts as not
                // found, and after a one-second pause a coarser city-and-country query is tried.
                // Whatever that second try returns, even 0, is stored. A typed value such as "0.0"
                // is not empty or "0", so it skips the lookup.
                var pkt = Narzedzia.PobierzLokalizacje(string.Format("{2} {1} {0}", Kontrahent.Kraj, Kontrahent.Miasto, Kontrahent.Ulica));
                if (pkt.Latitude == 0)
                {
                    System.Threading.Thread.Sleep(1000);
                    pkt = Narzedzia.PobierzLokalizacje(string.Format("{1} {0}", Kontrahent.Kraj, Kontrahent.Miasto));
                }

                Kontrahent.Longitude = pkt.Longitude.ToString();
                Kontrahent.Latitude = pkt.Latitude.ToString();
            }

            // Odczytuje dane dotyczące grupy
            Model.Grupa selectedGrupa = cmbGrupa.SelectedItem as Model.Grupa;
            // The group is fetched again by key through Sesja because XPO lets an object reference
            // only objects of its own session. With nothing selected, the existing Grupa stays as
            // it was.
            if (selectedGrupa != null)
                Kontrahent.Grupa = Sesja.GetObjectByKey<Model.Grupa>(selectedGrupa.Id);

            // Commits every pending change in Sesja, not only this contractor.
            Sesja.CommitChanges();

            e.Handled = true;
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            if (Sesja == null)
                Sesja = new UnitOfWork();

            // Groups are loaded from Sesja, the same session that is committed on save.
            cmbGrupa.ItemsSource = new XPCollection<Model.Grupa>(Sesja);

            if (Kontrahent == null)
                return;

            DataDodania.EditValue = Kontrahent.DataDodania;
            Nazwa.Text = Kontrahent.Nazwa;
            Kraj.Text = Kontrahent.Kraj;
            Ulica.Text = Kontrahent.Ulica;
            KodPocztowy.Text = Kontrahent.KodPocztowy;
            Miasto.Text = Kontrahent.Miasto;
            Telefon.Text = Kontrahent.Telefon;
            AdresEmail.Text = Kontrahent.AdresEmail;
            Latitude.Text = Kontrahent.Latitude;
            Longitude.Text = Kontrahent.Longitude;
            Obszar.Value = Kontrahent.Obszar;
            Komentarz.Text = Kontrahent.Komentarz;

            if (Kontrahent.Grupa != null)
                cmbGrupa.SelectedItem = cmbGrupa.Items.Cast<Model.Grupa>().FirstOrDefault(p => p.Id == Kontrahent.Grupa.Id);
        }

        private void Przycisk_Grupy_Click_1(object sender, RoutedEventArgs e)
        {
            // After the group list dialog closes, the combo is rebound to a fresh collection so
            // that group changes show up.
            Grupa_Lista win = new Grupa_Lista();
            win.ShowDialog();

            cmbGrupa.ItemsSource = new XPCollection<Model.Grupa>(Sesja);
        }
    }
}
