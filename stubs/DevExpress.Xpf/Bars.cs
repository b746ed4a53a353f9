// Stand-in for the control suite's bars: the bar manager shows its content with its bars around it in
// plain WPF controls, a main menu above and a status bar below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DevExpress.Xpf.Bars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
    }

    public enum BarContainerType
    {
        Top,
        Bottom
    }

    public class BarManager : ContentControl
    {
        public List<Bar> Bars { get; } = new List<Bar>();

        public List<BarItem> Items { get; } = new List<BarItem>();

        /// <summary>
        /// Once the XAML has set the bars, the items and the content, in either order, the content is
        /// put in a dock panel with a bar docked Top as a menu above it and a bar docked Bottom as a
        /// status bar below it.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            object tresc = Content;
            Content = null;
            DockPanel panel = new DockPanel();
            foreach (Bar pasek in Bars)
            {
                bool dol = pasek.DockInfo != null && pasek.DockInfo.ContainerType == BarContainerType.Bottom;
                ItemsControl kontrolka = dol ? (ItemsControl)new StatusBar() : new Menu();
                foreach (BarItemLink link in pasek.ItemLinks)
                {
                    kontrolka.Items.Add(Element(link));
                }
                DockPanel.SetDock(kontrolka, dol ? Dock.Bottom : Dock.Top);
                panel.Children.Add(kontrolka);
            }
            if (tresc is UIElement element)
            {
                panel.Children.Add(element);
            }
            Content = panel;
        }

        /// <summary>
        /// The item that the link names by its x:Name: a static item shows its content, a button is a
        /// menu item whose click raises ItemClick and a sub-item is a menu item holding its own links.
        /// </summary>
        private FrameworkElement Element(BarItemLink link)
        {
            BarItem element = Items.First(i => i.Name == link.BarItemName);
            Binding tresc = new Binding("Content") { Source = element };
            if (element is BarStaticItem)
            {
                StatusBarItem pole = new StatusBarItem();
                pole.SetBinding(ContentProperty, tresc);
                return pole;
            }
            MenuItem pozycja = new MenuItem();
            pozycja.SetBinding(HeaderedItemsControl.HeaderProperty, tresc);
            if (element is BarSubItem podmenu)
            {
                foreach (BarItemLink podlink in podmenu.ItemLinks)
                {
                    pozycja.Items.Add(Element(podlink));
                }
            }
            if (element is BarButtonItem przycisk)
            {
                pozycja.Click += (s, e) => przycisk.KliknijPozycje();
            }
            return pozycja;
        }
    }

    public class Bar : FrameworkContentElement
    {
        public string Caption { get; set; }

        public bool IsMainMenu { get; set; }

        public bool IsStatusBar { get; set; }

        public BarDockInfo DockInfo { get; set; }

        public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
    }

    public class BarDockInfo
    {
        public BarContainerType ContainerType { get; set; }
    }

    public class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(BarItem));

        /// <summary>
        /// A dependency property, so the bar shows the content also when code sets it later.
        /// </summary>
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }

    public class BarButtonItem : BarItem
    {
        public event ItemClickEventHandler ItemClick;

        internal void KliknijPozycje()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }

    public class BarSubItem : BarItem
    {
        public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
    }

    public class BarStaticItem : BarItem
    {
    }

    public class BarItemLink
    {
        public string BarItemName { get; set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarSubItemLink : BarItemLink
    {
    }

    public class BarStaticItemLink : BarItemLink
    {
    }
}
