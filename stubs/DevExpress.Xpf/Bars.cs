// Stand-in for the control suite's bars: the bar manager shows its content, the bars and items hold
// their captions and links, and no menu is drawn.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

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
        public object Content { get; set; }
    }

    public class BarButtonItem : BarItem
    {
        // No menu is drawn, so nothing clicks the item.
#pragma warning disable CS0067
        public event ItemClickEventHandler ItemClick;
#pragma warning restore CS0067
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
