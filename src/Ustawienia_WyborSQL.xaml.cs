using System.Windows;

namespace QuadeNix
{
    /// <summary>
    /// Interaction logic for Ustawienia_WyborSQL.xaml
    /// </summary>
    public partial class Ustawienia_WyborSQL : Window
    {
        public Ustawienia_WyborSQL()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The import reads the server fields after the dialog returns true.
        /// </summary>
        private void Przycisk_Importuj_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            e.Handled = true;
            this.Close();
        }
    }
}
