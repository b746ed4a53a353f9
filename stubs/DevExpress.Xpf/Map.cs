// Stand-in for the control suite's map: it draws no tiles, shapes or markers. The map keeps its centre
// and zoom in the Web Mercator projection, so screen points, the viewport and marker hits are
// computed for real; a shapefile loader only holds its file.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Map
{
    public struct GeoPoint
    {
        public GeoPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class MapControl : System.Windows.Controls.Grid
    {
        private GeoPoint srodek;
        private double powiekszenie = 1;

        public MapControl()
        {
            // A transparent background lets the empty map take mouse events.
            Background = Brushes.Transparent;
        }

        public UIElementCollection Layers
        {
            get { return Children; }
        }

        /// <summary>
        /// This is only stored: this map has no mouse panning, which the real map turns on or off
        /// with this flag.
        /// </summary>
        public bool EnableScrolling { get; set; } = true;

        public GeoPoint CenterPoint
        {
            get { return srodek; }
            set { srodek = value; ZglosWidok(); }
        }

        public void Zoom(double zoomLevel)
        {
            powiekszenie = zoomLevel;
            ZglosWidok();
        }

        public MapHitInfo CalcHitInfo(Point point)
        {
            foreach (MapCustomElement Element in Layers.OfType<VectorLayer>().SelectMany(w => w.Items).OfType<MapCustomElement>())
            {
                // A custom element counts as hit when the point is within 8 pixels of its
                // location, whatever its size; the real map tests the element as drawn.
                if ((NaEkran(Element.Location) - point).Length <= 8)
                {
                    return new MapHitInfo { CustomElement = Element };
                }
            }
            return new MapHitInfo();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            ZglosWidok();
        }

        private double RozmiarSwiata
        {
            get { return 256 * Math.Pow(2, powiekszenie); }
        }

        private Point WPikselach(GeoPoint punkt)
        {
            double Szerokosc = punkt.Latitude * Math.PI / 180;
            return new Point((punkt.Longitude + 180) / 360 * RozmiarSwiata,
                (1 - Math.Log(Math.Tan(Szerokosc) + 1 / Math.Cos(Szerokosc)) / Math.PI) / 2 * RozmiarSwiata);
        }

        internal Point NaEkran(GeoPoint punkt)
        {
            return WPikselach(punkt) - WPikselach(srodek) + new Point(ActualWidth / 2, ActualHeight / 2);
        }

        internal GeoPoint NaMape(Point punkt)
        {
            Point Piksel = WPikselach(srodek) + (punkt - new Point(ActualWidth / 2, ActualHeight / 2));
            return new GeoPoint(Math.Atan(Math.Sinh(Math.PI * (1 - 2 * Piksel.Y / RozmiarSwiata))) * 180 / Math.PI,
                Piksel.X / RozmiarSwiata * 360 - 180);
        }

        private void ZglosWidok()
        {
            ViewportChangedEventArgs Widok = new ViewportChangedEventArgs
            {
                TopLeft = NaMape(new Point(0, 0)),
                BottomRight = NaMape(new Point(ActualWidth, ActualHeight))
            };
            foreach (VectorLayer Warstwa in Layers.OfType<VectorLayer>())
            {
                Warstwa.ZglosWidok(Widok);
            }
        }
    }

    public class MapHitInfo
    {
        public MapCustomElement CustomElement { get; set; }

        public bool InCustomElement
        {
            get { return CustomElement != null; }
        }
    }

    public class OpenStreetMapDataProvider
    {
    }

    public class ImageTilesLayer : FrameworkElement
    {
        public object DataProvider { get; set; }
    }

    public delegate void ViewportChangedEventHandler(object sender, ViewportChangedEventArgs e);

    public class ViewportChangedEventArgs : EventArgs
    {
        public GeoPoint TopLeft { get; set; }

        public GeoPoint BottomRight { get; set; }
    }

    public class VectorLayer : FrameworkElement
    {
        public List<MapItem> Items { get; } = new List<MapItem>();

        public ShapefileLoader ShapeLoader { get; set; }

        public event ViewportChangedEventHandler ViewportChanged;

        internal void ZglosWidok(ViewportChangedEventArgs e)
        {
            ViewportChanged?.Invoke(this, e);
        }

        public GeoPoint ScreenToGeoPoint(Point screenPoint)
        {
            return ((MapControl)Parent).NaMape(screenPoint);
        }

        /// <summary>
        /// Kilometres to degrees at the anchor point: a degree of latitude is about 110.574 km, a degree of
        /// longitude 111.320 km times the cosine of the latitude.
        /// </summary>
        public Size KilometersToGeoSize(GeoPoint anchorPoint, Size size)
        {
            return new Size(size.Width / (111.320 * Math.Cos(anchorPoint.Latitude * Math.PI / 180)), size.Height / 110.574);
        }
    }

    public class ShapefileLoader
    {
        public Uri FileUri { get; set; }
    }

    public class MapItemAttribute
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class MapItemAttributeCollection : Collection<MapItemAttribute>
    {
        public MapItemAttribute this[string name]
        {
            get { return this.FirstOrDefault(a => a.Name == name); }
        }
    }

    public abstract class MapItem : ContentControl
    {
        public GeoPoint Location { get; set; }

        public MapItemAttributeCollection Attributes { get; } = new MapItemAttributeCollection();
    }

    public class MapCustomElement : MapItem
    {
        public bool Visible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }

    public class MapEllipse : MapItem
    {
        public Brush Fill { get; set; }

        public Brush Stroke { get; set; }

        public Brush HighlightFill { get; set; }
    }
}
