// Stand-in for the licence-key library. It reads no key file and never accepts a key, so the
// program stays in demo mode; the key's fields stay empty.
namespace Allemex.KluczLicencyjny
{
    public class KluczLicencyjny
    {
        public KluczLicencyjny(string Nazwa, string Haslo, string PlikKlucza)
        {
        }

        public string DataWygasniecia { get; private set; }

        public string Aplikacja { get; private set; }

        public string NumerSeryjny { get; private set; }

        public string NazwaFirmy { get; private set; }

        /// <summary>
        /// Always refuses the key.
        /// </summary>
        public bool OdczytajKlucz()
        {
            return false;
        }
    }
}
