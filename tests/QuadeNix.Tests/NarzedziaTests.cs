/*
 * Tests of the geocoding helper Narzedzia.PobierzLokalizacje against a local HTTP listener that
 * plays the address service. The service setting is pointed at a free local port, one request is
 * answered with prepared XML, and the test checks both the q value that was sent and the
 * coordinates that are returned. Empty results, and a port where nothing listens, must both give
 * the point (0, 0).
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpf.Map;
using Xunit;

namespace QuadeNix.Tests
{
    public class NarzedziaTests
    {
        /// <summary>
        /// Points the address service setting at a free port on 127.0.0.1 and returns that port.
        /// </summary>
        private static int UstawAdresUslugi()
        {
            // Port 0 makes the system pick a free port. The listener is stopped again at once, so
            // that HttpListener or nothing at all can take the port.
            TcpListener Gniazdo = new TcpListener(IPAddress.Loopback, 0);
            Gniazdo.Start();
            int Port = ((IPEndPoint)Gniazdo.LocalEndpoint).Port;
            Gniazdo.Stop();
            Properties.Settings.Default.Geokodowanie_AdresUslugi = "http://127.0.0.1:" + Port + "/search";
            return Port;
        }

        /// <summary>
        /// Answers one request with the given XML and returns the q value that it asked for.
        /// </summary>
        private static (GeoPoint Punkt, string Zapytanie) Geokoduj(string Adres, string Odpowiedz)
        {
            using (HttpListener Serwer = new HttpListener())
            {
                Serwer.Prefixes.Add("http://127.0.0.1:" + UstawAdresUslugi() + "/");
                Serwer.Start();
                // The request is served on another task because PobierzLokalizacje blocks until
                // the answer arrives.
                Task<string> Obsluga = Task.Run(() =>
                {
                    HttpListenerContext Kontekst = Serwer.GetContext();
                    byte[] Tresc = Encoding.UTF8.GetBytes(Odpowiedz);
                    Kontekst.Response.OutputStream.Write(Tresc, 0, Tresc.Length);
                    Kontekst.Response.Close();
                    return Kontekst.Request.QueryString["q"];
                });
                GeoPoint Punkt = Narzedzia.PobierzLokalizacje(Adres);
                // The wait is limited to ten seconds, so if no request arrives the test fails
                // instead of hanging.
                Assert.True(Obsluga.Wait(10000));
                return (Punkt, Obsluga.Result);
            }
        }

        [Fact]
        public void PobierzLokalizacje_ZwracaPierwszeMiejsceNiezaleznieOdKultury()
        {
            CultureInfo Poprzednia = CultureInfo.CurrentCulture;
            // Polish culture uses a comma as the decimal separator, so coordinates like "50.0705"
            // are read correctly only if the parsing does not depend on the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
            try
            {
                var Wynik = Geokoduj("Polska Kraków Długa 5",
                    "<searchresults><place lat=\"50.0705\" lon=\"19.9367\"/><place lat=\"49.1\" lon=\"18.2\"/></searchresults>");

                Assert.Equal("Polska Kraków Długa 5", Wynik.Zapytanie);
                Assert.Equal(50.0705, Wynik.Punkt.Latitude);
                Assert.Equal(19.9367, Wynik.Punkt.Longitude);
            }
            finally
            {
                CultureInfo.CurrentCulture = Poprzednia;
            }
        }

        [Fact]
        public void PobierzLokalizacje_BezMiejscaLubSerweraZwracaZero()
        {
            var Wynik = Geokoduj("Nieistniejąca 1", "<searchresults></searchresults>");
            Assert.Equal(0, Wynik.Punkt.Latitude);
            Assert.Equal(0, Wynik.Punkt.Longitude);

            // The new port was freed and nothing listens on it, so the connection fails and the
            // helper has to return the point (0, 0).
            UstawAdresUslugi();
            GeoPoint Punkt = Narzedzia.PobierzLokalizacje("Długa 5");
            Assert.Equal(0, Punkt.Latitude);
            Assert.Equal(0, Punkt.Longitude);
        }
    }
}
