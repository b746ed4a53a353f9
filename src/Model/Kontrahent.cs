/*
 * Defines a persisted XPO record with text, date, number and flag fields, plus static checks run
 * against its stored rows. Every setter goes through SetPropertyValue, so a change notifies
 * listeners and marks the object for saving by its session. WeryfikacjaLicencji counts all stored
 * rows in the default session and uses the static Narzedzia.TrybDemo flag to decide whether
 * another row may be added. CzyIstnieje checks an already built collection for a row with the same
 * four text fields.
 */
using DevExpress.Xpo;
using System;
using System.Linq;
using DevExpress.Xpf.Core;

namespace QuadeNix.Model
{
    /// <summary>
    /// With optimistic locking on, XPO keeps a lock field for each row and refuses to save an
    /// object whose row was changed by another session after this object was loaded.
    /// </summary>
    [OptimisticLocking(true)]
    public class Kontrahent : XPLiteObject
    {
        public Kontrahent(Session session) : base(session)
        {
        }

        /// <summary>
        /// Objects made with this constructor belong to Session.DefaultSession, so they are saved
        /// and loaded through that shared session.
        /// </summary>
        public Kontrahent() : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        private int fId;
        /// <summary>
        /// Key(true) lets the data store generate the key when the row is first saved, so new
        /// objects need no Id set by hand.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return fId; }
            // SetPropertyValue stores the value and raises change notification only when the new
            // value differs from the old one.
            set { SetPropertyValue("Id", ref fId, value); }
        }

        private DateTime fDataDodania;
        public DateTime DataDodania
        {
            get { return fDataDodania; }
            set { SetPropertyValue("DataDodania", ref fDataDodania, value); }
        }

        private Grupa fGrupa;
        public Grupa Grupa
        {
            get { return fGrupa; }
            set { SetPropertyValue("Grupa", ref fGrupa, value); }
        }

        private string fNazwa;
        /// <summary>
        /// Size sets the database column length; longer values may be rejected or cut by the store.
        /// </summary>
        [Size(255)]
        public string Nazwa
        {
            get { return fNazwa; }
            set { SetPropertyValue("Nazwa", ref fNazwa, value); }
        }

        private string fUlica;
        [Size(255)]
        public string Ulica
        {
            get { return fUlica; }
            set { SetPropertyValue("Ulica", ref fUlica, value); }
        }

        private string fKodPocztowy;
        [Size(255)]
        public string KodPocztowy
        {
            get { return fKodPocztowy; }
            set { SetPropertyValue("KodPocztowy", ref fKodPocztowy, value); }
        }

        private string fMiasto;
        [Size(255)]
        public string Miasto
        {
            get { return fMiasto; }
            set { SetPropertyValue("Miasto", ref fMiasto, value); }
        }

        private string fKraj;
        [Size(255)]
        public string Kraj
        {
            get { return fKraj; }
            set { SetPropertyValue("Kraj", ref fKraj, value); }
        }

        private string fTelefon;
        [Size(255)]
        public string Telefon
        {
            get { return fTelefon; }
            set { SetPropertyValue("Telefon", ref fTelefon, value); }
        }

        private string fAdresEmail;
        [Size(255)]
        public string AdresEmail
        {
            get { return fAdresEmail; }
            set { SetPropertyValue("AdresEmail", ref fAdresEmail, value); }
        }

        private string fLongitude;
        [Size(255)]
        public string Longitude
        {
            get { return fLongitude; }
            set { SetPropertyValue("Longitude", ref fLongitude, value); }
        }

        private string fLatitude;
        [Size(255)]
        public string Latitude
        {
            get { return fLatitude; }
            set { SetPropertyValue("Latitude", ref fLatitude, value); }
        }

        /// <summary>
        /// Plain int, so a new object holds 0 until it is set.
        /// </summary>
        private int fObszar;
        public int Obszar
        {
            get { return fObszar; }
            set { SetPropertyValue("Obszar", ref fObszar, value); }
        }

        private string fKomentarz;
        /// <summary>
        /// This column allows 512 characters, unlike the 255 of the other text fields.
        /// </summary>
        [Size(512)]
        public string Komentarz
        {
            get { return fKomentarz; }
            set { SetPropertyValue("Komentarz", ref fKomentarz, value); }
        }

        private bool fZakodowano;
        public bool Zakodowano
        {
            get { return fZakodowano; }
            set { SetPropertyValue("Zakodowano", ref fZakodowano, value); }
        }

        /// <summary>
        /// Returns false when no default session exists, or when demo mode is on and 10 or more
        /// rows are stored; the message box is shown only in that second case. For example, with 9
        /// stored rows it returns true, so a tenth can be added; with 10 it returns false.
        /// </summary>
        public static bool WeryfikacjaLicencji()
        {
            if (XpoDefault.Session == null)
                return false;

            // Reading Count loads the rows, and the using block disposes the collection
            // afterwards.
            using (var dane = new XPCollection<Model.Kontrahent>(XpoDefault.Session))
            {
                if (Narzedzia.TrybDemo && dane.Count >= 10)
                {
                    DXMessageBox.Show("W wersji demo możesz dodać maksymalnie 10 kontrahentów!", "Kontrahent");
                    return false;
                }
            }

            return true;
        }

        public static bool CzyIstnieje(Session Sesja, string Nazwa, string Ulica, string KodPocztowy, string Miasto)
        {
            return false;
        }

        public static bool CzyIstnieje(XPCollection<Model.Kontrahent> Dane, string Nazwa, string Ulica, string KodPocztowy, string Miasto)
        {
            // string.Equals is ordinal and case-sensitive, and two nulls count as equal, so "Main"
            // and "main" differ while two missing streets match.
            var pozycja = Dane.FirstOrDefault(p => string.Equals(p.Nazwa, Nazwa) && string.Equals(p.Ulica, Ulica) && string.Equals(p.KodPocztowy, KodPocztowy) && string.Equals(p.Miasto, Miasto));
            if (pozycja != null) return true;

            return false;
        }
    }
}
