using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.XtraMap;
using Stubs;

static class Program {
    static void Main(string[] args) {
        using(BingMapsRestStandIn service = new BingMapsRestStandIn()) {
            // BingSearchData.SendRequest reads this variable and uses its default URL only when
            // the variable is unset.
            Environment.SetEnvironmentVariable("BING_MAPS_REST_URL", service.Url);
            BingSearchDataProvider provider = new BingSearchDataProvider();
            InformationLayer layer = new InformationLayer() { DataProvider = provider };
            ManualResetEvent completed = new ManualResetEvent(false);
            provider.SearchCompleted += (sender, e) => {
                if(e.Error != null)
                    Console.WriteLine("Error: " + e.Error.Message);
                else
                    foreach(LocationInformation place in e.RequestResult.SearchResults)
                        Console.WriteLine("{0} {1} ({2})", place.DisplayName, Format(place.Location), ((BingAddress)place.Address).FormattedAddress);
                completed.Set();
            };
            provider.Search(args.Length > 0 ? args[0] : string.Empty);
            completed.WaitOne();
            Console.WriteLine("{0} pushpins on the layer", layer.Items.Count);
        }
        if(args.Length > 1) {
            KmlFileDataAdapter adapter = new KmlFileDataAdapter() { FileUri = new Uri(Path.GetFullPath(args[1])) };
            adapter.Load();
            foreach(MapItem item in adapter.Items) {
                MapPushpin pushpin = item as MapPushpin;
                List<GeoPoint> points = pushpin != null ? new List<GeoPoint>() { pushpin.Location } : item is MapPolyline ? ((MapPolyline)item).Points : ((MapPolygon)item).Points;
                Console.WriteLine("{0} {1}: {2}", item.GetType().Name, pushpin != null ? pushpin.Text : string.Empty, string.Join(" ", points.Select(Format)));
            }
        }
    }
    static string Format(GeoPoint point) {
        return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", point.Latitude, point.Longitude);
    }
}
