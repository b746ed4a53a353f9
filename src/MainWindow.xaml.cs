/*
 * Main map window: it connects XPO to a SQLite file or an MS SQL server according to the
 * application settings, loads customer groups into a multi-select filter, and draws each customer
 * that has coordinates as a draggable marker, with an optional area ellipse. On load the window
 * calls Polacz, ZaladujGrupy and AktualizujeMape in that order; the last two return at once if no
 * session was created. Mouse down, move and up on the map share AktywnyObiekt to drag a marker,
 * and the new position is saved on release. The side list follows the visible viewport, a license
 * file can switch off demo mode, and shapefiles are loaded into map layer 2.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpo;
using QuadeNix.Model;
using DevExpress.Xpf.Map;
using Microsoft.Win32;
using System.IO;
using DevExpress.Data.Filtering;

using DevExpress.Xpf.Core;
using System.ComponentModel;
using Allemex.KluczLicencyjny;

namespace QuadeNix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Inserted as the Password part of the SQLite connection string built in Polacz.
        /// </summary>
        const string Haslo = "<sqlite-password>";

        public Allemex.KluczLicencyjny.KluczLicencyjny Klucz { get; set; }

        public DateTime DataPublikacji { get; set; }

        /// <summary>
        /// Marker being dragged. It is set on mouse down, read on every mouse move and cleared on
        /// mouse up; null means no drag is in progress.
        /// </summary>
        MapCustomElement AktywnyObiekt = null;
        public Uri FileUri
        {
            get { return fileUri; }
            set
            {
                fileUri = value;
                // Raises PropertyChanged so that bindings to FileUri see each new shapefile chosen
                // in MenuMapa_Zaladuj_SHP_ItemClick.
                NotifyPropertyChanged("FileUri");
            }
        }
        Uri fileUri;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One tooltip is shared by all markers and is reopened with new content on each hover.
        /// </summary>
        private ToolTip Dymek = new ToolTip();

        public MainWindow()
        {
            InitializeComponent();

            DataPublikacji = new DateTime(2014, 06, 16);
            // The window starts in demo mode; only a valid license found in Window_Loaded_1
            // switches it off.
            Narzedzia.TrybDemo = true;
        }

        private void punkt_MouseEnter(object sender, MouseEventArgs e)
        {
            MapCustomElement Element = sender as MapCustomElement;
            this.Dymek.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
            this.Dymek.Visibility = System.Windows.Visibility.Visible;
            // Every marker carries its customer in the "Kontrahent" attribute added in
            // AktualizujeMape. If the cast gives null, the tooltip keeps its previous text.
            Kontrahent K = Element.Attributes["Kontrahent"].Value as Kontrahent;
            if (K != null)
            {
                this.Dymek.Content = K.Nazwa + "\n----\n" + K.Komentarz;
            }
            this.Dymek.IsOpen = true;
        }

        private void punkt_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Dymek.IsOpen)
            {
                this.Dymek.IsOpen = false;
            }
        }
     
        private void MapaSwiata_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            MapControl Mapa = sender as MapControl;

            MapHitInfo ZrodloZdarzen = Mapa.CalcHitInfo(e.GetPosition(Mapa));
            if (ZrodloZdarzen.InCustomElement)
            {
                AktywnyObiekt = ZrodloZdarzen.CustomElement;
                // Map panning is switched off while a marker is held, so the drag moves the marker
                // rather than the map; the mouse-up handler switches it back on.
                Mapa.EnableScrolling = false;
            }
        }

        private void MapaSwiata_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            if (AktywnyObiekt != null)
            {
                Kontrahent K = AktywnyObiekt.Attributes["Kontrahent"].Value as Kontrahent;
                if (K != null)
                {
                    // The new position is saved through a fresh UnitOfWork: the record is fetched
                    // again by Id, the coordinate strings written during the drag are copied onto
                    // it, and the changes are committed, so the marker's own object is never
                    // committed here.
                    using (UnitOfWork Sesja = new UnitOfWork())
                    {
                        Kontrahent K2 = Sesja.GetObjectByKey<Kontrahent>(K.Id);
                        K2.Latitude = K.Latitude;
                        K2.Longitude = K.Longitude;

                        Sesja.CommitChanges();
                    }
                }
                AktywnyObiekt = null;
            }
            MapControl Mapa = sender as MapControl;
            // Runs on every left-button release, including ones that did not drag anything, so
            // scrolling is always switched back on.
            Mapa.EnableScrolling = true;
        }

        private void MapaSwiata_MouseMove_1(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || AktywnyObiekt == null)
            {
                return;
            }
            // Screen-to-geo conversion uses layer 1, and the mouse position is taken relative to
            // that layer.
            VectorLayer Warstwa = ((MapControl)sender).Layers[1] as VectorLayer;

            GeoPoint Punkt = Warstwa.ScreenToGeoPoint(e.GetPosition(Warstwa));
            AktywnyObiekt.Location = Punkt;

            (AktywnyObiekt.Attributes["Kontrahent"].Value as Kontrahent).Longitude = Punkt.Longitude.ToString();
            (AktywnyObiekt.Attributes["Kontrahent"].Value as Kontrahent).Latitude= Punkt.Latitude.ToString();
        }

        private void Polacz()
        {
            // When the MS SQL option is off, SQLite is used. If no database file is set yet, the
            // file defaults to a "MojeMapy_" name with the current year in the user's Documents
            // folder, and that path is saved to the settings so later runs open the same file.
            if (Properties.Settings.Default.TypPolaczenia_MSSQL == false)
            {
                if (string.IsNullOrEmpty(Properties.Settings.Default.SQLITE_PlikBazy))
                {
                    Environment.SpecialFolder mojeDokumenty = Environment.SpecialFolder.Personal;
                    string sciezka = Environment.GetFolderPath(mojeDokumenty);

                    Properties.Settings.Default.SQLITE_PlikBazy = string.Format("{0}\\MojeMapy_{1}.tdd", sciezka, DateTime.Today.Year);
                    Properties.Settings.Default.Save();
                }

                // The old data layer and session are cleared before new ones are built, so the
                // global XPO defaults never mix two connections.
                XpoDefault.DataLayer = null;
                XpoDefault.Session = null;

                // DatabaseAndSchema lets XPO create the database file and its tables if they are
                // missing; UpdateSchema then brings the schema up to date for the session.
                XpoDefault.DataLayer = XpoDefault.GetDataLayer(string.Format("XpoProvider=SQLite;Data Source={0};Password={1}", Properties.Settings.Default.SQLITE_PlikBazy, Haslo), DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema);

                XpoDefault.Session = new Session();
                XpoDefault.Session.UpdateSchema();

                PasekStanu_BazaDanych.Content = String.Format("SQLITE: {0}", Properties.Settings.Default.SQLITE_PlikBazy);
                return;
            }

            // With MS SQL chosen but no server address set, nothing changes here and any earlier
            // connection stays in place.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.MSSQL_AdresSerwera))
            {
                XpoDefault.DataLayer = null;
                XpoDefault.Session = null;

                // With no user name, the overload without login and password is used; otherwise
                // the stored credentials go into the connection string.
                if (string.IsNullOrEmpty(Properties.Settings.Default.MSSQL_NazwaUzytkownika))
                {
                    XpoDefault.DataLayer = XpoDefault.GetDataLayer(DevExpress.Xpo.DB.MSSqlConnectionProvider.GetConnectionString(Properties.Settings.Default.MSSQL_AdresSerwera, Properties.Settings.Default.MSSQL_BazaDanych), DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema);
                }
                else
                {
                    XpoDefault.DataLayer = XpoDefault.GetDataLayer(DevExpress.Xpo.DB.MSSqlConnectionProvider.GetConnectionString(Properties.Settings.Default.MSSQL_AdresSerwera, Properties.Settings.Default.MSSQL_NazwaUzytkownika, Properties.Settings.Default.MSSQL_Haslo,Properties.Settings.Default.MSSQL_BazaDanych), DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema);
                }

                XpoDefault.Session = new Session();
                XpoDefault.Session.UpdateSchema();

                PasekStanu_BazaDanych.Content = String.Format("MS SQL: {0} [ {1}]", Properties.Settings.Default.MSSQL_AdresSerwera, Properties.Settings.Default.MSSQL_BazaDanych);
            }
        }


        private void MenuSystem_PolaczenieBaza_Zapisz_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Ustawienia_Okno W = new Ustawienia_Okno();
            if (W.ShowDialog() == true)
            {
                // Reconnects and redraws the map only when the settings dialog is confirmed. The
                // group list is not reloaded here.
                Polacz();
                AktualizujeMape();
            }
        }

        private void AktualizujeMape()
        {
            if (XpoDefault.Session == null)
            {
                return;
            }
            // A fresh list is set first, and customers are added to it through a cast below; the
            // viewport handler may replace it with another list later.
            Kontrahenci_Lista.ItemsSource = new List<Kontrahent>();

            string Zapytanie = "";
            // Selected groups are OR-ed together. For example, Ids 2 and 5 give "[Grupa.Id]=2 or
            // [Grupa.Id]=5". With no selection, or with "Wszystkie" (Id 0) chosen, no criteria are
            // set and every customer is loaded.
            foreach (Grupa_ViewModel G in cmbGrupa.SelectedItems)
            {
                if (string.IsNullOrEmpty(Zapytanie))
                {
                    Zapytanie = "[Grupa.Id]=" + G.Id;
                }
                else
                {
                    Zapytanie = Zapytanie + " or [Grupa.Id]=" + G.Id;
                }
            }


            XPCollection<Kontrahent> Lista = new XPCollection<Kontrahent>();
            // Choosing "Wszystkie" (Id 0) overrides any other selected groups and loads everyone.
            if (!string.IsNullOrEmpty(Zapytanie) && !cmbGrupa.SelectedItems.Cast<Grupa_ViewModel>().Any(G => G.Id == 0))
            {
                Lista.Criteria = CriteriaOperator.Parse(Zapytanie);
            }

            // Clears markers and ellipses from earlier calls before rebuilding them.
            DaneKontrahentow.Items.Clear();
            foreach (Kontrahent K in Lista)
            {
                // Customers without a latitude are left off both the map and the side list.
                if (!string.IsNullOrEmpty(K.Latitude))
                {
                    ((List<Kontrahent>)Kontrahenci_Lista.ItemsSource).Add(K);

                    GeoPoint PunktKontrahenta = new GeoPoint(Convert.ToDouble(K.Latitude), Convert.ToDouble(K.Longitude));

                    if (K.Obszar > 0)
                    {
                        Size PolowaObszaru = new Size(K.Obszar, K.Obszar);
                        // The area value is taken in kilometres for both axes and converted to a
                        // geographic size around the customer's point.
                        PolowaObszaru = this.DaneKontrahentow.KilometersToGeoSize(PunktKontrahenta, PolowaObszaru);

                        MapEllipse Elipsa = new MapEllipse();
                        // Gives the top-left corner of a box centred on the customer: for example,
                        // a converted height of 0.2° puts Lat1 0.1° north of the point, and a
                        // width of 0.3° puts Lon1 0.15° west of it.
                        var Lat1 = PunktKontrahenta.Latitude + (PolowaObszaru.Height / 2); var Lon1 = PunktKontrahenta.Longitude - (PolowaObszaru.Width / 2);
                        Elipsa.Height = K.Obszar;
                        Elipsa.Width = K.Obszar;
                        Elipsa.Fill = new SolidColorBrush(Colors.Transparent);
                        Elipsa.Location = new GeoPoint(Lat1, Lon1);
                        if (K.Grupa == null)
                        {
                            Elipsa.Stroke = new SolidColorBrush(Colors.Red);
                        }
                        else
                        {
                            // The ellipse outline is always fully opaque, while the marker below
                            // uses the group's own alpha. Customers with no group are drawn in
                            // red.
                            Elipsa.Stroke = new SolidColorBrush(Color.FromArgb(255, K.Grupa.Kolor_R, K.Grupa.Kolor_G, K.Grupa.Kolor_B));
                        }
                        Elipsa.HighlightFill = new SolidColorBrush(Colors.Transparent);
                        DaneKontrahentow.Items.Add(Elipsa);
                    }

                    MapCustomElement Punkt = new MapCustomElement();
                    Punkt.Location = PunktKontrahenta;
                    Punkt.Visible = true;

                    // This attribute connects the marker to its customer for the tooltip,
                    // dragging, the viewport list and saving.
                    Punkt.Attributes.Add(new MapItemAttribute { Name = "Kontrahent", Value = K });

                    if (K.Grupa == null)
                    {
                        Punkt.Content = new PunktMapy() { Wypelnienie = Brushes.Red };
                    }
                    else
                    {
                        Punkt.Content = new PunktMapy() { Wypelnienie = new SolidColorBrush(Color.FromArgb(K.Grupa.Kolor_A, K.Grupa.Kolor_R, K.Grupa.Kolor_G, K.Grupa.Kolor_B)) };
                    }


                    // Hover handlers are attached to each marker, so a customer shows its tooltip
                    // only after the map has been drawn.
                    Punkt.MouseLeave += new MouseEventHandler(punkt_MouseLeave);
                    Punkt.MouseEnter += new MouseEventHandler(punkt_MouseEnter);
                    DaneKontrahentow.Items.Add(Punkt);
                    Narzedzia.DoEvents();
                }
            }
            Kontrahenci_Lista.RefreshData();
        }

        private void ZaladujGrupy()
        {
            if (XpoDefault.Session == null)
            {
                return;
            }

            List<Grupa_ViewModel> Lista = new List<Grupa_ViewModel>();

            // A "Wszystkie" entry with Id 0 is always listed first; AktualizujeMape treats that Id
            // as "no filter".
            Lista.Add(new Grupa_ViewModel() { Id = 0, Nazwa = "Wszystkie" });

            // Only Id and Nazwa are copied into view models, so the list can still be used after
            // this UnitOfWork is disposed.
            using (UnitOfWork Sesja = new UnitOfWork())
            {
                using (XPCollection<Grupa> Dane = new XPCollection<Grupa>(Sesja))
                {
                    foreach (Grupa K in Dane)
                    {
                        Lista.Add(new Grupa_ViewModel() { Id = K.Id, Nazwa = K.Nazwa });
                    }
                }
            }

            cmbGrupa.ItemsSource = Lista;
        }
        

        private void Przycisk_DodajKontrahenta_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (XpoDefault.Session == null)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Program nie jest połączony z bazą danych!", "Analizy");
                return;
            }

            // Adding a customer also needs a positive license check. The map is not redrawn after
            // the dialog closes.
            if (Model.Kontrahent.WeryfikacjaLicencji() == false)
            {
                return;
            }

            Kontrahent_Okno Okno = new Kontrahent_Okno();
            Okno.ShowDialog();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            ThemeManager.ApplicationThemeName = "Office2013LightGray";

            MapaSwiata.CenterPoint = new GeoPoint(52.0624437, 19.3059917);
            MapaSwiata.Zoom(7);
            this.Polacz();
            this.ZaladujGrupy();
            this.AktualizujeMape();

            if (!string.IsNullOrEmpty(Properties.Settings.Default.Licencja_AktywnyKlucz))
            {
                if (File.Exists(Properties.Settings.Default.Licencja_AktywnyKlucz)==true)
                {
                    // A key object is created only when the stored path is not empty and the file
                    // exists; otherwise Klucz stays as it was and demo mode stays on.
                    Klucz = new Allemex.KluczLicencyjny.KluczLicencyjny("<license-key-name>", "<license-key-password>", Properties.Settings.Default.Licencja_AktywnyKlucz);
                }

                if (Klucz != null)
                {
                    if (Klucz.OdczytajKlucz() == true)
                    {
                        // Demo mode ends only if the key can be read, its expiry date is later
                        // than DataPublikacji, and its application name matches exactly.
                        if (Convert.ToDateTime(Klucz.DataWygasniecia) > DataPublikacji && String.Equals(Klucz.Aplikacja, "Mapa kontrahentów"))
                        {
                            Narzedzia.TrybDemo = false;
                        }
                    }
                }
            }

            if (Narzedzia.TrybDemo == true)
            {
                Title = Title + " - WERSJA DEMO";
            }
        }

        private void MenuSlowniki_GrupyKontrahentow_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Grupa_Lista Okno = new Grupa_Lista();
            Okno.ShowDialog();
            // Reloads the group filter after the dialog closes, so groups added or renamed there
            // appear. The list is replaced, and so is the current selection.
            this.ZaladujGrupy();
        }

        private void MenuSlowniki_Kontrahenci_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Kontrahent_Lista Okno = new Kontrahent_Lista();
            Okno.ShowDialog();
        }

        private void Przycisk_PokazKontrahentow_Click(object sender, RoutedEventArgs e)
        {
            this.AktualizujeMape();
        }

        private void Przycisk_Informacje_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Informacje_Okno Okno = new Informacje_Okno();
            Okno.ShowDialog();
        }


        private void DaneKontrahentow_ViewportChanged_1(object sender, ViewportChangedEventArgs e)
        {
            List<Kontrahent> ListaKon = new List<Kontrahent>();
            // Only markers are checked, not area ellipses. The check expects the top-left corner
            // to have the higher latitude and the lower longitude, and every comparison is strict:
            // with TopLeft (54, 14) and BottomRight (49, 24), a point at (52, 19) is listed, but
            // one at exactly 54 latitude is not.
            for (int i = 0; i < DaneKontrahentow.Items.Count; i++)
            {
                if (DaneKontrahentow.Items[i] is MapCustomElement)
                {
                    GeoPoint Punkt = ((MapCustomElement)DaneKontrahentow.Items[i]).Location;
                    if (Punkt.Latitude < e.TopLeft.Latitude)
                    {
                        if (Punkt.Latitude > e.BottomRight.Latitude)
                        {
                            if (Punkt.Longitude > e.TopLeft.Longitude)
                            {
                                if (Punkt.Longitude < e.BottomRight.Longitude)
                                {
                                    ListaKon.Add(((MapCustomElement)DaneKontrahentow.Items[i]).Attributes["Kontrahent"].Value as Kontrahent);
                                }
                            }
                        }
                    }
                }
            }
            // Replaces the side list with the customers now in view.
            Kontrahenci_Lista.ItemsSource = ListaKon;
            Kontrahenci_Lista.RefreshData();
        }

        private void Kontrahenci_Lista_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            QuadeNix.Model.Kontrahent K = this.Kontrahenci_Lista.GetFocusedRow() as QuadeNix.Model.Kontrahent;
            if (K == null)
            {
                return;
            }
            Kontrahent_Okno Okno = new Kontrahent_Okno();


            // The dialog gets its own UnitOfWork and its own copy of the record, fetched by Id, so
            // edits stay apart from the map's object until K is reloaded after OK. The marker's
            // position on the map is not redrawn.
            Okno.Sesja = new UnitOfWork();
            Okno.Kontrahent = Okno.Sesja.GetObjectByKey<QuadeNix.Model.Kontrahent>(K.Id);

            if (Okno.ShowDialog() == true)
            {
                K.Reload();
                this.Kontrahenci_Lista.RefreshRow(this.Kontrahenci_WidokListy.FocusedRowHandle);
            }
        }

        private void Przycisk_KupLicencje_ItemClick_1(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Process.Start("http://www.sklep.example/sklep/");
        }

        private void Przycisk_SzukajAdresu_Click_1(object sender, RoutedEventArgs e)
        {
            GeoPoint Pkt = Narzedzia.PobierzLokalizacje(SzukanyAdres.Text);
            // Only a result with latitude above zero counts as found; anything else shows the "not
            // found" message.
            if (Pkt.Latitude > 0)
            {
                MapaSwiata.CenterPoint = Pkt;
                MapaSwiata.Zoom(16);
                return;
            }
            DXMessageBox.Show("Nie znaleziono adresu", "Mapa kontrahentów");
        }

        private void MenuMapa_Zaladuj_SHP_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Filter = "Pliki SHP (*.shp)|*.shp";
            if (Dialog.ShowDialog() == true)
            {
                FileUri = new Uri(Dialog.FileName);
                ShapefileLoader SHP = new ShapefileLoader();

                SHP.FileUri = FileUri;

                ((VectorLayer)MapaSwiata.Layers[2]).ShapeLoader = SHP;
            }
        }

        private void MenuMapa_Wyladuj_SHP_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ((VectorLayer)MapaSwiata.Layers[2]).ShapeLoader = null;
        }

        private void MenuMapa_Podzial_Kraj_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ShapefileLoader SHP = new ShapefileLoader();

            // The built-in shapefiles are read from resources packed into the application
            // assembly.
            SHP.FileUri = new Uri("pack://application:,,,/QuadeNix;component/Resources/kraj.shp");

            ((VectorLayer)MapaSwiata.Layers[2]).ShapeLoader = SHP;
        }

        private void MenuMapa_Podzial_Wojewodztwa_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ShapefileLoader SHP = new ShapefileLoader();

            // Same as the menu above, but with the provinces file from the packed resources.
            SHP.FileUri = new Uri("pack://application:,,,/QuadeNix;component/Resources/wojewodztwa.shp");

            ((VectorLayer)MapaSwiata.Layers[2]).ShapeLoader = SHP;
        }

        private void MenuMapa_Podzial_Powiaty_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ShapefileLoader SHP = new ShapefileLoader();

            // Same again, with the districts file from the packed resources.
            SHP.FileUri = new Uri("pack://application:,,,/QuadeNix;component/Resources/powiaty.shp");

            ((VectorLayer)MapaSwiata.Layers[2]).ShapeLoader = SHP;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
