using System.Windows;

using DevExpress.Xpo;
using QuadeNix.Model;

namespace QuadeNix
{
    /// <summary>
    /// Logika interakcji dla klasy WyborGrupy.xaml
    /// </summary>
    public partial class WyborGrupy : Window
    {
        /// <summary>
        /// The chosen group, from the default session; the caller loads it again by Id.
        /// </summary>
        public Grupa WybranaGrupa { get; set; }

        public WyborGrupy()
        {
            InitializeComponent();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            cmbGrupa.ItemsSource = new XPCollection<Grupa>();
        }

        private void Przycisk_Wybierz_Click_1(object sender, RoutedEventArgs e)
        {
            WybranaGrupa = cmbGrupa.SelectedItem as Grupa;
            if (WybranaGrupa == null)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Nie wybrano grupy!", "Grupy");
                e.Handled = false;
                return;
            }

            e.Handled = true;
            this.DialogResult = true;
            this.Close();
        }
    }
}
