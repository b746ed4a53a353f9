using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using QuadeNix.Model;

using DevExpress.Xpo;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Bars;

namespace QuadeNix
{
    /// <summary>
    /// Logika interakcji dla klasy Grupa_Lista.xaml
    /// </summary>
    public partial class Grupa_Lista : Window
    {
        public Grupa_Lista()
        {
            InitializeComponent();            
        }


        /// <summary>
        /// Zdarzenie (Loaded) formularza, Odświeżanie z bazy listy wszystkich grup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // With no default XPO session there is no database to read, so the grid is emptied and
            // every other action finds no focused row.
            if(DevExpress.Xpo.XpoDefault.Session == null)
            {
                //Usunięcie siatki z danymi, w przypadku braku połączenia z bazą danych
                Lista.ItemsSource = null;
                return;
            }

            //Odświeżanie listy
            Lista.ItemsSource = new XPCollection<Grupa>();
            // Rebinding a fresh XPCollection on every refresh makes the grid re-query the
            // database, so rows added or deleted through other sessions show up.
            Lista.RefreshData();
        }

        /// <summary>
        /// Zdarzenie dla przycisku (Odśwież), podłączając pod zdarzenie Loaded uruchomienie procedury, zastosowany refaktoring
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Przycisk_Odswiez_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Sender and arguments are passed as null, which is fine because the handler never
            // reads them.
            Window_Loaded_1(null, null);
        }

        /// <summary>
        /// Zdarzenie dla przycisku (Dodaj), uruchamianie okna z wynikiem (True), odświerzenie siatki z bazy danych
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        private void Przycisk_Dodaj_ItemClick_1(object sender, ItemClickEventArgs e) {
            Grupa_Okno Okno = new Grupa_Okno();
            Okno.Sesja = new UnitOfWork();
            // A new group lives in its own UnitOfWork, so nothing reaches the database until the
            // dialog commits that session.
            Okno.Grupa = new Grupa(Okno.Sesja);

            // ShowDialog returns null or false when the window is closed without saving, and only
            // a true result triggers the reload.
            if (Okno.ShowDialog() == true)
                Window_Loaded_1(null, null);
        }

        /// <summary>
        /// Zdarzenie dla przycisku (Modyfikuj), załaduj dane wybrane z siatki grup, odśwież siatkę w programie, nie ma konieczności pobierania danych z bazy, można skorzystać z obiektu wpisów do modyfikacji
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Przycisk_Modyfikuj_ItemClick_1(object sender, ItemClickEventArgs e) {
            Grupa Wybrana_Grupa = Lista.GetFocusedRow() as Grupa;
            if (Wybrana_Grupa == null) return;

            Grupa_Okno Okno = new Grupa_Okno();
            Okno.Sesja = new UnitOfWork();
            // The group is fetched again inside the dialog's own session, so unsaved edits stay
            // out of the grid's object until CommitChanges.
            Okno.Grupa = Okno.Sesja.GetObjectByKey<Grupa>(Wybrana_Grupa.Id); 

            if (Okno.ShowDialog() == true) {
                // The grid row still holds the object from the default session, so it must reload
                // from the database before the row is redrawn.
                Wybrana_Grupa.Reload();
                Lista.RefreshRow(WidokListy.FocusedRowHandle);
            }
        }

        /// <summary>
        /// Zdarzenie dla przycisku (Usuń), przed usunięciem grupy należy spytać użytkownika czy ma on to zrobić
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Przycisk_Usun_ItemClick_1(object sender, ItemClickEventArgs e) 
        {
            Grupa Wybrana_Grupa = Lista.GetFocusedRow() as Grupa;
            if (Wybrana_Grupa == null) return;

            //Zapytanie o zgodę
            if(DXMessageBox.Show("Czy na pewno chcesz usunąć wybraną grupę kontrahentów?", "Grupy", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;

            //Przed druzgocącą informacją, że mamy data consystense muszę najpierw znaleźć czy ta grupa jest używana, czy nie ma jakiś kontrahentów w tej grupie
            using(XPCollection<Kontrahent> Kontrahenci = new XPCollection<Kontrahent>(CriteriaOperator.Parse("Grupa=?", Wybrana_Grupa.Id)))
                if(Kontrahenci.Count > 0) {
                    // The check runs before Delete because a group that contractors still
                    // reference cannot be removed.
                    DXMessageBox.Show("Nie można usunąć wybranej grupy, ponieważ została przypisana do kontrahentów!", Title);
                    return;
                }

            //Operacje usuwania w programie
            Wybrana_Grupa.Delete();           
            // The collection is rebuilt so the deleted group disappears from the grid.
            Window_Loaded_1(null, null);
        }
    }
}
