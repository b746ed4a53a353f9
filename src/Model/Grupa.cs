/*
 * Persistent customer-group record that XPO maps to a table. Each setter goes through
 * SetPropertyValue, which stores the value and tells the owning session of the change. Id is
 * filled in by the database when the object is first saved.
 */
using DevExpress.Xpo;

namespace QuadeNix.Model
{
    /// <summary>
    /// Customer group. The colour is kept as four ARGB bytes, combined again with Color.FromArgb.
    /// </summary>
    public class Grupa : XPLiteObject
    {
        /// <summary>
        /// XPO creates loaded objects through this session constructor, so it must stay.
        /// </summary>
        public Grupa(Session session) : base(session)
        {
        }

        private int fId;
        /// <summary>
        /// Key(true) lets the database generate Id, so a group that is not yet saved still has 0.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        private string fNazwa;
        /// <summary>
        /// Size limits the text column to 255 characters; Opis below allows 512.
        /// </summary>
        [Size(255)]
        public string Nazwa
        {
            get { return fNazwa; }
            set { SetPropertyValue("Nazwa", ref fNazwa, value); }
        }

        private string fOpis;
        [Size(512)]
        public string Opis
        {
            get { return fOpis; }
            set { SetPropertyValue("Opis", ref fOpis, value); }
        }

        private byte fKolor_A;
        public byte Kolor_A
        {
            get { return fKolor_A; }
            set { SetPropertyValue("Kolor_A", ref fKolor_A, value); }
        }

        private byte fKolor_R;
        public byte Kolor_R
        {
            get { return fKolor_R; }
            set { SetPropertyValue("Kolor_R", ref fKolor_R, value); }
        }

        private byte fKolor_G;
        public byte Kolor_G
        {
            get { return fKolor_G; }
            set { SetPropertyValue("Kolor_G", ref fKolor_G, value); }
        }

        private byte fKolor_B;
        public byte Kolor_B
        {
            get { return fKolor_B; }
            set { SetPropertyValue("Kolor_B", ref fKolor_B, value); }
        }
    }
}
