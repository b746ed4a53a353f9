/*
 * A map marker whose Znacznik shape takes its fill from Wypelnienie once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace QuadeNix
{
    /// <summary>
    /// Logika interakcji dla klasy PunktMapy.xaml
    /// </summary>
    public partial class PunktMapy : UserControl
    {
        public PunktMapy()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A plain property, read only in the Loaded handler, so changing it after loading does not
        /// recolour the marker.
        /// </summary>
        public Brush Wypelnienie { get; set; }
        private void UserControl_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Kolorujemy
            Znacznik.Fill = Wypelnienie;
        }
    }
}
