/*
 * Static helpers shared across the program. TrybDemo is a process-wide flag read by the row limit
 * check in Kontrahent. PobierzLokalizacje turns an address into coordinates through an XML
 * geocoding service, and DoEvents lets pending dispatcher work run.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Map;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.XPath;

namespace QuadeNix
{
    public class Narzedzia
    {
        public static bool TrybDemo { get; set; }

        /// <summary>
        /// A null address becomes an empty query. Only the first place in the reply is used. When
        /// there is no match or any step throws, it returns a default GeoPoint, and only the error
        /// case shows a message.
        /// </summary>
        public static GeoPoint PobierzLokalizacje(string Adres)
        {
            try
            {
                string xml;
                using (var webClient = new WebClient())
                {
                    webClient.Proxy = null;
                    xml = webClient.DownloadString($"{Properties.Settings.Default.Geokodowanie_AdresUslugi}?q={Uri.EscapeDataString(Adres ?? string.Empty)}&format=xml&addressdetails=1");
                }
                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities in the reply are not fetched.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                var nav = doc.CreateNavigator();
                var searchNodes = nav.Select("/searchresults/place");
                if (searchNodes.Count > 0)
                {
                    var nodes = searchNodes.Cast<XPathNavigator>().ToList();
                    // InvariantCulture makes "52.23" parse the same way on systems whose locale
                    // uses a comma as the decimal separator.
                    return new GeoPoint(Convert.ToDouble(nodes[0].GetAttribute("lat", string.Empty), CultureInfo.InvariantCulture), Convert.ToDouble(nodes[0].GetAttribute("lon", string.Empty), CultureInfo.InvariantCulture));
                }
            }
            catch (Exception ex) { DXMessageBox.Show(ex.Message, "Analizy"); return new GeoPoint(); }
            return new GeoPoint();
        }

        /// <summary>
        /// Pushes a nested dispatcher frame and queues a Background priority callback that ends it,
        /// so pending work with higher priority runs before control returns.
        /// </summary>
        public static void DoEvents()
        {
            var frame = new System.Windows.Threading.DispatcherFrame(true);
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Background,
            new System.Threading.SendOrPostCallback((arg) =>
            {
                var fr = arg as System.Windows.Threading.DispatcherFrame;
                fr.Continue = false;
            }), frame);
            System.Windows.Threading.Dispatcher.PushFrame(frame);
        }
    }
}
