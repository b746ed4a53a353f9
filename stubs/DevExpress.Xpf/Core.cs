// Stand-in for the control suite's core: the xmlns URIs of its XAML namespaces, the message box and
// the theme setting. The message box is the standard WPF one.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/map", "DevExpress.Xpf.Map")]

namespace DevExpress.Xpf.Core
{
    public static class DXMessageBox
    {
        /// <summary>
        /// Shows a message box where the program runs as a WPF application. Where PresentationFramework
        /// is not loaded, as in the tests, it writes "caption: text" to standard output; this method
        /// names no WPF type, so the classes that call it also run without WPF.
        /// </summary>
        public static void Show(string messageBoxText, string caption)
        {
            if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework"))
            {
                PokazOkno(messageBoxText, caption);
            }
            else
            {
                Console.WriteLine(caption + ": " + messageBoxText);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PokazOkno(string messageBoxText, string caption)
        {
            MessageBox.Show(messageBoxText, caption);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }

    public static class ThemeManager
    {
        public static string ApplicationThemeName { get; set; }
    }
}
