/*
 * Sets a Polish UI culture on the startup thread before WPF starts up, then clears XPO's default
 * session and data layer.
 */
using System.Windows;

using DevExpress.Xpo;

namespace QuadeNix
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        protected override void OnStartup(StartupEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pl-PL");

            base.OnStartup(e);

            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
        }

    }
}
