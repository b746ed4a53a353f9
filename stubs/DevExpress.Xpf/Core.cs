// Stand-in for the control suite's core: the xmlns URIs of its XAML namespaces, the message box and
// the theme setting. It draws nothing of its own.
using System;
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
        /// Writes "caption: text" to standard output, so the classes that call it also run without WPF.
        /// </summary>
        public static void Show(string messageBoxText, string caption)
        {
            Console.WriteLine(caption + ": " + messageBoxText);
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
